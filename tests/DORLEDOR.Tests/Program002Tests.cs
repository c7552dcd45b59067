/*
 * Turns a ZENLEVEX survey into a DXF drawing by running 002_DORLEDOR in a temporary folder and
 * reading back out.dxf with Dxf to check its layers, blocks, insert points, normals and labels.
 * Settings supplies a default settings element, Flange copies the example's first flange with
 * changed attributes, and Draw joins them: it saves the survey, starts the program, requires exit
 * code 0 and parses the result. The other test classes reuse all three helpers. Error tests bypass
 * Draw so they can inspect a failing run's code and the method named in its stack trace.
 */
using System.Xml.Linq;

namespace DORLEDOR.Tests;

/// <summary>002_DORLEDOR: a ZENLEVEX survey becomes a 3D DXF drawing.</summary>
public class Program002Tests
{
    /// <summary>
    /// Static and shared by all tests; Flange works on a copy so that no test alters it.
    /// </summary>
    static readonly XElement Example = XElement.Load(Path.Combine(Run.Root, "example", "Survey.xml"));

    /// <summary>Settings for a survey.xml and out.dxf in the folder, no template, deflections or logo.</summary>
    internal static XElement Settings(string dir, params (string Name, string? Value)[] changes)
    {
        // The template, deflections and logo paths are left empty here; tests that need one of
        // those features set its path through changes.
        var settings = new XElement("Settings",
            new XAttribute("Path", Path.Combine(dir, "survey.xml")), new XAttribute("PathDXF", Path.Combine(dir, "out.dxf")),
            new XAttribute("PathTemplate", ""), new XAttribute("PathDeflections", ""), new XAttribute("LogoFile", ""),
            new XAttribute("Unit", "mm"), new XAttribute("minNEHzVdefl", "1"), new XAttribute("minBoltCorr", "1"),
            new XAttribute("AlwaysShowDeflection", "false"), new XAttribute("SymbolForPoints", "0"), new XAttribute("DXFACIColorTPDATA", "4"),
            new XAttribute("DXFShowCircleDesc", "true"), new XAttribute("DXFShowPlaneDesc", "true"));
        // A change whose value is null removes the attribute, which is how the error test drops
        // Unit; any other value adds or replaces it.
        foreach (var c in changes) settings.SetAttributeValue(c.Name, c.Value);
        return settings;
    }

    /// <summary>The example's first flange (Hz/V deflections shown), with changed attributes.</summary>
    internal static XElement Flange(params (string Name, string? Value)[] changes)
    {
        // The copy constructor makes a deep copy, so changing attributes leaves Example untouched.
        var flange = new XElement(Example.Element("FLANGE")!);
        foreach (var c in changes) flange.SetAttributeValue(c.Name, c.Value);
        return flange;
    }

    /// <summary>Draws the survey elements with the settings and reads the drawing.</summary>
    internal static Dxf Draw(IEnumerable<XElement> survey, params (string Name, string? Value)[] settings)
    {
        string dir = Run.TempFolder();
        new XElement("GarvevioDC_Data", survey).Save(Path.Combine(dir, "survey.xml"));
        Result run = Run.Start("002_DORLEDOR", Settings(dir, settings));
        // The program's output is the assertion message, so a failed run shows its stack trace.
        Assert.True(run.Code == 0, run.Output);
        return new Dxf(Path.Combine(dir, "out.dxf"));
    }

