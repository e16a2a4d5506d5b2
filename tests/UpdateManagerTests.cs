/*
 * Runs a whole update. UpdateServer serves configs.ini and two files, and UpdateManager.exe,
 * started in a work folder whose Config/configs.ini names that server, should replace only the
 * file whose listed version differs, run its RUN FILE with RUN ARG and finally start the program
 * given on its command line. Other tests check the INI reader and the update list that UpdateFiles
 * parses from downloaded text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ObnedorV2.Tools.Update;
using UpdateManager.Support;
using Xunit;

public class UpdateManagerTests
{
    /// <summary>
    /// Each call makes a fresh parent folder, so folders of the same name never clash. The list
    /// test uses that parent as the current directory.
    /// </summary>
    private static string NewFolder(string strName)
    {
        string strFolder = Path.Combine(Path.GetTempPath(), "UpdateManagerTests" + Guid.NewGuid().ToString("N"), strName);
        Directory.CreateDirectory(strFolder);
        return strFolder;
    }

    [Fact]
    public void AnUpdateReplacesOnlyTheNewerFileRunsItsRunFileAndStartsTheClient()
    {
        string strServer = NewFolder("server");
        string strInstall = NewFolder("install");
        string strWork = NewFolder("work");
        string strBuilt = AppDomain.CurrentDomain.BaseDirectory;
        // Both installed copies carry a version resource; only the newer file's listed version differs.
        File.Copy(Path.Combine(strBuilt, "GetInstalledSoftware.dll"), Path.Combine(strInstall, "SuiteCurrent.dll"));
        File.Copy(Path.Combine(strBuilt, "UpdateServer.exe"), Path.Combine(strInstall, "SuiteNewer.dll"));
        string strCurrentVersion = FileVersionInfo.GetVersionInfo(Path.Combine(strInstall, "SuiteCurrent.dll")).ProductVersion;
        // The server's copies differ from the installed ones, so any wrong replacement shows.
        File.WriteAllText(Path.Combine(strServer, "SuiteCurrent.dll"), "server copy of the current file");
        File.WriteAllText(Path.Combine(strServer, "SuiteNewer.dll"), "newer file");
        // Marker files created by /bin/touch: one from the RUN FILE and one from the program
        // started last.
        string strRan = Path.Combine(strWork, "ran");
        string strStarted = Path.Combine(strWork, "started");
        File.WriteAllText(Path.Combine(strServer, "configs.ini"),
            "[CONFIG]\nCOUNT=2\n" +
            "[FILE1]\nPATH=" + strInstall + "\nFILE NAME=SuiteCurrent.dll\nVERSION=" + strCurrentVersion + "\n" +
            "[FILE2]\nPATH=" + strInstall + "\nFILE NAME=SuiteNewer.dll\nVERSION=2.0.0\nRUN FILE=/bin/touch\nRUN ARG=" + strRan + "\n");

        // Port 0 makes the system pick a free port, which is then freed for the server to listen
        // on.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Directory.CreateDirectory(Path.Combine(strWork, "Config"));
        // The manager finds the server through UPDATE SERVER in Config/configs.ini under its
        // working folder.
        File.WriteAllText(Path.Combine(strWork, "Config", "configs.ini"), "[CONFIG]\nUPDATE SERVER=http://127.0.0.1:" + port + "\n");

        using (Process server = ProgramRunner.Start("UpdateServer.exe", port + " \"" + strServer + "\"", strServer))
        {
            try
            {
                // A refused connection throws SocketException, which WaitFor treats as not ready
                // yet.
                WaitFor(() => { using (TcpClient client = new TcpClient()) { client.Connect(IPAddress.Loopback, port); } return true; });
                // "path|arguments" is quoted so it reaches the manager as its one argument.
                ProgramRunner.Run("UpdateManager.exe", "\"/bin/touch|" + strStarted + "\"", strWork);
            }
            finally
            {
                // The server loops forever, so it is killed once the manager has ended.
                server.Kill();
            }
        }

        Assert.Equal("newer file", File.ReadAllText(Path.Combine(strInstall, "SuiteNewer.dll")));
        Assert.Equal(File.ReadAllBytes(Path.Combine(strBuilt, "GetInstalledSoftware.dll")), File.ReadAllBytes(Path.Combine(strInstall, "SuiteCurrent.dll")));
        // The touch processes are started by the manager and may still be running, so the test
        // polls for their files.
        Assert.True(WaitFor(() => File.Exists(strRan) && File.Exists(strStarted)));
    }

    /// <summary>
    /// Polls up to 100 times, 100 ms apart, which is about ten seconds, and counts a
    /// SocketException as a false answer.
    /// </summary>
    private static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100; i++)
        {
            try
            {
                if (condition())
                {
                    return true;
                }
            }
            catch (SocketException)
            {
            }
            Thread.Sleep(100);
        }
        return false;
    }

    [Fact]
    public void IniValuesAreFoundWhateverTheirCaseAndMissingOnesAreEmpty()
    {
        string strFile = Path.Combine(NewFolder("ini"), "configs.ini");
        // The key sits in [OTHER] too, so only a section match finds the right value; the case and
        // padding differ from the query.
        File.WriteAllText(strFile, "[OTHER]\nUPDATE SERVER=http://other\n\n[Config]\n  update server = http://127.0.0.1:8080  \n");

        Assert.Equal("http://127.0.0.1:8080", WinUtils.GetIniValueFromFile("CONFIG", "UPDATE SERVER", strFile));
        Assert.Equal("", WinUtils.GetIniValueFromFile("CONFIG", "COUNT", strFile));
        Assert.Equal("", WinUtils.GetIniValueFromFile("FILE1", "PATH", strFile));
        Assert.Equal("", WinUtils.GetIniValueFromFile("CONFIG", "UPDATE SERVER", strFile + ".missing"));
    }

    [Fact]
    public void TheUpdateListHoldsCountFilesWithMissingValuesEmpty()
    {
        // UpdateFiles fixes its check file path from the current directory when it is constructed,
        // so the directory is switched first and restored in finally.
        string strCurrentDirectory = Environment.CurrentDirectory;
        Environment.CurrentDirectory = Path.GetDirectoryName(NewFolder("Temp"));
        try
        {
            UpdateFiles updateFiles = new UpdateFiles(new StringBuilder(
                "[CONFIG]\nCOUNT=2\n[FILE1]\nPATH=/opt/client\nFILE NAME=Client.exe\nVERSION=1.2.0\nRUN FILE=/bin/true\nRUN ARG=-q\n" +
                "[FILE2]\nFILE NAME=readme.txt\n[FILE3]\nFILE NAME=unlisted.txt\n"));
            updateFiles.CreateUpdateCheckFile();
            List<UpdateFiles.ObjUpdateConfig> updateList = updateFiles.GetUpdateList();

            // The list length comes from COUNT, not from the number of sections.
            Assert.Equal(2, updateList.Count);
            Assert.Equal(new[] { "/opt/client", "Client.exe", "1.2.0", "/bin/true", "-q" },
                new[] { updateList[0].Path, updateList[0].FileName, updateList[0].Version, updateList[0].RunFile, updateList[0].RunArg });
            // Keys that [FILE2] lacks come back as "".
            Assert.Equal(new[] { "", "readme.txt", "", "", "" },
                new[] { updateList[1].Path, updateList[1].FileName, updateList[1].Version, updateList[1].RunFile, updateList[1].RunArg });
        }
        finally
        {
            Environment.CurrentDirectory = strCurrentDirectory;
        }
    }
}
