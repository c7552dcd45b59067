// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
namespace netDxf.Entities
{
    /// <summary>A filled triangle or quadrilateral; its corners are in its object coordinate system.</summary>
    public class Solid : EntityObject
    {
        internal Vector2[] Corners;
        internal double Elevation;

        public Solid(Vector2 first, Vector2 second, Vector2 third) { Corners = new[] { first, second, third, third }; }

        internal override void Write(DxfWriter w)
        {
            w.Entity(this, "SOLID", "AcDbTrace");
            for (int i = 0; i < 4; i++) w.Point(10 + i, new Vector3(Corners[i].X, Corners[i].Y, Elevation));
            w.Point(210, Normal);
        }
    }
}