    [Fact]
    public void ASurveyBecomesADrawingOnItsThreeLayers()
    {
        Dxf dxf = Draw(Example.Elements());

        Assert.All(new[] { "Survey", "TPDATA", "Deflections" }, name => Assert.NotNull(dxf.Layer(name)));
        Assert.Equal("4", dxf.Layer("TPDATA")![62]);
        Assert.Subset(dxf.Blocks.ToHashSet(), new HashSet<string> { "F1", "F2", "C1", "C2", "C5", "TPArrow", "TPBOX2", "BHEP", "HSET", "BHEN1" });
        Rec flange = dxf.Inserts("F1").Single();
        Near.Equal(new[] { 1000.0, 2000, 500 }, flange.World(10));
        // The expected normal is the flange axis (100, 50, 20) divided by its length, sqrt(10000 +
        // 2500 + 400) = sqrt(12900).
        Near.Equal(new[] { 100 / Math.Sqrt(12900), 50 / Math.Sqrt(12900), 20 / Math.Sqrt(12900) }, flange.Unit(210));
        Assert.Equal(new[] { "101", "102" }, dxf.Texts("Survey").Select(t => t[1]));
        // The data box of Flange A: TP.Z and TP.Y in the two bottom rows, the name on top.
        Near.Equal(new[] { 1509.31, 2000, 1226.25 }, dxf.Text("+500").Place);
        Near.Equal(new[] { 1509.31, 2000, 1263.75 }, dxf.Text("+2000").Place);
        Near.Equal(new[] { 1006.75, 2000, 1338.7 }, dxf.Text("Flange A").Place);
        Near.Equal(new[] { 0.0, -1, 0 }, dxf.Text("Flange A").Unit(210));
        Assert.Single(dxf.Texts("TPDATA"), t => t[1] == "Horizontal defl. 0.50%%D (3.2mm) ARF from design brg. 28.65%%D");
        // The circle's leader starts on the circle (centre 3000 1000 800, normal 1 1 1, R 150).
        double[] anchor = dxf.Text("Circle: C1").Place, c = { 3000, 1000, 800 };
        // Removes the offset (4.29, 0, 707.5) from the leader's text place and subtracts the
        // centre; the vector must have length 150 and a zero sum, i.e. be perpendicular to the
        // normal (1 1 1), so the start point lies on the circle.
        double[] d = { anchor[0] - 4.29 - c[0], anchor[1] - c[1], anchor[2] - 707.5 - c[2] };
        Assert.Equal(150, Math.Sqrt(d.Sum(x => x * x)), 6);
        Assert.Equal(0, d.Sum(), 6);
        // Group 70 flags 9 are closed (1) plus 3D polyline (8) under the DXF standard.
        Assert.Single(dxf.Model, r => r.Type == "POLYLINE" && r[8] == "Survey" && r[70] == "9");
    }

    [Theory]
    [InlineData("0", 1, 0)]
    [InlineData("1", 0, 4)]
    [InlineData("2", 0, 0)]
    public void ThePointSymbolIsACircleACrossOrNone(string symbol, int circles, int lines)
    {
        // Only the first Point is drawn, so exactly one label and one symbol are expected.
        Dxf dxf = Draw(Example.Elements("Point").Take(1), ("SymbolForPoints", symbol));

        var survey = dxf.Model.Where(r => r[8] == "Survey").ToList();
        Assert.Equal(circles, survey.Count(r => r.Type == "CIRCLE"));
        Assert.Equal(lines, survey.Count(r => r.Type == "LINE"));
        Assert.Equal("101", survey.Single(r => r.Type == "TEXT")[1]);
    }

    [Theory]
    [InlineData("4", "4", null)]
    [InlineData("T255", "7", "255")]   // a true colour: FromArgb(255) is blue 255
    [InlineData("blue", "1", null)]    // no number: index 1
    public void TheTpdataColourIsAnIndexOrATrueColour(string setting, string index, string? trueColour)
    {
        Rec layer = Draw(Array.Empty<XElement>(), ("DXFACIColorTPDATA", setting)).Layer("TPDATA")!;

        Assert.Equal(index, layer[62]);
        Assert.Equal(trueColour, layer[420]);
    }

    [Theory]
    [InlineData("3.2", "false", "256", "HSET")]
    [InlineData("0.4", "false", null, null)]
    [InlineData("0.4", "true", "3", "HSETGr")]   // shown below minNEHzVdefl, in green
    public void ADeflectionIsShownFromItsThresholdOrAlways(string hzDefl, string always, string? colour, string? symbol)
    {
        // Settings sets minNEHzVdefl to 1: 3.2 lies over it and is drawn with colour 256
        // (ByLayer); 0.4 lies under it and is hidden unless AlwaysShowDeflection is true, in which
        // case it is drawn in colour 3 with HSETGr.
        Dxf dxf = Draw(new[] { Flange(("HzDeflDl", hzDefl)) }, ("AlwaysShowDeflection", always));

        Assert.Equal(colour, dxf.Texts("TPDATA").SingleOrDefault(t => t[1]!.StartsWith("Horizontal defl."))?[62]);
        Assert.Equal(symbol, dxf.Model.SingleOrDefault(r => r.Type == "INSERT" && r[2]!.StartsWith("HSET"))?[2]);
    }

