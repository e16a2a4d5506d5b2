/*
 * Reports whether a named antivirus product is registered with the Windows security center, and
 * how current its engine version is. checkAntiVirus queries the AntivirusProduct class through
 * WMI, matches the caller's name against each product's displayName, and maps the matched
 * productState to one of five return codes. GetEngineVersion sends a name to a reader that takes
 * the version from a registry value, a definition file's line or write date, or an executable's
 * file version. The readers also cache versions and executable paths in static ConstValue fields,
 * and checkNaverVaccineEngine reads ALYAC_ENGINE_VERSION from there, so that value depends on an
 * earlier ALYac read.
 */
namespace GetInstalledSoftware.Control
{
    using GetInstalledSoftware.Control.Windows.Registry;
    using GetInstalledSoftware.Model;
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.IO;
    using System.Management;

    /// <summary>
    /// Keeps no state of its own; every value it caches goes into static ConstValue fields.
    /// </summary>
    public static class GetAntiViruInfo
    {
        /// <summary>
        /// Return codes of checkAntiVirus: 0 when no product matched, and 1 to 4 for the matched
        /// product's state as chosen by its productState switch.
        /// </summary>
        public const int IsNotInstalled = 0;
        public const int EnableUpToDate = 1;
        public const int EnableOutOfDate = 2;
        public const int DisableUpToDate = 3;
        public const int DisableOutOfDate = 4;

