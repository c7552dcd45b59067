// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using netDxf.Blocks;

namespace netDxf.Entities
{
    /// <summary>A block reference; its position is in world coordinates, its rotation in degrees.</summary>
    public class Insert : EntityObject
    {
        internal Block Block;

        public Insert(Block block) : this(block, new Vector3(0, 0, 0)) { }

        public Insert(Block block, Vector3 position)
        {
            Block = block;
            Position = position;
        }

        public Vector3 Position { get; set; }
        public double Rotation { get; set; }

        internal override void Write(DxfWriter w)
        {
            w.Entity(this, "INSERT", "AcDbBlockReference");
            w.Pair(2, Block.Name);
            w.Point(10, Ocs.FromWorld(Position, Normal));
            w.Pair(50, Rotation);
            w.Point(210, Normal);
        }
    }
}
