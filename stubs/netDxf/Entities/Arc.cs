// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
namespace netDxf.Entities
{
    /// <summary>An arc drawn counter-clockwise from its start to its end angle, in degrees.</summary>
    public class Arc : Circle
    {
        internal double StartAngle, EndAngle;

        public Arc(Vector3 center, double radius, double startAngle, double endAngle) : base(center, radius)
        {
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        internal override void Write(DxfWriter w)
        {
            w.Entity(this, "ARC", "AcDbCircle");
            WriteCircle(w);
            w.Pair(100, "AcDbArc");
            w.Pair(50, StartAngle);
            w.Pair(51, EndAngle);
        }
    }
}
