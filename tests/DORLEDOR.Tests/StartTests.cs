namespace DORLEDOR.Tests;

/// <summary>Each program started as the README says, on the settings file that the build puts beside it.</summary>
public class StartTests
{
    [Theory]
    [InlineData("001_DORLEDOR", "Points_ZENLEVEX.xml")]
    [InlineData("002_DORLEDOR", "Survey.dxf")]
    public void TheExampleSettingsWriteTheExampleOutput(string program, string output)
    {
        string file = Path.Combine(Run.Root, "example", output);
        File.Delete(file);

        Result run = Run.Mono(program, "Settings.xml");

        Assert.True(run.Code == 0, run.Output);
        Assert.True(File.Exists(file));
    }
}
