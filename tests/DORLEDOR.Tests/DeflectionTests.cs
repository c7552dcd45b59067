using System.Xml.Linq;

namespace DORLEDOR.Tests;

/// <summary>002_DORLEDOR: the arrows and tolerance spheres of the deflections file.</summary>
public class DeflectionTests
{
    /// <summary>The example's deflection settings with changes, and these ARROWs (x1 y1 z1 x2 y2 z2), drawn with no survey.</summary>
    static Dxf Draw(string[] arrows, params (string Name, string? Value)[] changes)
    {
        string file = Path.Combine(Run.TempFolder(), "deflections.xml");
        XElement root = XElement.Load(Path.Combine(Run.Root, "example", "Deflections.xml"));
        root.RemoveNodes();
        foreach (var c in changes) root.SetAttributeValue(c.Name, c.Value);
        foreach (string a in arrows)
            root.Add(new XElement("ARROW", a.Split(' ').Select((v, i) => new XAttribute(new[] { "x1", "y1", "z1", "x2", "y2", "z2" }[i], v))));
        root.Save(file);
        return Program002Tests.Draw(Array.Empty<XElement>(), ("PathDeflections", file));
    }

    /// <summary>Each group's entity types and, for its inserts, the block and colour; for its text, the value.</summary>
    static IEnumerable<string> Groups(Dxf dxf) => dxf.Groups.Select(g => string.Join(" ", g.Select(r => r.Type switch
    {
        "INSERT" => r[2] + ":" + r[62],
        "TEXT" => r[1],
        _ => r.Type
    })));

    [Fact]
    public void EachDeflectionGetsGroupedArrowsAndASphere()
    {
        Dxf dxf = Program002Tests.Draw(Array.Empty<XElement>(), ("PathDeflections", Path.Combine(Run.Root, "example", "Deflections.xml")));

        // Arrow 1: +1.234 along X, -6.5 along Y over the alarm value, a Z that rounds to zero;
        // arrow 2: -0.5 along X, +2 along Y, no Z.
        Assert.Equal(new[] { "Arrow:5 LINE +1.23", "ArrowAlarm:1 LINE -6.50*", "Arrow:5 LINE -0.50", "Arrow:5 LINE +2.00" }, Groups(dxf));
        Assert.Equal(new[] { "Deflections" }, dxf.Groups.SelectMany(g => g).Select(r => r[8]).Distinct());
        var spheres = dxf.Inserts("Sphere").Select(r => r.World(10)).ToList();
        Near.Equal(new[] { 2000.0, 3000, 100 }, spheres[0]);
        Near.Equal(new[] { 2500.0, 3000, 100 }, spheres[1]);
        Rec hatch = dxf.InBlock("Arrow").Single(r => r.Type == "HATCH");
        Assert.Equal(("SOLID", "1", "3"), (hatch[2], hatch[70], hatch[93]));
        Assert.Equal(125, dxf.InBlock("Sphere").Count(r => r.Type == "CIRCLE"));
    }

    [Theory]
    [InlineData("true", new[] { "Arrow:5 LINE +1.23", "Arrow:5 LINE +1.00" }, 1994.68)]
    [InlineData("false", new[] { "Arrow:5 LINE +1.23", "Arrow:5 Arrow:5 LINE 0.00", "Arrow:5 LINE +1.00" }, 2070)]
    public void ArrowsAreProportionalOrOfTheFixedLength(string proportional, string[] groups, double headX)
    {
        // +1.234 along X, none along Y, +1 along Z.
        Dxf dxf = Draw(new[] { "2000 3000 100 1998.766 3000 99" }, ("ProportionalArrows", proportional));

        Assert.Equal(groups, Groups(dxf));
        Near.Equal(new[] { headX, 3000, 100 }, dxf.Groups[0][0].World(10));
        if (proportional == "false")
        {
            // The zero component: two heads 30 from each end of a 100 long arrow, the line between them.
            Near.Equal(new[] { 2000.0, 3070, 100 }, dxf.Groups[1][0].World(10));
            Near.Equal(new[] { 2000.0, 3030, 100 }, dxf.Groups[1][1].World(10));
            Near.Equal(new[] { 2000.0, 3030, 100 }, dxf.Groups[1][2].World(10));
            Near.Equal(new[] { 2000.0, 3070, 100 }, dxf.Groups[1][2].World(11));
        }
    }

    [Theory]
    [InlineData("true", "ArrowAlarm:1 LINE +5.01*")]
    [InlineData("false", "ArrowAlarm:1 LINE +5.01")]
    public void OnlyADeflectionOverTheAlarmValueIsAnAlarm(string markAlert, string alarm)
    {
        // +5 along X is the alarm value itself; +5.01 along Y is over it.
        Dxf dxf = Draw(new[] { "0 0 0 -5 -5.01 0" }, ("MarkAlert", markAlert));

        Assert.Equal(new[] { "Arrow:5 LINE +5.00", alarm }, Groups(dxf));
    }

    [Theory]
    [InlineData("2", "true", new[] { "+1.23", "-2.60" })]
    [InlineData("0", "false", new[] { "1", "3" })]
    public void LabelsAreRoundedAndSigned(string roundTo, string sign, string[] labels)
    {
        Dxf dxf = Draw(new[] { "0 0 0 -1.234 2.6 0" }, ("RoundTo", roundTo), ("AlwaysAddSign", sign));

        Assert.Equal(labels, dxf.Groups.Select(g => g.Single(r => r.Type == "TEXT")[1]));
    }

    [Fact]
    public void ParallelLabelsFaceTheViewDirection()
    {
        Dxf dxf = Draw(new[] { "0 0 0 -1 0 0" }, ("DescriptionParallel", "true"), ("ViewFrom", "2"));

        // Seen from view 2 the label stands on the plane of normal (1 -1 1), bottom-left
        // justified, 0.3 font heights off the arrow's end (20 0 0) towards (1 1 0).
        Rec text = dxf.Groups.Single().Single(r => r.Type == "TEXT");
        Assert.Equal(("0", "1"), (text[72], text[73]));
        Near.Equal(new[] { 1.0, -1, 1 }.Select(x => x / Math.Sqrt(3)).ToArray(), text.Unit(210));
        Near.Equal(new[] { 20 + 4.5 / Math.Sqrt(2), 4.5 / Math.Sqrt(2), 0 }, text.Place);
    }

    [Fact]
    public void ADeflectionsFileWithoutAnAttributeEndsWithAnError()
    {
        string dir = Run.TempFolder(), file = Path.Combine(dir, "deflections.xml");
        XElement root = XElement.Load(Path.Combine(Run.Root, "example", "Deflections.xml"));
        root.Attribute("MarkAlert")!.Remove();
        root.Save(file);
        new XElement("GarvevioDC_Data").Save(Path.Combine(dir, "survey.xml"));

        Result run = Run.Start("002_DORLEDOR", Program002Tests.Settings(dir, ("PathDeflections", file)));

        Assert.NotEqual(0, run.Code);
        Assert.Equal("WczytajStrzalki", run.FailedIn);
    }
}
