// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System.Collections.Generic;

namespace netDxf.Entities
{
    /// <summary>A 3D polyline through its vertices, in world coordinates.</summary>
    public class Polyline : EntityObject
    {
        internal List<Vector3> Vertices;
        internal bool Closed;

        public Polyline(List<Vector3> vertices, bool isClosed) { Vertices = vertices; Closed = isClosed; }

        internal override void Write(DxfWriter w)
        {
            w.Entity(this, "POLYLINE", "AcDb3dPolyline");
            w.Pair(66, 1);
            w.Point(10, new Vector3(0, 0, 0));
            w.Pair(70, Closed ? 9 : 8);
            foreach (Vector3 v in Vertices)
            {
                w.Record(new object(), Layer, Color, "VERTEX", "AcDbVertex");
                w.Pair(100, "AcDb3dPolylineVertex");
                w.Point(10, v);
                w.Pair(70, 32);
            }
            w.Record(new object(), Layer, Color, "SEQEND", null);
        }
    }
}
