// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
namespace netDxf.Tables
{
    public class Layer
    {
        public Layer(string name) { Name = name; }
        public string Name { get; }
        public AciColor Color { get; set; } = AciColor.FromCadIndex(7);
    }
}
