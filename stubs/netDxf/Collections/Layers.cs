// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using netDxf.Tables;

namespace netDxf.Collections
{
    /// <summary>The layer table of a drawing.</summary>
    public class Layers : IEnumerable<Layer>
    {
        readonly List<Layer> list = new List<Layer>();

        public ICollection<string> Names => list.ConvertAll(l => l.Name);

        public Layer Add(Layer layer)
        {
            list.Add(layer);
            return layer;
        }

        /// <summary>The layer of that name, whatever its case, added when the table lacks it.</summary>
        internal Layer Get(string name)
        {
            return list.Find(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase)) ?? Add(new Layer(name));
        }

        public IEnumerator<Layer> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }
}
