using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UpdateManager.Support;

namespace ObnedorV2.Tools.Update {
    /// <summary>
    /// The list of files to update, as the update server's configs.ini gives it: [CONFIG] holds
    /// COUNT, and [FILE1] ... [FILEn] hold PATH, FILE NAME, VERSION, RUN FILE and RUN ARG.
    /// </summary>
    public class UpdateFiles {
        /// <summary>
        /// The update check file
        /// </summary>
        private readonly string _updateCheckFile = Environment.CurrentDirectory + @"\Temp\update_check.ini";
        /// <summary>
        /// The downloaded configuration
        /// </summary>
        private readonly StringBuilder _configIni;

        public UpdateFiles(StringBuilder configIni) {
            _configIni = configIni;
        }

        /// <summary>
        /// Writes the downloaded configuration to the update check file.
        /// </summary>
        public void CreateUpdateCheckFile() {
            File.WriteAllText(_updateCheckFile, _configIni.ToString());
        }

        /// <summary>
        /// Reads the list of files back from the update check file.
        /// </summary>
        public List<ObjUpdateConfig> GetUpdateList() {
            List<ObjUpdateConfig> updateList = new List<ObjUpdateConfig>();
            int count;
            int.TryParse(WinUtils.GetIniValueFromFile("CONFIG", "COUNT", _updateCheckFile), out count);
            for (int i = 1; i <= count; i++) {
                string section = "FILE" + i;
                updateList.Add(new ObjUpdateConfig {
                    Path = WinUtils.GetIniValueFromFile(section, "PATH", _updateCheckFile),
                    FileName = WinUtils.GetIniValueFromFile(section, "FILE NAME", _updateCheckFile),
                    Version = WinUtils.GetIniValueFromFile(section, "VERSION", _updateCheckFile),
                    RunFile = WinUtils.GetIniValueFromFile(section, "RUN FILE", _updateCheckFile),
                    RunArg = WinUtils.GetIniValueFromFile(section, "RUN ARG", _updateCheckFile)
                });
            }
            return updateList;
        }

        /// <summary>
        /// One file to update
        /// </summary>
        public class ObjUpdateConfig {
            public string Path { get; set; }
            public string FileName { get; set; }
            public string Version { get; set; }
            public string RunFile { get; set; }
            public string RunArg { get; set; }
        }
    }
}
