/*
 * Finds the Program Files folder for 32-bit programs, choosing the environment variable by whether
 * Windows itself runs as 64-bit, whatever this process's own bitness is.
 */
using System;

namespace GetInstalledSoftware.Control.Windows.Utilities
{
    public static class Utils
    {
        /***********************************************************
         *  GetProgramFilesx86
         *  X86環境でも64ビット環境でも、Programのx86取得できる
         *
         **********************************************************/
        public static string GetProgramFilesx86()
        {
            // An 8-byte pointer means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set only for
            // a 32-bit process under WOW64, so either case means 64-bit Windows.
            if (8 == IntPtr.Size
                || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }
    }
}
