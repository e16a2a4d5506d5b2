/*
 * Runs CreateShortCut.exe twice in a fresh home whose Desktop folder receives the shortcuts, once
 * with an empty argument and once with "ABC". It then compares each shortcut file line by line
 * with the name=value lines that the shell object's Save writes.
 */
using System;
using System.IO;
using Xunit;

public class CreateShortCutTests
{
    [Fact]
    public void ShortcutIsWrittenOnTheDesktopWithAndWithoutACompany()
    {
        string strHome = Path.Combine(Path.GetTempPath(), "CreateShortCutTests" + Guid.NewGuid().ToString("N"));
        string strDesktop = Path.Combine(strHome, "Desktop");
        Directory.CreateDirectory(strDesktop);
        // This is the expected text only: the programs see Program Files (x86) as the home, and
        // the path is compared as written, backslashes included.
        string strClient = strHome + @"\Timegate\VPNClient";

        ProgramRunner.Run("CreateShortCut.exe", "", strHome, "HOME", strHome, "ProgramFiles(x86)", strHome);
        ProgramRunner.Run("CreateShortCut.exe", "ABC", strHome, "HOME", strHome, "ProgramFiles(x86)", strHome);

        Assert.Equal(new[]
        {
            "TargetPath=" + strClient + @"\VPNClient.exe",
            "WorkingDirectory=" + strClient,
            "Description=VPN Client",
            "IconLocation=" + strClient + @"\VPNClient.ico"
        }, File.ReadAllLines(Path.Combine(strDesktop, "VPN .lnk")));
        // With "ABC" the argument is added to the client folder, the shortcut name, the
        // description and the icon file name. An empty argument leaves "VPN .lnk", with a space
        // before the extension.
        Assert.Equal(new[]
        {
            "TargetPath=" + strClient + @"ABC\VPNClient.exe",
            "WorkingDirectory=" + strClient + "ABC",
            "Description=ABC VPN",
            "IconLocation=" + strClient + @"ABC\VPNClientABC.ico"
        }, File.ReadAllLines(Path.Combine(strDesktop, "VPN ABC.lnk")));
    }
}
