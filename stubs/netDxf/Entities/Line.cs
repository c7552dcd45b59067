// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
namespace netDxf.Entities
{
    public class Line : EntityObject
    {
        internal Vector3 Start, End;

        public Line(Vector3 start, Vector3 end) { Start = start; End = end; }

        internal override void Write(DxfWriter w)
        {
            w.Entity(this, "LINE", "AcDbLine");
            w.Point(10, Start);
            w.Point(11, End);
        }
    }
}
