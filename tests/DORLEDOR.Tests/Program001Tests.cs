using System.Xml.Linq;

namespace DORLEDOR.Tests;

/// <summary>001_DORLEDOR: the texts of one DXF layer become the points of a ZENLEVEX file.</summary>
public class Program001Tests
{
    // Three labels on Points: baseline-left, with a Z, aligned Middle on a plane facing -Y (at
    // world (1020.125, 1990, 3.5)); a label on another layer and a line on Points, which are not
    // points. No TABLES section: the layers come from the entities.
    const string Labels = "0\nSECTION\n2\nENTITIES\n"
        + "0\nTEXT\n8\nPoints\n10\n1000.5\n20\n2000.25\n30\n0\n40\n2.5\n1\n101\n"
        + "0\nTEXT\n8\nPoints\n10\n1010\n20\n2005\n30\n12.75\n40\n2.5\n1\n102\n"
        + "0\nTEXT\n8\nPoints\n10\n0\n20\n0\n30\n0\n11\n1020.125\n21\n3.5\n31\n-1990\n210\n0\n220\n-1\n230\n0\n40\n2.5\n1\n103\n72\n4\n73\n0\n"
        + "0\nTEXT\n8\nNotes\n10\n1\n20\n2\n30\n3\n40\n2.5\n1\nNote\n"
        + "0\nLINE\n8\nPoints\n10\n0\n20\n0\n30\n0\n11\n1\n21\n1\n31\n1\n"
        + "0\nENDSEC\n0\nEOF\n";

    static XElement Settings(string dxf, string zenlevex, string layer) =>
        new("Settings", new XAttribute("PathDXF", dxf), new XAttribute("PathZENLEVEX", zenlevex), new XAttribute("LayerPoints", layer));

    [Fact]
    public void LabelsOfTheLayerBecomePointsInFileOrder()
    {
        string dir = Run.TempFolder(), dxf = Path.Combine(dir, "labels.dxf"), xml = Path.Combine(dir, "points.xml");
        File.WriteAllText(dxf, Labels);

        Result run = Run.Start("001_DORLEDOR", Settings(dxf, xml, "pOINTS"));

        Assert.Equal(0, run.Code);
        XElement root = XElement.Load(xml);
        Assert.Equal("GarvevioDC_Data", root.Name.LocalName);
        var points = root.Elements("Point").Select(p => string.Join(" ", new[] { "Id", "No", "X", "Y", "Z", "Code" }.Select(a => (string?)p.Attribute(a))));
        Assert.Equal(new[] { "0 101 1000.5 2000.25 0 ", "1 102 1010 2005 12.75 ", "2 103 1020.125 1990 3.5 " }, points);
        Assert.Contains("Points imported from " + dxf, (string?)root.Element("Log")!.Attribute("LogText"));
    }

    [Theory]
    [InlineData("Survey", "labels.dxf")]   // no such layer
    [InlineData("Points", "missing.dxf")]  // no such file
    [InlineData("Points", "labels.xml")]   // not a DXF file
    public void ADrawingWithoutTheLayerEndsWithAnErrorAndNoPointFile(string layer, string file)
    {
        string dir = Run.TempFolder(), xml = Path.Combine(dir, "points.xml");
        File.WriteAllText(Path.Combine(dir, "labels.dxf"), Labels);
        File.WriteAllText(Path.Combine(dir, "labels.xml"), "<Settings />");

        Result run = Run.Start("001_DORLEDOR", Settings(Path.Combine(dir, file), xml, layer));

        Assert.NotEqual(0, run.Code);
        Assert.Equal("WczytajDXF", run.FailedIn);
        Assert.False(File.Exists(xml));
    }

    [Fact]
    public void PointNumbersDrawnBy002AreReadBackAsPoints()
    {
        string dir = Run.TempFolder(), dxf = Path.Combine(dir, "survey.dxf"), xml = Path.Combine(dir, "points.xml");
        Assert.Equal(0, Run.Start("002_DORLEDOR", Program002Tests.Settings(dir, ("Path", Path.Combine(Run.Root, "example", "Survey.xml")), ("PathDXF", dxf))).Code);

        Assert.Equal(0, Run.Start("001_DORLEDOR", Settings(dxf, xml, "Survey")).Code);

        var points = XElement.Load(xml).Elements("Point").Select(p => $"{p.Attribute("No")!.Value} {p.Attribute("X")!.Value} {p.Attribute("Y")!.Value} {p.Attribute("Z")!.Value}");
        Assert.Equal(new[] { "101 1000 2000 500", "102 1100 2050 520" }, points);
    }
}
