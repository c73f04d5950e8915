using System;
using ASCOM;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// Implementation of meade GEM telescope.
    /// </summary>

    public class MeadeGEMTelescope : MeadeAutostarIITelescope
    {
        public MeadeGEMTelescope()
            : base()
        {
            driverName("Meade GEM Telescope");
        }

        protected override char convertDirectionToLetter(GuideDirections Direction)
        {
            char directionChar = 'n';

            // East of pier keeps the directions. West and unknown both use the reversed mapping;
            // SideOfPier here never returns unknown.
            if (SideOfPier == PierSide.pierEast)
            {
                switch (Direction)
                {
                    case GuideDirections.guideNorth:
                        directionChar = 'n';
                        break;
                    case GuideDirections.guideSouth:
                        directionChar = 's';
                        break;
                    case GuideDirections.guideEast:
                        directionChar = 'e';
                        break;
                    case GuideDirections.guideWest:
                        directionChar = 'w';
                        break;
                }
            }
            else
            {
               // west side of pier, directions reversed

                 switch (Direction)
                {
                     case GuideDirections.guideNorth:
                        directionChar = 's';
                        break;
                    case GuideDirections.guideSouth:
                        directionChar = 'n';
                        break;
                    case GuideDirections.guideEast:
                        directionChar = 'w';
                        break;
                    case GuideDirections.guideWest:
                        directionChar = 'e';
                        break;
					}
			}

			return directionChar;
		}

		/// <summary> Sets PierEast if on east side of pier
		/// </summary>
		public override PierSide SideOfPier
		{
           get
            {

			PierSide retVal = PierSide.pierUnknown;
                
                double declination;

				// ':Gm#' gives the declination used for the pier estimate. An empty reply is
				// treated as 0 degrees.
				string reply = SerialComm.CommandString(":Gm#");
				if (reply.Length > 0)
				{
					declination = mUtilities.DMSToDegrees(reply);
				}
				else
				{
					declination = 0;
				}

                // HA = LST - RA, e.g. LST 2 h, RA 23 h gives -21, which is wrapped to 3, meaning
                // west of the meridian.
                double hourAngle = SiderealTime - RightAscension;   // HA in hours

                // Map the Hour Angle between -12 and 12
                
                if (hourAngle < -12) hourAngle += 24;
                if (hourAngle > 12) hourAngle -= 24;

                // Any parsed declination satisfies the first branch, so the side depends on the
                // hour-angle sign alone: negative gives east, otherwise west.
                if ((hourAngle < 0 && declination >= -90) || (hourAngle >= 0 && declination > 90))
                {
                    retVal = ASCOM.DeviceInterface.PierSide.pierEast;
                }
                else
                {
                    retVal = ASCOM.DeviceInterface.PierSide.pierWest;
                }

				return retVal;

			}

			set
			{
				throw new MethodNotImplementedException("SideOfPier");

			}
		}

		public override AlignmentModes AlignmentMode
		{
	// Must return an alignmentMode but not available and inferrable from reply for :GW#
	// Can't infer from :GW response because the telescope could be EQuatorial GEM and fork equally in alt-az Meade mode

			get
			{
				// Reads the telescope Mount type. An A indicates Alt-Azimuth (#6) then the type of scope in Meade terms
				// Yes, the character returned has value 6!

				char D = Convert.ToChar(6);
				String MountType = Convert.ToString(D);

				string reply = SerialComm.CommandString(MountType);

				// German polar is the default here, replacing the base class's plain polar. An
				// empty reply still throws at reply[0].
				AlignmentModes returnValue = AlignmentModes.algGermanPolar;

				switch (reply[0])
				{
				case 'A':  // Mount is Alt-Az
					returnValue = AlignmentModes.algAltAz;
					break;
				}

				return returnValue;
			}
		}

	}
}
