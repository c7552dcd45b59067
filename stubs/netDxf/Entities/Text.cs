// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
namespace netDxf.Entities
{
    /// <summary>
    /// The justification of a single-line text: the low four bits hold its horizontal (DXF group
    /// 72), the next four its vertical (DXF group 73) justification, so any pair read from a file
    /// is kept.
    /// </summary>
    public enum TextAlignment
    {
        BaselineLeft = 0x00,
        BottomLeft = 0x10,
        BottomRight = 0x12,
        MiddleCenter = 0x21,
        Middle = 0x04,
        TopLeft = 0x30,
        TopRight = 0x32
    }

    /// <summary>
    /// A single-line text. Its position is the first point for baseline-left text, otherwise the
    /// alignment point, in world coordinates; its rotation is in degrees.
    /// </summary>
    public class Text : EntityObject
    {
        public Text(string value, Vector3 position, double height)
        {
            Value = value;
            Position = position;
            Height = height;
        }

        public string Value { get; set; }
        public Vector3 Position { get; set; }
        public double Height { get; }
        public double Rotation { get; set; }
        public TextAlignment Alignment { get; set; } = TextAlignment.BaselineLeft;

        internal override void Write(DxfWriter w)
        {
            int horizontal = (int)Alignment & 0xF, vertical = (int)Alignment >> 4;
            Vector3 p = Ocs.FromWorld(Position, Normal);
            w.Entity(this, "TEXT", "AcDbText");
            w.Point(10, p);
            w.Pair(40, Height);
            w.Pair(1, Value);
            w.Pair(50, Rotation);
            w.Pair(72, horizontal);
            if (Alignment != TextAlignment.BaselineLeft) w.Point(11, p);
            w.Point(210, Normal);
            w.Pair(100, "AcDbText");
            w.Pair(73, vertical);
        }
    }
}
