/*
 * Does the same reads and writes as the HKEY_LOCAL_MACHINE helpers, but against
 * Registry.CurrentUser: one reader and three SetRegistry overloads. Each opens its subkey, closes
 * it in a finally block and rethrows any exception raised inside the try.
 */
namespace GetInstalledSoftware.Control.Windows.Registry
{
  
    public class RegistryCurrent
    {
   

        /// <summary>
        /// Returns an empty string when strKey is missing and null when the key has no value named
        /// strStringName; a non-string value such as a DWORD makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static string GetRegistry(string strKey, string strStringName)
        {   // 현재 사용자
            Microsoft.Win32.RegistryKey oKey = null;

            try
            {
                oKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strKey);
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

            return "";
        }

  

        // strKey에 strStringName을 찾아 strStringValue값을 셋팅
        public static bool SetRegistry(string strKey, string strStringName, string strStringValue)
        {
            Microsoft.Win32.RegistryKey oKey = null;

            // The key is opened before the try, so an exception from OpenSubKey, such as a refused
            // write access, propagates straight to the caller; the finally block then has nothing
            // to close.
            oKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strKey, true);
            // A missing key gives false; the key is not created.
            if (oKey == null)
                return false;

            try
            {
                if (oKey != null)
                {
                    // A null strStringValue is passed through unchanged here, so SetValue throws
                    // ArgumentNullException and it is rethrown.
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

            return true;
        }

        // strKey에 strStringName을 찾아 strStringValue값을 셋팅
        public static bool SetRegistry(string strKey, string strStringName, object strStringValue, Microsoft.Win32.RegistryValueKind valueKind)
        {
            Microsoft.Win32.RegistryKey oKey = null;

            oKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strKey, true);
            if (oKey == null)
                return false;

            try
            {
                if (oKey != null)
                {
                    // valueKind must fit the value's type, for example DWord for an int; otherwise
                    // SetValue throws and the exception is rethrown.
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

            return true;
        }

        // strKey에 strStringName을 찾아 strStringValue값을 셋팅
        public static bool SetRegistry(string strKey, string strStringName, int nValue)
        {

            Microsoft.Win32.RegistryKey oKey = null;

            oKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strKey, true);
            if (oKey == null)
                return false;

            try
            {
                if (oKey != null)
                {
                    // An int argument is stored as a DWORD value; a null or empty strStringName
                    // targets the key's default value.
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

            return true;
        }
    }

  
}
