// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System.Drawing;

namespace netDxf
{
    /// <summary>
    /// An AutoCAD Color Index (1-255, 256 by layer), or a 24-bit true colour when UseTrueColor is
    /// set.
    /// </summary>
    public class AciColor
    {
        public short Index { get; set; } = 7;
        public bool UseTrueColor { get; set; }
        internal int Rgb;

        public static AciColor Red => FromCadIndex(1);
        public static AciColor Yellow => FromCadIndex(2);
        public static AciColor Green => FromCadIndex(3);
        public static AciColor Magenta => FromCadIndex(6);
        public static AciColor ByLayer => FromCadIndex(256);

        public static AciColor FromCadIndex(short index) => new AciColor { Index = index };

        /// <summary>Takes the red, green and blue of a colour as this colour's true colour.</summary>
        public void FromColor(Color color)
        {
            Rgb = (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}