        /// <summary>
        /// Chooses the namespace and matches a product by name in the same way as checkAntiVirus,
        /// but keeps no match flag and does no state mapping.
        /// </summary>
        public static int checkAntiVirusx86(string strVaccineName)
        {
            // Starts from the SecurityCenter2 namespace on this machine and switches to the older
            // SecurityCenter one only when the OS major version is below 6.
            string strNameSpace = @"\\" + Environment.MachineName + @"\root\SecurityCenter2";
            if (Environment.OSVersion.Version.Major < 6) // 6 is Vista or later
            {
                strNameSpace = @"\\" + Environment.MachineName + @"\root\SecurityCenter";
            }
            try
            {
                //query for Antivirus product in SecurityCenter
                ManagementObjectSearcher productSearch = new ManagementObjectSearcher(strNameSpace, "SELECT * FROM AntivirusProduct");
                productSearch.Get();
                NameValueCollection nvCol = new NameValueCollection();
                foreach (ManagementObject info in productSearch.Get())
                {
                    foreach (PropertyData data in info.Properties)
                    {
                        nvCol.Add(data.Name, data.Value?.ToString());
                    }
                }

                string displayName = string.Empty;
                string pathToSignedProductExe = string.Empty;
                uint state;
                ManagementObjectCollection vaccines = productSearch.Get();
                foreach (ManagementObject instance in vaccines)
                {
                    displayName = instance["displayName"] as string;

                    pathToSignedProductExe = instance["pathToSignedProductExe"] as string;
                    state = (uint)instance["productState"];

                    if (displayName != null && strVaccineName.Length > 0)
                    {
                        string strDisplayName = string.Empty;
                        // Upper-casing makes the caller's name case-insensitive, and the switch
                        // turns it into the displayName the security center reports; a name that
                        // is not listed leaves strDisplayName empty, so it can match only an empty
                        // displayName.
                        switch (strVaccineName.ToUpper())
                        {
                            case "V3 LITE":
                                strDisplayName = "V3 LITE";
                                break;
                            case "ALYAC":
                                strDisplayName = "알약";
                                break;
                            case "NAVER VACCINE":
                                strDisplayName = "네이버 백신";
                                break;
                            case "WINDOWS DEFENDER":
                                strDisplayName = "Windows Defender";
                                break;
                            case "MICROSOFT SECURITY ESSENTIALS":
                                strDisplayName = "Microsoft Security Essentials ";
                                break;
                        }

                        // OrdinalIgnoreCase equates "windows defender" with "Windows Defender" but
                        // compares the whole string, so a displayName with any extra characters
                        // does not match.
                        if (strDisplayName.Equals(displayName, StringComparison.OrdinalIgnoreCase))
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return IsNotInstalled;
        }

        public static int checkAntiVirus(string strVaccineName)
        {
            // Set only on a name match; it decides between the state switch and IsNotInstalled.
            bool isInstalled = false;

            int retCheckAntiVirus = IsNotInstalled;
            string strNameSpace = string.Empty;
            if (Environment.OSVersion.Version.Major >= 6) // 6 is Vista or later
            {
                strNameSpace = @"\\" + Environment.MachineName + @"\root\SecurityCenter2";
            }
            else
            {
                strNameSpace = @"\\" + Environment.MachineName + @"\root\SecurityCenter";
            }
            try
            {
                //query for Antivirus product in SecurityCenter
                ManagementObjectSearcher productSearch = new ManagementObjectSearcher(strNameSpace, "SELECT * FROM AntivirusProduct");
                // Each Get call runs the WMI query again rather than reusing an earlier result.
                productSearch.Get();
                NameValueCollection nvCol = new NameValueCollection();
                foreach (ManagementObject info in productSearch.Get())
                {
                    foreach (PropertyData data in info.Properties)
                    {
                        nvCol.Add(data.Name, data.Value?.ToString());
                    }
                }

                string displayName = string.Empty;
                string pathToSignedProductExe = string.Empty;
                uint state;
                string strProductState = string.Empty;
                // A fresh result set, separate from the one walked above.
                ManagementObjectCollection vaccines = productSearch.Get();

                foreach (ManagementObject instance in vaccines)
                {
                    displayName = instance["displayName"] as string;

                    pathToSignedProductExe = instance["pathToSignedProductExe"] as string;
                    // (uint) is an unboxing cast, so productState must arrive as a boxed uint; a
                    // null or differently typed value throws.
                    state = (uint)instance["productState"];

                    // The decimal form of productState; the switch below matches decimal strings.
                    strProductState = state.ToString();
                    // "as string" yields null when displayName is missing or is not a string, and
                    // such products are skipped; an empty strVaccineName skips every product.
                    if (displayName != null && strVaccineName.Length > 0)
                    {
                        string strDisplayName = string.Empty;
                        // Hangul names are unchanged by ToUpper, so the two Hangul display names
                        // can only be reached through their upper-case English keys here.
                        switch (strVaccineName.ToUpper())
                        {
                            case "V3 LITE":
                                strDisplayName = "V3 LITE";
                                break;
                            case "ALYAC":
                                strDisplayName = "알약";
                                break;
                            case "NAVER VACCINE":
                                strDisplayName = "네이버 백신";
                                break;
                            case "WINDOWS DEFENDER":
                                strDisplayName = "Windows Defender";
                                break;
                            case "MICROSOFT SECURITY ESSENTIALS":
                                strDisplayName = "Microsoft Security Essentials";
                                break;
                        }

                        if (strDisplayName.Equals(displayName, StringComparison.OrdinalIgnoreCase))
                        {
                            // The loop stops so strProductState keeps this product's state.
                            isInstalled = true;
                            break;
                        }
                    }
                }

                // Maps the matched state's decimal string by exact match: for example 397568 gives
                // EnableUpToDate (1) and 262160 gives DisableOutOfDate (4); any value not listed
                // also gives DisableOutOfDate.
                if (isInstalled)
                {
                    switch (strProductState)
                    {
                        case "393472":
                            {
                                // disable virus defination
                                retCheckAntiVirus = DisableUpToDate;
                            }
                            break;
                        case "397584":
                            {
                                //Enabled running not up to date
                                retCheckAntiVirus = EnableOutOfDate;
                            }
                            break;
                        case "397568":
                            {
                                retCheckAntiVirus = EnableUpToDate;
                            }
                            break;
                        case "397312":
                            {
                                retCheckAntiVirus = EnableUpToDate;
                            }
                            break;
                        case "393216":
                            {
                                // disable virus defination
                                retCheckAntiVirus = DisableUpToDate;
                            }
                            break;
                        case "266240":
                            {
                                retCheckAntiVirus = EnableUpToDate;
                            }
                            break;
                        case "262144":
                            {
                                // disable virus defination
                                retCheckAntiVirus = DisableUpToDate;
                            }
                            break;
                        case "262160":
                            {
                                retCheckAntiVirus = DisableOutOfDate;
                            }
                            break;
                        case "266256":
                            {
                                //Enabled running not up to date
                                retCheckAntiVirus = EnableOutOfDate;
                            }
                            break;
                        default:
                            retCheckAntiVirus = DisableOutOfDate;
                            break;
                    }
                }
                else
                {
                    // Reached when the query returns no products, when none matches the name, or
                    // when strVaccineName is empty.
                    retCheckAntiVirus = IsNotInstalled;
                }
            }
            catch (ManagementException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }

            return retCheckAntiVirus;
        }

        /// <summary>
        /// Versions are compared a part at a time, so "1.3.1" is newer than "1.2.10". An engine
        /// version that is not one, such as an empty one, stays null, which is lower than any version.
        /// </summary>
        public static bool checkEngineUpdate(string strVaccineName, string strEngineVersion)
        {
            bool isUpToDate = false;
            string strFullEngineVersion = string.Empty;
            // GetEngineVersion writes the version into strFullEngineVersion through ref and also
            // returns it, so this assignment stores the same value again.
            strFullEngineVersion = GetEngineVersion(strVaccineName, ref strFullEngineVersion);
            Version engineVer;
            Version.TryParse(strFullEngineVersion, out engineVer);
            // The required version must parse: unlike TryParse above, the constructor throws on an
            // empty or malformed string.
            Version setVer = new Version(strEngineVersion);

            if (engineVer >= setVer)
            {
                isUpToDate = true;
            }
            return isUpToDate;
        }

        /// <summary>
        /// Rereads the version from the registry into ConstValue.V3_LITE_ENGINE_VERSION before
        /// comparing, so the cache is refreshed; unlike GetV3LiteEngineVersion it leaves the cached
        /// executable path as it was.
        /// </summary>
        public static bool checkV3LiteEngine(string strEngineVersion)
        {
            ConstValue.V3_LITE_ENGINE_VERSION =
                Registry.GetRegistry(@"SOFTWARE\Ahnlab\V3Lite", "AscVersion");
            // Compared as in checkEngineUpdate.
            Version engineVer;
            Version.TryParse(ConstValue.V3_LITE_ENGINE_VERSION, out engineVer);
            Version setVer = new Version(strEngineVersion);

            if (engineVer >= setVer)
            {
                return true;
            }
            return false;
        }

        public static bool checkAlyacEngine(string strEngineVersion)
        {
            // Reads the value named "sever" and refreshes ConstValue.ALYAC_ENGINE_VERSION, which
            // checkNaverVaccineEngine compares against later.
            ConstValue.ALYAC_ENGINE_VERSION =
                Registry.GetRegistry(@"SOFTWARE\ESTsoft\ALYac", "sever");
            Version engineVer;
            Version.TryParse(ConstValue.ALYAC_ENGINE_VERSION, out engineVer);
            Version setVer = new Version(strEngineVersion);

            if (engineVer >= setVer)
            {
                return true;
            }
            return false;
        }

        public static bool checkNaverVaccineEngine(string strEngineVersion)
        {

            // Reads the cached ALYac version.
            Version engineVer;
            Version.TryParse(ConstValue.ALYAC_ENGINE_VERSION, out engineVer);
            Version setVer = new Version(strEngineVersion);

            // The "|| true" makes this always return true once the required version is read.
            if (engineVer >= setVer || true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for any input without reading a version.
        /// </summary>
        public static bool checkMSVaccineEngine(string strEngineVersion)
        {
            return true;
        }

        /// <summary>
        /// Upper-cases the name and dispatches to one reader; both the English key and the Hangul
        /// display name reach the same reader. Names not listed go to GetMSVaccineEngineVersion,
        /// which returns an empty string for anything except its two names. The result is stored in
        /// strEngineVersion and also returned.
        /// </summary>
        public static string GetEngineVersion(string strVaccineName, ref string strEngineVersion)
        {
            switch (strVaccineName.ToUpper())
            {
                case "V3 LITE":
                    strEngineVersion = GetV3LiteEngineVersion();
                    break;
                case "ALYAC":
                    strEngineVersion = GetAlyacEngineVersion();
                    break;
                case "알약":
                    strEngineVersion = GetAlyacEngineVersion();
                    break;
                case "NAVER VACCINE":
                    strEngineVersion = GetNaverVaccineEngineVersion();
                    break;
                case "네이버 백신":
                    strEngineVersion = GetNaverVaccineEngineVersion();
                    break;
                case "WINDOWS DEFENDER":
                    strEngineVersion = GetMSVaccineEngineVersion("WINDOWS DEFENDER");
                    break;
                case "MICROSOFT SECURITY ESSENTIALS":
                    strEngineVersion = GetMSVaccineEngineVersion("MICROSOFT SECURITY ESSENTIALS");
                    break;
                default:
                    strEngineVersion = GetMSVaccineEngineVersion(strVaccineName.ToUpper());
                    break;
            }
            return strEngineVersion;
        }
        /// <summary>
        /// Refreshes both the cached version and the cached executable path from the same key, then
        /// returns the version as read.
        /// </summary>
        public static string GetV3LiteEngineVersion()
        {
            ConstValue.V3_LITE_ENGINE_VERSION =
                Registry.GetRegistry(@"SOFTWARE\Ahnlab\V3Lite", "AscVersion");

            string clientEngineVersion = ConstValue.V3_LITE_ENGINE_VERSION;

            ConstValue.V3_LITE_EXE_FILE_PATH =
                Registry.GetRegistry(@"SOFTWARE\Ahnlab\V3Lite", ConstValue.V3_LITE_EXE_FILE_SUB_KEY);

            return clientEngineVersion;
        }

        public static string GetAlyacEngineVersion()
        {
            // The version comes from the value named "sever", the same value checkAlyacEngine
            // reads.
            ConstValue.ALYAC_ENGINE_VERSION =
                Registry.GetRegistry(@"SOFTWARE\ESTsoft\ALYac", "sever");

            string clientEngineVersion = ConstValue.ALYAC_ENGINE_VERSION;

            // The executable path is cached here but is not part of the return value.
            ConstValue.ALYAC_EXE_FILE_PATH =
                Registry.GetRegistry(@"SOFTWARE\ESTsoft\ALYac", ConstValue.ALYAC_EXE_FILE_SUB_KEY);
            return clientEngineVersion;
        }
        /// <summary>
        /// Prefers the PostDate line of ns_engine.dat in the TempDir directory, and falls back to
        /// the add-in file's write date only when that file is missing. If neither yields a
        /// version, ConstValue.NAVER_VACCINE_ENGINE_VERSION keeps its earlier value, and that value
        /// is returned.
        /// </summary>
        public static string GetNaverVaccineEngineVersion()
        {
            string engineVersion = string.Empty;
            bool isWhileOut = true;
            ConstValue.NAVER_VACCINE_ENGINE_FILE_PATH =
                Registry.GetRegistry(@"SOFTWARE\NHN Corporation\NaverVaccine", "TempDir");
            // The file name is appended directly, so the TempDir value must already end with a
            // path separator for this to name a file inside that directory.
            ConstValue.NAVER_VACCINE_NS_ENGINE_PATH = ConstValue.NAVER_VACCINE_ENGINE_FILE_PATH + "ns_engine.dat";
            if (File.Exists(ConstValue.NAVER_VACCINE_NS_ENGINE_PATH))
            {
                using (StreamReader sr = new StreamReader(ConstValue.NAVER_VACCINE_NS_ENGINE_PATH, System.Text.Encoding.UTF8))
                {
                    // Stops at the first line that starts with PostDate and keeps that line in
                    // engineVersion; at end of file ReadLine returns null and the break leaves
                    // engineVersion null.
                    while (isWhileOut)
                    {
                        engineVersion = sr.ReadLine();
                        if (engineVersion == null)
                        {
                            break;
                        }
                        if (engineVersion.StartsWith("PostDate"))
                        {
                            isWhileOut = false;
                        }
                    }
                    if (engineVersion != null)
                    {
                        // ver[1] is the text between the first '=' and any next one:
                        // "PostDate=abc" gives "abc". A PostDate line with no '=' gives a
                        // one-element array, and ver[1] throws IndexOutOfRangeException.
                        string[] ver = engineVersion.Split('=');
                        ConstValue.NAVER_VACCINE_ENGINE_VERSION = ver[1];
                    }
                }
            }
            else
            {
                ConstValue.NAVER_VACCINE_NS_ENGINE_ADDIN_PATH = ConstValue.NAVER_VACCINE_ENGINE_FILE_PATH + "ns_engine_addin.dat";
                if (File.Exists(ConstValue.NAVER_VACCINE_NS_ENGINE_ADDIN_PATH))
                {
                    FileInfo fi = new FileInfo(ConstValue.NAVER_VACCINE_NS_ENGINE_ADDIN_PATH);
                    // Fallback builds a version from the add-in file's write date plus ".01", e.g.
                    // 2026.12.01.01.
                    ConstValue.NAVER_VACCINE_ENGINE_VERSION = fi.LastWriteTime.ToString("yyyy-MM-dd").Replace("-", ".") + ".01";
                }
            }

            // Read whichever branch ran, even when no version was found.
            ConstValue.NAVER_VACCINE_EXE_FILE_PATH =
                Registry.GetRegistry(@"SOFTWARE\NHN Corporation\NaverVaccine", ConstValue.NAVER_VACCINE_EXE_FILE_SUB_KEY);
            return ConstValue.NAVER_VACCINE_ENGINE_VERSION;
        }

        /// <summary>
        /// Compares strVaccineName with exact ordinal Equals against the upper-cased names, so
        /// callers must pass upper case, as GetEngineVersion does; any other name returns an empty
        /// string.
        /// </summary>
        public static string GetMSVaccineEngineVersion(string strVaccineName)
        {
            string WINDOWS_DEFENDER = "Windows Defender";
            string MICROSOFT_SECURITY_ESSENTIALS = "Microsoft Security Essentials";
            string engineVersion = string.Empty;
            if (strVaccineName.Equals(WINDOWS_DEFENDER.ToUpper()))
            {
                string exeFilePath = Registry.GetRegistry(
                   @"SOFTWARE\Microsoft\Windows Defender",
                   "ProductLocalizedName");
                // ProductLocalizedName holds an indirect string of the form @path,-id; keeping the
                // part before the first comma and removing '@' leaves the path, so "@<path>,-100"
                // gives "<path>".
                string[] exePath = exeFilePath.Split(',');
                exeFilePath = exePath[0].Replace("@", "");
                // When the file is missing, an empty string is returned and the cached ConstValue
                // version is left unchanged.
                if (File.Exists(exeFilePath))
                {
                    FileVersionInfo s = FileVersionInfo.GetVersionInfo(exeFilePath);
                    // The file's ProductVersion string becomes both the cached version and the
                    // return value.
                    ConstValue.WINDOWS_DEFENDER_ENGINE_VERSION = s.ProductVersion;
                    engineVersion = ConstValue.WINDOWS_DEFENDER_ENGINE_VERSION;
                }
            }
            else if (strVaccineName.Equals(MICROSOFT_SECURITY_ESSENTIALS.ToUpper()))
            {
                string exeFilePath = Registry.GetRegistry(
                   @"SOFTWARE\Microsoft\Microsoft Antimalware",
                   "ProductLocalizedName");
                // Same path extraction as the Windows Defender branch, applied to the Microsoft
                // Antimalware key.
                string[] exePath = exeFilePath.Split(',');
                exeFilePath = exePath[0].Replace("@", "");
                if (File.Exists(exeFilePath))
                {
                    FileVersionInfo s = FileVersionInfo.GetVersionInfo(exeFilePath);
                    ConstValue.MSE_ENGINE_VERSION = s.ProductVersion;
                    engineVersion = ConstValue.MSE_ENGINE_VERSION;
                }
            }

            return engineVersion;
        }
    }

}
