/*
 * Reports the one tracking rate this driver supports, sidereal, as an ASCOM tracking-rate
 * collection. The object acts as its own enumerator. GetEnumerator resets the cursor pos and
 * returns this, MoveNext advances pos, and Current reads the entry at pos. Count and the 1-based
 * indexer read the same fixed array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ASCOM;
using ASCOM.DeviceInterface;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// Implementation of ASCOM's ITrackingRate interface.
    /// </summary>
    [Guid("2e8a8f47-66b1-4e63-8667-df228a3bb96d")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class TrackingRates : ITrackingRates, IEnumerator
    {
        readonly DriveRates[] trackingRates;
        /// <summary>
        /// Each TrackingRates instance keeps its own cursor.
        /// </summary>
        private int pos = -1;

        internal TrackingRates()
        {
            trackingRates = new DriveRates[] { DriveRates.driveSidereal };
        }

        public int Count
        {
            get { return trackingRates.Length; }
        }

        /// <summary>
        /// The object is its own enumerator; calling this again restarts its cursor at -1.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            pos = -1;
            return this;
        }

        public void Dispose()
        {
        }

        public DriveRates this[int index]
        {
            // The index is 1-based, so index 1 returns driveSidereal and any other index throws.
            get { return trackingRates[index - 1]; }
        }

        #region IEnumerator Members

        public object Current
        {
            get
            {
                // There is no current entry before the first MoveNext (pos -1) or once MoveNext
                // has moved past the end (pos 1 with one entry), so these states throw.
                if (pos < 0 || pos >= trackingRates.Length)
                    throw new InvalidOperationException();

                return trackingRates[pos];
            }
        }

        public bool MoveNext()
        {
            // The first call moves pos from -1 to 0 and returns true. The second call moves it to
            // 1 and returns false.
            if ((++pos) >= trackingRates.Length)
                return false;

            return true;
        }

        public void Reset()
        {
            pos = -1;
        }

        #endregion
    }
}
