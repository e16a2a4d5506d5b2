using System;
using System.Windows.Forms;

namespace UpdateManager {
    static class Program {
        /// <summary>
        /// args[0]: the program to start once updating ends, as "path" or "path|arguments".
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            Application.Run(new frmDownload(args[0]));
        }
    }
}
