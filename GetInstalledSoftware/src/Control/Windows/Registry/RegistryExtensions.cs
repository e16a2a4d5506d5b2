namespace GetInstalledSoftware.Control.Windows.Registry
{
    /// <summary>
    /// Opens a registry hive in the 32-bit or the 64-bit view.
    /// </summary>
    public static class RegistryExtensions
    {
        public enum RegistryHiveType
        {
            X86,
            X64
        }

        public static Microsoft.Win32.RegistryKey OpenBaseKey(Microsoft.Win32.RegistryHive registryHive, RegistryHiveType registryType)
        {
            return Microsoft.Win32.RegistryKey.OpenBaseKey(registryHive,
                registryType == RegistryHiveType.X64 ? Microsoft.Win32.RegistryView.Registry64 : Microsoft.Win32.RegistryView.Registry32);
        }
    }
}
