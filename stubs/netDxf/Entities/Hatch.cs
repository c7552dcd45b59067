// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace netDxf.Entities
{
    public class HatchPattern
    {
        internal string Name;

        /// <summary>The solid fill.</summary>
        public static HatchPattern Solid => new HatchPattern { Name = "SOLID" };
    }

    /// <summary>One closed boundary of a hatch, made of the lines that it is given.</summary>
    public class HatchBoundaryPath
    {
        internal List<EntityObject> Entities;
        internal List<Vector3[]> Edges = new List<Vector3[]>();

        public HatchBoundaryPath(List<EntityObject> entities) { Entities = entities; }
    }

    /// <summary>A hatch filling its boundary paths, which lie in the plane of its normal.</summary>
    public class Hatch : EntityObject
    {
        internal HatchPattern Pattern;
        internal List<HatchBoundaryPath> BoundaryPaths;
        internal bool Associative;
        bool linked;

        public Hatch(HatchPattern pattern, List<HatchBoundaryPath> paths, bool associative)
        {
            Pattern = pattern;
            BoundaryPaths = paths;
            Associative = associative;
        }

        /// <summary>
        /// Gives each boundary path its edges: its lines joined end to start into one loop, each
        /// turned as the loop needs. With linkBoundary the hatch names those lines as its boundary
        /// objects. Returns the lines.
        /// </summary>
        public List<EntityObject> CreateBoundary(bool linkBoundary)
        {
            linked = linkBoundary;
            foreach (HatchBoundaryPath path in BoundaryPaths)
            {
                List<Line> rest = path.Entities.OfType<Line>().ToList();
                path.Edges.Clear();
                Vector3 end = rest.Count > 0 ? rest[0].Start : new Vector3();
                while (rest.Count > 0)
                {
                    Line next = rest.FirstOrDefault(l => Near(l.Start, end)) ?? rest.FirstOrDefault(l => Near(l.End, end)) ?? rest[0];
                    rest.Remove(next);
                    path.Edges.Add(Near(next.Start, end) || !Near(next.End, end) ? new[] { next.Start, next.End } : new[] { next.End, next.Start });
                    end = path.Edges.Last()[1];
                }
            }
            return BoundaryPaths.SelectMany(p => p.Entities).ToList();
        }

        static bool Near(Vector3 a, Vector3 b) => Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y) + Math.Abs(a.Z - b.Z) < 1e-9;

        internal override void Write(DxfWriter w)
        {
            Vector3[] any = BoundaryPaths.SelectMany(p => p.Edges).FirstOrDefault();
            w.Entity(this, "HATCH", "AcDbHatch");
            w.Point(10, new Vector3(0, 0, any != null ? Ocs.FromWorld(any[0], Normal).Z : 0));
            w.Point(210, Normal);
            w.Pair(2, Pattern.Name);
            w.Pair(70, 1); // solid fill, the only pattern that the stand-in has
            w.Pair(71, Associative ? 1 : 0);
            w.Pair(91, BoundaryPaths.Count);
            foreach (HatchBoundaryPath path in BoundaryPaths)
            {
                w.Pair(92, 1);
                w.Pair(93, path.Edges.Count);
                foreach (Vector3[] edge in path.Edges)
                {
                    Vector3 s = Ocs.FromWorld(edge[0], Normal), e = Ocs.FromWorld(edge[1], Normal);
                    w.Pair(72, 1);
                    w.Pair(10, s.X);
                    w.Pair(20, s.Y);
                    w.Pair(11, e.X);
                    w.Pair(21, e.Y);
                }
                w.Pair(97, linked ? path.Entities.Count : 0);
                if (linked) foreach (EntityObject e in path.Entities) w.Pair(330, w.Handle(e));
            }
            w.Pair(75, 0);
            w.Pair(76, 1);
            w.Pair(98, 0);
        }
    }
}
