// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
namespace netDxf.Units
{
    /// <summary>The $AUNITS value; the stand-in writes every angle in decimal degrees.</summary>
    public enum AngleUnitType
    {
        DecimalDegrees = 0
    }
}
