/*
 * Runs 002_DORLEDOR on the example survey, once with a logo file and once with a drawing template,
 * and checks the written drawing through Program002Tests.Draw, which saves the survey, starts the
 * program and parses out.dxf. The error cases call Run.Start directly, so a failing run can be
 * checked for its exit code, for the method named in its stack trace and for an absent out.dxf.
 */
using System.Xml.Linq;

namespace DORLEDOR.Tests;

/// <summary>002_DORLEDOR: the logo above each data box, and the drawing started from its template.</summary>
public class LogoAndTemplateTests
{
    /// <summary>
    /// The example survey's top-level elements, loaded once per class and reused by every test
    /// here.
    /// </summary>
    static readonly XElement[] Survey = XElement.Load(Path.Combine(Run.Root, "example", "Survey.xml")).Elements().ToArray();
    static string Example(string file) => Path.Combine(Run.Root, "example", file);

    [Fact]
    public void TheLogoBlockStandsAboveEachDataBox()
    {
        Dxf dxf = Program002Tests.Draw(Survey, ("LogoFile", Example("Logo.dxf")));

        Assert.Equal(new[] { "LINE", "LINE", "LINE", "LINE", "TEXT" }, dxf.InBlock("LOGO").Where(r => r.Type != "BLOCK").Select(r => r.Type));
        Assert.Equal("DORLEDOR", dxf.InBlock("LOGO").Single(r => r.Type == "TEXT")[1]);
        var boxes = dxf.Inserts("TPBOX2").ToList();
        var logos = dxf.Inserts("LOGO").ToList();
        Assert.Equal(2, logos.Count);
        // Inserts come back in file order, so the i-th logo is paired with the i-th data box; each
        // logo is expected 150 higher in Z, e.g. a box at (x, y, 1200) needs its logo at (x, y,
        // 1350).
        for (int i = 0; i < 2; i++)
        {
            double[] box = boxes[i].World(10);
            Near.Equal(new[] { box[0], box[1], box[2] + 150 }, logos[i].World(10));
        }
    }

    [Fact]
    public void TheDrawingStartsFromItsTemplate()
    {
        Dxf dxf = Program002Tests.Draw(Survey, ("PathTemplate", Example("Template.dxf")), ("PathDeflections", Example("Deflections.xml")));

        Assert.Equal("DORLEDOR survey drawing", dxf.Texts("FRAME").Single()[1]);
        Assert.Equal(4, dxf.Model.Count(r => r.Type == "LINE" && r[8] == "FRAME"));
        Assert.Equal(("4", "30"), (dxf.Layer("SURVEY")![62], dxf.Layer("Deflections")![62]));
        // Each layer name is expected once, in this order, so the test requires the points' layer
        // to land on the template's SURVEY entry, where the labels 101 and 102 are then found.
        Assert.Equal(new[] { "0", "SURVEY", "Deflections", "FRAME", "TPDATA" }, dxf.Records.Where(r => r.Type == "LAYER").Select(r => r[2]));
        Assert.Equal(new[] { "101", "102" }, dxf.Texts("SURVEY").Select(t => t[1]));
        Assert.Equal(4, dxf.Texts("Deflections").Count());
    }

    [Theory]
    [InlineData("LogoFile", "WczytajLogo")]
    [InlineData("PathTemplate", "ZapiszDXF")]
    public void AMissingLogoOrTemplateEndsWithAnError(string setting, string method)
    {
        string dir = Run.TempFolder();
        new XElement("GarvevioDC_Data", Survey).Save(Path.Combine(dir, "survey.xml"));

        // Only this one setting points at a file that is never created; the other paths stay empty
        // as Settings sets them.
        Result run = Run.Start("002_DORLEDOR", Program002Tests.Settings(dir, (setting, Path.Combine(dir, "missing.dxf"))));

        Assert.NotEqual(0, run.Code);
        Assert.Equal(method, run.FailedIn);
        // The failure must come before out.dxf is written, so no partial drawing is left behind.
        Assert.False(File.Exists(Path.Combine(dir, "out.dxf")));
    }
}
