// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using netDxf.Blocks;
using netDxf.Entities;

namespace netDxf
{
    /// <summary>
    /// Reads an ASCII DXF file: the LAYER table, the blocks, and the LINE, CIRCLE, ARC, TEXT,
    /// SOLID, INSERT and 3D POLYLINE entities of the blocks and the model space. Other entities
    /// are skipped.
    /// </summary>
    internal static class DxfReader
    {
        /// <summary>One record: a group code 0 with its type, and the pairs that follow it.</summary>
        class Record
        {
            internal string Type;
            internal List<KeyValuePair<int, string>> Pairs = new List<KeyValuePair<int, string>>();

            internal string Value(int code, string otherwise = null)
            {
                int i = Pairs.FindIndex(p => p.Key == code);
                return i < 0 ? otherwise : Pairs[i].Value;
            }

            internal double Number(int code) => double.Parse(Value(code, "0"), CultureInfo.InvariantCulture);

            internal Vector3 Point(int code) => new Vector3(Number(code), Number(code + 10), Number(code + 20));

            /// <summary>The normal of a planar entity; (0, 0, 1) when the record has none.</summary>
            internal Vector3 Normal => Value(210) != null ? Point(210) : new Vector3(0, 0, 1);

            internal AciColor Colour(string otherwise)
            {
                AciColor color = AciColor.FromCadIndex(Math.Abs(short.Parse(Value(62, otherwise))));
                if (Value(420) != null)
                {
                    color.UseTrueColor = true;
                    color.Rgb = int.Parse(Value(420));
                }
                return color;
            }
        }

        internal static DxfDocument Read(string file)
        {
            // A file before AutoCAD 2007 holds its text in the drawing's code page, a later one in UTF-8.
            byte[] bytes = File.ReadAllBytes(file);
            string text;
            try { text = new UTF8Encoding(false, true).GetString(bytes); }
            catch (DecoderFallbackException) { text = Encoding.GetEncoding(28591).GetString(bytes); }
            string[] lines = text.Split('\n');
            var records = new List<Record>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                if (!int.TryParse(lines[i].Trim(), out int code)) throw new InvalidDataException(file + " is not an ASCII DXF file.");
                string value = Regex.Replace(lines[i + 1].Trim(), @"\\U\+([0-9A-Fa-f]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
                if (code == 0) records.Add(new Record { Type = value });
                else if (code != 999 && records.Count > 0) records.Last().Pairs.Add(new KeyValuePair<int, string>(code, value));
            }
            if (records.Count == 0 || records[0].Type != "SECTION") throw new InvalidDataException(file + " is not an ASCII DXF file.");

            var doc = new DxfDocument();
            var inserts = new List<Tuple<Insert, string, List<EntityObject>>>();
            string section = null;
            Block block = null;
            for (int r = 0; r < records.Count; r++)
            {
                Record rec = records[r];
                if (rec.Type == "SECTION") section = rec.Value(2);
                else if (rec.Type == "ENDSEC") section = null;
                else if (section == "TABLES" && rec.Type == "LAYER") doc.Layers.Get(rec.Value(2)).Color = rec.Colour("7");
                else if (section == "BLOCKS" && rec.Type == "BLOCK")
                {
                    block = new Block(rec.Value(2)) { Layer = doc.Layers.Get(rec.Value(8, "0")) };
                    // The blocks of the model and paper space layouts are not blocks of the drawing.
                    if (!Regex.IsMatch(block.Name, @"^\*(Model|Paper)_Space", RegexOptions.IgnoreCase)) doc.Blocks.Items[block.Name] = block;
                }
                else if (rec.Type == "ENDBLK") block = null;
                else if (section == "ENTITIES" || block != null)
                {
                    List<EntityObject> owner = block?.Entities ?? doc.Entities;
                    EntityObject e = Entity(records, ref r);
                    if (e == null) continue;
                    e.Layer = doc.Layers.Get(rec.Value(8, "0"));
                    e.Color = rec.Colour("256");
                    e.Normal = rec.Normal;
                    if (e is Insert insert) inserts.Add(Tuple.Create(insert, rec.Value(2), owner));
                    owner.Add(e);
                }
            }
            // An insert names its block, which may stand later in the file; one whose block is
            // missing is dropped.
            foreach (var i in inserts)
            {
                i.Item1.Block = doc.Blocks[i.Item2];
                if (i.Item1.Block == null) i.Item3.Remove(i.Item1);
            }
            return doc;
        }

        /// <summary>The entity of a record, in world coordinates; null for a type that is skipped.</summary>
        static EntityObject Entity(List<Record> records, ref int r)
        {
            Record rec = records[r];
            Vector3 normal = rec.Normal;
            switch (rec.Type)
            {
                case "LINE":
                    return new Line(rec.Point(10), rec.Point(11));
                case "CIRCLE":
                    return new Circle(Ocs.ToWorld(rec.Point(10), normal), rec.Number(40));
                case "ARC":
                    return new Arc(Ocs.ToWorld(rec.Point(10), normal), rec.Number(40), rec.Number(50), rec.Number(51));
                case "TEXT":
                    var alignment = (TextAlignment)(int.Parse(rec.Value(72, "0")) | int.Parse(rec.Value(73, "0")) << 4);
                    Vector3 at = alignment == TextAlignment.BaselineLeft ? rec.Point(10) : rec.Point(11);
                    return new Text(rec.Value(1, ""), Ocs.ToWorld(at, normal), rec.Number(40)) { Rotation = rec.Number(50), Alignment = alignment };
                case "SOLID":
                    Func<int, Vector2> corner = code => new Vector2(rec.Number(code), rec.Number(code + 10));
                    return new Solid(corner(10), corner(11), corner(12)) { Corners = { [3] = corner(13) }, Elevation = rec.Number(30) };
                case "INSERT":
                    return new Insert(null, Ocs.ToWorld(rec.Point(10), normal)) { Rotation = rec.Number(50) };
                case "POLYLINE":
                    var vertices = new List<Vector3>();
                    while (records[r + 1].Type == "VERTEX") vertices.Add(records[++r].Point(10));
                    if (records[r + 1].Type == "SEQEND") r++;
                    int flags = int.Parse(rec.Value(70, "0"));
                    return (flags & 8) != 0 ? new Polyline(vertices, (flags & 1) != 0) : null;
                default:
                    return null;
            }
        }
    }
}
