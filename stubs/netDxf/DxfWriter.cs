// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf
{
    /// <summary>Writes a drawing as the group-code and value pairs of an ASCII DXF file.</summary>
    internal class DxfWriter
    {
        StringBuilder sb = new StringBuilder();
        readonly Dictionary<object, string> handles = new Dictionary<object, string>();

        /// <summary>The unique hexadecimal handle of an entity or table record, given on first use.</summary>
        internal string Handle(object item)
        {
            if (!handles.TryGetValue(item, out string handle)) handles[item] = handle = (handles.Count + 1).ToString("X");
            return handle;
        }

        internal void Pair(int code, string value)
        {
            // Characters outside ASCII are written as the DXF format's \U+XXXX escapes.
            value = System.Text.RegularExpressions.Regex.Replace(value ?? "", "[^\\x00-\\x7F]", m => string.Format("\\U+{0:X4}", (int)m.Value[0]));
            sb.Append(code).Append("\r\n").Append(value).Append("\r\n");
        }

        internal void Pair(int code, double value) { Pair(code, value.ToString("R", CultureInfo.InvariantCulture)); }

        internal void Pair(int code, int value) { Pair(code, value.ToString(CultureInfo.InvariantCulture)); }

        internal void Point(int code, Vector3 p)
        {
            Pair(code, p.X);
            Pair(code + 10, p.Y);
            Pair(code + 20, p.Z);
        }

        /// <summary>The start of a record: its type, handle, layer, colour and subclass.</summary>
        internal void Record(object item, Layer layer, AciColor color, string type, string subclass)
        {
            Pair(0, type);
            Pair(5, Handle(item));
            Pair(100, "AcDbEntity");
            Pair(8, layer?.Name ?? "0");
            if (color != null) Colour(color);
            if (subclass != null) Pair(100, subclass);
        }

        internal void Entity(EntityObject e, string type, string subclass) { Record(e, e.Layer, e.Color, type, subclass); }

        void Colour(AciColor color)
        {
            Pair(62, (int)color.Index);
            if (color.UseTrueColor) Pair(420, color.Rgb);
        }

        internal string Write(DxfDocument doc)
        {
            // Every block that the drawing holds or that an insert uses, once by name, and every
            // layer that an entity or block names.
            var blocks = new List<Block>();
            var layers = doc.Layers.ToList();
            void Use(Layer layer)
            {
                if (layer != null && !layers.Exists(l => string.Equals(l.Name, layer.Name, StringComparison.OrdinalIgnoreCase))) layers.Add(layer);
            }
            void Walk(IEnumerable<EntityObject> entities)
            {
                foreach (EntityObject e in entities)
                {
                    Use(e.Layer);
                    if (e is Insert insert) Add(insert.Block);
                }
            }
            void Add(Block block)
            {
                if (blocks.Exists(b => string.Equals(b.Name, block.Name, StringComparison.OrdinalIgnoreCase))) return;
                blocks.Add(block);
                Use(block.Layer);
                Walk(block.Entities);
            }
            foreach (Block block in doc.Blocks.Items.Values) Add(block);
            Walk(doc.Entities);

            // Only a LAYER table is written here, while netDxf's writer also writes the other
            // symbol tables, such as line types, text styles and block records, and a CLASSES
            // section.
            Section("TABLES");
            Pair(0, "TABLE");
            Pair(2, "LAYER");
            Pair(5, Handle(new object()));
            Pair(100, "AcDbSymbolTable");
            Pair(70, layers.Count);
            foreach (Layer layer in layers)
            {
                Pair(0, "LAYER");
                Pair(5, Handle(layer));
                Pair(100, "AcDbSymbolTableRecord");
                Pair(100, "AcDbLayerTableRecord");
                Pair(2, layer.Name);
                Pair(70, 0);
                Colour(layer.Color);
                Pair(6, "CONTINUOUS");
            }
            Pair(0, "ENDTAB");
            Pair(0, "ENDSEC");

            Section("BLOCKS");
            foreach (Block block in blocks)
            {
                Record(block, block.Layer, null, "BLOCK", "AcDbBlockBegin");
                Pair(2, block.Name);
                Pair(70, 0);
                Point(10, new Vector3(0, 0, 0));
                Pair(3, block.Name);
                Pair(1, "");
                foreach (EntityObject e in block.Entities) e.Write(this);
                Record(new object(), block.Layer, null, "ENDBLK", "AcDbBlockEnd");
            }
            Pair(0, "ENDSEC");

            Section("ENTITIES");
            foreach (EntityObject e in doc.Entities) e.Write(this);
            Pair(0, "ENDSEC");

            // The root dictionary names ACAD_GROUP, which names each group; a group lists the
            // handles of its entities that the drawing holds.
            Section("OBJECTS");
            string root = Handle(new object()), groups = Handle(new object());
            var inModel = new HashSet<EntityObject>(doc.Entities);
            Pair(0, "DICTIONARY");
            Pair(5, root);
            Pair(100, "AcDbDictionary");
            Pair(3, "ACAD_GROUP");
            Pair(350, groups);
            Pair(0, "DICTIONARY");
            Pair(5, groups);
            Pair(330, root);
            Pair(100, "AcDbDictionary");
            foreach (Group g in doc.Groups)
            {
                Pair(3, g.Name);
                Pair(350, Handle(g));
            }
            foreach (Group g in doc.Groups)
            {
                Pair(0, "GROUP");
                Pair(5, Handle(g));
                Pair(330, groups);
                Pair(100, "AcDbGroup");
                Pair(300, "");
                Pair(70, 0);
                Pair(71, 1);
                foreach (EntityObject e in g.Entities) if (inModel.Contains(e)) Pair(340, Handle(e));
            }
            Pair(0, "ENDSEC");
            Pair(0, "EOF");

            StringBuilder body = sb;
            sb = new StringBuilder();
            Section("HEADER");
            // The version is always written as AC1015 with just four header variables, whereas
            // netDxf writes the version held in the drawing's AcadVer variable along with many
            // more header variables.
            Pair(9, "$ACADVER");
            Pair(1, "AC1015");
            Pair(9, "$AUNITS");
            Pair(70, (int)doc.DrawingVariables.AUnits);
            Pair(9, "$AUPREC");
            Pair(70, (int)doc.DrawingVariables.AUprec);
            Pair(9, "$HANDSEED");
            Pair(5, (handles.Count + 1).ToString("X"));
            Pair(0, "ENDSEC");
            return sb.Append(body).ToString();
        }

        void Section(string name)
        {
            Pair(0, "SECTION");
            Pair(2, name);
        }
    }
}
