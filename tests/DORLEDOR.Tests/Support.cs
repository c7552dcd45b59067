using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DORLEDOR.Tests;

public record Result(int Code, string Output)
{
    /// <summary>The program's method in which a failure showed its message box, from the stack trace.</summary>
    public string FailedIn => Regex.Match(Output, @"at DORLEDOR\.Program\.(\w+)").Groups[1].Value;
}

/// <summary>Starts a built program as its caller does: the settings file beside the exe, `mono exe settings`.</summary>
static class Run
{
    public static readonly string Root = FindRoot(new DirectoryInfo(AppContext.BaseDirectory));
    // The tests lie in tests/DORLEDOR.Tests/bin/<configuration>/net10.0/, the exes in <program>/bin/<configuration>/net48/.
    static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name;

    static string FindRoot(DirectoryInfo d) => File.Exists(Path.Combine(d.FullName, "DORLEDOR.sln")) ? d.FullName : FindRoot(d.Parent!);

    public static string Exe(string program) => Path.Combine(Root, program, "bin", Configuration, "net48", program + ".exe");

    public static string TempFolder() => Directory.CreateTempSubdirectory("dorledor").FullName;

    public static Result Start(string program, XElement settings)
    {
        string name = $"Settings_{Guid.NewGuid():N}.xml";
        string file = Path.Combine(Path.GetDirectoryName(Exe(program))!, name);
        settings.Save(file);
        try { return Mono(program, name); }
        finally { File.Delete(file); }
    }

    /// <summary>
    /// Runs the program from the repository's root. With no display, a message box throws at
    /// once, so a failure ends the process with a non-zero code and a stack trace.
    /// </summary>
    public static Result Mono(string program, string settingsName)
    {
        var start = new ProcessStartInfo("mono") { WorkingDirectory = Root, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(Exe(program));
        start.ArgumentList.Add(settingsName);
        start.Environment["MONO_IOMAP"] = "all";
        start.Environment.Remove("DISPLAY");
        using var p = Process.Start(start)!;
        Task<string> error = p.StandardError.ReadToEndAsync();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return new Result(p.ExitCode, output + error.Result);
    }
}

/// <summary>One record of a DXF file: its type, its group codes and values, and where it stands.</summary>
class Rec(string type)
{
    public readonly string Type = type;
    public string? Section, Block;
    public readonly List<(int Code, string Value)> Pairs = new();

    public string? this[int code] => Pairs.FirstOrDefault(p => p.Code == code).Value;
    public double N(int code) => double.Parse(this[code] ?? "0", CultureInfo.InvariantCulture);
    public IEnumerable<string> All(int code) => Pairs.Where(p => p.Code == code).Select(p => p.Value);

    /// <summary>A text's place: the alignment point (11) when it is justified, else the first point.</summary>
    public double[] Place => World(N(72) != 0 || N(73) != 0 ? 11 : 10);

    /// <summary>A point in world coordinates, mapped from the object coordinate system of the normal (210) by the arbitrary-axis rule.</summary>
    public double[] World(int code)
    {
        double[] p = { N(code), N(code + 10), N(code + 20) };
        if (this[210] == null) return p;
        double[] n = Unit(210);
        double[] ax = Unit(Math.Abs(n[0]) < 1 / 64.0 && Math.Abs(n[1]) < 1 / 64.0 ? Cross(new double[] { 0, 1, 0 }, n) : Cross(new double[] { 0, 0, 1 }, n));
        double[] ay = Cross(n, ax);
        return Enumerable.Range(0, 3).Select(i => ax[i] * p[0] + ay[i] * p[1] + n[i] * p[2]).ToArray();
    }

    /// <summary>The unit vector of a direction such as the normal (210).</summary>
    public double[] Unit(int code) => Unit(new[] { N(code), N(code + 10), N(code + 20) });

    static double[] Cross(double[] a, double[] b) => new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
    static double[] Unit(double[] v) => v.Select(c => c / Math.Sqrt(v.Sum(x => x * x))).ToArray();
}

/// <summary>A DXF file as the records of its sections and blocks.</summary>
class Dxf
{
    public readonly List<Rec> Records = new();

    public Dxf(string file)
    {
        string[] lines = File.ReadAllLines(file);
        for (int i = 0; i + 1 < lines.Length; i += 2)
        {
            int code = int.Parse(lines[i].Trim());
            if (code == 0) Records.Add(new Rec(lines[i + 1].Trim()));
            else Records.Last().Pairs.Add((code, lines[i + 1].Trim()));
        }
        string? section = null, block = null;
        foreach (Rec r in Records)
        {
            if (r.Type == "SECTION") section = r[2];
            if (r.Type == "BLOCK") block = r[2];
            if (r.Type == "ENDBLK") block = null;
            (r.Section, r.Block) = (section, r.Type == "BLOCK" ? null : block);
        }
    }

    public IEnumerable<Rec> Model => Records.Where(r => r.Section == "ENTITIES");
    public IEnumerable<Rec> InBlock(string name) => Records.Where(r => r.Block == name && r.Type != "ENDBLK");
    public IEnumerable<string> Blocks => Records.Where(r => r.Type == "BLOCK").Select(r => r[2]!);
    public Rec? Layer(string name) => Records.FirstOrDefault(r => r.Section == "TABLES" && r.Type == "LAYER" && r[2] == name);
    public IEnumerable<Rec> Texts(string layer) => Model.Where(r => r.Type == "TEXT" && r[8] == layer);
    public Rec Text(string value) => Model.Single(r => r.Type == "TEXT" && r[1] == value);
    public IEnumerable<Rec> Inserts(string block) => Model.Where(r => r.Type == "INSERT" && r[2] == block);

    /// <summary>Each group's entities, by the handles that its GROUP object lists.</summary>
    public List<List<Rec>> Groups => Records.Where(r => r.Type == "GROUP")
        .Select(g => g.All(340).Select(h => Records.Single(r => r[5] == h)).ToList()).ToList();
}

static class Near
{
    public static void Equal(double[] expected, double[] actual)
    {
        for (int i = 0; i < 3; i++) Assert.Equal(expected[i], actual[i], 6);
    }
}
