// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System.Collections.Generic;
using netDxf.Entities;

namespace netDxf.Objects
{
    /// <summary>A named group of model-space entities, written in the OBJECTS section.</summary>
    public class Group
    {
        public Group(string name) { Name = name; }
        internal string Name { get; }
        public List<EntityObject> Entities { get; } = new List<EntityObject>();
    }
}
