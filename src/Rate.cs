/*
 * Wraps a minimum and maximum double behind the COM-visible IRate interface. Both bounds are set
 * by the internal constructor and stay readable and writable afterwards. Dispose has nothing to
 * release.
 */
using ASCOM.DeviceInterface;
using System;
using System.Runtime.InteropServices;

namespace ASCOM.UniversalMeade
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("f5d37bf7-2d1d-4034-b1d5-0715fd868534")]
    [ComVisible(true)]
    public class Rate : IRate
    {
        private double maximum;

        private double minimum;

        /// <summary>
        /// Takes the bounds in minimum-then-maximum order. Each one is stored exactly as given.
        /// </summary>
        internal Rate(double minimum, double maximum)
        {
            // This is the constructor that the new Rate object uses
            this.maximum = maximum;
            this.minimum = minimum;
        }

        public void Dispose()
        {
        }

        public double Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                maximum = value;
            }
        }

        public double Minimum
        {
            get
            {
                return minimum;
            }
            set
            {
                minimum = value;
            }
        }
    }
}
