using System.Diagnostics;

namespace UpdateManager.Support {
    public static class Utils {
        /// <summary>
        /// Kills every process of that name but this one.
        /// </summary>
        /// <param name="processName">The process name, without .exe</param>
        public static void KillProcess(string processName) {
            int currentId = Process.GetCurrentProcess().Id;
            foreach (Process p in Process.GetProcessesByName(processName)) {
                if (p.Id != currentId) {
                    p.Kill();
                }
            }
        }

        /// <summary>
        /// Answers true while a process of that name other than this one is running, so that a caller
        /// kills until none is.
        /// </summary>
        /// <param name="processName">The process name, without .exe</param>
        public static bool IsRunProcess(string processName) {
            int currentId = Process.GetCurrentProcess().Id;
            foreach (Process p in Process.GetProcessesByName(processName)) {
                if (p.Id != currentId && !p.HasExited) {
                    return true;
                }
            }
            return false;
        }
    }
}
