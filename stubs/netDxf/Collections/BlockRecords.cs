// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System;
using System.Collections.Generic;
using netDxf.Blocks;

namespace netDxf.Collections
{
    /// <summary>The blocks that a drawing read from its BLOCKS section, by name whatever its case.</summary>
    public class BlockRecords
    {
        internal readonly Dictionary<string, Block> Items = new Dictionary<string, Block>(StringComparer.OrdinalIgnoreCase);

        public Block this[string name] => Items.TryGetValue(name, out Block block) ? block : null;
    }
}
