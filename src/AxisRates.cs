/*
 * Holds the guide-rate list for one telescope axis, in the form ASCOM expects for an axis-rate
 * collection. MeadeTelescope.initialize builds one instance for each of the three axes, and
 * AxisRates(axis) returns the matching one. Every axis starts with an empty Rate array, so Count
 * is 0 and enumeration yields no items.
 */
using ASCOM.DeviceInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// Implementation of ASCOM's IAxisRate interface.
    /// </summary>
    [Guid("341811b6-42f9-45e8-970e-59d641b42043")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class AxisRates : IAxisRates
    {
        TelescopeAxes axis;
        readonly Rate[] rates;

        internal AxisRates(TelescopeAxes axis)
        {
            this.axis = axis;

            switch (axis)
            {
                case TelescopeAxes.axisPrimary:
                    rates = new Rate[]{};
                    break;
                case TelescopeAxes.axisSecondary:
                    rates = new Rate[]{};
                    break;
                case TelescopeAxes.axisTertiary:
                    rates = new Rate[]{};
                    break;
            }
        }

        public int Count
        {
            get { return rates.Length; }
        }

        public void Dispose()
        {
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return rates.GetEnumerator();
        }

        public IRate this[int index]
        {
            // The index is 1-based, so index 1 reads rates[0]. With an empty array, any index
            // throws IndexOutOfRangeException.
            get { return rates[index - 1]; }
        }
    }
}
