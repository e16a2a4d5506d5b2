using System;
using GetInstalledSoftware.Control;
using GetInstalledSoftware.Control.log;

namespace GetInstalledSoftware.Example
{
    /// <summary>
    /// Prints the antivirus status and engine version of the product named on the command line,
    /// e.g. "Windows Defender", and writes the same line to the day's log.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string strVaccineName = args[0];
            int status = GetAntiViruInfo.checkAntiVirus(strVaccineName);
            string strEngineVersion = string.Empty;
            GetAntiViruInfo.GetEngineVersion(strVaccineName, ref strEngineVersion);

            string strLine = strVaccineName + ": status " + status + ", engine version " + strEngineVersion;
            Console.WriteLine(strLine);
            FileLog.ProgramFolderWrite("info", strLine);
        }
    }
}
