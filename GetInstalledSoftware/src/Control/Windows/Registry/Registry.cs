/*
 * Reads and writes values and subkeys under HKEY_LOCAL_MACHINE. Each method takes a subkey path
 * relative to that hive and opens and closes its own key, so calls share no state and need no set
 * order. GetRegistry opens the hive through RegistryExtensions with the X64 hive type.
 * GetProfileListRegistry, the three SetRegistry overloads and CreateRegistrySubKey open
 * Registry.LocalMachine directly. The writers return false when the target key is absent rather
 * than creating it, and any exception raised inside the try block is rethrown to the caller.
 */
namespace GetInstalledSoftware.Control.Windows.Registry
{
    public class Registry
    {
        /// <summary>
        /// There are three outcomes: if strKey does not exist it returns an empty string; if the
        /// key exists but has no value named strStringName, GetValue yields null and null is
        /// returned; if the value is stored as a non-string kind such as a DWORD, the cast throws
        /// InvalidCastException.
        /// </summary>
        public static string GetRegistry(string strKey, string strStringName)
        {   // 로컬머신
            using (var hklm = RegistryExtensions.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryExtensions.RegistryHiveType.X64))
            {
                using (Microsoft.Win32.RegistryKey oKey = hklm.OpenSubKey(strKey))
                {
                    try
                    {
                        if (oKey != null)
                        {
                            return (string)oKey.GetValue(strStringName);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        if (oKey != null)
                        {
                            oKey.Close();
                        }
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Returns strProfileKey itself when it equals one of the subkey names of strKey, and an
        /// empty string otherwise. The match uses ordinal ==, so with a subkey named "Abc" a call
        /// passing "abc" returns empty even though registry names ignore case.
        /// </summary>
        public static string GetProfileListRegistry(string strKey, string strProfileKey)
        {
            string strProfileGUID = string.Empty;

            using (Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKey))
            {
                try
                {
                    if (oKey != null)
                    {
                        string[] names = oKey.GetSubKeyNames();
                        for (int i = 0; i < names.Length; i++)
                        {
                            if (strProfileKey == names[i])
                            {
                                strProfileGUID = names[i];
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (oKey != null)
                    {
                        oKey.Close();
                    }
                }
            }

            return strProfileGUID;
        }

        // strKey에 strStringName을 찾아 strStringValue값을 셋팅
        public static bool SetRegistry(string strKey, string strStringName, string strStringValue)
        {
            // SetValue rejects a null value, so null is stored as an empty string instead.
            if (strStringValue == null) strStringValue = "";

            using (Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKey, true))
            {
                // Opening for writing returns null when strKey is missing; the method then reports
                // false and does not create the key.
                if (oKey == null)
                    return false;

                try
                {
                    if (oKey != null)
                    {
                        // A string argument is stored as a REG_SZ value; a null or empty
                        // strStringName writes the key's default value.
                        oKey.SetValue(strStringName, strStringValue);
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (oKey != null)
                    {
                        oKey.Close();
                    }
                }
            }

            return true;
        }

        // strKey에 strStringName을 찾아 strStringValue값을 셋팅
        public static bool SetRegistry(string strKey, string strStringName, object strStringValue, Microsoft.Win32.RegistryValueKind valueKind)
        {
            using (Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKey, true))
            {
                if (oKey == null)
                    return false;

                try
                {
                    if (oKey != null)
                    {
                        // The value must fit valueKind, for example an int with DWord or a string
                        // array with MultiString; a mismatch makes SetValue throw, and the
                        // exception reaches the caller.
                        oKey.SetValue(strStringName, strStringValue, valueKind);
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (oKey != null)
                    {
                        oKey.Close();
                    }
                }
            }

            return true;
        }

        // strKey에 strStringName을 찾아 strStringValue값을 셋팅
        public static bool SetRegistry(string strKey, string strStringName, int nValue)
        {
            using (Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKey, true))
            {
                if (oKey == null)
                    return false;

                try
                {
                    if (oKey != null)
                    {
                        // An int argument is stored as a DWORD value.
                        oKey.SetValue(strStringName, nValue);
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (oKey != null)
                    {
                        oKey.Close();
                    }
                }
            }

            return true;
        }

        // 서브키 생성
        public static bool CreateRegistrySubKey(string strKey, string strSubKey)
        {
            // Only strKey has to exist already; strSubKey is created beneath it, including any
            // intermediate keys in its path.
            using (Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strKey, true))
            {
                if (oKey == null)
                    return false;

                try
                {
                    if (oKey != null)
                    {
                        // CreateSubKey opens the subkey if it already exists, so repeated calls
                        // still return true. The returned handle is closed at once because only
                        // the subkey's existence is needed.
                        oKey.CreateSubKey(strSubKey)?.Close();
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (oKey != null)
                    {
                        oKey.Close();
                    }
                }
            }

            return true;
        }
    }
}
