// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using netDxf.Tables;

namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        /// <summary>The entity's layer; none means layer "0".</summary>
        public Layer Layer { get; set; }
        public AciColor Color { get; set; } = AciColor.ByLayer;

        /// <summary>The normal of a planar entity; its points are given in world coordinates.</summary>
        public Vector3 Normal { get; set; } = new Vector3(0, 0, 1);

        /// <summary>Writes the entity's own group codes after those that every entity has.</summary>
        internal abstract void Write(DxfWriter w);
    }
}
