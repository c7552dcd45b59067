// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
namespace netDxf.Entities
{
    public class Circle : EntityObject
    {
        internal Vector3 Center;
        internal double Radius;

        public Circle(Vector3 center, double radius) { Center = center; Radius = radius; }

        internal override void Write(DxfWriter w)
        {
            w.Entity(this, "CIRCLE", "AcDbCircle");
            WriteCircle(w);
        }

        internal void WriteCircle(DxfWriter w)
        {
            w.Point(10, Ocs.FromWorld(Center, Normal));
            w.Pair(40, Radius);
            w.Point(210, Normal);
        }
    }
}
