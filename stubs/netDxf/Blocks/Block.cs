// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System.Collections.Generic;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf.Blocks
{
    /// <summary>A named block definition; its base point is the origin.</summary>
    public class Block
    {
        public Block(string name) { Name = name; }
        internal string Name { get; }
        public List<EntityObject> Entities { get; } = new List<EntityObject>();
        public Layer Layer { get; set; }
    }
}