    [Fact]
    public void TheVerticalDeflectionSymbolStandsOnTheFaceOfAFlangeAlongX()
    {
        // With BP.Y equal to TP.Y the axis is (1, 0, 0.2)/sqrt(1.04); the expected offset is 200
        // along (-0.2, 0, 1)/sqrt(1.04), giving (-40, 0, 200)/sqrt(1.04).
        Dxf dxf = Draw(new[] { Flange(("BP.Y", "2000"), ("VDeflDl", "3")) });

        // Axis (100, 0, 20): the symbol lies DiaRF/2 from TP, across the axis in its vertical plane.
        Near.Equal(new[] { 1000 - 40 / Math.Sqrt(1.04), 2000, 500 + 200 / Math.Sqrt(1.04) }, dxf.Inserts("VSET").Single().World(10));
    }

    [Theory]
    [InlineData("5", "0.5", "ARF from design brg. 28.65%%D")]
    [InlineData("0", "0.5", "AFF from design brg. 28.65%%D")]
    [InlineData("5", "1.5707963", "ARF")]   // a design bearing on a quadrant has no suffix
    public void TheDeflectionLabelNamesTheFaceAndTheDesignBearing(string thcRF, string designedHzBrg, string end)
    {
        // A bearing of 0.5 rad is printed as 28.65 degrees (%%D is the DXF degree code); ThcRF 5
        // gives ARF and 0 gives AFF.
        Dxf dxf = Draw(new[] { Flange(("ThcRF", thcRF), ("DesignedHzBrg", designedHzBrg)) });

        Assert.Contains("Horizontal defl. 0.50%%D (3.2mm) " + end, dxf.Texts("TPDATA").Select(t => t[1]));
    }

    [Theory]
    [InlineData("2.5", "2", "false", "BHEP")]
    [InlineData("-2.5", "2", "false", "BHEN")]
    [InlineData("2.5", "1", "false", "BHEP1")]
    [InlineData("-2.5", "1", "false", "BHEN1")]
    [InlineData("0.5", "2", "true", "BHEPGr")]
    [InlineData("-0.5", "1", "true", "BHENGr1")]
    [InlineData("0.5", "2", "false", null)]   // below minBoltCorr: no bolt symbol
    public void TheBoltSymbolFollowsTheCorrectionsSignAndBoltSquare(string opcr, string boltSquare, string always, string? block)
    {
        // Under these cases the block is BHEP or BHEN by the sign of OPCRCorr, takes suffix 1 when
        // BoltSquare is 1, and takes Gr when the correction is under minBoltCorr (1) but
        // AlwaysShowDeflection shows it.
        Dxf dxf = Draw(new[] { Flange(("OPCRCorr", opcr), ("BoltSquare", boltSquare)) }, ("AlwaysShowDeflection", always));

        Assert.Equal(block, dxf.Model.SingleOrDefault(r => r.Type == "INSERT" && r[2]!.StartsWith("BHE"))?[2]);
    }

    [Theory]
    [InlineData("settings", "Main")]
    [InlineData("survey", "WczytajZENLEVEX")]
    [InlineData("output", "ZapiszDXF")]
    public void AMissingAttributeOrAnUnwritableDrawingEndsWithAnError(string fault, string method)
    {
        string dir = Run.TempFolder();
        // Each fault is made alone: the survey flange loses Gap, the settings lose Unit, or
        // PathDXF points into a folder that does not exist.
        new XElement("GarvevioDC_Data", fault == "survey" ? Flange(("Gap", null)) : Flange()).Save(Path.Combine(dir, "survey.xml"));
        XElement settings = Settings(dir, fault == "settings" ? ("Unit", null) : ("Unit", "mm"));
        if (fault == "output") settings.SetAttributeValue("PathDXF", Path.Combine(dir, "no such folder", "out.dxf"));

        Result run = Run.Start("002_DORLEDOR", settings);

        Assert.NotEqual(0, run.Code);
        Assert.Equal(method, run.FailedIn);
        // The search covers subfolders, so no drawing may have been written anywhere under the
        // test folder.
        Assert.Empty(Directory.GetFiles(dir, "*.dxf", SearchOption.AllDirectories));
    }
}
