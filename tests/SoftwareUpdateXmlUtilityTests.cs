/*
 * Runs the settings-file tool end to end through Program.Main and its parts, CommandArguments and
 * XmlConfigFileGenerator. The static constructor points the registry store and the temp folder at
 * a per-run folder. Each instance stores a fresh output folder in the XMLConfigDirectory value
 * under the LiveUpdate key, which is where the program writes. Main is expected to return 0 on
 * success and -2 when that key is absent. Log expects exactly one file in the log folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JaldeMex.SoftwareUpdateXmlUtility;
using Microsoft.Win32;
using Xunit;

public class SoftwareUpdateXmlUtilityTests
{
    private const string KeyPath = @"SOFTWARE\JaldeMex\LiveUpdate";
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "suxu-" + Guid.NewGuid());
    private static readonly string LogDirectory = Path.Combine(Root, "log");
    /// <summary>
    /// xUnit makes a new instance for each fact, so each fact gets its own output folder.
    /// </summary>
    private readonly string output = Path.Combine(Root, Guid.NewGuid().ToString());

    static SoftwareUpdateXmlUtilityTests()
    {
        // The run's own registry store and log folder, set before the program's first read.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        Environment.SetEnvironmentVariable("temp", LogDirectory);
        Directory.CreateDirectory(LogDirectory);
    }

    public SoftwareUpdateXmlUtilityTests()
    {
        Directory.CreateDirectory(output);
        using (var key = Registry.LocalMachine.CreateSubKey(KeyPath))
        {
            key.SetValue("XMLConfigDirectory", output);
        }
    }

    private static string[] Args(string action, string guid = "3ECF3459-788C-41FA-BFD5-439F2D998ABF")
    {
        // The action flag comes first, then pairs: -g upgrade GUID, -n, -p, -t names and -v
        // version.
        return new[] { action, "-g", guid, "-n", "Soft", "-p", "Prod", "-t", "Test", "-v", "9.1.0.0" };
    }

    /// <summary>
    /// With -p Prod, -n Soft and -t Test the expected file is "luSettings" + "Prod" + "Soft" +
    /// "Test" + ".xml".
    /// </summary>
    private string SettingsFile => Path.Combine(output, "luSettingsProdSoftTest.xml");

    private static string Log => File.ReadAllText(Directory.GetFiles(LogDirectory).Single());

    [Fact]
    public void UpdateReplacesTheSettingsFileAndLogsTheRun()
    {
        File.WriteAllText(SettingsFile, "earlier");

        Assert.Equal(0, Program.Main(Args("-u")));

        var bytes = File.ReadAllBytes(SettingsFile);
        // The file starts with the FF FE byte order mark of UTF-16 little-endian.
        Assert.Equal(new byte[] { 0xFF, 0xFE }, bytes.Take(2));
        var product = XDocument.Load(SettingsFile).Root.Elements().Single();
        Assert.Equal("Settings", product.Parent.Name);
        Assert.Equal("Product", product.Name);
        // The GUID gains braces, and Name joins the -p, -n and -t values in that order: Prod,
        // Soft, Test.
        Assert.Equal(
            new[] { "UpgradeCode={3ECF3459-788C-41FA-BFD5-439F2D998ABF}", "Name=ProdSoftTest", "Version=9.1.0.0" },
            product.Attributes().Select(a => a.Name + "=" + a.Value));
        // Only the settings file remains, so no backup or temporary copy is left behind.
        Assert.Equal(new[] { SettingsFile }, Directory.GetFiles(output));
        Assert.Contains("INFO\tXmlConfigFileGenerator::Execute\tThe Action \"Update\" was successfully executed.", Log);
    }

    [Fact]
    public void RemoveDeletesTheSettingsFile()
    {
        File.WriteAllText(SettingsFile, "installed");

        Assert.Equal(0, Program.Main(Args("-r")));

        Assert.Empty(Directory.GetFiles(output));
    }

    [Fact]
    public void WithoutTheUpdateServiceNothingIsWritten()
    {
        // Without the LiveUpdate key, Main should return -2, write nothing and log a warning.
        Registry.LocalMachine.DeleteSubKeyTree(KeyPath);

        Assert.Equal(-2, Program.Main(Args("-u")));

        Assert.Empty(Directory.GetFiles(output));
        Assert.Contains("WARNING\tProgram::Main\tThe SESU brick is not installed.", Log);
    }

    [Fact]
    public void BadCommandLinesAreRefused()
    {
        // An action with no further arguments, an unknown flag "-x" and an empty GUID each raise a
        // different exception type, the last naming "GUID".
        Assert.Throws<ArgumentException>(() => new CommandArguments(new[] { "-u" }).Parse());
        Assert.Throws<InvalidOperationException>(() => new CommandArguments(Args("-x")).Parse());
        Assert.Equal("GUID", Assert.Throws<ArgumentOutOfRangeException>(() => new CommandArguments(Args("-u", "")).Parse()).ParamName);
    }

    [Fact]
    public void AFailedWriteRestoresTheEarlierFile()
    {
        File.WriteAllText(SettingsFile, "earlier");
        var generator = new XmlConfigFileGenerator(output, ActionType.Update, "G", "ProdSoftTest", "\u0001");

        Assert.ThrowsAny<Exception>(() => generator.Execute());

        // After the failure the earlier content is back, and no other file is left in the folder.
        Assert.Equal("earlier", File.ReadAllText(SettingsFile));
        Assert.Equal(new[] { SettingsFile }, Directory.GetFiles(output));
    }
}
