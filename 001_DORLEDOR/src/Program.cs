/*
 * Turns labelled points in a DXF drawing into an XML point file. The first command-line argument
 * names an XML parameter file in the startup folder. That file gives the output path, the DXF path
 * and an optional layer name. WczytajDXF loads the drawing with netDxf and turns each text on that
 * layer into a Punkt in LstPkt. ZapiszZENLEVEX then writes those points and a log under a root
 * element with fixed attributes. Main must fill the static path and layer fields before these two
 * calls run, and any failure shows a message box and exits with code 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using netDxf;
using netDxf.Entities;

namespace DORLEDOR
{
    class Program
    {
        public static string SciezkaZENLEVEX;
        public static string SciezkaDXF;
        public static string WarstwaPKT;
        public static DxfDocument dxf = new DxfDocument();

        public class Punkt
        {
            public string Nr;
            public string Kod;
            public double X, Y, Z;
            public int id;
        }
        /// <summary>
        /// WczytajDXF fills this list and ZapiszZENLEVEX reads it, so the list's order becomes the
        /// Id order in the output.
        /// </summary>
        public static List<Punkt> LstPkt = new List<Punkt>();
        public static int IleGrup = 0;
        static void Main(string[] args)
        {
            // Under en-GB, double.ToString writes a period as the decimal point, so a coordinate
            // such as 1234.5 never comes out as 1234,5 in the console or XML.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-GB");
            if (args.Length == 0) { MessageBox.Show("No arguments. ZENLEVEX creation error."); Environment.Exit(1); }
            // The argument is joined to the startup folder with a backslash, so it is read as a
            // name relative to the executable.
            string SSciezka =Application.StartupPath + "\\" + args[0];
            if (!File.Exists(SSciezka)) { MessageBox.Show("No parameter file. ZENLEVEX creation error."); Environment.Exit(1); }
            XmlDocument Dok = new  XmlDocument();
            try
            {
                Dok.Load(SSciezka);
                // If PathZENLEVEX or PathDXF is missing, the indexer returns null and InnerText
                // throws; the catch below turns that into an exit.
                SciezkaZENLEVEX = Dok.DocumentElement.Attributes["PathZENLEVEX"].InnerText;
                SciezkaDXF = Dok.DocumentElement.Attributes["PathDXF"].InnerText;
                // LayerPoints is optional; when it is absent the name is empty, and only a layer
                // with an empty name would then match.
                if (Dok.DocumentElement.Attributes["LayerPoints"] != null) WarstwaPKT = Dok.DocumentElement.Attributes["LayerPoints"].InnerText; else WarstwaPKT = "";
            }
            catch { MessageBox.Show("Error reading " + SSciezka); Environment.Exit(1); }
            WczytajDXF(SciezkaDXF);
            ZapiszZENLEVEX(SciezkaZENLEVEX);
        }
        
        static void CzyscDane()
        {
            LstPkt.Clear();
        }

        static void WczytajDXF(string Sciezka)
        {
            try
            {
                Console.WriteLine("Read DXF: " + Sciezka);
                dxf = DxfDocument.Load(Sciezka);
            }
            catch { MessageBox.Show("Error reading DXF file: " + Sciezka); Environment.Exit(1); }
            // Both names are upper-cased, so the match ignores case: "pkt" finds layer "PKT". When
            // several layers match, the first one is used.
            var warstwa = dxf.Layers.FirstOrDefault(a => a.Name.ToUpper() == WarstwaPKT.ToUpper());
            if (warstwa == null) { MessageBox.Show("No " + WarstwaPKT + " layer in DXF file: " + Sciezka); Environment.Exit(1); }
            // Only Text entities are read, and their Layer is compared by reference with the layer
            // object found above.
            IEnumerable<Text> Wpisy = dxf.Texts.Where(a => a.Layer == warstwa);
            foreach (Text t in Wpisy)
            {
                Punkt p = new Punkt();
                // The text's string becomes the point number, and all three coordinates come from
                // the text's insertion position.
                p.Nr = t.Value;
                p.X = t.Position.X;
                p.Y = t.Position.Y;
                p.Z = t.Position.Z;
                // A DXF text carries no code, so every point gets an empty code.
                p.Kod = "";
                LstPkt.Add(p);
                Console.WriteLine("Point: " + p.Nr + " " + p.X.ToString() + " " + p.Y.ToString() + " " + p.Z.ToString());
            }
        }

        static void ZapiszZENLEVEX(string Sciezka)
        {
            string lciag = "";
            // Each log line ends with a space followed by CR LF.
            string NP = " \r\n";
            
            XmlDocument DokZENLEVEX = new XmlDocument();
            // An empty encoding and an empty standalone value leave both out of the XML
            // declaration.
            XmlDeclaration OpisPliku = DokZENLEVEX.CreateXmlDeclaration("1.0", "", "");
            DokZENLEVEX.AppendChild(OpisPliku);
            XmlElement Els = DokZENLEVEX.CreateElement("GarvevioDC_Data");
            XmlNode Ndc = DokZENLEVEX.AppendChild(Els);
            XmlAttribute Atrybut0 = DokZENLEVEX.CreateAttribute("GarvevioDCFileID");
            Atrybut0.InnerText = "ds38gtGAA%@";
            Ndc.Attributes.Append(Atrybut0);
            XmlAttribute Atrybut1 = DokZENLEVEX.CreateAttribute("FileVersion");
            Atrybut1.InnerText = "1";
            Ndc.Attributes.Append(Atrybut1);
            XmlAttribute Atrybut2 = DokZENLEVEX.CreateAttribute("SoftwareName");
            Atrybut2.InnerText = "DXF_ZENLEVEX";
            Ndc.Attributes.Append(Atrybut2);
            XmlAttribute Atrybut3 = DokZENLEVEX.CreateAttribute("SoftwareVersion");
            Atrybut3.InnerText = "1.00";
            Ndc.Attributes.Append(Atrybut3);
            XmlAttribute Atrybut4 = DokZENLEVEX.CreateAttribute("CustomizedFor");
            Atrybut4.InnerText = "";
            Ndc.Attributes.Append(Atrybut4);
            XmlAttribute Atrybut5 = DokZENLEVEX.CreateAttribute("CustomizedVer");
            Atrybut5.InnerText = "";
            Ndc.Attributes.Append(Atrybut5);
            // The log starts with a blank line, a line naming the source DXF, and another blank
            // line, then adds one line per point.
            lciag += NP;
            lciag += ("Points imported from " + SciezkaDXF + NP);
            lciag += NP;
            for (int i = 0; i < LstPkt.Count; i++)
            {
                XmlElement ElPkt = DokZENLEVEX.CreateElement("Point");
                // Id is the 0-based list index, so the third text read gets Id 2.
                ElPkt.SetAttribute("Id", i.ToString());
                ElPkt.SetAttribute("No", LstPkt[i].Nr);
                ElPkt.SetAttribute("X", LstPkt[i].X.ToString());
                ElPkt.SetAttribute("Y", LstPkt[i].Y.ToString());
                ElPkt.SetAttribute("Z", LstPkt[i].Z.ToString());
                ElPkt.SetAttribute("Code", LstPkt[i].Kod);
                Ndc.AppendChild(ElPkt);
                lciag += ("Point: " + LstPkt[i].Nr + " " + LstPkt[i].X.ToString() + " " + LstPkt[i].Y.ToString() + " " + LstPkt[i].Z.ToString() + " " + LstPkt[i].Kod + NP);
            }
            XmlElement ElLog = DokZENLEVEX.CreateElement("Log");
            // The whole accumulated log is stored as a single attribute value rather than as child
            // nodes.
            ElLog.SetAttribute("LogText", lciag);
            Ndc.AppendChild(ElLog);
            
            Console.WriteLine("Saving: " + Sciezka);
            try { DokZENLEVEX.Save(Sciezka); }
            catch { MessageBox.Show("Error saving ZENLEVEX file: " + Sciezka); Environment.Exit(1); }
        }
    }
}
