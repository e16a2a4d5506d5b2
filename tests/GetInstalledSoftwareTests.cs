/*
 * Tests the antivirus, registry and log helpers against files under one temporary root, which
 * holds a private registry folder, the Program Files (x86) folder and a folder of WMI class files.
 * The static constructor points the environment at that root before any test runs. Parallel runs
 * are turned off because the tests share those variables, the registry and the WMI class file,
 * which some tests rewrite.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using GetInstalledSoftware.Control;
using GetInstalledSoftware.Control.log;
using GetInstalledSoftware.Control.Windows.Registry;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GetInstalledSoftwareTests
{
    /// <summary>
    /// Each run gets its own root, so registry keys, WMI files or logs from an earlier run cannot
    /// change results.
    /// </summary>
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "GetInstalledSoftwareTests" + Guid.NewGuid().ToString("N"));
    private static readonly string ProgramFiles = Path.Combine(Root, "ProgramFiles");

    /// <summary>
    /// This runs once, before the first test touches the class, so every variable is set before the
    /// library first reads the registry or the environment.
    /// </summary>
    static GetInstalledSoftwareTests()
    {
        // Mono reads MONO_REGISTRY_PATH, where HKEY_LOCAL_MACHINE lies, on its first registry use.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        // The log and NIC tests expect their files under this folder.
        Environment.SetEnvironmentVariable("ProgramFiles(x86)", ProgramFiles);
        // WMI queries read the class files from here, such as the AntivirusProduct.txt that the
        // antivirus test writes.
        Environment.SetEnvironmentVariable("WMI_STUB_DIR", Path.Combine(Root, "wmi"));
        Directory.CreateDirectory(Path.Combine(Root, "wmi"));
        // This is the first registry use, after MONO_REGISTRY_PATH is set, and it gives
        // HKEY_LOCAL_MACHINE the SOFTWARE key that the tests add subkeys under.
        Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE").Close();
    }

    /// <summary>
    /// The key is created before the value is written, because SetRegistry on a missing key returns
    /// false, as the registry test checks.
    /// </summary>
    private static void SetMachineValue(string strSubKey, string strName, string strValue)
    {
        Registry.CreateRegistrySubKey("SOFTWARE", strSubKey);
        Registry.SetRegistry(@"SOFTWARE\" + strSubKey, strName, strValue);
    }

    [Fact]
    public void CheckAntiVirusMapsTheStateOfTheNamedProduct()
    {
        // Two instances, parted by a blank line. The English name passed to checkAntiVirus is
        // expected to find the Korean displayName as well.
        File.WriteAllText(Path.Combine(Root, "wmi", "AntivirusProduct.txt"),
            "displayName=Windows Defender\npathToSignedProductExe=windowsdefender://\nproductState=397568\n\n" +
            "displayName=알약\npathToSignedProductExe=C:\\ALYac\\AYLaunch.exe\nproductState=123\n", Encoding.UTF8);

        // A lower-case name still finds "Windows Defender", so the lookup is expected to ignore
        // case.
        Assert.Equal(GetAntiViruInfo.EnableUpToDate, GetAntiViruInfo.checkAntiVirus("windows defender"));
        // A state that the table does not list counts as disabled and out of date.
        Assert.Equal(GetAntiViruInfo.DisableOutOfDate, GetAntiViruInfo.checkAntiVirus("ALYac"));
        // No instance carries this name, so the product counts as not installed.
        Assert.Equal(GetAntiViruInfo.IsNotInstalled, GetAntiViruInfo.checkAntiVirus("V3 Lite"));

        // Disabled products; a property that holds no value is passed over.
        File.WriteAllText(Path.Combine(Root, "wmi", "AntivirusProduct.txt"),
            "displayName=V3 Lite\npathToSignedReportingExe=\nproductState=262144\n\n" +
            "displayName=네이버 백신\nproductState=262160\n\n" +
            "displayName=Microsoft Security Essentials\nproductState=393472\n", Encoding.UTF8);
        // The second file replaces the first, so V3 Lite is now found, with a new state.
        Assert.Equal(GetAntiViruInfo.DisableUpToDate, GetAntiViruInfo.checkAntiVirus("V3 Lite"));
        Assert.Equal(GetAntiViruInfo.DisableOutOfDate, GetAntiViruInfo.checkAntiVirus("Naver Vaccine"));
        Assert.Equal(GetAntiViruInfo.DisableUpToDate, GetAntiViruInfo.checkAntiVirus("Microsoft Security Essentials"));
    }

    [Fact]
    public void EngineVersionsAreComparedPartByPart()
    {
        SetMachineValue(@"Ahnlab\V3Lite", "AscVersion", "3.2.10");
        string strEngineVersion = string.Empty;

        Assert.Equal("3.2.10", GetAntiViruInfo.GetEngineVersion("V3 Lite", ref strEngineVersion));
        // Installed "3.2.10" is at least "3.2.9", so the engine counts as current.
        Assert.True(GetAntiViruInfo.checkV3LiteEngine("3.2.9"));
        Assert.False(GetAntiViruInfo.checkV3LiteEngine("4.0.00"));
        // "3.10.1" is newer because 10 > 2 in the second part, though it sorts before "3.2.10" as
        // text.
        Assert.False(GetAntiViruInfo.checkV3LiteEngine("3.10.1"));
        // An equal version counts as up to date, and the product name matches whatever its case.
        Assert.True(GetAntiViruInfo.checkEngineUpdate("V3 LITE", "3.2.10"));
        // "3.1.100" is older: 1 < 2 decides at the second part, before 100 > 10 is reached.
        Assert.True(GetAntiViruInfo.checkEngineUpdate("V3 LITE", "3.1.100"));
        // No engine version is installed.
        Assert.False(GetAntiViruInfo.checkEngineUpdate("Microsoft Security Essentials", "1.0"));

        // The value name "sever" is the one this product's version is read from.
        SetMachineValue(@"ESTsoft\ALYac", "sever", "2026.12.14.1234");
        // The last part, 1234, beats 99 as a number, though "99" sorts after "1234" as text.
        Assert.True(GetAntiViruInfo.checkAlyacEngine("2026.12.14.99"));
        Assert.True(GetAntiViruInfo.checkNaverVaccineEngine("2026.12.14.99"));
    }

    [Fact]
    public void EngineVersionIsReadFromTheProductFiles()
    {
        // The trailing separator lets the test join file names by plain concatenation, and TempDir
        // is stored in the same form.
        string strNaverFolder = Path.Combine(Root, "naver") + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(strNaverFolder);
        // The key PostDate appears twice; the first one is expected to win.
        File.WriteAllText(strNaverFolder + "ns_engine.dat", "[Engine]\nVersion=1\nPostDate=2026.12.01\nPostDate=1999.01.01\n");
        SetMachineValue(@"NHN Corporation\NaverVaccine", "TempDir", strNaverFolder);
        Assembly library = typeof(GetAntiViruInfo).Assembly;
        SetMachineValue(@"Microsoft\Windows Defender", "ProductLocalizedName", "@" + library.Location + ",-100");
        string strEngineVersion = string.Empty;

        // The Korean product name is accepted here as well.
        Assert.Equal("2026.12.01", GetAntiViruInfo.GetEngineVersion("네이버 백신", ref strEngineVersion));
        Assert.Equal(library.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion,
            GetAntiViruInfo.GetEngineVersion("Windows Defender", ref strEngineVersion));
    }

    [Fact]
    public void RegistryValuesAreSetAndReadInBothHives()
    {
        Registry.CreateRegistrySubKey("SOFTWARE", "ClientSuiteTests");
        Assert.True(Registry.SetRegistry(@"SOFTWARE\ClientSuiteTests", "Name", "machine"));
        Assert.Equal("machine", Registry.GetRegistry(@"SOFTWARE\ClientSuiteTests", "Name"));
        Assert.Null(Registry.GetRegistry(@"SOFTWARE\ClientSuiteTests", "Missing"));
        Assert.Equal("", Registry.GetRegistry(@"SOFTWARE\NoSuchKey", "Name"));
        // SetRegistry does not create a missing key; it reports false.
        Assert.False(Registry.SetRegistry(@"SOFTWARE\NoSuchKey", "Name", "machine"));

        // A unique user key, created directly and removed in finally, so HKEY_CURRENT_USER keeps
        // nothing from the test.
        string strUserKey = @"SOFTWARE\ClientSuiteTests" + Guid.NewGuid().ToString("N");
        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strUserKey).Close();
        try
        {
            Assert.True(RegistryCurrent.SetRegistry(strUserKey, "Name", "user"));
            Assert.Equal("user", RegistryCurrent.GetRegistry(strUserKey, "Name"));
            Assert.Null(RegistryCurrent.GetRegistry(strUserKey, "Missing"));
            Assert.Equal("", RegistryCurrent.GetRegistry(strUserKey + @"\NoSuchKey", "Name"));
        }
        finally
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(strUserKey);
        }
    }

    [Fact]
    public void TheDayLogIsAppendedAndLogsOlderThanSevenDaysAreRemoved()
    {
        string strFolder = Path.Combine(ProgramFiles, "Timegate", "Log");
        Directory.CreateDirectory(strFolder);
        // Logs are named vGate_yyyy-MM-dd.log after their day; one is eight days old and one is
        // seven.
        string strEightDays = Path.Combine(strFolder, "vGate_" + DateTime.Now.AddDays(-8).ToString("yyyy-MM-dd") + ".log");
        string strSevenDays = Path.Combine(strFolder, "vGate_" + DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd") + ".log");
        File.WriteAllText(strEightDays, "");
        File.WriteAllText(strSevenDays, "");

        // Writing a line also removes old logs. The first call creates today's file and the second
        // appends to it.
        FileLog.ProgramFolderWrite("info", "first");
        FileLog.ProgramFolderWrite("error", "second", "detail");

        string strToday = File.ReadAllText(Path.Combine(strFolder, "vGate_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
        // The level is upper-cased in brackets after the time stamp, and each message ends with a
        // line break.
        Assert.Contains("][INFO] first" + Environment.NewLine, strToday);
        // A detail goes on the line after its message.
        Assert.Contains("][ERROR] second" + Environment.NewLine + "detail", strToday);
        // Only logs older than seven days are deleted; the seven-day-old file must stay.
        Assert.False(File.Exists(strEightDays));
        Assert.True(File.Exists(strSevenDays));
    }

    [Fact]
    public void NicInfoFileHoldsTheLatestAddress()
    {
        // The second write replaces the first, so the file holds only "mac|" and the latest
        // address, with no line break.
        FileLog.NICInfoWrite("00-11-22-33-44-55");
        FileLog.NICInfoWrite("66-77-88-99-AA-BB");

        Assert.Equal("mac|66-77-88-99-AA-BB", File.ReadAllText(Path.Combine(ProgramFiles, "Timegate", "vSetupNIC", "NIC_INFO.txt")));
    }
}
