// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using netDxf.Units;

namespace netDxf.Header
{
    /// <summary>The drawing variables written to the HEADER section.</summary>
    public class HeaderVariables
    {
        /// <summary>$AUNITS: the unit in which angles are shown.</summary>
        internal AngleUnitType AUnits { get; set; } = AngleUnitType.DecimalDegrees;

        /// <summary>$AUPREC: the decimal places shown for angles.</summary>
        public short AUprec { get; set; }
    }
}
