/*
 * Builds one DXF drawing from XML survey data. A parameter file named on the command line gives
 * the paths and display settings. An input file supplies points, flanges, circles and planes, an
 * optional deflection file supplies arrow endpoints and arrow styling, and an optional DXF
 * supplies a logo block. Main reads the parameters, then calls the point loader, the arrow loader,
 * the logo loader and ZapiszDXF in that order; the loaders fill static lists and settings that
 * ZapiszDXF and DodajStrzalke read. ZapiszDXF may swap the shared document for a template, reuses
 * or adds the Survey, TPDATA and Deflections layers, builds blocks, draws each list and saves. If
 * reading, parsing or saving fails, a message box appears and the process exits with code 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using netDxf;
using netDxf.Blocks;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Objects;
using netDxf.Tables;
using netDxf.Units;
using netDxf.Header;

namespace DORLEDOR
{
    /// <summary>
    /// All state lives in static fields, so the loaders, ZapiszDXF and DodajStrzalke share settings
    /// and lists without passing them as arguments; the nested classes at the end are plain records
    /// that the XML loaders fill field by field.
    /// </summary>
    class Program
    {
        /// <summary>
        /// The drawing that every entity is added to. ZapiszDXF may replace this instance with a
        /// loaded template before it adds anything, so nothing may be added to it earlier;
        /// DodajStrzalke is only called from ZapiszDXF after that replacement, so its entities land
        /// in the final document.
        /// </summary>
        public static netDxf.DxfDocument dxf = new netDxf.DxfDocument();
        /// <summary>
        /// Set by WczytajLogo only when a logo path is given; while it stays null, ZapiszDXF skips
        /// the logo insert above each flange box.
        /// </summary>
        public static netDxf.DxfDocument dxfLogo;
        /// <summary>
        /// The lists are filled by WczytajZENLEVEX (points, flanges, circles, planes) and
        /// WczytajStrzalki (arrows), emptied by CzyscDane, and drawn by ZapiszDXF in list order.
        /// </summary>
        public static List<Punkt> LstPkt = new List<Punkt>();  //lista punktów
        public static List<Flange> LstFl = new List<Flange>();  //lista flanż
        public static List<Cr> LstCr = new List<Cr>(); //lista kół
        public static List<Pl> LstPl = new List<Pl>();  //lista płaszczyzn
        public static List<Strzalka> LstSt = new List<Strzalka>(); //lista strzałek odchyleń
        /// <summary>
        /// Arrow head blocks in the deflection colour and in the alert colour. ZapiszDXF creates
        /// both only when the deflection file path is not blank, which is also the only case in
        /// which LstSt can hold items, so DodajStrzalke never runs before they exist.
        /// </summary>
        public static Block Arr;
        public static Block ArrAlert;
        /// <summary>
        /// Running count used to name each arrow group G1, G2 and so on. It rises on every
        /// DodajStrzalke call, including calls that draw nothing because the segment has zero
        /// length, so group numbers stay unique within a run but can skip values.
        /// </summary>
        public static int IleGrup = 0;
        /// <summary>
        /// Sphere block inserted at the anchor of every deflection arrow; it is built under the
        /// same blank-path condition as Arr and ArrAlert.
        /// </summary>
        public static Block S;
        /// <summary>
        /// Normal shared by all arrow labels when DescriptionParallel is set. ZapiszDXF fills it
        /// from ViewFrom before any arrow is drawn; a ViewFrom outside 1 to 4 leaves it at its
        /// default (0,0,0).
        /// </summary>
        public static double DPx;
        public static double DPy;
        public static double DPz;
        /// <summary>
        /// Threshold for the flange deflection labels and symbols: a deflection length whose
        /// absolute value reaches it is always drawn; a smaller one is drawn only when
        /// AlwaysShowDeflection is set, and then in green.
        /// </summary>
        public static double minNEHzVdefl;
        /// <summary>
        /// Same role as minNEHzVdefl but for the absolute OPCRCorr of a flange: it decides whether
        /// the bolt view and its captions are drawn, and whether they are green.
        /// </summary>
        public static double minBoltCorr;
        /// <summary>
        /// Unit text appended directly after each deflection and OPCR value in the flange labels,
        /// with no space between number and unit.
        /// </summary>
        public static string Jednostka;
        public static bool AlwaysShowDeflection;
        /// <summary>
        /// 0 draws a magenta circle at each survey point and 1 a magenta cross; any other value
        /// leaves only the point number text.
        /// </summary>
        public static int SymbolForPoints;
        /// <summary>
        /// Colour string for the TPDATA layer, decoded by DajKolor; it overrides the colour of a
        /// TPDATA layer that came from the template.
        /// </summary>
        public static string DXFACIColorTPDATA;
        /// <summary>
        /// When false, circles and planes are drawn without their leader line, name text and
        /// underline; the shapes themselves are always drawn.
        /// </summary>
        public static bool DXFShowCircleDesc;
        public static bool DXFShowPlaneDesc;

        //Parametry z XML
        public static string Sciezka; //Ścieżka pliku wejścowego
        public static string SciezkaDXF; //Ścieżka pliku wyjściowego
        /// <summary>
        /// A blank template, deflection or logo path skips that step: the drawing starts from an
        /// empty document, no sphere, arrow blocks or arrows are made, or no logo is inserted.
        /// </summary>
        public static string SciezkaTemplate; //Ścieżka template dla DXF
        public static string SciezkaStrzalki;//Ścieżka pliku z opisem reperów
        public static string SciezkaLogo; //ściezka logo

        /// <summary>
        /// True scales each arrow component by ScaleFactor, so length shows size; false gives every
        /// component the fixed length ArrowLenghtIfNotProportional and lets only the label show
        /// size.
        /// </summary>
        public static bool ProportionalArrows;
        /// <summary>
        /// Radius of the Sphere block drawn around each arrow anchor.
        /// </summary>
        public static double  CircleRadius;
        /// <summary>
        /// An arrow component whose absolute deviation is strictly greater than this is drawn as an
        /// alert, with AlertColor and the ArrowAlarm head.
        /// </summary>
        public static double AlarmValue;
        /// <summary>
        /// Text height of arrow labels; it also sets the label offset of 0.3 times this value away
        /// from the arrow tip.
        /// </summary>
        public static double FontHeight;
        /// <summary>
        /// Multiplier from deviation to drawn length in proportional mode: a deviation of 0.005
        /// with a factor of 1000 gives a 5-unit arrow.
        /// </summary>
        public static double  ScaleFactor;
        /// <summary>
        /// Also sizes every arrow head: the head height is 0.3 of this value both in the Arrow
        /// blocks and in DodajStrzalke, and the two must agree for the tip to land on the segment
        /// end.
        /// </summary>
        public static double  ArrowLenghtIfNotProportional;
        /// <summary>
        /// Values 1 to 4 pick a plan diagonal to read the drawing from: (+X,+Y), (+X,−Y), (−X,−Y)
        /// and (−X,+Y) in that order, as used by the label flipping in DodajStrzalke and by
        /// DPx/DPy/DPz.
        /// </summary>
        public static int ViewFrom;
        /// <summary>
        /// Decimal places of arrow labels and of the test that decides whether a component counts
        /// as zero.
        /// </summary>
        public static int RoundTo;
        /// <summary>
        /// Prefixes + or − to each non-zero deviation label; without it labels show the absolute
        /// value only.
        /// </summary>
        public static bool AlwaysAddSign;
        /// <summary>
        /// Gives every arrow label the fixed normal DPx/DPy/DPz and turns the heads of vertical
        /// arrows toward the chosen view.
        /// </summary>
        public static bool DescriptionParallel;
        /// <summary>
        /// Colour strings decoded by DajKolor for normal and alert arrows; the normal one also
        /// colours the sphere and the Arrow block.
        /// </summary>
        public static string DefelctionColor;
        public static string AlertColor;
        /// <summary>
        /// Appends a star to the label of an alert arrow.
        /// </summary>
        public static bool MarkAlert;

        /// <summary>
        /// Entry point; args[0] names the parameter file relative to the executable's folder, and
        /// any further arguments are ignored.
        /// </summary>
        static void Main(string[] args)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");
                       
            // With no argument there is no parameter file to find; the process ends with exit code
            // 1 after the message is dismissed.
            if (args.Length == 0)
            {
                MessageBox.Show("No arguments. Dxf creation error.");
                Environment.Exit(1);
            }

            // The argument is appended to the startup folder with a backslash, so it must be a
            // file name or relative path; an absolute path would not resolve.
            string SciezkaXml = Application.StartupPath + @"\" + args[0];

            if (!File.Exists(SciezkaXml))
            {
                MessageBox.Show("No parameter file. Dxf creation error.");
                Environment.Exit(1);
            }

            // A null resolver stops the loader from fetching external resources, such as a DTD,
            // that the file refers to.
            XmlDocument Xml = new XmlDocument();
            Xml.XmlResolver = null;

            try
            {
                // Every root attribute read below is required: a missing one makes the indexer
                // return null, the InnerText access throws, and the catch ends the program; an
                // unparsable number or boolean ends it the same way.
                Xml.Load(SciezkaXml);
                Sciezka = (Xml.DocumentElement.Attributes["Path"].InnerText);//input file
                SciezkaDXF = (Xml.DocumentElement.Attributes["PathDXF"].InnerText);//output file
                SciezkaTemplate = (Xml.DocumentElement.Attributes["PathTemplate"].InnerText);//Template path
                SciezkaStrzalki = (Xml.DocumentElement.Attributes["PathDeflections"].InnerText);//Arrow descriptions
                SciezkaLogo = (Xml.DocumentElement.Attributes["LogoFile"].InnerText);//logo
                Jednostka = Xml.DocumentElement.Attributes["Unit"].InnerText;                
                minNEHzVdefl = Convert.ToDouble(Xml.DocumentElement.Attributes["minNEHzVdefl"].InnerText);
                minBoltCorr = Convert.ToDouble(Xml.DocumentElement.Attributes["minBoltCorr"].InnerText);
                // Convert.ToBoolean accepts only True or False, in any letter case and with
                // surrounding spaces allowed; 1 or yes would throw.
                AlwaysShowDeflection = Convert.ToBoolean(Xml.DocumentElement.Attributes["AlwaysShowDeflection"].InnerText);
                SymbolForPoints = Convert.ToInt32(Xml.DocumentElement.Attributes["SymbolForPoints"].InnerText);
                DXFACIColorTPDATA = Xml.DocumentElement.Attributes["DXFACIColorTPDATA"].InnerText;
                DXFShowCircleDesc = Convert.ToBoolean(Xml.DocumentElement.Attributes["DXFShowCircleDesc"].InnerText);
                DXFShowPlaneDesc = Convert.ToBoolean(Xml.DocumentElement.Attributes["DXFShowPlaneDesc"].InnerText);
            }
            catch
            {
                MessageBox.Show("Error reading " + SciezkaXml);
                Environment.Exit(1);
            }

            // Order matters: the input and deflection loaders fill the lists and arrow settings,
            // WczytajLogo sets dxfLogo, and only then does ZapiszDXF read all of them.
            WczytajZENLEVEX(Sciezka);
            WczytajStrzalki(SciezkaStrzalki);
            WczytajLogo(SciezkaLogo);
            ZapiszDXF(SciezkaDXF, SciezkaTemplate);
        }

        /// <summary>
        /// Converts a colour setting into an AciColor. A leading 'T' means true colour: the rest is
        /// parsed as an int and used as an ARGB integer, for example "T255" gives FromArgb(255),
        /// which has blue 255. Anything else is an ACI index, parsed as a short. Text that does not
        /// parse falls back to index 1. An empty string throws, because DxfKolor[0] is read first.
        /// </summary>
        static AciColor DajKolor (string  DxfKolor)
        {
            AciColor kolor = new AciColor();
            short shorttmp = 0;
            int inttmp = 0;
            if (DxfKolor[0] == 'T')
            {
                kolor.UseTrueColor = true;
                if (!int.TryParse(DxfKolor.Substring(1), out inttmp))
                {
                    kolor.UseTrueColor = false;
                    kolor.Index = 1;
                }
                else
                {
                    kolor.FromColor(System.Drawing.Color.FromArgb(inttmp));
                }
            }
            else
            {
                kolor.UseTrueColor = false;
                if (!short.TryParse(DxfKolor, out shorttmp))
                {
                    shorttmp = 1;
                }
                kolor.Index = shorttmp;
            }
            return kolor;
        }

        //Czyścimy dane
        static void CzyscDane()
        {
            // Called only after the input file has loaded. It also empties LstSt, but Main reads
            // the deflection file after this point, so arrows are not lost.
            LstPkt.Clear();
            LstFl.Clear();
            LstCr.Clear();
            LstPl.Clear();
            LstSt.Clear();
        }

        //Obliczenia
        
        static double dx(double Az, double Dl)
        {
            // Zwraca przyrost współrzędnej X dla podanej długości(Dl)
            if (Dl < 0) throw new ArgumentException("Length can not be negative");
            if (Dl == 0) return 0.0;
            // Whatever the quadrant, each branch equals Dl·cos(Az): for example −Dl·cos(π − Az) in
            // the second quadrant is Dl·cos(Az). The angle runs from +X toward +Y, as in the
            // flange profile loop. Example: Az = π/3 and Dl = 10 give 5.
            if (Az <= (Math.PI / 2))
                return Dl * Math.Cos(Az);
            else if (Az > (Math.PI / 2) && Az <= (Math.PI))
                return -Dl * Math.Cos(Math.PI - Az);
            else if (Az > (Math.PI) && Az <= (3 * Math.PI / 2))
                return -Dl * Math.Cos(Az - Math.PI);
            else
                return Dl * Math.Cos((Math.PI * 2) - Az);
        }//dx

        /// <summary>
        /// Counterpart of dx for the Y increment: every branch equals Dl·sin(Az), so Az = π/6 with
        /// Dl = 10 gives 5 and Az = 4π/3 gives about −8.66. A negative length throws; zero returns
        /// 0.
        /// </summary>
        static double dy(double Az, double Dl)
        {
            // Zwraca przyrost współrzędnej Y dla podanej długości(Dl)
            if (Dl < 0) throw new ArgumentException("Length can not be negative");
            if (Dl == 0.0) return 0.0;
            if (Az <= (Math.PI / 2))
                return Dl * Math.Sin(Az);
            else if (Az > (Math.PI / 2) && Az <= (Math.PI))
                return Dl * Math.Sin(Math.PI - Az);
            else if (Az > (Math.PI) && Az <= (3 * Math.PI / 2))
                return -Dl * Math.Sin(Az - Math.PI);
            else
                return -Dl * Math.Sin((Math.PI * 2) - Az);
        }//dy

        /// <summary>
        /// Adds kat to azymut and wraps the sum into [0, 2π) by whole turns: 6.0 + 1.0 gives 7.0 −
        /// 2π ≈ 0.717, and 0.5 − 1.0 gives −0.5 + 2π ≈ 5.783. A negative azymut returns the value
        /// 999999 instead of throwing.
        /// </summary>
        static double Dodaj_do_azymutu(double azymut, double kat)
        {
            // azymut i kat są w radianach
            // jeżeli azymut jest ujemny to funkcja zwraca wartość 999999
            // sprawdzanie poprawności azymutu i kąta
            if (azymut < 0.0)
            {
                return 999999.0;
            }

            // tworzenie azymutu
            if (kat < 0.0)
            {
                double azym = azymut + kat;
                if (azym < 0.0)
                {
                    do
                    {
                        azym = azym + 2 * Math.PI;
                    } while (azym < 0.0);
                }
                return azym;
            }
            else
            {
                double azym = azymut + kat;
                if (azym >= (2 * Math.PI))
                {
                    do
                    {
                        azym = azym - (2 * Math.PI);
                    } while (azym >= (2 * Math.PI));
                }
                return azym;
            }
        }//funkcja: Dodaj_do_azymutu      

        /// <summary>
        /// Angle of the direction P1→P2 counted from the first axis toward the second, in [0, 2π).
        /// Atan gives the reference angle, Abs drops its sign and the quadrant tests rebuild the
        /// full angle: (0,0)→(−1,1) gives arg π/4 and result 3π/4. Callers pass Y as the first
        /// coordinate, which makes the result a plan bearing from +Y turning toward +X.
        /// </summary>
        static double az(double x1, double y1, double x2, double y2)
        {
            // Funkcja zwraca azymut wyznaczony ze współrzędnych 
            // dwóch punktów P1(x1,y1), P2(x2,y2) w radianach
            // lub -1 gdy punkty są identyczne            
            double Dx = x2 - x1;
            double Dy = y2 - y1;
            double fi = -1.0;
            // Identical points have no direction and return −1; as −1 is below π, callers that
            // test for a bearing above π treat such input as not above π.
            if (Dx == 0.0 && Dy == 0.0)
                return -1.0;
            else if (Dx == 0.0)
            {
                if (Dy > 0.0) return ((Math.PI) / 2.0);
                else return (3.0 * Math.PI) / 2.0;
            }
            else
            {
                double arg = Math.Atan(Dy / Dx);
                arg = Math.Abs(arg);
                if (Dx >= 0.0 && Dy >= 0.0) fi = arg;
                if (Dx < 0.0 && Dy < 0.0) fi = Math.PI + arg;
                if (Dx < 0.0 && Dy >= 0.0) fi = Math.PI - arg;
                if (Dx >= 0.0 && Dy < 0.0) fi = (Math.PI * 2.0) - arg;
                return fi;
            }
        }//funkcja: az        

        /// <summary>
        /// Angle from the arccosine of the normalised dot product, so it lies in [0, π]: (0,0,1)
        /// and (1,0,1) give π/4. A zero-length vector returns 0 instead of dividing by zero.
        /// </summary>
        static double KatWekt(double ux, double uy, double uz, double wx, double wy, double wz)
        {//Wyznacza kąt miedzy wektorami w radianach
            double dlu=Math.Sqrt(ux*ux+uy*uy+uz*uz);
            double dlw = Math.Sqrt(wx*wx+wy*wy+wz*wz);
            if (dlu== 0 | dlw== 0) return 0;
            return Math.Acos(((ux * wx + uy * wy + uz * wz) / (dlu*dlw)));
        }//kąt między wektorami

        //Konwersje
        static string FloatToStrFlangeFlagXYZ(double Wartosc)
        {
            // Whole-number text for the box coordinates, for example 1234.6 gives 1235.
            return Wartosc.ToString("F0");
        }

        static string FloatToStrAngle(double Wartosc)
        {
            // Two decimals for angles in degrees, for example 1.23456 gives 1.23.
            return Wartosc.ToString("F2");
        }

        static string FloatToStrDeflAndOPCR(double Wartosc)
        {
            // One decimal for deflection lengths and OPCR values, for example 2.46 gives 2.5.
            return Wartosc.ToString("F1");
        }

        static double RadToDeg(double Kat)
        {
            // π/2 gives 90; callers use it for the flange angle fields, which are in radians.
            return (Kat* 180.0)/ Math.PI;
        }

        /// <summary>
        /// Cross product v × u, written into xOut/yOut/zOut. Example: (1,0,0) × (0,1,0) gives
        /// (0,0,1). The returned sum of the components is not used by any caller.
        /// </summary>
        static double IlKart(double v1, double v2, double v3, double u1, double u2, double u3, ref double xOut, ref double yOut, ref double zOut)
        {
            // uklad 3D
            xOut = u2 * v3 - u3 * v2;
            // Read with xOut above, the three lines form u × v: with v = (1,0,0) and u = (0,1,0)
            // the z line gives 0·0 − 1·1 = −1. Callers pass the vector first and an axis second,
            // so they receive axis × vector.
            yOut = u3 * v1 - u1 * v3;
            zOut = u1 * v2 - u2 * v1;
            return xOut + yOut + zOut;
        }

        static void WczytajZENLEVEX(string Sciezka)
        {
            // A blank input path loads nothing and leaves the point, flange, circle and plane
            // lists as they are, which at startup is empty.
            if (Sciezka.Trim()=="") return;
            
            Console.WriteLine("Read XML (ZENLEVEX): " + Sciezka);

            // Refer to this XML doc  while reading
            XmlDocument Xml = new XmlDocument();
            Xml.XmlResolver = null;

            try
            {
                // Only direct children of the root are read; each becomes one record chosen by its
                // element name, and names are matched with exact letter case.
                Xml.Load(Sciezka);
                Console.WriteLine("Loading...");
                // Clearing happens after a successful Load and before parsing; a parse error
                // partway through still ends the process in the catch below.
                CzyscDane();
                Console.WriteLine("Clear data...");

                foreach (XmlNode TagNode in Xml.DocumentElement.ChildNodes)
                {
                    Console.WriteLine("Node: "+TagNode.Name);
                    switch (TagNode.Name)
                    {

                        case "Point":
                            Console.WriteLine("Point");
                            Punkt TP = new Punkt();

                            // Each console line marks the attribute just read, so when a Point
                            // fails the last printed line shows how far parsing got.
                            TP.Nr = TagNode.Attributes["No"].InnerText;
                            Console.WriteLine("Nr");
                            TP.Kod = TagNode.Attributes["Code"].InnerText;
                            Console.WriteLine("Kod");
                            // Id must parse as an integer and X, Y and Z as doubles with a dot
                            // decimal separator.
                            TP.id = Convert.ToInt32(TagNode.Attributes["Id"].InnerText);
                            Console.WriteLine("id");
                            TP.X = Convert.ToDouble(TagNode.Attributes["X"].InnerText);
                            Console.WriteLine("X");
                            TP.Y = Convert.ToDouble(TagNode.Attributes["Y"].InnerText);
                            Console.WriteLine("Y");
                            TP.Z = Convert.ToDouble(TagNode.Attributes["Z"].InnerText);
                            Console.WriteLine("Z");
                            LstPkt.Add(TP);
                            Console.WriteLine("Add");
                            Console.WriteLine(TP.Nr); 
                            break;


                        case "FLANGE":
                            // A flange carries its own TP, BP and SrFace points; they are not
                            // added to LstPkt, so they get cross markers from the flange loop
                            // rather than point symbols and numbers.
                            Flange Flange = new Flange();
                            Flange.Nazwa = TagNode.Attributes["Name"].InnerText;
                            Flange.Nr = TagNode.Attributes["No"].InnerText;
                            Flange.TP = new Punkt();
                            Flange.TP.Nr = TagNode.Attributes["TP.No"].InnerText;
                            Flange.TP.X = Convert.ToDouble(TagNode.Attributes["TP.X"].InnerText);
                            Flange.TP.Y = Convert.ToDouble(TagNode.Attributes["TP.Y"].InnerText);
                            Flange.TP.Z = Convert.ToDouble(TagNode.Attributes["TP.Z"].InnerText);
                            Flange.TP.Kod = TagNode.Attributes["TP.Code"].InnerText;
                            Flange.BP = new Punkt();
                            Flange.BP.Nr = TagNode.Attributes["BP.No"].InnerText;
                            Flange.BP.X = Convert.ToDouble(TagNode.Attributes["BP.X"].InnerText);
                            Flange.BP.Y = Convert.ToDouble(TagNode.Attributes["BP.Y"].InnerText);
                            Flange.BP.Z = Convert.ToDouble(TagNode.Attributes["BP.Z"].InnerText);
                            Flange.BP.Kod = TagNode.Attributes["BP.Code"].InnerText;
                            Flange.SrFace = new Punkt();
                            Flange.SrFace.Nr = TagNode.Attributes["SrFace.No"].InnerText;
                            Flange.SrFace.X = Convert.ToDouble(TagNode.Attributes["SrFace.X"].InnerText);
                            Flange.SrFace.Y = Convert.ToDouble(TagNode.Attributes["SrFace.Y"].InnerText);
                            Flange.SrFace.Z = Convert.ToDouble(TagNode.Attributes["SrFace.Z"].InnerText);
                            Flange.SrFace.Kod = TagNode.Attributes["SrFace.Code"].InnerText;
                            // Dia, DiaRF, Thc, ThcRF and ThcLAP shape the flange block in
                            // ZapiszDXF; the DeflDl values are compared with minNEHzVdefl and
                            // printed with one decimal, while the Defl values go through RadToDeg,
                            // so they are radians.
                            Flange.Dia = Convert.ToDouble(TagNode.Attributes["Dia"].InnerText);
                            Flange.DiaRF = Convert.ToDouble(TagNode.Attributes["DiaRF"].InnerText);
                            Flange.Thc = Convert.ToDouble(TagNode.Attributes["Thc"].InnerText);
                            Flange.ThcRF = Convert.ToDouble(TagNode.Attributes["ThcRF"].InnerText);
                            Flange.ThcLAP = Convert.ToDouble(TagNode.Attributes["ThcLAP"].InnerText);
                            Flange.DiaBolt = Convert.ToDouble(TagNode.Attributes["DiaBolt"].InnerText);
                            Flange.PCD = Convert.ToDouble(TagNode.Attributes["PCD"].InnerText);
                            Flange.NoBolt = Convert.ToInt32(TagNode.Attributes["NoBolt"].InnerText);
                            Flange.ScriptAs = TagNode.Attributes["ScriptAs"].InnerText;
                            Flange.HzDeflDl = Convert.ToDouble(TagNode.Attributes["HzDeflDl"].InnerText);
                            Flange.VDeflDl = Convert.ToDouble(TagNode.Attributes["VDeflDl"].InnerText);
                            Flange.NDeflDl = Convert.ToDouble(TagNode.Attributes["NDeflDl"].InnerText);
                            Flange.EDeflDl = Convert.ToDouble(TagNode.Attributes["EDeflDl"].InnerText);
                            Flange.HzDefl = Convert.ToDouble(TagNode.Attributes["HzDefl"].InnerText);
                            Flange.VDefl = Convert.ToDouble(TagNode.Attributes["VDefl"].InnerText);
                            Flange.NDefl = Convert.ToDouble(TagNode.Attributes["NDefl"].InnerText);
                            Flange.EDefl = Convert.ToDouble(TagNode.Attributes["EDefl"].InnerText);
                            // ShowHzVDefl selects the horizontal/vertical labels and symbols, and
                            // when false the north/east pair is drawn instead; ShowNEDefl only
                            // moves the data box and lays the bolt-view leader in plan.
                            Flange.PokazHzVDefl = Convert.ToBoolean(TagNode.Attributes["ShowHzVDefl"].InnerText);
                            Flange.PokazNEDefl = Convert.ToBoolean(TagNode.Attributes["ShowNEDefl"].InnerText);
                            Flange.DesignedHzBrg = Convert.ToDouble(TagNode.Attributes["DesignedHzBrg"].InnerText);
                            Flange.DesignedVBrg = Convert.ToDouble(TagNode.Attributes["DesignedVBrg"].InnerText);
                            Flange.MeanBHCorr = Convert.ToDouble(TagNode.Attributes["MeanBHCorr"].InnerText);
                            Flange.OPCRCorr = Convert.ToDouble(TagNode.Attributes["OPCRCorr"].InnerText);
                            // BoltSquare 2 selects the two-bolt views; 1 selects the one-bolt
                            // views and adds the ONE BOLT SQUARE caption; any other value gets the
                            // one-bolt view without caption.
                            Flange.BoltSquare = Convert.ToInt32(TagNode.Attributes["BoltSquare"].InnerText);
                            Flange.FlType = TagNode.Attributes["FlType"].InnerText;
                            Flange.FlClass = TagNode.Attributes["FlClass"].InnerText;
                            Flange.FlFace = TagNode.Attributes["FlFace"].InnerText;
                            Flange.FlEnd = TagNode.Attributes["FlEnd"].InnerText;
                            Flange.FlSize = TagNode.Attributes["FlSize"].InnerText;
                            Flange.Mirrored= Convert.ToBoolean(TagNode.Attributes["Mirrored"].InnerText);
                            Flange.Gap = Convert.ToDouble(TagNode.Attributes["Gap"].InnerText);
                            LstFl.Add(Flange);
                            Console.WriteLine("Flange: " + Flange.Nazwa);    
                            break;

                        case "CIRCLE":
                            // Circle centre, normal (vX, vY, vZ) and radius R; the perpendicular
                            // used for the label is normalised later, so the normal's length does
                            // not move the label.
                            Cr Cr = new Cr();
                            Cr.Nr = TagNode.Attributes["No"].InnerText;
                            Cr.XSr = Convert.ToDouble(TagNode.Attributes["X"].InnerText);
                            Cr.YSr = Convert.ToDouble(TagNode.Attributes["Y"].InnerText);
                            Cr.ZSr = Convert.ToDouble(TagNode.Attributes["Z"].InnerText);
                            Cr.Vx = Convert.ToDouble(TagNode.Attributes["vX"].InnerText);
                            Cr.Vy = Convert.ToDouble(TagNode.Attributes["vY"].InnerText);
                            Cr.Vz = Convert.ToDouble(TagNode.Attributes["vZ"].InnerText);
                            Cr.R = Convert.ToDouble(TagNode.Attributes["R"].InnerText);
                            LstCr.Add(Cr);
                            Console.WriteLine("Circle: " + Cr.Nr);
                            break;

                        case "PLANE":
                            // Plane point, normal and Limit, which is stored as Zakres, half the
                            // side of the square drawn for the plane.
                            Pl Pl = new Pl();
                            Pl.Nr = TagNode.Attributes["No"].InnerText;
                            Pl.X = Convert.ToDouble(TagNode.Attributes["X"].InnerText);
                            Pl.Y = Convert.ToDouble(TagNode.Attributes["Y"].InnerText);
                            Pl.Z = Convert.ToDouble(TagNode.Attributes["Z"].InnerText);
                            Pl.Vx = Convert.ToDouble(TagNode.Attributes["vX"].InnerText);
                            Pl.Vy = Convert.ToDouble(TagNode.Attributes["vY"].InnerText);
                            Pl.Vz = Convert.ToDouble(TagNode.Attributes["vZ"].InnerText);
                            Pl.Zakres = Convert.ToDouble(TagNode.Attributes["Limit"].InnerText);
                            LstPl.Add(Pl);
                            Console.WriteLine("Plane: " + Pl.Nr);
                            break;                        

                        // Other element names, and nodes such as comments, are logged and skipped
                        // rather than treated as errors.
                        default:
                            Console.WriteLine("Unknown element: " + TagNode.Name);
                            break;
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error reading " + Sciezka);
                Environment.Exit(1);
            }
        }

        //Wczytanie Logo z pliku Logo.DXF
        static void WczytajLogo(string SciezkaLogo)
        {
            // Only the loaded document is kept here; ZapiszDXF later takes its block named LOGO
            // and inserts it above each flange box.
            if (SciezkaLogo.Trim()=="") return;                        

            try
            {
                dxfLogo = DxfDocument.Load(SciezkaLogo);
            }
            catch(Exception exc)
            {
                MessageBox.Show("Error reading LOGO.DXF Path:" + SciezkaLogo + " " + exc.ToString());
                Environment.Exit(1);
            }
        }

        //Wczytanie danych o strzałkach
        static void WczytajStrzalki(string SciezkaSt)
        {
            // A blank path leaves all arrow settings at their defaults and LstSt empty, and
            // ZapiszDXF then skips the sphere, the arrow blocks and the arrows.
            if (SciezkaSt.Trim() == "") return;
           

            XmlDocument Xml = new XmlDocument();
            Xml.XmlResolver = null;

            try
            {
                Xml.Load(SciezkaSt);
                Console.WriteLine("Loading defelctions...");

                // All root attributes are required, as in the parameter file; ViewFrom and RoundTo
                // must parse as integers and the flags as True or False.
                ScaleFactor = Convert.ToDouble(Xml.DocumentElement.Attributes["ScaleFactor"].InnerText);
                ProportionalArrows = Convert.ToBoolean(Xml.DocumentElement.Attributes["ProportionalArrows"].InnerText);
                CircleRadius = Convert.ToDouble(Xml.DocumentElement.Attributes["CircleRadius"].InnerText);
                AlarmValue = Convert.ToDouble(Xml.DocumentElement.Attributes["AlarmValue"].InnerText);
                FontHeight = Convert.ToDouble(Xml.DocumentElement.Attributes["FontHeight"].InnerText);
                ArrowLenghtIfNotProportional = Convert.ToDouble(Xml.DocumentElement.Attributes["ArrowLenghtIfNotProportional"].InnerText);
                ViewFrom = Convert.ToInt32(Xml.DocumentElement.Attributes["ViewFrom"].InnerText);
                RoundTo = Convert.ToInt32(Xml.DocumentElement.Attributes["RoundTo"].InnerText);
                AlwaysAddSign = Convert.ToBoolean(Xml.DocumentElement.Attributes["AlwaysAddSign"].InnerText);
                DescriptionParallel = Convert.ToBoolean(Xml.DocumentElement.Attributes["DescriptionParallel"].InnerText);
                DefelctionColor = Xml.DocumentElement.Attributes["DefelctionColor"].InnerText;
                AlertColor = Xml.DocumentElement.Attributes["AlertColor"].InnerText;
                MarkAlert = Convert.ToBoolean(Xml.DocumentElement.Attributes["MarkAlert"].InnerText);

                // Only ARROW children are read; any other child node is ignored without a message.
                foreach (XmlNode TagNode in Xml.DocumentElement.ChildNodes)
                {
                    switch (TagNode.Name)
                    {
                        case "ARROW":

                            Strzalka Strzalka = new Strzalka();

                            // The endpoints are stored crosswise: x2/y2/z2 become X1/Y1/Z1 and
                            // x1/y1/z1 become X2/Y2/Z2. The drawing anchors arrows and the sphere
                            // at X2, the file's x1 point, and shows X2 − X1, that is x1 − x2.
                            // Example: x1 = 100.012 and x2 = 100.000 give +0.012.
                            Strzalka.X1 = Convert.ToDouble(TagNode.Attributes["x2"].InnerText);
                            Strzalka.Y1 = Convert.ToDouble(TagNode.Attributes["y2"].InnerText);
                            Strzalka.Z1 = Convert.ToDouble(TagNode.Attributes["z2"].InnerText);
                            Strzalka.X2 = Convert.ToDouble(TagNode.Attributes["x1"].InnerText);
                            Strzalka.Y2 = Convert.ToDouble(TagNode.Attributes["y1"].InnerText);
                            Strzalka.Z2 = Convert.ToDouble(TagNode.Attributes["z1"].InnerText);
                            LstSt.Add(Strzalka);

                            break;

                    }
                }
            }
            catch
            {
                MessageBox.Show("Error reading " + SciezkaSt);
                Environment.Exit(1);
            }
        }

        //Normalizacja wektora
        static void Normalizuj(ref double vx, ref double vy, ref double vz, double DlugoscDocelowa=1)
        {
            //Normalizacja wektora
            double l = Math.Sqrt(Math.Pow(vx, 2) + Math.Pow(vy, 2) + Math.Pow(vz, 2));

            // Divides each component by the length and multiplies by the target: (3,4,0) becomes
            // (0.6,0.8,0) with target 1 and (1.8,2.4,0) with target 3. A zero vector yields NaN
            // components rather than an exception.
            vx = vx * DlugoscDocelowa / l;
            vy = vy * DlugoscDocelowa / l;
            vz = vz * DlugoscDocelowa / l;
        }

        //Wektor prostopadły i pionowy
        static void WektorProstopadlyIPionowy(double vx, double vy, double vz, out double wx, out double wy, out double wz)
        {
            //Normalizacja wektora
            Normalizuj(ref vx,ref vy,ref vz);

            //Wektor prostopadły
            double k = -vz;
            // u = ẑ + k·v with k = −v·ẑ removes from world +Z its part along v, leaving the upward
            // vector perpendicular to v in the vertical plane through v. Example: v = (1,0,1)
            // normalises to (0.707,0,0.707), k = −0.707, u = (−0.5,0,0.5), then (−0.707,0,0.707).
            // A horizontal v gives u = (0,0,1); a vertical v gives u = 0, so callers branch before
            // calling.
            double ux = k*vx;
            double uy = k*vy;
            double uz = k*vz+1;

            //Normalizacja do długości 1
            Normalizuj(ref ux, ref uy, ref uz);

            //Wyjście
            wx = ux;
            wy = uy;
            wz = uz;
        }

        /// <summary>
        /// Draws one arrow from (X1,Y1,Z1) to (X2,Y2,Z2) on Warstwa: a head insert whose tip lands
        /// on the end point, a second reversed head at the start when Zerowa is set, a shaft line
        /// and a label, all gathered into a new group. ZapiszDXF only passes segments along one
        /// world axis, so the code handles just the horizontal and the vertical case. A zero-length
        /// segment adds nothing.
        /// </summary>
        static void DodajStrzalke(double X1, double Y1, double Z1, double X2, double Y2, double Z2, ref Layer Warstwa,string Tekst,bool Zerowa, bool Alert)
        {
            IleGrup++;
            Group g = new Group("G" + IleGrup.ToString());

            AciColor Kolor;
            if (Alert) 
            {
                Kolor = DajKolor(AlertColor);
            }
            else
            {
                Kolor = DajKolor(DefelctionColor);
            }
            // The star is appended before the label is built, so it takes part in the label's
            // placement and alignment like the digits.
            if (Alert && MarkAlert) Tekst = Tekst + '*';


            //Długość strzałki zwykłej
            double DlStrzalki = 0.3 * ArrowLenghtIfNotProportional;
            // Długość odcinka
            double DlugoscW = Math.Sqrt(Math.Pow(X2 - X1, 2) + Math.Pow(Y2 - Y1, 2) + Math.Pow(Z2 - Z1, 2));
            // DlStrzalki matches the head height of the Arrow and ArrowAlarm blocks. With
            // ArrowLenghtIfNotProportional = 10 the head is 3 long, so a 20-unit segment gets a
            // 17-unit shaft and a 3-unit head.
            if (DlugoscW != 0.0)
            {


                // wyznaczamy wektor
                double wx = (X2 - X1);
                double wy = (Y2 - Y1);
                double wz = (Z2 - Z1);

                // wx/wy/wz keep the raw segment vector for the view-angle tests; the copies are
                // normalised so that stepping back from each end moves exactly DlStrzalki.
                double wxn = wx;
                double wyn = wy;
                double wzn = wz;

                Normalizuj(ref wxn,ref wyn,ref wzn);

                //Wyznaczenie współrzędnych grotu na linii
                double Xg = X2 - wxn * DlStrzalki;
                // Xg is the head's base point, DlStrzalki back from the end; the block's apex sits
                // DlStrzalki along its +Y, so once the head is turned along the segment its tip
                // falls on (X2,Y2,Z2). Xg1 is the same distance in from the start, used for the
                // second head.
                double Yg = Y2 - wyn * DlStrzalki;
                double Zg = Z2 - wzn * DlStrzalki;

                //Wyznaczenie współrzędnych grotu na linii od drugiej strony
                double Xg1 = X1 + wxn * DlStrzalki;
                double Yg1 = Y1 + wyn * DlStrzalki;
                double Zg1 = Z1 + wzn * DlStrzalki;

                // Plan length of the segment: zero for the vertical Z arrows, which sends them
                // into the fixed branches below, and the full length for X and Y arrows.
                double DlugoscWXY = Math.Sqrt(Math.Pow(X2 - X1, 2) + Math.Pow(Y2 - Y1, 2));

                // wyznaczamy wektor prostopadły i "obrót" strzałki
                double Bx;
                double By;
                double Bz;

                // DlugoscWXY is the plan length, so this ratio is sin of the angle from
                // vertical. Values above 1e-5 mean the segment is not vertical. Vertical segments
                // take the fixed branch, because WektorProstopadlyIPionowy has no defined result
                // for a vertical vector.
                if (Math.Abs(Math.Asin(DlugoscWXY / DlugoscW)) > 0.00001)
                {
                    // B is the plan perpendicular (Y1−Y2, X2−X1) normalised: a segment along +X
                    // gives (0,1,0) and one along +Y gives (−1,0,0). Vertical segments use
                    // (1,0,0). The perpendicular label is later shifted by −B from the tip.
                    Bx = (Y1 - Y2);
                    By = -(X1 - X2);
                    Bz = 0.0;
                    double DlugoscB = Math.Sqrt(Math.Pow(Bx, 2) + Math.Pow(By, 2) + Math.Pow(Bz, 2));
                    Bx = Bx / DlugoscB;
                    By = By / DlugoscB;
                    Bz = Bz / DlugoscB;
                }
                else
                {
                    Bx = 1;
                    By = 0;
                    Bz = 0;
                }

                // The insertion point is the head base Xg; the block itself then reaches forward
                // to the tip.
                Insert R;
                if (Alert)
                {
                    R = new Insert(ArrAlert, new netDxf.Vector3(Xg, Yg, Zg)); 
                }
                else
                {
                    R = new Insert(Arr, new netDxf.Vector3(Xg, Yg, Zg));
                }
               
                                
                //Wyznacz normalną
                double Wax;
                double Way;
                double Waz;

                // For horizontal segments WektorProstopadlyIPionowy returns (0,0,1), so the head
                // lies in plan and only its rotation aims it. Vertical segments get (0,1,0); by
                // the DXF arbitrary-axis rule that normal makes the block's +Y run along world +Z,
                // so an unrotated head points up.
                if (Math.Abs(Math.Asin(DlugoscWXY / DlugoscW)) > 0.00001)
                {
                    //Azymut do góry
                    
                    WektorProstopadlyIPionowy(wx, wy, wz, out Wax, out Way, out Waz);
                }else
                {
                    Wax = 0;
                    Way = 1;
                    Waz = 0;
                }
               
                R.Normal = new netDxf.Vector3(Wax, Way, Waz);
                
                //Obrót w poziomie
                if ((Z2 - Z1) == 0.0)
                {
                    // az with Y first gives the plan bearing clockwise from +Y; the head points
                    // along its local +Y, so a rotation of 360° minus the bearing aims it along
                    // the segment. Example: a segment toward +X has bearing 90° and rotation 270°,
                    // which turns +Y onto +X.
                    double Azymut = az(Y1, X1, Y2, X2);
                    double Fiwpoziomie = 2*Math.PI - Azymut; 
                    R.Rotation = Fiwpoziomie * 180.0 / Math.PI;
                }
                //obrót w pionie (od góry i z dołu) lustrzane
                if ((Z2 < Z1)) R.Rotation = 180;

                // A downward segment has just been set to rotation 180°, turning the up-pointing
                // head down. For vertical arrows with parallel descriptions the head's normal
                // becomes a plan diagonal for the view; ViewFrom 1 and 3 share (1,1,0), 2 and 4
                // share (−1,1,0), and other values keep the earlier normal.
                if (DescriptionParallel && X1 == X2 && Y2 == Y1)
                {
                    switch (ViewFrom)
                    {
                        case 1:
                            R.Normal = new netDxf.Vector3(1, 1, 0);
                            break;
                        case 2:
                            R.Normal = new netDxf.Vector3(-1, 1, 0);
                            break;
                        case 3:
                            R.Normal = new netDxf.Vector3(1, 1, 0);
                            break;
                        case 4:
                            R.Normal = new netDxf.Vector3(-1, 1, 0);
                            break;
                    }

                }

                // Layer and colour are set on each entity, so the arrow shows the alert or normal
                // colour as an explicit colour rather than the layer's.
                R.Layer = Warstwa;
                R.Color = Kolor;
                dxf.AddEntity(R);

                // Each entity is added to the drawing and also collected in g, which is registered
                // with the drawing once the label is done.
                g.Entities.Add(R);


                // Zerowa marks a component treated as zero; it gets a second head at the start,
                // turned 180° from the first, giving a double-headed arrow. This head is built
                // from the Arr block and then given the same colour as the first head.
                if (Zerowa)
                {
                    Insert R1 = new Insert(Arr, new netDxf.Vector3(Xg1, Yg1, Zg1));
                    //Wyznacz normalną
                    double Wax1;
                    double Way1;
                    double Waz1;
                    
                    if (Math.Abs(Math.Asin(DlugoscWXY / DlugoscW)) > 0.00001)
                    {
                        WektorProstopadlyIPionowy(wx, wy, wz, out Wax1, out Way1, out Waz1);
                        
                    }else
                    {
                        Wax1 = 0;
                        Way1 = 1;
                        Waz1 = 0;
                    }

                    R1.Normal = new netDxf.Vector3(Wax1, Way1, Waz1);
                    
                    //Obrót w poziomie
                    if ((Z2 - Z1) == 0.0)
                    {
                        double Azymut = az(Y1, X1, Y2, X2);
                        double Fiwpoziomie = 2 * Math.PI - Azymut;
                        R1.Rotation = Fiwpoziomie * 180.0 / Math.PI;
                    }
                    //obrót w pionie (od góry i z dołu) lustrzane
                    if ((Z2 < Z1)) R1.Rotation = 180;

                    // Adds 180° and wraps into [0, 360): a first head at 270° gives 90° for the
                    // second, one at 180° gives 0°, so the two heads face away from each other.
                    double Fi2 = R1.Rotation + 180.0;
                    if (Fi2 >= 360.0) Fi2 -= 360.0;
                    R1.Rotation = Fi2;

                    if (DescriptionParallel && X1 == X2 && Y2 == Y1)
                    {
                        switch (ViewFrom)
                        {
                            case 1:
                                R1.Normal = new netDxf.Vector3(1, 1, 0);
                                break;
                            case 2:
                                R1.Normal = new netDxf.Vector3(-1, 1, 0);
                                break;
                            case 3:
                                R1.Normal = new netDxf.Vector3(1, 1, 0);
                                break;
                            case 4:
                                R1.Normal = new netDxf.Vector3(-1, 1, 0);
                                break;
                        }
                    }
                

                    R1.Layer = Warstwa;
                    R1.Color = Kolor;
                    dxf.AddEntity(R1);

                    g.Entities.Add(R1);
                }


                

                Line L;
                // Without a second head the shaft runs from the start point to the head base; with
                // one it runs between the two head bases, so the line ends where each head begins.
                if (!Zerowa)
                {
                    L = new Line(
                        new netDxf.Vector3(X1, Y1, Z1),
                        new netDxf.Vector3(Xg, Yg, Zg)
                    );
                }
                else
                {
                    L = new Line(
                        new netDxf.Vector3(Xg1, Yg1, Zg1),
                        new netDxf.Vector3(Xg, Yg, Zg)
                    );
                }

                L.Layer = Warstwa;
                L.Color = Kolor;
                dxf.AddEntity(L);

                g.Entities.Add(L);


                Text Txt;
                // Perpendicular mode: the label starts at the tip, pushed 0.3 × FontHeight along
                // −B, for example 3 units for FontHeight 10, so it sits beside the arrow rather
                // than on it.
                if (!DescriptionParallel)
                {
                    //Przesunięcie opisu prostopadle do strzałki o 30% wysokości tekstu
                    double Xi = X2 - (Bx * (0.3) * FontHeight);
                    double Yi = Y2 - (By * (0.3) * FontHeight);
                    double Zi = Z2 - (Bz * (0.3) * FontHeight);


                    //Dodanie tekstu
                    Txt = new Text(Tekst,
                        new netDxf.Vector3(Xi, Yi, Zi), FontHeight);


                    //Obrót względem osi w pionie
                    double Wax2;
                    double Way2;
                    double Waz2;
                    // Horizontal arrows get (0,0,1) here and their text lies in plan; vertical
                    // arrows get (0,1,0), so the text stands upright.
                    if (Math.Abs(Math.Asin(DlugoscWXY / DlugoscW)) > 0.00001)
                    {
                        //Wyznacz kąt odchylenia do góry od xy
                        WektorProstopadlyIPionowy(X2 - X1, Y2 - Y1, Z2 - Z1, out Wax2, out Way2, out Waz2);
                        
                    }
                    else
                    {
                        Wax2 = 0;
                        Way2 = 1;
                        Waz2 = 0;
                    }

                    Txt.Normal = new netDxf.Vector3(Wax2, Way2, Waz2);

                    Txt.Alignment = TextAlignment.TopLeft;

                    //Obrót w poziomie
                    if ((Z2 - Z1) == 0.0)
                    {
                        // Aza is the plan angle between the arrow and the ViewFrom diagonal, from
                        // cos = (w·d)/(|w|·√2). Below 90° the arrow points roughly toward the
                        // viewer's diagonal, so the text turns 180° and anchors bottom-right to
                        // stay readable. Example: ViewFrom 1, arrow along +X: cos = 1/√2, Aza =
                        // 45°, text flipped. A ViewFrom outside 1 to 4 leaves Aza at 0 and always
                        // flips.
                        double Azymut = az(Y1, X1, Y2, X2);
                        double Fiwpoziomie = 2 * Math.PI - Azymut;
                        Txt.Rotation = Fiwpoziomie * 180.0 / Math.PI;
                        //Azymut strzałki
                        double Aza = 0;
                        switch (ViewFrom)
                        {
                            case 1:
                                Aza = Math.Acos((wx * 1 + wy * 1) / ((DlugoscWXY) * (Math.Sqrt(2))));
                                break;
                            case 2:
                                Aza = Math.Acos((wx * 1 + wy * -1) / ((DlugoscWXY) * (Math.Sqrt(2))));
                                break;
                            case 3:
                                Aza = Math.Acos((wx * -1 + wy * -1) / ((DlugoscWXY) * (Math.Sqrt(2))));
                                break;
                            case 4:
                                Aza = Math.Acos((wx * -1 + wy * 1) / ((DlugoscWXY) * (Math.Sqrt(2))));
                                break;
                        }

                        //Obrót tekstu w poziomie o 180 stopni w zależności od azymutu strzałki

                        if (Aza < (Math.PI/2))
                        {

                            Txt.Rotation = Txt.Rotation + 180;
                            Txt.Alignment = TextAlignment.BottomRight;
                        }

                    } else
                    {
                        // Vertical arrows seen from ViewFrom 2 or 3 get the opposite normal
                        // (0,−1,0) and right alignment, so the text reads correctly from that
                        // side.
                        if (ViewFrom == 2 || ViewFrom == 3)
                        {
                            Txt.Normal = new netDxf.Vector3(0,-1,0);
                            Txt.Alignment = TextAlignment.TopRight;

                        }
                    }
                }
                else
                {
                    // Parallel mode: x3/y3 pick a plan direction for the label offset from
                    // ViewFrom and the arrow's direction. The tests run in order and a later match
                    // overrides an earlier one; the wz tests come last, so a vertical arrow always
                    // uses (−1,1). z3 stays 0, keeping the offset in plan.
                    double x3 = 0;
                    double y3 = 0;
                    double z3 = 0;

                    TextAlignment AlignmentTxt = TextAlignment.TopLeft;

                    //View from
                    if (ViewFrom == 1 && wx > 0)
                    {
                        x3 = 1;
                        y3 = -1;
                        AlignmentTxt = TextAlignment.BottomRight;
                    }

                    if (ViewFrom == 1 && wx < 0)
                    {
                        x3 = -1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }

                    if (ViewFrom == 1 && wy > 0)
                    {
                        x3 = -1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }

                    if (ViewFrom == 1 && wy < 0)
                    {
                        x3 = 1;
                        y3 = -1;
                        AlignmentTxt = TextAlignment.BottomRight;
                    }

                    //View from
                    if (ViewFrom == 2 && wx > 0)
                    {
                        x3 = 1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }

                    if (ViewFrom == 2 && wx < 0)
                    {
                        x3 = -1;
                        y3 = -1;
                        AlignmentTxt = TextAlignment.BottomRight;
                    }

                    if (ViewFrom == 2 && wy > 0)
                    {
                        x3 = 1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }

                    if (ViewFrom == 2 && wy < 0)
                    {
                        x3 = -1;
                        y3 = -1;
                        AlignmentTxt = TextAlignment.BottomRight;
                    }


                    //View from
                    if (ViewFrom == 3 && wx > 0)
                    {
                        x3 = 1;
                        y3 = -1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }

                    if (ViewFrom == 3 && wx < 0)
                    {
                        x3 = -1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomRight;
                    }

                    if (ViewFrom == 3 && wy > 0)
                    {
                        x3 = -1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomRight;
                    }

                    if (ViewFrom == 3 && wy < 0)
                    {
                        x3 = 1;
                        y3 = -1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }


                    //View from
                    if (ViewFrom == 4 && wx > 0)
                    {
                        x3 = 1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomRight;
                    }

                    if (ViewFrom == 4 && wx < 0)
                    {
                        x3 = -1;
                        y3 = -1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }

                    if (ViewFrom == 4 && wy > 0)
                    {
                        x3 = 1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomRight;
                    }

                    if (ViewFrom == 4 && wy < 0)
                    {
                        x3 = -1;
                        y3 = -1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }


                    if (wz > 0)
                    {
                        x3 = -1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.BottomLeft;
                    }

                    if (wz < 0)
                    {
                        x3 = -1;
                        y3 = 1;
                        AlignmentTxt = TextAlignment.TopLeft;
                    }
                   // Scales (x3,y3,0) to 0.3 × FontHeight: (1,−1) with FontHeight 10 becomes about
                   // (2.12,−2.12), which is then added to the arrow end.
                   Normalizuj(ref x3, ref y3, ref z3, 0.3 * FontHeight);
                   

                    //Dodanie tekstu
                    Txt = new Text(Tekst,
                        new netDxf.Vector3(X2 + x3, Y2 + y3, Z2 + z3), FontHeight);

                    // Every parallel label shares the normal chosen from ViewFrom in ZapiszDXF, so
                    // all labels face the same view whatever the arrow's direction.
                    Txt.Normal = new netDxf.Vector3(DPx, DPy, DPz);
                    Txt.Alignment = AlignmentTxt;
                }

                Txt.Layer = Warstwa;
                Txt.Color = Kolor;
                dxf.AddEntity(Txt);
                g.Entities.Add(Txt);

                //dodajemy utworzoną grupę do dokumentu                
                dxf.Groups.Add(g);
            }
        }

        /// <summary>
        /// Builds the drawing in a fixed order: template, layers, point symbols, sphere and arrow
        /// blocks, arrows, marker and bolt blocks, flanges, flange data, circles, planes, then the
        /// save. Blocks are never added to the block table directly; they reach the document only
        /// through the inserts that use them.
        /// </summary>
        static void ZapiszDXF(string SciezkaDXF, string SciezkaTemplate)
        {
            // A template, when given, is the start of the drawing: its layers, blocks and entities.
            if (SciezkaTemplate.Trim() != "")
            {
                // Loading replaces the shared document, so the template's layers, blocks and
                // entities become the base of the output; a load error ends the process with code
                // 1.
                try { dxf = DxfDocument.Load(SciezkaTemplate); }
                catch (Exception exc) { MessageBox.Show("Error reading template Path:" + SciezkaTemplate + " " + exc.ToString()); Environment.Exit(1); }
            }

            //Dodajemy warstwy
            dxf.DrawingVariables.AUprec = 8;
            // AUprec sets the angle display precision header variable to 8 decimals. Lr1, Lr2 and
            // Lr3 end up as the Survey, TPDATA and Deflections layers: each is taken from the
            // document when one of three spellings is present, matched by its upper-case name, and
            // created otherwise.
            Layer Lr1 = null;
            Layer Lr2 = null;
            Layer Lr3 = null;

            if (!(dxf.Layers.Names.Contains("Survey") | dxf.Layers.Names.Contains("survey") | dxf.Layers.Names.Contains("SURVEY")))
            {
                Lr1 = new Layer("Survey");
                dxf.Layers.Add(Lr1);
            }
            else
            {
                foreach (Layer Lr in dxf.Layers)
                {
                    if (Lr.Name.ToUpper() == "SURVEY")
                    {
                        Lr1 = Lr;
                        break;
                    }
                }
            }
            // After this block TPDATA's colour is overwritten from DXFACIColorTPDATA, even when
            // the layer came from the template; the TPArrow lines use ByLayer and so take that
            // colour.
            if (!(dxf.Layers.Names.Contains("TPDATA") | dxf.Layers.Names.Contains("tpdata") | dxf.Layers.Names.Contains("Tpdata")))
            {
                Lr2 = new Layer("TPDATA");
                dxf.Layers.Add(Lr2);
            }
            else
            {
                foreach (Layer Lr in dxf.Layers)
                {
                    if (Lr.Name.ToUpper() == "TPDATA")
                    {
                        Lr2 = Lr;
                        break;
                    }
                }
            }
            //Ustawiamy kolor dla TPData
            Lr2.Color = DajKolor(DXFACIColorTPDATA); 

            if (!(dxf.Layers.Names.Contains("DEFLECTIONS") | dxf.Layers.Names.Contains("deflections") | dxf.Layers.Names.Contains("Deflections")))
            {
                Lr3 = new Layer("Deflections");
                dxf.Layers.Add(Lr3);
            }
            else
            {
                foreach (Layer Lr in dxf.Layers)
                {
                    if (Lr.Name.ToUpper() == "DEFLECTIONS")
                    {
                        Lr3 = Lr;
                        break;
                    }
                }
            }

            //Dodanie punktów do warstwy Survey
            foreach (Punkt TPKt in LstPkt)
            {
                Text Txt;

                // Each point gets its number as centred text of height 6 at the point;
                // SymbolForPoints adds a radius-12.6 circle for 0 or a cross of four 6.3-long
                // lines for 1, both magenta, on the Survey layer.
                switch (SymbolForPoints)
                {
                    case 0:
                        //Dodanie kółka w miejscu punktu
                        Circle CPkt = new Circle(new netDxf.Vector3(TPKt.X, TPKt.Y, TPKt.Z), 12.6);
                        CPkt.Layer = Lr1;

                        CPkt.Color = AciColor.Magenta;
                        dxf.AddEntity(CPkt);

                        break;
                    case 1:
                        //Dodanie krzyżyka w miejscu punktu
                        Line LineTPKt1 = new Line(new netDxf.Vector3(TPKt.X, TPKt.Y, TPKt.Z), new netDxf.Vector3(TPKt.X + 6.3, TPKt.Y, TPKt.Z));
                        Line LineTPKt2 = new Line(new netDxf.Vector3(TPKt.X, TPKt.Y, TPKt.Z), new netDxf.Vector3(TPKt.X - 6.3, TPKt.Y, TPKt.Z));
                        Line LineTPKt3 = new Line(new netDxf.Vector3(TPKt.X, TPKt.Y, TPKt.Z), new netDxf.Vector3(TPKt.X, TPKt.Y + 6.3, TPKt.Z));
                        Line LineTPKt4 = new Line(new netDxf.Vector3(TPKt.X, TPKt.Y, TPKt.Z), new netDxf.Vector3(TPKt.X, TPKt.Y - 6.3, TPKt.Z));
                        LineTPKt1.Layer = Lr1;
                        LineTPKt2.Layer = Lr1;
                        LineTPKt3.Layer = Lr1;
                        LineTPKt4.Layer = Lr1;
                        LineTPKt1.Color = AciColor.Magenta;
                        LineTPKt2.Color = AciColor.Magenta;
                        LineTPKt3.Color = AciColor.Magenta;
                        LineTPKt4.Color = AciColor.Magenta;
                        dxf.AddEntity(LineTPKt1);
                        dxf.AddEntity(LineTPKt2);
                        dxf.AddEntity(LineTPKt3);
                        dxf.AddEntity(LineTPKt4);
                        break;
                }
                //Dodanie tekstu: numer punktu
                Txt = new Text(TPKt.Nr, new netDxf.Vector3(TPKt.X, TPKt.Y, TPKt.Z), 6);
                Txt.Layer = Lr1;
                Txt.Alignment = TextAlignment.Middle;
                dxf.AddEntity(Txt);
            }

            // The sphere is a wire model of radius CircleRadius at the origin, built from meridian
            // circles, parallels and an equator, and inserted later at every arrow anchor.
            if (SciezkaStrzalki.Trim() != "")
            {
                //Dodanie koła reprezentującego dopuszczalne odchylenie
                List<Circle> Cs = new List<Circle>();

                //Z wierzchu i spodu
                int ileWTym = 100;
                // 100 upright circles share the centre and radius; their normals lie in plan and
                // turn around Z in 3.6° steps (2π/100), which draws the meridians.
                double Sfi2 = ((2 * Math.PI) / ileWTym);
                for (int iDpC = 1; iDpC <= ileWTym; iDpC++)
                {
                    Circle C1 = new Circle(new netDxf.Vector3(0, 0, 0), CircleRadius);
                    C1.Normal = new netDxf.Vector3(CircleRadius * Math.Sin((iDpC - 1) * Sfi2), CircleRadius * Math.Cos((iDpC - 1) * Sfi2), 0);
                    C1.Layer = Lr3;
                    C1.Color = DajKolor(DefelctionColor);
                    Cs.Add(C1);

                }

                //wewnątrz
                int n = 12;
                // Parallels at latitudes i·π/25 for i = 1 to 12, from 7.2° to 86.4°, one above and
                // one below the equator, each at height ±R·sin and with radius R·cos. Example: R =
                // 10 and i = 1 give z = ±1.25 and radius 9.92.
                double Sfi = Math.PI / (2 * n + 1);

                for (int i = 1; i <= n; i ++)
                {
                    Circle C1 = new Circle(new netDxf.Vector3(0, 0, CircleRadius * Math.Sin(i*Sfi)), CircleRadius * Math.Cos(i * Sfi));
                    C1.Normal = new netDxf.Vector3(0, 0, 1);
                    C1.Layer = Lr3;
                    C1.Color = DajKolor(DefelctionColor);
                    Cs.Add(C1);


                    Circle C2 = new Circle(new netDxf.Vector3(0, 0, -CircleRadius * Math.Sin(i * Sfi)), CircleRadius * Math.Cos(i * Sfi));
                    C2.Normal = new netDxf.Vector3(0, 0, 1);
                    C2.Layer = Lr3;
                    C2.Color = DajKolor(DefelctionColor);
                    Cs.Add(C2);
                }

                //na zewnątrz
                Circle CR1 = new Circle(new netDxf.Vector3(0, 0, 0), CircleRadius);
                // CR1 is the equator at z = 0 with the full radius, added last after the meridians
                // and parallels.
                CR1.Layer = Lr3;
                CR1.Color = DajKolor(DefelctionColor);
                CR1.Normal = new netDxf.Vector3(0, 0, 1);

    
                //Nowy blok
                S = new Block("Sphere");
                // S is rebuilt on every run from the circles above and is read only by the arrow
                // loop further down.
                foreach (Circle Cr in Cs)
                {
                    S.Entities.Add(Cr);
                }
                S.Entities.Add(CR1);
                S.Layer = Lr3;
            }

            //Dodanie strzałek reprezentujących odchylenie
            if (SciezkaStrzalki.Trim() != "")
            {
                // Head triangle: base from −DlStrzalki/6 to +DlStrzalki/6 on X and apex at (0,
                // DlStrzalki). With ArrowLenghtIfNotProportional = 10, DlStrzalki = 3, so the base
                // is 1 wide and the head 3 tall. DodajStrzalke uses the same DlStrzalki to place
                // the base so that the apex lands on the arrow end.
                double DlStrzalki = 0.3 * ArrowLenghtIfNotProportional;
                Line BasePart1 = new Line(new netDxf.Vector3(-DlStrzalki / 6, 0.0, 0.0), new netDxf.Vector3(DlStrzalki / 6, 0.0, 0.0));
                Line BasePart2 = new Line(new netDxf.Vector3(-DlStrzalki / 6, 0.0, 0.0), new netDxf.Vector3(0.0, DlStrzalki, 0.0));
                Line BasePart3 = new Line(new netDxf.Vector3(DlStrzalki / 6, 0.0, 0.0), new netDxf.Vector3(0.0, DlStrzalki, 0.0));
                BasePart1.Layer = Lr3;
                BasePart2.Layer = Lr3;
                BasePart3.Layer = Lr3;
                BasePart1.Color = DajKolor(DefelctionColor);
                BasePart2.Color = DajKolor(DefelctionColor);
                BasePart3.Color = DajKolor(DefelctionColor);

                //Wypełnienie
                List<HatchBoundaryPath> hatchPath = new List<HatchBoundaryPath> { new HatchBoundaryPath(new List<EntityObject> { BasePart1, BasePart2, BasePart3 }) };
                // A solid hatch bounded by the three outline lines fills the triangle, with the
                // same layer and colour as the outline.
                Hatch hatch = new Hatch(HatchPattern.Solid, hatchPath, true);
                hatch.CreateBoundary(true);
                hatch.Layer = Lr3;
                hatch.Color = DajKolor(DefelctionColor);


                //Nowy blok
                Arr = new Block("Arrow");
                Arr.Entities.Add(BasePart1);
                Arr.Entities.Add(BasePart2);
                Arr.Entities.Add(BasePart3);
                Arr.Entities.Add(hatch);
                Arr.Layer = Lr3;
            }

            //Dodanie strzałek reprezentujących odchylenie
            if (SciezkaStrzalki.Trim() != "")
            {
                // Same head as Arrow, but in AlertColor, for components whose deviation exceeds
                // AlarmValue.
                double DlStrzalki = 0.3 * ArrowLenghtIfNotProportional;
                Line BasePart1 = new Line(new netDxf.Vector3(-DlStrzalki / 6, 0.0, 0.0), new netDxf.Vector3(DlStrzalki / 6, 0.0, 0.0));
                Line BasePart2 = new Line(new netDxf.Vector3(-DlStrzalki / 6, 0.0, 0.0), new netDxf.Vector3(0.0, DlStrzalki, 0.0));
                Line BasePart3 = new Line(new netDxf.Vector3(DlStrzalki / 6, 0.0, 0.0), new netDxf.Vector3(0.0, DlStrzalki, 0.0));
                BasePart1.Layer = Lr3;
                BasePart2.Layer = Lr3;
                BasePart3.Layer = Lr3;
                BasePart1.Color = DajKolor(AlertColor);
                BasePart2.Color = DajKolor(AlertColor);
                BasePart3.Color = DajKolor(AlertColor);

                //Wypełnienie
                List<HatchBoundaryPath> hatchPath = new List<HatchBoundaryPath> { new HatchBoundaryPath(new List<EntityObject> { BasePart1, BasePart2, BasePart3 }) };
                Hatch hatch = new Hatch(HatchPattern.Solid, hatchPath, true);
                hatch.CreateBoundary(true);
                hatch.Layer = Lr3;
                hatch.Color = DajKolor(AlertColor);


                //Nowy blok
                ArrAlert = new Block("ArrowAlarm");
                ArrAlert.Entities.Add(BasePart1);
                ArrAlert.Entities.Add(BasePart2);
                ArrAlert.Entities.Add(BasePart3);
                ArrAlert.Entities.Add(hatch);
                ArrAlert.Layer = Lr3;
            }

            //Jeżeli opis strzałek równolegle
            if (DescriptionParallel)
            {
                // Normals for parallel labels: each is the ViewFrom plan diagonal with +1 in Z,
                // for example (1,1,1) for ViewFrom 1, so the text tilts toward that view and
                // upward.
                switch (ViewFrom)
                {
                    case 1:
                        DPx = 1;
                        DPy = 1;
                        DPz = 1;
                        break;
                    case 2:
                        DPx = 1;
                        DPy = -1;
                        DPz = 1;
                        break;
                    case 3:
                        DPx = -1;
                        DPy = -1;
                        DPz = 1;
                        break;
                    case 4:
                        DPx = -1;
                        DPy = 1;
                        DPz = 1;
                        break;
                }
            }

            //Dodanie strzałek (odchyleń)
            foreach (Strzalka LSt in LstSt)
            {
                double x;
                double y;
                double z;

                // Proportional: each component is its deviation times ScaleFactor, so (0.004,
                // −0.012, 0) × 1000 gives (4, −12, 0). Fixed: each is
                // ±ArrowLenghtIfNotProportional by the deviation's sign, and + when the deviation
                // is exactly 0, so L = 10 gives (10, −10, 10).
                if (ProportionalArrows)
                {
                    x = (LSt.X2 - LSt.X1) * ScaleFactor;
                    y = (LSt.Y2 - LSt.Y1) * ScaleFactor;
                    z = (LSt.Z2 - LSt.Z1) * ScaleFactor;
                }
                else
                {
                    if (Math.Abs(LSt.X2 - LSt.X1) > 0)
                    {
                        x = Math.Sign(LSt.X2 - LSt.X1) * ArrowLenghtIfNotProportional;
                    }
                    else
                    {
                        x = ArrowLenghtIfNotProportional;
                    }

                    if (Math.Abs(LSt.Y2 - LSt.Y1) > 0)
                    {
                        y = Math.Sign(LSt.Y2 - LSt.Y1) * ArrowLenghtIfNotProportional;
                    }
                    else
                    {
                        y = ArrowLenghtIfNotProportional;
                    }

                    if (Math.Abs(LSt.Z2 - LSt.Z1) > 0)
                    {
                        z = Math.Sign(LSt.Z2 - LSt.Z1) * ArrowLenghtIfNotProportional;
                    }
                    else
                    {
                        z = ArrowLenghtIfNotProportional;
                    }
                }

                string Sfrm;
                // RoundTo 2 builds the format {0:0.00}, so 0.0126 prints 0.01; 0 gives whole
                // numbers.
                if (RoundTo > 0)
                {
                    Sfrm = "{0:0." + new string('0', RoundTo) + "}";
                }
                else
                {
                    Sfrm = "{0:0}";
                }

                bool CzyAl1, CzyAl2, CzyAl3;
                CzyAl1 = false;
                CzyAl2 = false;
                CzyAl3 = false;

                string SX, SY, SZ;
                // Labels show absolute values; AlwaysAddSign then prefixes + or −, and an exact
                // zero stays unsigned. A value below display precision, such as 0.003 with RoundTo
                // 2, prints 0.00 but still gets its sign, giving +0.00.
                SX = string.Format(Sfrm, Math.Abs(LSt.X2 - LSt.X1));
                SY = string.Format(Sfrm, Math.Abs(LSt.Y2 - LSt.Y1));
                SZ = string.Format(Sfrm, Math.Abs(LSt.Z2 - LSt.Z1));
                if (AlwaysAddSign)
                {
                    if (LSt.X2 - LSt.X1 > 0) SX = '+' + SX;
                    if (LSt.X2 - LSt.X1 < 0) SX = '-' + SX;
                    if (LSt.Y2 - LSt.Y1 > 0) SY = '+' + SY;
                    if (LSt.Y2 - LSt.Y1 < 0) SY = '-' + SY;
                    if (LSt.Z2 - LSt.Z1 > 0) SZ = '+' + SZ;
                    if (LSt.Z2 - LSt.Z1 < 0) SZ = '-' + SZ;
                }

                // Alerts use the unrounded absolute deviation and a strict comparison: with
                // AlarmValue 0.010, a deviation of exactly 0.010 is not an alert.
                if (Math.Abs(LSt.X2 - LSt.X1) > AlarmValue) CzyAl1 = true;
                if (Math.Abs(LSt.Y2 - LSt.Y1) > AlarmValue) CzyAl2 = true;
                if (Math.Abs(LSt.Z2 - LSt.Z1) > AlarmValue) CzyAl3 = true;

                // Zero means zero at display precision: with RoundTo 2, 0.004 rounds to 0. A zero
                // component is skipped in proportional mode and drawn as a fixed-length
                // double-headed arrow in fixed mode.
                bool CzyZero1 = (Math.Round((LSt.X2 - LSt.X1), RoundTo) == 0);
                bool CzyZero2 = (Math.Round((LSt.Y2 - LSt.Y1), RoundTo) == 0);
                bool CzyZero3 = (Math.Round((LSt.Z2 - LSt.Z1), RoundTo) == 0);
                // Each call draws one axis from the anchor (X2,Y2,Z2): along X by x, along Y by y
                // and along Z by z, so an arrow record yields up to three arrows plus the sphere.
                if (!(CzyZero1 && ProportionalArrows))
                    DodajStrzalke(LSt.X2, LSt.Y2, LSt.Z2, LSt.X2 + x, LSt.Y2, LSt.Z2, ref Lr3, SX, CzyZero1, CzyAl1);
                if (!(CzyZero2 && ProportionalArrows))
                    DodajStrzalke(LSt.X2, LSt.Y2, LSt.Z2, LSt.X2, LSt.Y2 + y, LSt.Z2, ref Lr3, SY, CzyZero2, CzyAl2);
                if (!(CzyZero3 && ProportionalArrows))
                    DodajStrzalke(LSt.X2, LSt.Y2, LSt.Z2, LSt.X2, LSt.Y2, LSt.Z2 + z, ref Lr3, SZ, CzyZero3, CzyAl3);


                //wstawienie sfery
                Insert RSph = new Insert(S, new netDxf.Vector3(LSt.X2, LSt.Y2, LSt.Z2));
                // The sphere is centred on the same anchor as the three arrows, so it frames their
                // common start.
                dxf.AddEntity(RSph);
            }


            //Blok oznaczeń punktów

            double DlL1 = 50.4;

            AciColor C = AciColor.Red;

            Line L1 = new Line(new netDxf.Vector3(0.0, 0.0, -DlL1), new netDxf.Vector3(0.0, 0.0, DlL1));
            Line L2 = new Line(new netDxf.Vector3(0.0, -DlL1, 0.0), new netDxf.Vector3(0.0, DlL1, 0.0));
            Line L3 = new Line(new netDxf.Vector3(-DlL1, 0.0, 0.0), new netDxf.Vector3(DlL1, 0.0, 0.0));
            L1.Layer = Lr1;
            L2.Layer = Lr1;
            L3.Layer = Lr1;
            L1.Color = C;
            L2.Color = C;
            L3.Color = C;
            Block BP1 = new Block("C1");
            BP1.Entities.Add(L1);
            BP1.Entities.Add(L2);
            BP1.Entities.Add(L3);


            //Żółty
            C = AciColor.Yellow;
            Line L4 = new Line(new netDxf.Vector3(0.0, 0.0, -DlL1), new netDxf.Vector3(0.0, 0.0, DlL1));
            Line L5 = new Line(new netDxf.Vector3(0.0, -DlL1, 0.0), new netDxf.Vector3(0.0, DlL1, 0.0));
            Line L6 = new Line(new netDxf.Vector3(-DlL1, 0.0, 0.0), new netDxf.Vector3(DlL1, 0.0, 0.0));
            L4.Layer = Lr1;
            L5.Layer = Lr1;
            L6.Layer = Lr1;
            L4.Color = C;
            L5.Color = C;
            L6.Color = C;

            Block BP2 = new Block("C2");
            BP2.Entities.Add(L4);
            BP2.Entities.Add(L5);
            BP2.Entities.Add(L6);



            //Zielony
            C = AciColor.Green;
            Line L7 = new Line(new netDxf.Vector3(0.0, 0.0, -DlL1), new netDxf.Vector3(0.0, 0.0, DlL1));
            Line L8 = new Line(new netDxf.Vector3(0.0, -DlL1, 0.0), new netDxf.Vector3(0.0, DlL1, 0.0));
            Line L9 = new Line(new netDxf.Vector3(-DlL1, 0.0, 0.0), new netDxf.Vector3(DlL1, 0.0, 0.0));
            L7.Layer = Lr1;
            L8.Layer = Lr1;
            L9.Layer = Lr1;
            L7.Color = C;
            L8.Color = C;
            L9.Color = C;

            Block BP3 = new Block("C3");
            BP3.Entities.Add(L7);
            BP3.Entities.Add(L8);
            BP3.Entities.Add(L9);


            //Kolor ACI 42
            C = AciColor.FromCadIndex(42);
            Line L10 = new Line(new netDxf.Vector3(0.0, 0.0, -DlL1), new netDxf.Vector3(0.0, 0.0, DlL1));
            Line L11 = new Line(new netDxf.Vector3(0.0, -DlL1, 0.0), new netDxf.Vector3(0.0, DlL1, 0.0));
            Line L12 = new Line(new netDxf.Vector3(-DlL1, 0.0, 0.0), new netDxf.Vector3(DlL1, 0.0, 0.0));
            L10.Layer = Lr1;
            L11.Layer = Lr1;
            L12.Layer = Lr1;
            L10.Color = C;
            L11.Color = C;
            L12.Color = C;

            Block BP5 = new Block("C5");
            BP5.Entities.Add(L10);
            BP5.Entities.Add(L11);
            BP5.Entities.Add(L12);



            //Blok TP

            Line TPB1 = new Line(new netDxf.Vector3(0.0, 0.0, 0.0), new netDxf.Vector3(530.31, 0.0, 0.0));
            // TPBOX2 is a 530.31 × 150 frame split into four 37.5-high rows by lines at 0, 37.5,
            // 75, 112.5 and 150, with a divider at x = 30 through the lower three rows, which hold
            // the letters Z, Y and X from the bottom. The flange data loop writes the Z, Y and X
            // values and the name into these rows.
            Line TPB2 = new Line(new netDxf.Vector3(0.0, 37.5, 0.0), new netDxf.Vector3(530.31, 37.5, 0.0));
            Line TPB3 = new Line(new netDxf.Vector3(0.0, 75.0, 0.0), new netDxf.Vector3(530.31, 75.0, 0.0));
            Line TPB4 = new Line(new netDxf.Vector3(0.0, 112.5, 0.0), new netDxf.Vector3(530.31, 112.5, 0.0));
            Line TPB5 = new Line(new netDxf.Vector3(0.0, 150.0, 0.0), new netDxf.Vector3(530.31, 150.0, 0.0));
            Line TPB6 = new Line(new netDxf.Vector3(0.0, 0.0, 0.0), new netDxf.Vector3(0.0, 150.0, 0.0));
            Line TPB7 = new Line(new netDxf.Vector3(530.31, 0.0, 0.0), new netDxf.Vector3(530.31, 150.0, 0.0));
            Line TPB8 = new Line(new netDxf.Vector3(30.0, 0.0, 0.0), new netDxf.Vector3(30.0, 112.5, 0.0));
            Text TX1 = new Text("X", new netDxf.Vector3(4.29, 82.5, 0.0), 22.5);
            Text TY1 = new Text("Y", new netDxf.Vector3(5.38, 45.0, 0.0), 22.5);
            Text TZ1 = new Text("Z", new netDxf.Vector3(4.29, 7.5, 0.0), 22.5);

            Block BPTP = new Block("TPBOX2");
            BPTP.Entities.Add(TPB1);
            BPTP.Entities.Add(TPB2);
            BPTP.Entities.Add(TPB3);
            BPTP.Entities.Add(TPB4);
            BPTP.Entities.Add(TPB5);
            BPTP.Entities.Add(TPB6);
            BPTP.Entities.Add(TPB7);
            BPTP.Entities.Add(TPB8);
            BPTP.Entities.Add(TX1);
            BPTP.Entities.Add(TY1);
            BPTP.Entities.Add(TZ1);
            

            //Blok BP oznaczenia - Bolts

            //Wymiary i pozycja
            Line BoltLoc1 = new Line(new netDxf.Vector3( -150,0,0), new netDxf.Vector3(150,0,0));
            // BHEN and BHEP are mirror images about the local Y axis: crosshair lines, a
            // 100-radius hole, two 9.39-radius bolts at x = ±30, and a filled triangle with a
            // 17.83° arc on the left for BHEN (90° to 107.83°) or on the right for BHEP (72.17° to
            // 90°).
            Line BoltLoc2 = new Line(new netDxf.Vector3( 0,-130,0), new netDxf.Vector3(0,130,0));

            Circle BoltLoc3 = new Circle(new netDxf.Vector3(0, 0, 0), 100); //Otwór
            

            Circle BoltLoc4 = new Circle(new netDxf.Vector3(-30, 65.03, 0), 9.39); //Śruba
            
            Circle BoltLoc5 = new Circle(new netDxf.Vector3(30, 65.03, 0), 9.39); //Śruba
            Line BoltLoc6 = new Line(new netDxf.Vector3(-57.32,110.46,0), new netDxf.Vector3(-39.64, 123.23, 0));
            Line BoltLoc7 = new Line(new netDxf.Vector3(-57.32, 110.46, 0), new netDxf.Vector3(-36.57, 113.71, 0));
            Line BoltLoc8 = new Line(new netDxf.Vector3(-39.64, 123.23, 0), new netDxf.Vector3(-36.57, 113.71, 0));
            Arc BoltLoc9= new Arc(new netDxf.Vector3(0, 0, 0), 124.45,90, 107.8297);
            Solid BoltLoc10 = new Solid(new netDxf.Vector2(-57.32, 110.46), new netDxf.Vector2(-39.64, 123.23), new netDxf.Vector2(-36.57, 113.71));


            Line BoltLoc01 = new Line(new netDxf.Vector3(-150, 0, 0), new netDxf.Vector3(150, 0, 0));
            Line BoltLoc02 = new Line(new netDxf.Vector3(0, -130, 0), new netDxf.Vector3(0, 130, 0));
            Circle BoltLoc03 = new Circle(new netDxf.Vector3(0, 0, 0), 100); //Otwór
            Circle BoltLoc04 = new Circle(new netDxf.Vector3(-30, 65.03, 0), 9.39); //Śruba
            Circle BoltLoc05 = new Circle(new netDxf.Vector3(30, 65.03, 0), 9.39); //Śruba
            Line BoltLoc06 = new Line(new netDxf.Vector3(39.64, 123.23, 0), new netDxf.Vector3(36.57, 113.71, 0));
            Line BoltLoc07 = new Line(new netDxf.Vector3(39.64, 123.23, 0), new netDxf.Vector3(57.32, 110.46, 0));
            Line BoltLoc08 = new Line(new netDxf.Vector3(36.57, 113.71, 0), new netDxf.Vector3(57.32, 110.46, 0));
            Arc BoltLoc09 = new Arc(new netDxf.Vector3(0, 0, 0), 124.45,  72.1703, 90);
            Solid BoltLoc010 = new Solid(new netDxf.Vector2(39.64, 123.23), new netDxf.Vector2(36.57, 113.71), new netDxf.Vector2(57.32, 110.46));

            Block BPPrzeciecie = new Block("BHEN");
            BPPrzeciecie.Entities.Add(BoltLoc1);
            BPPrzeciecie.Entities.Add(BoltLoc2);
            BPPrzeciecie.Entities.Add(BoltLoc6);
            BPPrzeciecie.Entities.Add(BoltLoc7);
            BPPrzeciecie.Entities.Add(BoltLoc8);
                        
            BPPrzeciecie.Entities.Add(BoltLoc3);
            BPPrzeciecie.Entities.Add(BoltLoc4);
            BPPrzeciecie.Entities.Add(BoltLoc5);
            BPPrzeciecie.Entities.Add(BoltLoc9);
            BPPrzeciecie.Entities.Add(BoltLoc10);

            Block BPPrzeciecie2 = new Block("BHEP");
            BPPrzeciecie2.Entities.Add(BoltLoc01);
            BPPrzeciecie2.Entities.Add(BoltLoc02);
            BPPrzeciecie2.Entities.Add(BoltLoc06);
            BPPrzeciecie2.Entities.Add(BoltLoc07);
            BPPrzeciecie2.Entities.Add(BoltLoc08);
            BPPrzeciecie2.Entities.Add(BoltLoc03);
            BPPrzeciecie2.Entities.Add(BoltLoc04);
            BPPrzeciecie2.Entities.Add(BoltLoc05);
            BPPrzeciecie2.Entities.Add(BoltLoc09);
            BPPrzeciecie2.Entities.Add(BoltLoc010);

            //Wymiary i pozycja
            Line BoltLoc1G = new Line(new netDxf.Vector3(-150, 0, 0), new netDxf.Vector3(150, 0, 0));
            // BHENGr and BHEPGr repeat BHEN and BHEP with every entity in green; the bolt view
            // uses them when it is shown only because AlwaysShowDeflection is set.
            Line BoltLoc2G = new Line(new netDxf.Vector3(0, -130, 0), new netDxf.Vector3(0, 130, 0));
            
            Circle BoltLoc3G = new Circle(new netDxf.Vector3(0, 0, 0), 100); //Otwór            

            Circle BoltLoc4G = new Circle(new netDxf.Vector3(-30, 65.03, 0), 9.39); //Śruba
            
            Circle BoltLoc5G = new Circle(new netDxf.Vector3(30, 65.03, 0), 9.39); //Śruba
            Line BoltLoc6G = new Line(new netDxf.Vector3(-57.32, 110.46, 0), new netDxf.Vector3(-39.64, 123.23, 0));
            Line BoltLoc7G = new Line(new netDxf.Vector3(-57.32, 110.46, 0), new netDxf.Vector3(-36.57, 113.71, 0));
            Line BoltLoc8G = new Line(new netDxf.Vector3(-39.64, 123.23, 0), new netDxf.Vector3(-36.57, 113.71, 0));
            Arc BoltLoc9G = new Arc(new netDxf.Vector3(0, 0, 0), 124.45, 90, 107.8297);
            Solid BoltLoc10G = new Solid(new netDxf.Vector2(-57.32, 110.46), new netDxf.Vector2(-39.64, 123.23), new netDxf.Vector2(-36.57, 113.71));

            BoltLoc1G.Color = AciColor.Green;
            BoltLoc2G.Color = AciColor.Green;
            BoltLoc3G.Color = AciColor.Green;
            BoltLoc4G.Color = AciColor.Green;
            BoltLoc5G.Color = AciColor.Green;
            BoltLoc6G.Color = AciColor.Green;
            BoltLoc7G.Color = AciColor.Green;
            BoltLoc8G.Color = AciColor.Green;
            BoltLoc9G.Color = AciColor.Green;
            BoltLoc10G.Color = AciColor.Green;


            Line BoltLoc01G = new Line(new netDxf.Vector3(-150, 0, 0), new netDxf.Vector3(150, 0, 0));
            Line BoltLoc02G = new Line(new netDxf.Vector3(0, -130, 0), new netDxf.Vector3(0, 130, 0));
            Circle BoltLoc03G = new Circle(new netDxf.Vector3(0, 0, 0), 100); //Otwór
            Circle BoltLoc04G = new Circle(new netDxf.Vector3(-30, 65.03, 0), 9.39); //Śruba
            Circle BoltLoc05G = new Circle(new netDxf.Vector3(30, 65.03, 0), 9.39); //Śruba
            Line BoltLoc06G = new Line(new netDxf.Vector3(39.64, 123.23, 0), new netDxf.Vector3(36.57, 113.71, 0));
            Line BoltLoc07G = new Line(new netDxf.Vector3(39.64, 123.23, 0), new netDxf.Vector3(57.32, 110.46, 0));
            Line BoltLoc08G = new Line(new netDxf.Vector3(36.57, 113.71, 0), new netDxf.Vector3(57.32, 110.46, 0));
            Arc BoltLoc09G = new Arc(new netDxf.Vector3(0, 0, 0), 124.45, 72.1703, 90);
            Solid BoltLoc010G = new Solid(new netDxf.Vector2(39.64, 123.23), new netDxf.Vector2(36.57, 113.71), new netDxf.Vector2(57.32, 110.46));
            
            BoltLoc01G.Color = AciColor.Green;
            BoltLoc02G.Color = AciColor.Green;
            BoltLoc03G.Color = AciColor.Green;
            BoltLoc04G.Color = AciColor.Green;
            BoltLoc05G.Color = AciColor.Green;
            BoltLoc06G.Color = AciColor.Green;
            BoltLoc07G.Color = AciColor.Green;
            BoltLoc08G.Color = AciColor.Green;
            BoltLoc09G.Color = AciColor.Green;
            BoltLoc010G.Color = AciColor.Green;

            Block BPPrzeciecie3G = new Block("BHENGr");
            BPPrzeciecie3G.Entities.Add(BoltLoc1G);
            BPPrzeciecie3G.Entities.Add(BoltLoc2G);
            BPPrzeciecie3G.Entities.Add(BoltLoc6G);
            BPPrzeciecie3G.Entities.Add(BoltLoc7G);
            BPPrzeciecie3G.Entities.Add(BoltLoc8G);            
            BPPrzeciecie3G.Entities.Add(BoltLoc3G);
            BPPrzeciecie3G.Entities.Add(BoltLoc4G);
            BPPrzeciecie3G.Entities.Add(BoltLoc5G);
            BPPrzeciecie3G.Entities.Add(BoltLoc9G);
            BPPrzeciecie3G.Entities.Add(BoltLoc10G);

            Block BPPrzeciecie4G = new Block("BHEPGr");
            BPPrzeciecie4G.Entities.Add(BoltLoc01G);
            BPPrzeciecie4G.Entities.Add(BoltLoc02G);
            BPPrzeciecie4G.Entities.Add(BoltLoc06G);
            BPPrzeciecie4G.Entities.Add(BoltLoc07G);
            BPPrzeciecie4G.Entities.Add(BoltLoc08G);
            BPPrzeciecie4G.Entities.Add(BoltLoc03G);
            BPPrzeciecie4G.Entities.Add(BoltLoc04G);
            BPPrzeciecie4G.Entities.Add(BoltLoc05G);
            BPPrzeciecie4G.Entities.Add(BoltLoc09G);
            BPPrzeciecie4G.Entities.Add(BoltLoc010G);


            //Wymiary i pozycja - jedna śruba
            Line BoltLoc1_1 = new Line(new netDxf.Vector3(-150, 0, 0), new netDxf.Vector3(150, 0, 0));
            // BHEN1 and BHEP1, and their green forms below, replace the two bolts with a single
            // 9.39-radius bolt at (0, 71.62); they are used whenever BoltSquare is not 2.
            Line BoltLoc2_1 = new Line(new netDxf.Vector3(0, -130, 0), new netDxf.Vector3(0, 130, 0));
            Circle BoltLoc3_1 = new Circle(new netDxf.Vector3(0, 0, 0), 100); //Otwór
            Circle BoltLoc4_1 = new Circle(new netDxf.Vector3(0, 71.62, 0), 9.39); //Śruba
            Line BoltLoc5_1 = new Line(new netDxf.Vector3(-57.32, 110.46, 0), new netDxf.Vector3(-39.64, 123.23, 0));
            Line BoltLoc6_1 = new Line(new netDxf.Vector3(-57.32, 110.46, 0), new netDxf.Vector3(-36.57, 113.71, 0));
            Line BoltLoc7_1 = new Line(new netDxf.Vector3(-39.64, 123.23, 0), new netDxf.Vector3(-36.57, 113.71, 0));
            Arc BoltLoc8_1 = new Arc(new netDxf.Vector3(0, 0, 0), 124.45, 90, 107.8297);
            Solid BoltLoc9_1 = new Solid(new netDxf.Vector2(-57.32, 110.46), new netDxf.Vector2(-39.64, 123.23), new netDxf.Vector2(-36.57, 113.71));

            Line BoltLoc01_1 = new Line(new netDxf.Vector3(-150, 0, 0), new netDxf.Vector3(150, 0, 0));
            Line BoltLoc02_1 = new Line(new netDxf.Vector3(0, -130, 0), new netDxf.Vector3(0, 130, 0));
            Circle BoltLoc03_1 = new Circle(new netDxf.Vector3(0, 0, 0), 100); //Otwór
            Circle BoltLoc04_1 = new Circle(new netDxf.Vector3(0, 71.62, 0), 9.39); //Śruba
            Line BoltLoc06_1 = new Line(new netDxf.Vector3(39.64, 123.23, 0), new netDxf.Vector3(36.57, 113.71, 0));
            Line BoltLoc07_1 = new Line(new netDxf.Vector3(39.64, 123.23, 0), new netDxf.Vector3(57.32, 110.46, 0));
            Line BoltLoc08_1 = new Line(new netDxf.Vector3(36.57, 113.71, 0), new netDxf.Vector3(57.32, 110.46, 0));
            Arc BoltLoc09_1 = new Arc(new netDxf.Vector3(0, 0, 0), 124.45, 72.1703, 90);
            Solid BoltLoc010_1 = new Solid(new netDxf.Vector2(39.64, 123.23), new netDxf.Vector2(36.57, 113.71), new netDxf.Vector2(57.32, 110.46));

            Block BPPrzeciecie1 = new Block("BHEN1");
            BPPrzeciecie1.Entities.Add(BoltLoc1_1);
            BPPrzeciecie1.Entities.Add(BoltLoc2_1);
            BPPrzeciecie1.Entities.Add(BoltLoc5_1);
            BPPrzeciecie1.Entities.Add(BoltLoc6_1);
            BPPrzeciecie1.Entities.Add(BoltLoc7_1);
            BPPrzeciecie1.Entities.Add(BoltLoc3_1);
            BPPrzeciecie1.Entities.Add(BoltLoc4_1);
            BPPrzeciecie1.Entities.Add(BoltLoc8_1);
            BPPrzeciecie1.Entities.Add(BoltLoc9_1);

            Block BPPrzeciecie21 = new Block("BHEP1");
            BPPrzeciecie21.Entities.Add(BoltLoc01_1);
            BPPrzeciecie21.Entities.Add(BoltLoc02_1);
            BPPrzeciecie21.Entities.Add(BoltLoc06_1);
            BPPrzeciecie21.Entities.Add(BoltLoc07_1);
            BPPrzeciecie21.Entities.Add(BoltLoc08_1);
            BPPrzeciecie21.Entities.Add(BoltLoc03_1);
            BPPrzeciecie21.Entities.Add(BoltLoc04_1);
            BPPrzeciecie21.Entities.Add(BoltLoc09_1);
            BPPrzeciecie21.Entities.Add(BoltLoc010_1);

            
            //Wymiary i pozycja
            Line BoltLoc1G1 = new Line(new netDxf.Vector3(-150, 0, 0), new netDxf.Vector3(150, 0, 0));
            Line BoltLoc2G1 = new Line(new netDxf.Vector3(0, -130, 0), new netDxf.Vector3(0, 130, 0));
            Circle BoltLoc3G1 = new Circle(new netDxf.Vector3(0, 0, 0), 100); //Otwór
            Circle BoltLoc4G1 = new Circle(new netDxf.Vector3(0, 71.62, 0), 9.39); //Śruba            
            Line BoltLoc5G1 = new Line(new netDxf.Vector3(-57.32, 110.46, 0), new netDxf.Vector3(-39.64, 123.23, 0));
            Line BoltLoc6G1 = new Line(new netDxf.Vector3(-57.32, 110.46, 0), new netDxf.Vector3(-36.57, 113.71, 0));
            Line BoltLoc7G1 = new Line(new netDxf.Vector3(-39.64, 123.23, 0), new netDxf.Vector3(-36.57, 113.71, 0));
            Arc BoltLoc8G1 = new Arc(new netDxf.Vector3(0, 0, 0), 124.45, 90, 107.8297);
            Solid BoltLoc9G1 = new Solid(new netDxf.Vector2(-57.32, 110.46), new netDxf.Vector2(-39.64, 123.23), new netDxf.Vector2(-36.57, 113.71));

            BoltLoc1G1.Color = AciColor.Green;
            BoltLoc2G1.Color = AciColor.Green;
            BoltLoc3G1.Color = AciColor.Green;
            BoltLoc4G1.Color = AciColor.Green;
            BoltLoc5G1.Color = AciColor.Green;
            BoltLoc6G1.Color = AciColor.Green;
            BoltLoc7G1.Color = AciColor.Green;
            BoltLoc8G1.Color = AciColor.Green;
            BoltLoc9G1.Color = AciColor.Green;
            
            Line BoltLoc1G01 = new Line(new netDxf.Vector3(-150, 0, 0), new netDxf.Vector3(150, 0, 0));
            Line BoltLoc2G01 = new Line(new netDxf.Vector3(0, -130, 0), new netDxf.Vector3(0, 130, 0));
            Circle BoltLoc3G01 = new Circle(new netDxf.Vector3(0, 0, 0), 100); //Otwór
            Circle BoltLoc4G01 = new Circle(new netDxf.Vector3(0, 71.62, 0), 9.39); //Śruba
            Line BoltLoc6G01 = new Line(new netDxf.Vector3(39.64, 123.23, 0), new netDxf.Vector3(36.57, 113.71, 0));
            Line BoltLoc7G01 = new Line(new netDxf.Vector3(39.64, 123.23, 0), new netDxf.Vector3(57.32, 110.46, 0));
            Line BoltLoc8G01 = new Line(new netDxf.Vector3(36.57, 113.71, 0), new netDxf.Vector3(57.32, 110.46, 0));
            Arc BoltLoc9G01 = new Arc(new netDxf.Vector3(0, 0, 0), 124.45, 72.1703, 90);
            Solid BoltLoc10G01 = new Solid(new netDxf.Vector2(39.64, 123.23), new netDxf.Vector2(36.57, 113.71), new netDxf.Vector2(57.32, 110.46));

            BoltLoc1G01.Color = AciColor.Green;
            BoltLoc2G01.Color = AciColor.Green;
            BoltLoc3G01.Color = AciColor.Green;
            BoltLoc4G01.Color = AciColor.Green;
            BoltLoc6G01.Color = AciColor.Green;
            BoltLoc7G01.Color = AciColor.Green;
            BoltLoc8G01.Color = AciColor.Green;
            BoltLoc9G01.Color = AciColor.Green;
            BoltLoc10G01.Color = AciColor.Green;


            Block BPPrzeciecie3G1 = new Block("BHENGr1");
            BPPrzeciecie3G1.Entities.Add(BoltLoc1G1);
            BPPrzeciecie3G1.Entities.Add(BoltLoc2G1);
            BPPrzeciecie3G1.Entities.Add(BoltLoc5G1);
            BPPrzeciecie3G1.Entities.Add(BoltLoc6G1);
            BPPrzeciecie3G1.Entities.Add(BoltLoc7G1);            
            BPPrzeciecie3G1.Entities.Add(BoltLoc3G1);
            BPPrzeciecie3G1.Entities.Add(BoltLoc4G1);
            BPPrzeciecie3G1.Entities.Add(BoltLoc8G1);
            BPPrzeciecie3G1.Entities.Add(BoltLoc9G1);

            Block BPPrzeciecie4G1 = new Block("BHEPGr1");
            BPPrzeciecie4G1.Entities.Add(BoltLoc1G01);
            BPPrzeciecie4G1.Entities.Add(BoltLoc2G01);
            BPPrzeciecie4G1.Entities.Add(BoltLoc6G01);
            BPPrzeciecie4G1.Entities.Add(BoltLoc7G01);
            BPPrzeciecie4G1.Entities.Add(BoltLoc8G01);
            BPPrzeciecie4G1.Entities.Add(BoltLoc3G01);
            BPPrzeciecie4G1.Entities.Add(BoltLoc4G01);
            BPPrzeciecie4G1.Entities.Add(BoltLoc9G01);
            BPPrzeciecie4G1.Entities.Add(BoltLoc10G01);



            //Blok z otworem na przecięcie z prostą

            Line SetLoc1 = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(0, 0, -120));
            // HSET is a triangle in the local XZ plane (y = 0), from the origin down to z = −120
            // and out to x = −51.43, hatched by horizontal lines every 8.57 whose length grows
            // with depth, about 0.4286 per unit, so 25.71 at z = −60. HSETGr is the same in green.
            Line SetLoc2 = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(-51.43, 0, -120));
            Line SetLoc3 = new Line(new netDxf.Vector3(0, 0, -120), new netDxf.Vector3(-51.43, 0, -120));
            Line SetLoc4 = new Line(new netDxf.Vector3(- 8.57, 0, -111.43), new netDxf.Vector3(-8.57, 0, -120));
            Line SetLoc5 = new Line(new netDxf.Vector3(0, 0, -8.57), new netDxf.Vector3(-3.67, 0, -8.57));
            Line SetLoc6 = new Line(new netDxf.Vector3(0, 0, -17.14), new netDxf.Vector3(-7.35, 0, -17.14));
            Line SetLoc7 = new Line(new netDxf.Vector3(0, 0, -25.71), new netDxf.Vector3(-11.02, 0, -25.71));
            Line SetLoc8 = new Line(new netDxf.Vector3(0, 0, -34.29), new netDxf.Vector3(-14.69, 0, -34.29));
            Line SetLoc9 = new Line(new netDxf.Vector3(0, 0, -42.86), new netDxf.Vector3(-18.37, 0, -42.86));
            Line SetLoc10 = new Line(new netDxf.Vector3(0, 0, -51.43), new netDxf.Vector3(-22.04, 0, -51.43));
            Line SetLoc11 = new Line(new netDxf.Vector3(0, 0, -60), new netDxf.Vector3(-25.71, 0, -60));
            Line SetLoc12 = new Line(new netDxf.Vector3(0, 0, -68.57), new netDxf.Vector3(-29.39, 0, -68.57));
            Line SetLoc13 = new Line(new netDxf.Vector3(0, 0, -77.14), new netDxf.Vector3(-33.06, 0, -77.14));
            Line SetLoc14 = new Line(new netDxf.Vector3(0, 0, -85.71), new netDxf.Vector3(-36.73, 0, -85.71));
            Line SetLoc15 = new Line(new netDxf.Vector3(0, 0, -94.29), new netDxf.Vector3(-40.41, 0, -94.29));
            Line SetLoc16 = new Line(new netDxf.Vector3(0, 0, -102.86), new netDxf.Vector3(-44.08, 0, -102.86));
            Line SetLoc17 = new Line(new netDxf.Vector3(0, 0, -111.43), new netDxf.Vector3(-47.76, 0, -111.43));

            Block BPSet = new Block("HSET");           
            BPSet.Entities.Add(SetLoc1);
            BPSet.Entities.Add(SetLoc2);
            BPSet.Entities.Add(SetLoc3);
            BPSet.Entities.Add(SetLoc4);
            BPSet.Entities.Add(SetLoc5);
            BPSet.Entities.Add(SetLoc6);
            BPSet.Entities.Add(SetLoc7);
            BPSet.Entities.Add(SetLoc8);
            BPSet.Entities.Add(SetLoc9);
            BPSet.Entities.Add(SetLoc10);
            BPSet.Entities.Add(SetLoc11);
            BPSet.Entities.Add(SetLoc12);
            BPSet.Entities.Add(SetLoc13);
            BPSet.Entities.Add(SetLoc14);
            BPSet.Entities.Add(SetLoc15);
            BPSet.Entities.Add(SetLoc16);
            BPSet.Entities.Add(SetLoc17);

            //Zielone

            Line SetLoc1G = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(0, 0, -120));
            Line SetLoc2G = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(-51.43, 0, -120));
            Line SetLoc3G = new Line(new netDxf.Vector3(0, 0, -120), new netDxf.Vector3(-51.43, 0, -120));
            Line SetLoc4G = new Line(new netDxf.Vector3(- 8.57, 0, -111.43), new netDxf.Vector3(-8.57, 0, -120));
            Line SetLoc5G = new Line(new netDxf.Vector3(0, 0, -8.57), new netDxf.Vector3(-3.67, 0, -8.57));
            Line SetLoc6G = new Line(new netDxf.Vector3(0, 0, -17.14), new netDxf.Vector3(-7.35, 0, -17.14));
            Line SetLoc7G = new Line(new netDxf.Vector3(0, 0, -25.71), new netDxf.Vector3(-11.02, 0, -25.71));
            Line SetLoc8G = new Line(new netDxf.Vector3(0, 0, -34.29), new netDxf.Vector3(-14.69, 0, -34.29));
            Line SetLoc9G = new Line(new netDxf.Vector3(0, 0, -42.86), new netDxf.Vector3(-18.37, 0, -42.86));
            Line SetLoc10G = new Line(new netDxf.Vector3(0, 0, -51.43), new netDxf.Vector3(-22.04, 0, -51.43));
            Line SetLoc11G = new Line(new netDxf.Vector3(0, 0, -60), new netDxf.Vector3(-25.71, 0, -60));
            Line SetLoc12G = new Line(new netDxf.Vector3(0, 0, -68.57), new netDxf.Vector3(-29.39, 0, -68.57));
            Line SetLoc13G = new Line(new netDxf.Vector3(0, 0, -77.14), new netDxf.Vector3(-33.06, 0, -77.14));
            Line SetLoc14G = new Line(new netDxf.Vector3(0, 0, -85.71), new netDxf.Vector3(-36.73, 0, -85.71));
            Line SetLoc15G = new Line(new netDxf.Vector3(0, 0, -94.29), new netDxf.Vector3(-40.41, 0, -94.29));
            Line SetLoc16G = new Line(new netDxf.Vector3(0, 0, -102.86), new netDxf.Vector3(-44.08, 0, -102.86));
            Line SetLoc17G = new Line(new netDxf.Vector3(0, 0, -111.43), new netDxf.Vector3(-47.76, 0, -111.43));

            SetLoc1G.Color = AciColor.Green;
            SetLoc2G.Color = AciColor.Green;
            SetLoc3G.Color = AciColor.Green;
            SetLoc4G.Color = AciColor.Green;
            SetLoc5G.Color = AciColor.Green;
            SetLoc6G.Color = AciColor.Green;
            SetLoc7G.Color = AciColor.Green;
            SetLoc8G.Color = AciColor.Green;
            SetLoc9G.Color = AciColor.Green;
            SetLoc10G.Color = AciColor.Green;
            SetLoc11G.Color = AciColor.Green;
            SetLoc12G.Color = AciColor.Green;
            SetLoc13G.Color = AciColor.Green;
            SetLoc14G.Color = AciColor.Green;
            SetLoc15G.Color = AciColor.Green;
            SetLoc16G.Color = AciColor.Green;
            SetLoc17G.Color = AciColor.Green;

            Block BPSetG = new Block("HSETGr");
            BPSetG.Entities.Add(SetLoc1G);
            BPSetG.Entities.Add(SetLoc2G);
            BPSetG.Entities.Add(SetLoc3G);
            BPSetG.Entities.Add(SetLoc4G);
            BPSetG.Entities.Add(SetLoc5G);
            BPSetG.Entities.Add(SetLoc6G);
            BPSetG.Entities.Add(SetLoc7G);
            BPSetG.Entities.Add(SetLoc8G);
            BPSetG.Entities.Add(SetLoc9G);
            BPSetG.Entities.Add(SetLoc10G);
            BPSetG.Entities.Add(SetLoc11G);
            BPSetG.Entities.Add(SetLoc12G);
            BPSetG.Entities.Add(SetLoc13G);
            BPSetG.Entities.Add(SetLoc14G);
            BPSetG.Entities.Add(SetLoc15G);
            BPSetG.Entities.Add(SetLoc16G);
            BPSetG.Entities.Add(SetLoc17G);

            //Blok z otworem na przecięcie z prostą

            Line SetLoc110 = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(0, -120, 0));
            // VSET lays a triangle of the same size in the local XY plane, pointing down −Y, with
            // vertical hatch lines instead; VSETGr is the green copy.
            Line SetLoc210 = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(-51.43, -120, 0));
            Line SetLoc310 = new Line(new netDxf.Vector3(0, -120, 0), new netDxf.Vector3(-51.43, -120, 0));
            Line SetLoc410 = new Line(new netDxf.Vector3(0, -111.43, 0), new netDxf.Vector3(-8.57, -111.43, 0));
            Line SetLoc710 = new Line(new netDxf.Vector3(-42.86, -100.00, 0), new netDxf.Vector3(-42.86, -120, 0));
            Line SetLoc810 = new Line(new netDxf.Vector3(-34.29, -80, 0), new netDxf.Vector3(-34.29, -120, 0));
            Line SetLoc910 = new Line(new netDxf.Vector3(-25.71, -60, 0), new netDxf.Vector3(-25.71, -120, 0));
            Line SetLoc1010 = new Line(new netDxf.Vector3(-17.14, -40, 0), new netDxf.Vector3(-17.14, -120, 0));
            Line SetLoc1110 = new Line(new netDxf.Vector3(-8.57, -20, 0), new netDxf.Vector3(-8.57, -120, 0));

            Block BPSetV = new Block("VSET");
            BPSetV.Entities.Add(SetLoc110);
            BPSetV.Entities.Add(SetLoc210);
            BPSetV.Entities.Add(SetLoc310);
            BPSetV.Entities.Add(SetLoc410);
            BPSetV.Entities.Add(SetLoc710);
            BPSetV.Entities.Add(SetLoc810);
            BPSetV.Entities.Add(SetLoc910);
            BPSetV.Entities.Add(SetLoc1010);
            BPSetV.Entities.Add(SetLoc1110);


            //Zielone

            Line SetLoc1G0 = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(0, -120, 0));
            Line SetLoc2G0 = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(-51.43, -120, 0));
            Line SetLoc3G0 = new Line(new netDxf.Vector3(0, -120, 0), new netDxf.Vector3(-51.43, -120, 0));
            Line SetLoc4G0 = new Line(new netDxf.Vector3(0, -111.43, 0), new netDxf.Vector3(-8.57, -111.43, 0));
            Line SetLoc7G0 = new Line(new netDxf.Vector3(-42.86, -100.00, 0), new netDxf.Vector3(-42.86, -120, 0));
            Line SetLoc8G0 = new Line(new netDxf.Vector3(-34.29, -80, 0), new netDxf.Vector3(-34.29, -120, 0));
            Line SetLoc9G0 = new Line(new netDxf.Vector3(-25.71, -60, 0), new netDxf.Vector3(-25.71, -120, 0));
            Line SetLoc10G0 = new Line(new netDxf.Vector3(-17.14, -40, 0), new netDxf.Vector3(-17.14, -120, 0));
            Line SetLoc11G0 = new Line(new netDxf.Vector3(-8.57, -20, 0), new netDxf.Vector3(-8.57, -120, 0));
            SetLoc1G0.Color = AciColor.Green;
            SetLoc2G0.Color = AciColor.Green;
            SetLoc3G0.Color = AciColor.Green;
            SetLoc4G0.Color = AciColor.Green;
            SetLoc7G0.Color = AciColor.Green;
            SetLoc8G0.Color = AciColor.Green;
            SetLoc9G0.Color = AciColor.Green;
            SetLoc10G0.Color = AciColor.Green;
            SetLoc11G0.Color = AciColor.Green;

            Block BPSetVG = new Block("VSETGr");
            BPSetVG.Entities.Add(SetLoc1G0);
            BPSetVG.Entities.Add(SetLoc2G0);
            BPSetVG.Entities.Add(SetLoc3G0);
            BPSetVG.Entities.Add(SetLoc4G0);
            BPSetVG.Entities.Add(SetLoc7G0);
            BPSetVG.Entities.Add(SetLoc8G0);
            BPSetVG.Entities.Add(SetLoc9G0);
            BPSetVG.Entities.Add(SetLoc10G0);
            BPSetVG.Entities.Add(SetLoc11G0);

            //TP Arrow
            double L1TP = 90.6;
            // TPArrow: a shaft 90.6 long along +Y, a head base from −17.06 to +17.06 at y = 90.6
            // and the apex at 154.96 (90.6 + 64.36). Its lines sit on TPDATA with ByLayer colour,
            // so DXFACIColorTPDATA colours them.
            double L2TP = 64.36 ;
            double L3TP = 17.06;
            AciColor KolorT = AciColor.ByLayer;
            Line LTPAB = new Line(new netDxf.Vector3(0, 0, 0), new netDxf.Vector3(0, L1TP, 0));
            Line LTPAA1 = new Line(new netDxf.Vector3(-L3TP, L1TP, 0), new netDxf.Vector3(L3TP, L1TP, 0));
            Line LTPAA2 = new Line(new netDxf.Vector3(-L3TP, L1TP, 0), new netDxf.Vector3(0, L1TP + L2TP, 0));
            Line LTPAA3 = new Line(new netDxf.Vector3(L3TP, L1TP, 0), new netDxf.Vector3(0, L1TP + L2TP, 0));
            LTPAB.Layer = Lr2;
            LTPAA1.Layer = Lr2;
            LTPAA2.Layer = Lr2;
            LTPAA3.Layer = Lr2;
            LTPAB.Color = KolorT;
            LTPAA1.Color = KolorT;
            LTPAA2.Color = KolorT;
            LTPAA3.Color = KolorT;
            Block TPA = new Block("TPArrow");
            TPA.Entities.Add(LTPAB);
            TPA.Entities.Add(LTPAA1);
            TPA.Entities.Add(LTPAA2);
            TPA.Entities.Add(LTPAA3);


            //Wczytanie Logo
            Block logo = null;
            Insert logo1 = null;
            // The logo block is looked up once here and inserted above every flange box in the
            // second flange loop.
            if (dxfLogo != null)
            {
                logo = dxfLogo.Blocks["LOGO"];
            }

            //Dodanie flanż na warstwie Survey
            foreach (Flange Fl in LstFl)
            {
                //TP
                Insert L_TP = new Insert(BP1, new netDxf.Vector3(Fl.TP.X, Fl.TP.Y, Fl.TP.Z));
                // First pass per flange: cross markers at TP, BP and SrFace, then a flange block
                // in local coordinates inserted at TP.
                L_TP.Layer = Lr1;
                dxf.AddEntity(L_TP);

                //BP
                Insert L_BP = new Insert(BP5, new netDxf.Vector3(Fl.BP.X, Fl.BP.Y, Fl.BP.Z));
                L_BP.Layer = Lr1;
                dxf.AddEntity(L_BP);

                //SrFace
                Insert L_SrFace = new Insert(BP2, new netDxf.Vector3(Fl.SrFace.X, Fl.SrFace.Y, Fl.SrFace.Z));
                L_SrFace.Layer = Lr1;
                dxf.AddEntity(L_SrFace);

                //Dodanie flanż w postaci walca
                Circle C01 = new Circle(new netDxf.Vector3(0, 0, 0), Fl.DiaRF / 2);
                // The block is a wireframe of stacked circles on the local Z axis: DiaRF at 0 and
                // at ThcRF, Dia at ThcRF and at Thc, 0.6 × Dia at Thc and 0.4 × Dia at ThcLAP. The
                // two smaller circles are added even when ThcLAP is not above Thc.
                Circle C02 = new Circle(new netDxf.Vector3(0, 0, Fl.ThcRF), Fl.DiaRF / 2);
                Circle C03 = new Circle(new netDxf.Vector3(0, 0, Fl.ThcRF), Fl.Dia / 2);
                Circle C04 = new Circle(new netDxf.Vector3(0, 0, Fl.Thc), Fl.Dia / 2);

                Circle C05 = new Circle(new netDxf.Vector3(0, 0, Fl.Thc), Fl.Dia * 0.6 / 2);
                Circle C06 = new Circle(new netDxf.Vector3(0, 0, Fl.ThcLAP), Fl.Dia * 0.4 / 2);


                List<Line> LC1 = new List<Line>();
                List<Line> LC2 = new List<Line>();
                List<Line> LC3 = new List<Line>();
                List<Line> LC4 = new List<Line>();
                List<Line> LC5 = new List<Line>();
                List<Line> LC6 = new List<Line>();
                List<Line> LC7 = new List<Line>();


                double Azymut = 0;
                // Twelve profile lines every 30° join those circles; dx and dy give the point at
                // radius r and angle Azymut, so r = 100 at 30° gives (86.6, 50).
                double Step = (2 * Math.PI) / 12;
                for (int i = 1; i <= 12; i++)
                {
                    Azymut = (i - 1) * Step;

                    //wewnętrzny
                    Line LF1 = new Line(
                            new netDxf.Vector3(0, 0, 0),
                            new netDxf.Vector3(dx(Azymut, Fl.DiaRF / 2), dy(Azymut, Fl.DiaRF / 2), 0));
                    LC1.Add(LF1);


                    //Łączenie na obwodzie DiaRF
                    Line LF2 = new Line(
                        new netDxf.Vector3(dx(Azymut, Fl.DiaRF / 2), dy(Azymut, Fl.DiaRF / 2), 0),
                        new netDxf.Vector3(dx(Azymut, Fl.DiaRF / 2), dy(Azymut, Fl.DiaRF / 2), Fl.ThcRF));
                    LC2.Add(LF2);

                    Line LF3 = new Line(
                        new netDxf.Vector3(dx(Azymut, Fl.DiaRF / 2), dy(Azymut, Fl.DiaRF / 2), Fl.ThcRF),
                        new netDxf.Vector3(dx(Azymut, Fl.Dia / 2), dy(Azymut, Fl.Dia / 2), Fl.ThcRF));
                    LC3.Add(LF3);


                    Line LF4 = new Line(
                        new netDxf.Vector3(dx(Azymut, Fl.Dia / 2), dy(Azymut, Fl.Dia / 2), Fl.ThcRF),
                        new netDxf.Vector3(dx(Azymut, Fl.Dia / 2), dy(Azymut, Fl.Dia / 2), Fl.Thc));
                    LC4.Add(LF4);

                    //Łączenie na LAP?
                    if (Fl.ThcLAP > Fl.Thc)
                    {
                        // With a lap (ThcLAP above Thc) the profile steps in to 0.6 × Dia at Thc,
                        // slopes to 0.4 × Dia at ThcLAP and closes at the axis; otherwise the top
                        // at Thc closes straight to the axis.
                        Line LF5 = new Line(
                        new netDxf.Vector3(dx(Azymut, Fl.Dia / 2), dy(Azymut, Fl.Dia / 2), Fl.Thc),
                        new netDxf.Vector3(dx(Azymut, Fl.Dia * 0.6 / 2), dy(Azymut, Fl.Dia * 0.6 / 2), Fl.Thc));
                        LC5.Add(LF5);

                        Line LF6 = new Line(
                                new netDxf.Vector3(dx(Azymut, Fl.Dia * 0.6 / 2), dy(Azymut, Fl.Dia * 0.6 / 2), Fl.Thc),
                                new netDxf.Vector3(dx(Azymut, Fl.Dia * 0.4 / 2), dy(Azymut, Fl.Dia * 0.4 / 2), Fl.ThcLAP));
                        LC6.Add(LF6);

                        Line LF7 = new Line(
                                new netDxf.Vector3(dx(Azymut, Fl.Dia * 0.4 / 2), dy(Azymut, Fl.Dia * 0.4 / 2), Fl.ThcLAP),
                                new netDxf.Vector3(0, 0, Fl.ThcLAP));
                        LC7.Add(LF7);

                    }
                    else
                    {
                        Line LF5 = new Line(
                            new netDxf.Vector3(dx(Azymut, Fl.Dia / 2), dy(Azymut, Fl.Dia / 2), Fl.Thc),
                            new netDxf.Vector3(0, 0, Fl.Thc));
                        LC5.Add(LF5);
                    }
                }




                //Dodanie nowej flanszy
                Block BpF1 = new Block("F" + Fl.Nr);
                BpF1.Entities.Add(C01);
                BpF1.Entities.Add(C02);
                BpF1.Entities.Add(C03);
                BpF1.Entities.Add(C04);
                BpF1.Entities.Add(C05);
                BpF1.Entities.Add(C06);

                //Opcja z otworami na śruby
                if (Fl.DiaRF != 0)
                {

                    //Jeżeli istnieje wewnętrzny to obwód
                    foreach (Line L in LC1)
                    {
                        // Only reached when DiaRF is not 0: at 0 the LC1 spokes and LC2 sides
                        // would all collapse onto the axis, so they are left out of the block.
                        BpF1.Entities.Add(L);
                    }


                    foreach (Line L in LC2)
                    {
                        BpF1.Entities.Add(L);
                    }

                }

                //Przy otworach śrub dochodzi tylko nowe połączenie o wielkości DiaRF

                foreach (Line L in LC3)
                {
                    BpF1.Entities.Add(L);
                }

                foreach (Line L in LC4)
                {
                    BpF1.Entities.Add(L);
                }

                foreach (Line L in LC5)
                {
                    BpF1.Entities.Add(L);
                }
                // LC6 and LC7 are filled only in the lap case, so this test matches the one inside
                // the profile loop.
                if (Fl.ThcLAP > Fl.Thc)
                {
                    foreach (Line L in LC6)
                    {
                        BpF1.Entities.Add(L);
                    }


                    foreach (Line L in LC7)
                    {
                        BpF1.Entities.Add(L);
                    }

                }




                //Wstawienie flanszy
                Insert L_F1 = new Insert(BpF1, new netDxf.Vector3(Fl.TP.X, Fl.TP.Y, Fl.TP.Z));
                // The insert sits at TP with normal BP − TP, so the block's local Z, its thickness
                // direction, points from TP toward BP; a BP straight above TP keeps the block
                // upright. Only the normal's direction matters, so it is not normalised.
                L_F1.Layer = Lr1;

                //Normalna w osi flanży
                L_F1.Normal = new netDxf.Vector3(Fl.BP.X - Fl.TP.X, Fl.BP.Y - Fl.TP.Y, Fl.BP.Z - Fl.TP.Z);


                dxf.AddEntity(L_F1);
            }


            //Dodanie oznaczeń i strzałek na warstwie TPDATA
            foreach (Flange Fl in LstFl)
            {
                // Second pass per flange. Y-first arguments make Azymut the plan bearing of TP→BP,
                // clockwise from +Y; a bearing above π, with BP toward −X, moves the data box to
                // the other side. TP and BP at the same plan position give −1, which counts as not
                // above π.
                double Azymut = az(Fl.TP.Y, Fl.TP.X, Fl.BP.Y, Fl.BP.X);
                double dx1, dy1, dz1, dx2, dy2, dz2;

                // The six offsets are reused with different meanings: first for the leader and TP
                // arrow, then to shift the box, and last for the bolt-view leader. With
                // horizontal/vertical labels the leader rises 700 in Z; otherwise it runs 700
                // along X.
                if (Fl.PokazHzVDefl)
                {
                    dx1 = 0;
                    dx2 = 700;

                    // Bearing above π: dy1 = −530.31, the TPBOX2 width, later shifts the box left
                    // by its own width so it sits on the other side of the leader, and dz1 = −1060
                    // puts the bolt view toward −X as well.
                    if (Azymut > Math.PI)
                    {
                        dy1 = -(530.31);
                        dy2 = 700;

                        dz1 = -1060;
                        dz2 = 700;
                    }
                    else
                    {
                        dy1 = (0.0);
                        dy2 = 700;

                        dz1 = 1060;
                        dz2 = 700;
                    }
                }else
                {
                    dx1 = 700;
                    dx2 = 0;

                    dy1 = 700;
                    dy2 = 0;

                    dz1 = 1760;
                    dz2 = 0;
                }

                Line L0 = new Line(
                new netDxf.Vector3(Fl.TP.X, Fl.TP.Y, Fl.TP.Z),
                new netDxf.Vector3(Fl.TP.X + dx1, Fl.TP.Y , Fl.TP.Z + dx2));
                L0.Layer = Lr2;
                dxf.AddEntity(L0);

                //Blok strzałek 2D
                Insert Tpa = new Insert(TPA,
                    new netDxf.Vector3(Fl.TP.X + dx1 * 2 / 3, Fl.TP.Y , Fl.TP.Z + dx2 * 2 / 3));
                // The TP arrow sits two thirds of the way along the leader, for example 466.67
                // above TP when the leader rises 700.
                Tpa.Layer = Lr2;

                // Plan case: normal Z and a rotation of 360° minus the bearing aim the arrow's +Y
                // along TP→BP, as for arrow heads, so bearing 90° gives 270°. Otherwise normal
                // (0,1,0) makes local +Y world +Z, so the arrow points up, or down at 180° when BP
                // is below TP.
                if (Fl.PokazHzVDefl)
                {
                    Tpa.Normal = new netDxf.Vector3(0.0, 0.0, 1.0);
                    Tpa.Rotation = 360.0 - Azymut * 180 / Math.PI;

                } else
                {
                    Tpa.Normal = new netDxf.Vector3(0.0, 1.0, 0.0);
                    if (Fl.BP.Z - Fl.TP.Z < 0)
                    {
                        Tpa.Rotation = 180;
                    }
                    else
                    {
                        Tpa.Rotation = 0;
                    }

                }
                

                dxf.AddEntity(Tpa);

                //BOX
                
                double Bx, By, Bz;

                // The box origin starts at TP. ShowNEDefl moves it 700 along +X and 700 down; a
                // bearing above π adds dy1 − dx1 in X and dy2 − dx2 in Z, which is −530.31 and 0
                // in the plan case and 0 and 0 otherwise.
                Bx = Fl.TP.X;
                By = Fl.TP.Y;
                Bz = Fl.TP.Z;

                if (Fl.PokazNEDefl)
                {
                    Bx = Bx + 700;
                    Bz = Bz - 700;
                }

                if (Azymut > Math.PI)
                {
                    Bx = Bx + dy1 - dx1;
                    Bz = Bz + dy2 - dx2;
                }


                // Normal (0,−1,0) stands the box upright in the XZ plane facing −Y: by the
                // arbitrary-axis rule its local X is world X and its local Y world Z. So box-local
                // (509.31, 26.25) is world (Bx + 509.31, By, Bz + 700 + 26.25), matching the text
                // positions below; the box base is at Bz + 700.
                netDxf.Vector3 Norm2 = new netDxf.Vector3(0, -1, 0);
                Insert B5 = new Insert(BPTP);
                B5.Position = new netDxf.Vector3(Bx, By, Bz + 700);
                B5.Normal = Norm2;
                B5.Layer = Lr2;
                dxf.AddEntity(B5);

                //Logo
                if (logo != null)
                {
                    // The logo sits on the box's top edge, 150 above its base, with the same
                    // upright orientation.
                    logo1 = new Insert(logo);
                    logo1.Position = new netDxf.Vector3(Bx, By, Bz + 700 + 150);
                    logo1.Normal = Norm2;
                    logo1.Layer = Lr2;
                    dxf.AddEntity(logo1);
                }

               //Z_DESIGN  BX + 509.31, by, bz + 26.25 
                Text TZDesign = new Text("", new netDxf.Vector3(Bx + 509.31, By, Bz + 26.25 + 700), 15);
                // The bottom row of the box (labelled "Z") shows TP.Z, and the top row (labelled
                // "X") shows TP.X. A "+" is added only for values above 0. F0 rounds, so 0.4
                // prints "0".
                if (Fl.TP.Z > 0)
                {
                    TZDesign.Value = "+" + FloatToStrFlangeFlagXYZ(Fl.TP.Z);
                }
                else
                {
                    TZDesign.Value = FloatToStrFlangeFlagXYZ(Fl.TP.Z);
                }
                TZDesign.Alignment = TextAlignment.TopRight;

                TZDesign.Layer = Lr2;
                TZDesign.Normal = Norm2;
                dxf.AddEntity(TZDesign);

                //Y_DESIGN  BX + 509.31, by, bz + 63.75 
                Text TYDesign = new Text("", new netDxf.Vector3(Bx + 509.31, By, Bz + 63.75 + 700), 15);
                if (Fl.TP.Y > 0)
                {
                    TYDesign.Value = "+" + FloatToStrFlangeFlagXYZ(Fl.TP.Y);
                }
                else
                {
                    TYDesign.Value = FloatToStrFlangeFlagXYZ(Fl.TP.Y);
                }
                TYDesign.Alignment = TextAlignment.TopRight;

                TYDesign.Layer = Lr2;
                TYDesign.Normal = Norm2;
                dxf.AddEntity(TYDesign);

                //X_DESIGN  BX + 509.31, by, bz + 101.25 
                Text TXDesign = new Text("", new netDxf.Vector3(Bx + 509.31, By, Bz + 101.25 + 700), 15);
                if (Fl.TP.X > 0)
                {
                    TXDesign.Value ="+" + FloatToStrFlangeFlagXYZ(Fl.TP.X);
                }
                else
                {
                    TXDesign.Value = FloatToStrFlangeFlagXYZ(Fl.TP.X);
                }
                TXDesign.Alignment = TextAlignment.TopRight;

                TXDesign.Layer = Lr2;
                TXDesign.Normal = Norm2;
                dxf.AddEntity(TXDesign);

                //IDTEXT //BX + 6.75, by, bz + 138.7 
                Text TIDTEXT = new Text(Fl.Nazwa, new netDxf.Vector3(Bx + 6.75 , By, Bz + 138.7 + 700), 15);
                // Flange name in the top row, left-aligned 6.75 in from the frame's left edge.
                TIDTEXT.Alignment = TextAlignment.TopLeft;

                TIDTEXT.Layer = Lr2;
                TIDTEXT.Normal = Norm2;
                dxf.AddEntity(TIDTEXT);

                string s_type = "";

                // ARF when ThcRF is non-zero and AFF otherwise; the code is appended to each
                // deflection label.
                if (Fl.ThcRF != 0.0)
                {
                    s_type = "ARF";
                }
                else
                {
                    s_type = "AFF";
                }


                if (Fl.PokazHzVDefl)
                {
                    // Labels hang just under the box, at Bz + 688 and Bz + 650.5, top-left
                    // aligned, with the box base at Bz + 700. Example: HzDefl 0.01 rad and
                    // HzDeflDl 1.24 give Horizontal defl. 0.57%%D (1.2 followed by Jednostka) ARF,
                    // where %%D is the DXF degree-sign code.
                    if (Math.Abs(Fl.HzDeflDl) >= minNEHzVdefl || AlwaysShowDeflection)
                    {
                        string s = 
                            ("Horizontal defl. " + 
                            (FloatToStrAngle(RadToDeg(Fl.HzDefl)) + "%%D (" + FloatToStrDeflAndOPCR(Fl.HzDeflDl) + Jednostka +")" + " " + s_type)).Trim();

                        // The design bearing is appended unless it lies within about 1e-6 (1e-5
                        // for π/2) of 0, 90, 180 or 270 degrees; 0.5 rad adds from design brg.
                        // 28.65%%D.
                        if (!(Math.Abs(Fl.DesignedHzBrg - 0.0) < 0.000001 || Math.Abs(Fl.DesignedHzBrg - Math.PI/2) < 0.00001 || Math.Abs(Fl.DesignedHzBrg - Math.PI) < 0.000001 || Math.Abs(Fl.DesignedHzBrg - Math.PI*3/2) < 0.000001))
                        {
                            s = s + " from design brg. " + FloatToStrAngle(RadToDeg(Fl.DesignedHzBrg))+"%%D";
                        }
                        Text TWinkelA = new Text(s, new netDxf.Vector3(Bx + 6.75, By, Bz + 688), 15);
                        TWinkelA.Alignment = TextAlignment.TopLeft;

                        TWinkelA.Layer = Lr2;
                        TWinkelA.Normal = Norm2;

                        // Green marks a label that is drawn only because AlwaysShowDeflection is
                        // set.
                        if (Math.Abs(Fl.HzDeflDl) < minNEHzVdefl) 
                            TWinkelA.Color = AciColor.Green;

                        dxf.AddEntity(TWinkelA);
                    }

                    if (Math.Abs(Fl.VDeflDl) >= minNEHzVdefl || AlwaysShowDeflection)
                    {
                        string s =
                            ("Vertical  defl. " +
                            (FloatToStrAngle(RadToDeg(Fl.VDefl)) + "%%D (" + FloatToStrDeflAndOPCR(Fl.VDeflDl) + Jednostka + ")" + " " + s_type)).Trim();

                        // Vertical and north labels append their design bearing whenever it is
                        // non-zero, with no right-angle exceptions; the east label never appends
                        // one.
                        if (Fl.DesignedVBrg != 0.0)
                        {
                            s = s + " from design brg. " + FloatToStrAngle(RadToDeg(Fl.DesignedVBrg)) + "%%D";
                        }
                        Text TWinkelV = new Text(s, new netDxf.Vector3(Bx + 6.75, By, Bz + 650.5), 15);
                        TWinkelV.Alignment = TextAlignment.TopLeft;

                        TWinkelV.Layer = Lr2;
                        TWinkelV.Normal = Norm2;

                        dxf.AddEntity(TWinkelV);
                        if (Math.Abs(Fl.VDeflDl) < minNEHzVdefl)
                            TWinkelV.Color = AciColor.Green;
                    }
                }
                else
                {
                    // North and east labels use the same two rows as the horizontal/vertical pair:
                    // north in the upper one, east in the lower one.
                    if (Math.Abs(Fl.NDeflDl) >= minNEHzVdefl || AlwaysShowDeflection)
                    {
                        string s = 
                            ("North defl. " + 
                            (FloatToStrAngle(RadToDeg(Fl.NDefl)) + "%%D (" + FloatToStrDeflAndOPCR(Fl.NDeflDl) + Jednostka + ")"+ " " + s_type)).Trim();

                        if (Fl.DesignedHzBrg != 0.0)
                        {
                            s = s + " Design Hz brg. " + FloatToStrAngle(RadToDeg(Fl.DesignedHzBrg))+"%%D";
                        }
                        Text TWinkelN = new Text(s, new netDxf.Vector3(Bx + 6.75, By, Bz + 688), 15);
                        TWinkelN.Alignment = TextAlignment.TopLeft;

                        if (Math.Abs(Fl.NDeflDl) < minNEHzVdefl) TWinkelN.Color = AciColor.Green;
                        TWinkelN.Layer = Lr2;
                        TWinkelN.Normal = Norm2;
                        dxf.AddEntity(TWinkelN);
                    }

                    if (Math.Abs(Fl.EDeflDl) >= minNEHzVdefl || AlwaysShowDeflection)
                    {
                        string s = 
                            ("East defl. " + 
                            (FloatToStrAngle(RadToDeg(Fl.EDefl)) + "%%D (" + FloatToStrDeflAndOPCR(Fl.EDeflDl) + Jednostka+ ")" + " " + s_type)).Trim();

                        Text TWinkelE = new Text(s, new netDxf.Vector3(Bx + 6.75, By, Bz + 650.5), 15);
                        TWinkelE.Alignment = TextAlignment.TopLeft;
                        if (Math.Abs(Fl.EDeflDl) < minNEHzVdefl) TWinkelE.Color = AciColor.Green;
                        TWinkelE.Layer = Lr2;
                        TWinkelE.Normal = Norm2;
                        dxf.AddEntity(TWinkelE);
                    }
                }



                //Bolts

                if (Azymut > Math.PI)
                {
                    // Undoes the box shifts in reverse order, so Bx and Bz are back at TP before
                    // the bolt view is placed.
                    Bx = Bx - (dy1 - dx1);
                    Bz = Bz - (dy2 - dx2);
                }

                if (Fl.PokazNEDefl)
                {
                    Bx = Bx - 700;
                    Bz = Bz + 700;
                }

                // Bolt view: drawn when |OPCRCorr| reaches minBoltCorr, or always with
                // AlwaysShowDeflection, then green. ShowNEDefl lays the leader in plan at height
                // Bz, otherwise in the XZ plane; either way it runs from offset (dx1, dx2) to
                // (dz1, dz2), for example (0, 700) to (1060, 700) in the plan-label case with a
                // bearing up to π.
                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr || AlwaysShowDeflection)
                {
                    if (Fl.PokazNEDefl)
                    {
                        //BH1
                        Line K = new Line(
                            new netDxf.Vector3(Bx + dx1, By + dx2, Bz),
                            new netDxf.Vector3(Bx + dz1, By + dz2, Bz));
                        K.Layer = Lr2;
                        dxf.AddEntity(K);

                        Insert BH1;
                        // Positive OPCRCorr picks the BHEP family and zero or negative the BHEN
                        // family; BoltSquare 2 picks the two-bolt form and anything else the
                        // one-bolt form; the green form is used below minBoltCorr, which is only
                        // reached through AlwaysShowDeflection.
                        if (Fl.OPCRCorr > 0)
                        {
                            if (Fl.BoltSquare == 2)
                            {
                                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr)
                                {
                                    BH1 = new Insert(BPPrzeciecie2);
                                }
                                else
                                {
                                    BH1 = new Insert(BPPrzeciecie4G);
                                }
                            }
                            else
                            {
                                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr)
                                {
                                    BH1 = new Insert(BPPrzeciecie21);
                                }
                                else
                                {
                                    BH1 = new Insert(BPPrzeciecie4G1);
                                }
                            }
                        }
                        else
                        {
                            if (Fl.BoltSquare == 2)
                            {
                                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr)
                                {
                                    BH1 = new Insert(BPPrzeciecie);
                                }
                                else
                                {
                                    BH1 = new Insert(BPPrzeciecie3G);
                                }
                            }
                            else
                            {
                                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr)
                                {
                                    BH1 = new Insert(BPPrzeciecie1);
                                }
                                else
                                {
                                    BH1 = new Insert(BPPrzeciecie3G1);
                                }
                            }
                        }

                        // The bolt view is centred at the far end of the leader and keeps the
                        // default normal, so it lies in plan.
                        BH1.Position = new netDxf.Vector3(Bx + dz1, By + dz2, Bz);
                        BH1.Layer = Lr2;
                        if (Math.Abs(Fl.OPCRCorr) < minBoltCorr) BH1.Color = AciColor.Green;
                        dxf.AddEntity(BH1);

                        

                        //BH2
                        string s = ("F" + Fl.Nr + " " + (FloatToStrAngle(RadToDeg(Fl.MeanBHCorr))+@"%%D" + @" (" + FloatToStrDeflAndOPCR(Fl.OPCRCorr) + Jednostka + @" OPCR)")).Trim();
                        // Captions are centred on the view: name and correction 170 above in Y,
                        // View on TP Arrow 160 below, and ONE BOLT SQUARE 200 above for BoltSquare
                        // 1. Example: MeanBHCorr 0.01 rad and OPCRCorr 1.24 give F, the flange
                        // number, then 0.57%%D (1.2 followed by Jednostka and OPCR).
                        Text BHHT1 = new Text(s, new netDxf.Vector3(Bx + dz1, By + dz2 + 170, Bz), 15);
                        BHHT1.Alignment = TextAlignment.MiddleCenter;
                        BHHT1.Layer = Lr2;
                        if (Math.Abs(Fl.OPCRCorr) < minBoltCorr) BHHT1.Color = AciColor.Green;
                        dxf.AddEntity(BHHT1);


                        //BH3
                        Text BHHT3 = new Text("View on TP Arrow", new netDxf.Vector3(Bx + dz1, By + dz2 - 160, Bz), 15);
                        BHHT3.Alignment = TextAlignment.MiddleCenter;
                        BHHT3.Layer = Lr2;
                        if (Math.Abs(Fl.OPCRCorr) < minBoltCorr) BHHT3.Color = AciColor.Green;
                        dxf.AddEntity(BHHT3);


                        //BH4
                        if (Fl.BoltSquare == 1)
                        {
                            Text BHHT4 = new Text("ONE BOLT SQUARE", new netDxf.Vector3(Bx + dz1, By + dz2 + 200, Bz), 15);
                            BHHT4.Alignment = TextAlignment.MiddleCenter;
                            BHHT4.Layer = Lr2;
                            if (Math.Abs(Fl.OPCRCorr) < minBoltCorr) BHHT4.Color = AciColor.Green;
                            dxf.AddEntity(BHHT4);
                        }
                    }
                    else
                    {
                        //BH1
                        Line K = new Line(
                            new netDxf.Vector3(Bx + dx1 , By , Bz + dx2),
                            new netDxf.Vector3(Bx + dz1, By , Bz + dz2));
                        // Same block choice and captions as the branch above; the leader, view and
                        // captions use Z for the second offset and keep By for the caption steps.
                        K.Layer = Lr2;
                        dxf.AddEntity(K);

                        Insert BH1;
                        if (Fl.OPCRCorr > 0)
                        {
                            if (Fl.BoltSquare == 2)
                            {
                                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr)
                                {
                                    BH1 = new Insert(BPPrzeciecie2);
                                } else
                                {
                                    BH1 = new Insert(BPPrzeciecie4G);
                                }
                            }else
                            {
                                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr)
                                {
                                    BH1 = new Insert(BPPrzeciecie21);
                                }
                                else
                                {
                                    BH1 = new Insert(BPPrzeciecie4G1);
                                }
                            }
                        }
                        else
                        {
                            if (Fl.BoltSquare == 2)
                            {
                                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr)
                                {
                                    BH1 = new Insert(BPPrzeciecie);
                                }
                                else
                                {
                                    BH1 = new Insert(BPPrzeciecie3G);
                                }
                            }
                            else
                            {
                                if (Math.Abs(Fl.OPCRCorr) >= minBoltCorr)
                                {
                                    BH1 = new Insert(BPPrzeciecie1);
                                }
                                else
                                {
                                    BH1 = new Insert(BPPrzeciecie3G1);
                                }
                            }
                        }
                        
                        BH1.Position = new netDxf.Vector3(Bx + dz1, By, Bz + dz2);
                        BH1.Layer = Lr2;
                        if (Math.Abs(Fl.OPCRCorr) < minBoltCorr) BH1.Color = AciColor.Green;
                        dxf.AddEntity(BH1);



                        //BH2
                        string s = ("F" + Fl.Nr + " " + (FloatToStrAngle(RadToDeg(Fl.MeanBHCorr))+@"%%D" + @" (" + FloatToStrDeflAndOPCR(Fl.OPCRCorr) + Jednostka + @" OPCR)")).Trim();
                        Text BHHT1 = new Text(s, new netDxf.Vector3(Bx + dz1, By + 170, Bz + dz2), 15);
                        BHHT1.Alignment = TextAlignment.MiddleCenter;
                        BHHT1.Layer = Lr2;
                        if (Math.Abs(Fl.OPCRCorr) < minBoltCorr) BHHT1.Color = AciColor.Green;
                        dxf.AddEntity(BHHT1);


                        //BH3
                        Text BHHT3 = new Text("View on TP Arrow", new netDxf.Vector3(Bx + dz1, By -160, Bz + dz2), 15);
                        BHHT3.Alignment = TextAlignment.MiddleCenter;
                        BHHT3.Layer = Lr2;
                        if (Math.Abs(Fl.OPCRCorr) < minBoltCorr) BHHT3.Color = AciColor.Green;
                        dxf.AddEntity(BHHT3);


                        //BH4
                        if (Fl.BoltSquare == 1)
                        {
                            Text BHHT4 = new Text("ONE BOLT SQUARE", new netDxf.Vector3(Bx + dz1, By + 200, Bz + dz2), 15);
                            BHHT4.Alignment = TextAlignment.MiddleCenter;
                            BHHT4.Layer = Lr2;
                            if (Math.Abs(Fl.OPCRCorr) < minBoltCorr) BHHT4.Color = AciColor.Green;
                            dxf.AddEntity(BHHT4);
                        }
                    }
                }
                //Deflections
                if (Fl.PokazHzVDefl)
                {

                    // Horizontal symbol: HSET, or HSETGr below the threshold, placed on the rim at
                    // radius DiaRF/2 beside the flange axis.
                    if (Math.Abs(Fl.HzDeflDl) >= minNEHzVdefl || AlwaysShowDeflection)
                    {
                        Insert IDefl1;
                        if (Math.Abs(Fl.HzDeflDl) < minNEHzVdefl)
                        {
                            IDefl1 = new Insert(BPSetG);
                        }
                        else
                        {
                            IDefl1 = new Insert(BPSet);
                        }

                        IDefl1.Layer = Lr2;

                        //Wyznaczenie wektora prostopadłego

                        double vx1 = 0;
                        double vy1 = 0;
                        double vz1 = 0;

                        // IlKart(A, Z) gives Z × A = (−Ay, Ax, 0), a horizontal vector
                        // perpendicular to the axis A = BP − TP; A = (1,0,0) gives (0,1,0). It is
                        // then scaled to unit length.
                        IlKart(Fl.BP.X - Fl.TP.X, Fl.BP.Y - Fl.TP.Y, Fl.BP.Z - Fl.TP.Z, 0, 0, 1, ref vx1, ref  vy1, ref vz1);

                        double dlvv1 = Math.Sqrt(vx1 * vx1 + vy1 * vy1 + vz1 * vz1);
                        vx1 = vx1 / dlvv1;
                        vy1 = vy1 / dlvv1;
                        vz1 = vz1 / dlvv1;

                        // Kat is the axis's angle from vertical minus 90°, wrapped into [0, 360):
                        // a horizontal axis gives 0 and one tilted 10° upward gives 350. A
                        // positive HzDeflDl mirrors the side and uses 180° − Kat.
                        double Kat = KatWekt(0, 0, 1, Fl.BP.X - Fl.TP.X, Fl.BP.Y - Fl.TP.Y, Fl.BP.Z - Fl.TP.Z);
                        Kat = Kat * 180.0 / Math.PI;
                        Kat = Kat - 90.0;
                        if (Kat < 0) Kat += 360.0;

                        if (Fl.HzDeflDl > 0.0)
                        {
                            vx1 = -vx1;
                            vy1 = -vy1;
                            vz1 = -vz1;
                            Kat = -Kat + 180.0;
                        }

                        // The position is TP minus the unit vector times DiaRF/2, on the rim
                        // opposite the vector; the same vector becomes the insert's normal.
                        IDefl1.Position = new netDxf.Vector3(Fl.TP.X - vx1 * Fl.DiaRF / 2, Fl.TP.Y - vy1 * Fl.DiaRF / 2, Fl.TP.Z - vz1 * Fl.DiaRF / 2);
                        IDefl1.Normal = new netDxf.Vector3(vx1, vy1, vz1);

                        IDefl1.Rotation = Kat;

                        if (Math.Abs(Fl.HzDeflDl) < minNEHzVdefl)
                            IDefl1.Color = AciColor.Green;

                        dxf.AddEntity(IDefl1);

                    }

                    if (Math.Abs(Fl.VDeflDl) >= minNEHzVdefl || AlwaysShowDeflection)
                    {
                        Insert IDefl2;

                        if (Math.Abs(Fl.VDeflDl) < minNEHzVdefl)
                        {
                            IDefl2 = new Insert(BPSetVG);
                        }
                        else
                        {
                            IDefl2 = new Insert(BPSetV);
                        }

                        IDefl2.Layer = Lr2;
                        //Wyznaczenie wektora prostopadłego

                        double vx1 = 0;
                        double vy1 = 0;
                        double vz1 = 0;

                        // The normal uses the same horizontal perpendicular as the horizontal
                        // symbol; the position uses the vertical-plane perpendicular built below.
                        IlKart(Fl.BP.X - Fl.TP.X, Fl.BP.Y - Fl.TP.Y, Fl.BP.Z - Fl.TP.Z, 0, 0, 1, ref vx1, ref  vy1, ref vz1);

                        double Ax = Fl.BP.X - Fl.TP.X;
                        double Ay = Fl.BP.Y - Fl.TP.Y;
                        double Az = Fl.BP.Z - Fl.TP.Z;
                        double vz2 = 1;
                        // This builds a vector perpendicular to the flange axis A that lies in the
                        // vertical plane through A, with vz2 = 1. Check: Ax*vx2 + Ay*vy2 + Az =
                        // -Az*(Ax²+Ay²)/(Ax²+Ay²) + Az = 0. The formula divides by Ax²+Ay², so
                        // a vertical axis gives non-finite values.
                        double vy2 = (-Az * Ay) / (Ax * Ax + Ay * Ay);
                        double vx2 = (-Az * Ax) / (Ax * Ax + Ay * Ay);

                        double dlvv1 = Math.Sqrt(vx2 * vx2 + vy2 * vy2 + vz2 * vz2);
                        // (vx2, vy2, vz2) starts with vz2 = 1 and is normalised, so before any
                        // flip it points upward and TP minus it times DiaRF/2 lies below the axis;
                        // a positive VDeflDl flips it above.
                        vx2 = vx2 / dlvv1;
                        vy2 = vy2 / dlvv1;
                        vz2 = vz2 / dlvv1;

                        double Kat = KatWekt(0, 0, 1, Fl.BP.X - Fl.TP.X, Fl.BP.Y - Fl.TP.Y, Fl.BP.Z - Fl.TP.Z);
                        Kat = Kat * 180.0 / Math.PI;
                        Kat = Kat - 90.0;
                        if (Kat < 0) Kat += 360.0;

                        if (Fl.VDeflDl > 0.0)
                        {
                            vx1 = -vx1;
                            vy1 = -vy1;
                            vz1 = -vz1;
                            Kat = -Kat + 180.0;

                            vx2 = -vx2;
                            vy2 = -vy2;
                            vz2 = -vz2;
                        }

                        IDefl2.Normal = new netDxf.Vector3(vx1, vy1, vz1);


                        IDefl2.Position = new netDxf.Vector3(Fl.TP.X - vx2 * Fl.DiaRF / 2, Fl.TP.Y - vy2 * Fl.DiaRF / 2, Fl.TP.Z - vz2 * Fl.DiaRF / 2);


                        IDefl2.Rotation = Kat;


                        if (Math.Abs(Fl.VDeflDl) < minNEHzVdefl)
                            IDefl2.Color = AciColor.Green;
                        dxf.AddEntity(IDefl2);
                    }
                }
                else
                {
                    if (Math.Abs(Fl.EDeflDl) >= minNEHzVdefl || AlwaysShowDeflection)
                    {
                        Insert IDefl1;
                        if (Math.Abs(Fl.EDeflDl) < minNEHzVdefl)
                        {
                            IDefl1 = new Insert(BPSetG);
                        }
                        else
                        {
                            IDefl1 = new Insert(BPSet);
                        }


                        IDefl1.Layer = Lr2;
                        //Wyznaczenie wektora prostopadłego

                        double vx1 = 0;
                        double vy1 = 0;
                        double vz1 = 0;

                        // East symbol: IlKart(A, Y) gives Y × A = (Az, 0, −Ax), perpendicular to
                        // the axis in the XZ plane; a vertical axis (0,0,1) gives (1,0,0).
                        IlKart(Fl.BP.X - Fl.TP.X, Fl.BP.Y - Fl.TP.Y, Fl.BP.Z - Fl.TP.Z, 0, 1, 0, ref vx1, ref  vy1, ref vz1);

                        double dlvv1 = Math.Sqrt(vx1 * vx1 + vy1 * vy1 + vz1 * vz1);
                        vx1 = vx1 / dlvv1;
                        vy1 = vy1 / dlvv1;
                        vz1 = vz1 / dlvv1;

                        IDefl1.Rotation = -90;

                        // Both halves require EDefl > 0, so the flip happens exactly when EDefl >
                        // 0 and BP and TP differ in Z.
                        if ((Fl.BP.Z - Fl.TP.Z > 0 && Fl.EDefl > 0) || (Fl.BP.Z - Fl.TP.Z < 0 && Fl.EDefl > 0))
                        {
                            vx1 = -vx1;
                            vy1 = -vy1;
                            vz1 = -vz1;
                        }
                        IDefl1.Position = new netDxf.Vector3(Fl.TP.X - vx1 * Fl.DiaRF / 2, Fl.TP.Y - vy1 * Fl.DiaRF / 2, Fl.TP.Z - vz1 * Fl.DiaRF / 2);
                        IDefl1.Normal = new netDxf.Vector3(vx1, vy1, vz1);

                        if (Math.Abs(Fl.EDeflDl) < minNEHzVdefl)
                            IDefl1.Color = AciColor.Green;

                        // A rotation of −90 becomes 90 when BP is below TP, matching the reversed
                        // axis.
                        if (Fl.BP.Z - Fl.TP.Z < 0)
                        {
                            IDefl1.Rotation = IDefl1.Rotation + 180;
                        }
                        dxf.AddEntity(IDefl1);
                    }

                    if (Math.Abs(Fl.NDeflDl) >= minNEHzVdefl || AlwaysShowDeflection)
                    {
                        Insert IDefl2;
                        if (Math.Abs(Fl.NDeflDl) < minNEHzVdefl)
                        {
                            IDefl2 = new Insert(BPSetG);
                        }
                        else
                        {
                            IDefl2 = new Insert(BPSet);
                        }
                        IDefl2.Layer = Lr2;

                        //Wyznaczenie wektora prostopadłego

                        double vx1 = 0;
                        double vy1 = 0;
                        double vz1 = 0;

                        // North symbol: IlKart(A, X) gives X × A = (0, −Az, Ay), so a vertical
                        // axis (0,0,1) gives (0,−1,0). The flip below happens exactly when NDefl <
                        // 0 and BP and TP differ in Z.
                        IlKart(Fl.BP.X - Fl.TP.X, Fl.BP.Y - Fl.TP.Y, Fl.BP.Z - Fl.TP.Z, 1, 0, 0, ref vx1, ref  vy1, ref vz1);

                        double dlvv1 = Math.Sqrt(vx1 * vx1 + vy1 * vy1 + vz1 * vz1);
                        vx1 = vx1 / dlvv1;
                        vy1 = vy1 / dlvv1;
                        vz1 = vz1 / dlvv1;

                        IDefl2.Rotation = -90;

                        if ((Fl.BP.Z - Fl.TP.Z > 0 && Fl.NDefl < 0) || (Fl.BP.Z - Fl.TP.Z < 0 && Fl.NDefl < 0))
                        {
                            vx1 = -vx1;
                            vy1 = -vy1;
                            vz1 = -vz1;
                        }
                        IDefl2.Position = new netDxf.Vector3(Fl.TP.X - vx1 * Fl.DiaRF / 2, Fl.TP.Y - vy1 * Fl.DiaRF / 2, Fl.TP.Z - vz1 * Fl.DiaRF / 2);
                        IDefl2.Normal = new netDxf.Vector3(vx1, vy1, vz1);
                        if (Math.Abs(Fl.NDeflDl) < minNEHzVdefl) IDefl2.Color = AciColor.Green;
                        if (Fl.BP.Z - Fl.TP.Z < 0)
                        {
                            IDefl2.Rotation = IDefl2.Rotation + 180;
                        }
                        dxf.AddEntity(IDefl2);
                    }
                }


            }

            //Wstawienie kół i płaszczyzn
            foreach (Cr CR in LstCr)
            {
                // Each circle is drawn from its centre, radius and normal on the Survey layer.
                Circle C_Cr = new Circle(new netDxf.Vector3(CR.XSr, CR.YSr, CR.ZSr), CR.R);
                C_Cr.Layer = Lr1;
                C_Cr.Normal = new netDxf.Vector3(CR.Vx, CR.Vy, CR.Vz);
                dxf.AddEntity(C_Cr);

                //Wyznaczenie wektora prostopadłego

                double vx1 = 0;
                double vy1 = 0;
                double vz1 = 0;

                // Picks the world axis along which the normal is smallest and crosses it with the
                // normal (normal × axis), giving a vector in the circle's plane. Ties pass several
                // tests and the last one wins: normal (0,0,1) passes the X and Y tests and ends
                // with (−1,0,0).
                if (Math.Abs(CR.Vz) <= Math.Abs(CR.Vx) && Math.Abs(CR.Vz) <= Math.Abs(CR.Vy)) IlKart(0, 0, 1, CR.Vx, CR.Vy, CR.Vz, ref vx1, ref  vy1, ref vz1);
                if (Math.Abs(CR.Vx) <= Math.Abs(CR.Vy) && Math.Abs(CR.Vx) <= Math.Abs(CR.Vz)) IlKart(1, 0, 0, CR.Vx, CR.Vy, CR.Vz, ref vx1, ref  vy1, ref vz1);
                if (Math.Abs(CR.Vy) <= Math.Abs(CR.Vx) && Math.Abs(CR.Vy) <= Math.Abs(CR.Vz)) IlKart(0, 1, 0, CR.Vx, CR.Vy, CR.Vz, ref vx1, ref  vy1, ref vz1);

                double dlvv1 = Math.Sqrt(vx1 * vx1 + vy1 * vy1 + vz1 * vz1);

                // The label anchor is offset from the centre by the unit cross-product vector times
                // R, so it lies on the circle.
                vx1 = CR.XSr + vx1 / dlvv1 * CR.R;
                // Example: centre (0,0,0), normal (0,0,1) and R = 50 put the anchor at (−50, 0,
                // 0).
                vy1 = CR.YSr + vy1 / dlvv1 * CR.R;
                vz1 = CR.ZSr + vz1 / dlvv1 * CR.R;

                //Dodanie oznaczenia
                if (DXFShowCircleDesc)
                {
                    // Label: a 700-long leader up from the anchor, Circle: and the number at its
                    // top in the XZ plane facing −Y, and an underline whose length estimates the
                    // text width as characters times height, so Circle: 7 gives 9 × 15 = 135.
                    Line K = new Line(
                        new netDxf.Vector3(vx1, vy1, vz1),
                        new netDxf.Vector3(vx1, vy1, vz1+700));

                    K.Layer = Lr2;
                    dxf.AddEntity(K);


                    Text BHHT1 = new Text("Circle: " + CR.Nr, new netDxf.Vector3(vx1 + 4.29, vy1, vz1 + 700 + 7.5), 15);
                    BHHT1.Layer = Lr2;
                    BHHT1.Normal = new netDxf.Vector3(0,-1,0);
                    dxf.AddEntity(BHHT1);


                    //bok prostej
                    Line K1 = new Line(
                        new netDxf.Vector3(vx1, vy1, vz1 + 700),
                        new netDxf.Vector3(vx1 + (BHHT1.Value).Length * BHHT1.Height, vy1, vz1 + 700));

                    K1.Layer = Lr2;
                    dxf.AddEntity(K1);

                }
            }

            foreach (Pl PL in LstPl)
            {
                
                List<Vector3> Bock = new List<Vector3>();
                Bock.Clear();

                //Wyznaczenie wektora prostopadłego

                
                double vx1 = 0;
                double vy1 = 0;
                double vz1 = 0;

                // The same axis choice as for circles gives v1 in the plane, scaled to Zakres; v2
                // = N × v1 is the second in-plane direction, also scaled to Zakres.
                if (Math.Abs(PL.Vz) <= Math.Abs(PL.Vx) && Math.Abs(PL.Vz) <= Math.Abs(PL.Vy)) IlKart(0, 0, 1, PL.Vx, PL.Vy, PL.Vz, ref vx1, ref  vy1, ref vz1);
                if (Math.Abs(PL.Vx) <= Math.Abs(PL.Vy) && Math.Abs(PL.Vx) <= Math.Abs(PL.Vz)) IlKart(1, 0, 0, PL.Vx, PL.Vy, PL.Vz, ref vx1, ref  vy1, ref vz1);
                if (Math.Abs(PL.Vy) <= Math.Abs(PL.Vx) && Math.Abs(PL.Vy) <= Math.Abs(PL.Vz)) IlKart(0, 1, 0, PL.Vx, PL.Vy, PL.Vz, ref vx1, ref  vy1, ref vz1);

                double dlvv1 = Math.Sqrt(vx1 * vx1 + vy1 * vy1 + vz1 * vz1);               

                //Wektor o długości Zakres
                vx1 = vx1 * PL.Zakres / dlvv1;
                vy1 = vy1 * PL.Zakres / dlvv1;
                vz1 = vz1 * PL.Zakres / dlvv1;

                //Wektor o długości zakres do wektora normalnego
                double vx2 = 0;
                double vy2 = 0;
                double vz2 = 0;
                IlKart(vx1, vy1, vz1, PL.Vx, PL.Vy, PL.Vz, ref vx2, ref  vy2, ref vz2);
                dlvv1 = Math.Sqrt(vx2 * vx2 + vy2 * vy2 + vz2 * vz2);

                vx2 = vx2 * PL.Zakres / dlvv1;
                vy2 = vy2 * PL.Zakres / dlvv1;
                vz2 = vz2 * PL.Zakres / dlvv1;

                // Corners ±v1 ± v2 make a closed square of side 2 × Zakres around the point.
                // Example: normal (0,0,1) and Zakres 500 give v1 = (−500,0,0), v2 = (0,−500,0),
                // and a first corner at (X − 500, Y + 500, Z).
                Bock.Add(new Vector3(PL.X + vx1 - vx2, PL.Y + vy1 - vy2, PL.Z + vz1 - vz2));
                Bock.Add(new Vector3(PL.X + vx1 + vx2, PL.Y + vy1 + vy2, PL.Z + vz1 + vz2));
                Bock.Add(new Vector3(PL.X - vx1 + vx2, PL.Y - vy1 + vy2, PL.Z - vz1 + vz2));
                Bock.Add(new Vector3(PL.X - vx1 - vx2, PL.Y - vy1 - vy2, PL.Z - vz1 - vz2));

                Polyline P = new Polyline(Bock,true);
                P.Layer = Lr1;
                dxf.AddEntity(P);


                //Dodanie oznaczenia
                if (DXFShowPlaneDesc)
                {
                    // Plane labels repeat the circle label layout, anchored at the first corner of
                    // the square.
                    Line K = new Line(
                        new Vector3(Bock.First().X, Bock.First().Y, Bock.First().Z),
                        new Vector3(Bock.First().X, Bock.First().Y, Bock.First().Z + 700));

                    K.Layer = Lr2;
                    dxf.AddEntity(K);

                    Text BHHT1 = new Text("Plane: " + PL.Nr, new netDxf.Vector3(Bock.First().X + 4.29, Bock.First().Y, Bock.First().Z + 700 + 7.5), 15);
                    BHHT1.Layer = Lr2;
                    BHHT1.Normal = new netDxf.Vector3(0, -1, 0);
                    dxf.AddEntity(BHHT1);

                    //bok prostej
                    Line K1 = new Line(
                        new netDxf.Vector3(Bock.First().X, Bock.First().Y, Bock.First().Z + 700),
                        new netDxf.Vector3(Bock.First().X + (BHHT1.Value).Length * BHHT1.Height, Bock.First().Y, Bock.First().Z + 700));

                    K1.Layer = Lr2;
                    dxf.AddEntity(K1);
                    
                }
            }




            //Zapis pliku 
            try
            {
                // false writes an ASCII DXF rather than a binary one; a write failure ends the
                // process with code 1.
                dxf.Save(SciezkaDXF, false);
            }
            catch
            {
                MessageBox.Show("Error writing " + SciezkaDXF);
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Survey point from a Point element; the drawing uses Nr and X/Y/Z, and the loader also
        /// requires Code and Id.
        /// </summary>
        public class Punkt
        {
            public string Nr; //Numer Punktu
            public string Kod; //Kod Punktu
            public double X; //Współrzędne
            public double Y;
            public double Z;
            public int id; //identyfikator
        }

        /// <summary>
        /// One FLANGE element. TP is where the block, markers and data box start, and BP − TP is
        /// the axis that orients the block, the TP arrow and the deflection symbols.
        /// </summary>
        public class Flange
        {
            public string Nazwa; //Nazwa flanzy
            public string Nr;
            public Punkt TP;
            public Punkt BP;
            public Punkt SrFace;

            public double Dia;
            public double DiaRF;
            public double Thc; //Wysokość
            public double ThcRF;
            public double ThcLAP;  
            public double DiaBolt; //otwory
            public double PCD;
            public int NoBolt;
            public string ScriptAs;
            /// <summary>
            /// Deflection lengths compared with minNEHzVdefl and printed with one decimal; the
            /// matching angle fields below are radians.
            /// </summary>
            public double HzDeflDl;
            public double VDeflDl;
            public double NDeflDl;
            public double EDeflDl;
            public double HzDefl;
            public double VDefl;
            public double NDefl;
            public double EDefl;

            public bool PokazHzVDefl;
            public bool PokazNEDefl;

            public double  DesignedHzBrg; //Zaprojektowane poziome namiarowanie radians
            public double  DesignedVBrg; //Zaprojektowane pionowe namiarowanie radians

            public double  MeanBHCorr; //Średnie namiarowanie połączenia radians
            public double  OPCRCorr; //poprawka na śruby

            public int BoltSquare;
            public string FlType;
            public string FlClass;
            public string FlFace;
            public string FlEnd;
            public string FlSize;
            public bool Mirrored;
            public double Gap;
        }

        /// <summary>
        /// Circle from a CIRCLE element: normal (Vx,Vy,Vz), centre (XSr,YSr,ZSr) and radius R.
        /// </summary>
        public class Cr
        {
            public string Nr; //numer
            public double Vx;
            public double Vy;
            public double Vz;
            public double XSr;
            public double YSr;
            public double ZSr; 
            public double R;

        }

        /// <summary>
        /// Plane from a PLANE element: point X/Y/Z, normal Vx/Vy/Vz, and Zakres, half the side of
        /// the drawn square.
        /// </summary>
        public class Pl
        {
            public string Nr; //numer
            public double Vx;
            public double Vy;
            public double Vz;
            public double X;
            public double Y;
            public double Z;
            public double Zakres;
        }

        /// <summary>
        /// Arrow endpoints stored crosswise from the file (X1 from x2, X2 from x1); X2 is the
        /// drawing anchor and X2 − X1 the deviation shown.
        /// </summary>
        public class Strzalka
        {          
            public double X1; 
            public double Y1;
            public double Z1;
            public double X2; 
            public double Y2;
            public double Z2;            
        }

    }
}
