using System.Text;

namespace UpdateManager.Support {
    /// <summary>
    /// State shared by the download form and its downloader
    /// </summary>
    public static class Global {
        /// <summary>
        /// The update list downloaded from the update server
        /// </summary>
        public static readonly StringBuilder CONFIG_INI = new StringBuilder();
        /// <summary>
        /// A file is being downloaded and put in place
        /// </summary>
        public static bool IS_DOWNLOADING = false;
        /// <summary>
        /// The download has ended and its file is closed
        /// </summary>
        public static volatile bool IS_DOWN_COMPLETED = false;
    }
}
