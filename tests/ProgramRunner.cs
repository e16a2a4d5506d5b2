/*
 * Starts the suite's built programs under Mono with extra environment variables, either returning
 * the process or waiting for it with a time limit.
 */
using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Starts a program of the suite, built beside the tests, under Mono as the README does.
/// </summary>
internal static class ProgramRunner
{
    public static Process Start(string strExe, string strArguments, string strWorkingDirectory, params string[] environment)
    {
        string strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strExe);
        // The program path is quoted so folders with spaces stay one argument; strArguments is
        // passed on as given.
        ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + strPath + "\" " + strArguments)
        {
            UseShellExecute = false,
            WorkingDirectory = strWorkingDirectory
        };
        // This lets the programs open Windows-style paths with backslashes and any letter case.
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        // environment holds name, value pairs, so an odd count throws.
        for (int i = 0; i < environment.Length; i += 2)
        {
            info.EnvironmentVariables[environment[i]] = environment[i + 1];
        }
        return Process.Start(info);
    }

    public static void Run(string strExe, string strArguments, string strWorkingDirectory, params string[] environment)
    {
        using (Process process = Start(strExe, strArguments, strWorkingDirectory, environment))
        {
            // Waits at most 60 seconds and then kills the program, so a hung program cannot stall
            // the test run.
            if (!process.WaitForExit(60000))
            {
                process.Kill();
            }
        }
    }
}
