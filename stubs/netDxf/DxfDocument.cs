// A small stand-in for the netDxf library: only the members that DORLEDOR calls, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Header;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf
{
    /// <summary>A drawing: its layers, blocks, model-space entities and groups.</summary>
    public class DxfDocument
    {
        internal readonly List<EntityObject> Entities = new List<EntityObject>();

        public DxfDocument() { Layers.Add(new Layer("0")); }

        public Layers Layers { get; } = new Layers();
        public BlockRecords Blocks { get; } = new BlockRecords();
        public List<Group> Groups { get; } = new List<Group>();
        public HeaderVariables DrawingVariables { get; } = new HeaderVariables();
        public IEnumerable<Text> Texts => Entities.OfType<Text>();

        public void AddEntity(EntityObject entity) { Entities.Add(entity); }

        /// <summary>Reads an ASCII DXF file; throws when the file is missing or is not DXF.</summary>
        public static DxfDocument Load(string file) => DxfReader.Read(file);

        /// <summary>Writes the drawing as an ASCII DXF file (AutoCAD 2000); throws when it can't be written.</summary>
        public void Save(string file, bool isBinary)
        {
            if (isBinary) throw new NotSupportedException("The stand-in writes ASCII DXF only.");
            File.WriteAllText(file, new DxfWriter().Write(this));
        }
    }
}
