/*
 * Runs a self-updating download window. At construction it reads the update server address from
 * Config\configs.ini, fetches the server's copy of that file into the shared CONFIG_INI buffer,
 * builds the update list from it and ends the program named by the caller. Once the form is shown,
 * timerDownload keeps calling downloadStart, which finds the next entry whose local file is
 * missing or has another product version, stops its process and streams the file into Temp through
 * DownloadFile. Support.Global.IS_DOWNLOADING gates this loop: downloadStart sets it, and
 * timerAfterDownload_Tick clears it after moving a finished file into place, while downloadPos
 * records where the next scan resumes. When no entry needs work, timerClose starts the caller's
 * program and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ObnedorV2.Tools.Update;
using UpdateManager.Support;
using static UpdateManager.Support.HttpClientDownloadWithProgress;

namespace UpdateManager {
    /// <summary>
    /// HTTP FILE DOWNLOAD
    /// </summary>
    public class frmDownload : Form{
        /// <summary>
        /// My stopwatch
        /// </summary>
        private readonly Stopwatch sw = new Stopwatch();
        /// <summary>
        /// The download pos
        /// </summary>
        private int downloadPos;
        /// <summary>
        /// The file name config
        /// </summary>
        private const string FILE_NAME_CONFIG = "configs.ini";
        /// <summary>
        /// The after program
        /// </summary>
        private string afterProgram = string.Empty;
        /// <summary>
        /// The update files
        /// </summary>
        private UpdateFiles _updateFiles;
        /// <summary>
        /// The update list
        /// </summary>
        private List<UpdateFiles.ObjUpdateConfig> _updateList;
        /// <summary>
        /// Is first
        /// </summary>
        private bool IsFirst = true;
        /// <summary>
        /// The HTTP client
        /// </summary>
        private static readonly System.Net.Http.HttpClient _httpClient = new System.Net.Http.HttpClient();

        /// <summary>
        /// The path temporary
        /// </summary>
        private string PATH_TEMP = Environment.CurrentDirectory + @"\Temp";
        /// <summary>
        /// The update server
        /// </summary>
        private string UPDATE_SERVER = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="frmDownload"/> class.
        /// </summary>
        /// <param name="program">The program.</param>
        public frmDownload(string program) {
            InitializeComponent();

            // Temp holds each file while it downloads, and the completion handlers move it from
            // there. The calls that follow depend on their order: LoadConfig fills UPDATE_SERVER,
            // which DownloadFileConfig needs to build its URL.
            if (!Directory.Exists(PATH_TEMP)) {
                Directory.CreateDirectory(PATH_TEMP);
            }

            // Load Configs
            LoadConfig();

            // Get Config File
            DownloadFileConfig(FILE_NAME_CONFIG, UPDATE_SERVER,
                $@"{Environment.CurrentDirectory}\Temp", $@"{Environment.CurrentDirectory}\Config");

            // Built only after DownloadFileConfig has had the chance to replace CONFIG_INI, so the
            // list reflects the server's copy; if that fetch was rejected, the buffer's earlier
            // text is used.
            _updateFiles = new UpdateFiles(Support.Global.CONFIG_INI);
            _updateFiles.CreateUpdateCheckFile();

            afterProgram = program;
            // ProcessKill waits one second, then ends other processes running the given
            // executable; a program string without ".exe" leaves everything running.
            ProcessKill(program);
        }
        
        /// <summary>
        /// Downloads the file configuration.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="updateUrl">The update URL.</param>
        /// <param name="downloadPath">The download path.</param>
        /// <param name="destPath">The dest path.</param>
        private void DownloadFileConfig(string fileName, string updateUrl, string downloadPath, string destPath) {
            // For a server value S this requests S/configs.ini.
            string strServerPath = updateUrl + "/" + fileName;

            var source = new Uri(strServerPath);
            // A fresh random query value makes each request URL distinct, so caches along the way
            // cannot answer with an older copy.
            Random ran = new Random();
            string strData = "random=" + ran.Next();

            string contents = "";

            contents = HttpSendGet(strServerPath, strData);

            // The reply is accepted only if it contains "[CONFIG]" in any letter case; otherwise
            // the buffer keeps its previous text and an error box is shown.
            if (contents.ToUpper().Contains("[CONFIG]")) {
                // Clearing and then appending changes the shared buffer in place, so every holder
                // of Support.Global.CONFIG_INI sees the new text.
                Support.Global.CONFIG_INI.Remove(0, Support.Global.CONFIG_INI.Length);
                Support.Global.CONFIG_INI.Append(contents);
            } else {
                MessageBox.Show("설정 파일 다운로드에 실패하였습니다", "알림", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// HTTP GET MESSAGE SEND
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="urlParam"> URL PARAMETER</param>
        /// <returns></returns>
        public string HttpSendGet(string url, string urlParam) {
            string fullUrl = string.Empty;
            string strHtml = String.Empty;

            // Only the parameter string is escaped; url is used exactly as passed.
            fullUrl = url + "?" + Uri.EscapeUriString(urlParam);

            // ServicePointManager and DefaultCachePolicy are process-wide, so these settings also
            // govern later WebRequest calls elsewhere in the process.
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
                                                              | System.Net.SecurityProtocolType.Tls11
                                                              | System.Net.SecurityProtocolType.Tls12;

            System.Net.HttpWebRequest.DefaultCachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.BypassCache);
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(fullUrl);
            System.Net.Cache.HttpRequestCachePolicy rpolic = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.BypassCache);
            // Cache bypass, no-cache headers and no keep-alive make each call fetch a fresh copy
            // over a new connection; the timeout is 30 seconds, and a null Proxy sends the request
            // directly.
            request.KeepAlive = false;
            request.Timeout = 30000;
            request.Proxy = null;
            request.CachePolicy = rpolic;
            request.Headers.Add("pragma", "no-cache");
            request.Headers.Add("Cache-Control", "no-cache");

            try {
                // GetResponse throws WebException for error status codes, and the catch passes any
                // exception on, so a failed fetch propagates out of the constructor.
                using (System.Net.HttpWebResponse wResp = (System.Net.HttpWebResponse)request.GetResponse()) {
                    wResp.Headers.Add("pragma", "no-cache");
                    wResp.Headers.Add("Cache-Control", "no-cache");
                    using (Stream stream = wResp.GetResponseStream()) {
                        // The body is decoded as UTF-8 whatever charset the response declares.
                        using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8)) {
                            strHtml = sr.ReadToEnd();
                        }
                    }
                }
            } catch (Exception ex) {
                throw ex;
            }

            return strHtml;
        }
        
        /// <summary>
        /// Loads the configuration.
        /// </summary>
        private void LoadConfig() {
            // Resolved against the process's working directory, which may differ from the
            // executable's folder.
            string PATH_CONFIG = string.Format(@"{0}\Config", Environment.CurrentDirectory);
            string updateConfigFile = $@"{PATH_CONFIG}\{FILE_NAME_CONFIG}";

            // Close is called, but execution continues to the INI read below.
            if (!File.Exists(updateConfigFile)) {
                MessageBox.Show("환경설정 파일이 없습니다");
                this.Close();
            }

            UPDATE_SERVER =
                WinUtils.GetIniValueFromFile("CONFIG", "UPDATE SERVER", updateConfigFile);
        }

        /// <summary>
        /// Kills the processes of the program, by its file name with and without .exe.
        /// </summary>
        /// <param name="processName">Name of the process.</param>
        private void ProcessKill(string processName) {
            // The one-second pause happens on every call, including calls that return early.
            System.Threading.Thread.Sleep(1000);
            if (processName.ToLower().Contains(".exe") == false) {
                return;
            }
            // Example: "C:\App\Main.exe" gives "Main.exe" for the first lookup and "Main" for the
            // second; Process names normally omit the extension, so the second lookup is the one
            // that usually matches. With no backslash, LastIndexOf returns -1 and the whole string
            // is kept.
            int startPos = processName.LastIndexOf('\\');
            processName = processName.Substring(startPos + 1);
            Process[] proc = Process.GetProcessesByName(processName);
            Process currentProcess = Process.GetCurrentProcess();
            foreach (Process p in proc) {
                // Skipping its own Id keeps the updater from ending itself when the target shares
                // its name.
                if (p.Id != currentProcess.Id) {
                    p.Kill();
                }
            }
            startPos = processName.LastIndexOf('.');
            // A dot is certain to exist here, because ".exe" was found above.
            processName = processName.Substring(0, startPos);
            proc = Process.GetProcessesByName(processName);
            currentProcess = Process.GetCurrentProcess();
            foreach (Process p in proc) {
                if (p.Id != currentProcess.Id) {
                    p.Kill(); 
                }
            }
        }

        /// <summary>
        /// Downloads the start.
        /// </summary>
        private void downloadStart() {
            // isChanged is not reset inside the loop, but the loop breaks as soon as it becomes
            // true, so it applies to one entry.
            bool isChanged = false;
            // Set before scanning so later timer ticks don't start a second pass. When nothing
            // needs updating, it stays set and timerClose ends the form.
            Support.Global.IS_DOWNLOADING = true;
            _updateList = _updateFiles.GetUpdateList();
            // Starts at downloadPos so entries already handled are not examined again.
            for (int i = downloadPos; i < _updateList.Count; i++) {
                string remotePath = $@"{_updateList[i].Path}\{_updateList[i].FileName}";
                if (File.Exists(remotePath)) {
                    try {
                        // Any string difference, whether older or newer, triggers a download. An
                        // exception while reading the version, including a null ProductVersion, is
                        // swallowed, and the file counts as current.
                        if (FileVersionInfo.GetVersionInfo(remotePath).ProductVersion.CompareTo(_updateList[i].Version) != 0) {
                            isChanged = true;
                        }
                    } catch {
                    }
                } else {
                    isChanged = true;
                }
                if (isChanged) {
                    // Only the text before the first dot names the process: "Main.Core.dll" gives
                    // "Main". The loop sleeps 100 ms and kills until no such process runs, with no
                    // limit on retries.
                    string[] temp = _updateList[i].FileName.Split('.');
                    do {
                        System.Threading.Thread.Sleep(100);
                        Support.Utils.KillProcess(temp[0]);
                    }
                    while (Support.Utils.IsRunProcess(temp[0]));
                    
                    labelFileName.Text = _updateList[i].FileName + " 다운로드 중...";
                    // DownloadFile is async void, so it returns at its first await; downloadPos is
                    // set while the transfer is still running.
                    DownloadFile(UPDATE_SERVER, _updateList[i].FileName, _updateList[i].Path);
                    downloadPos = i + 1;
                    break;
                }
            }
            if (!isChanged) {
                timerClose.Enabled = true;
            }
        }
        /// <summary>
        /// Downloads the file.
        /// </summary>
        /// <param name="downloadUrl">The download URL.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="downloadPath">The download path.</param>
        public async void DownloadFile(string downloadUrl, string fileName, string downloadPath) {
            // Restarted for each file so the speed shown covers only this transfer.
            sw.Reset();
            // A leftover copy is deleted so the completion check sees only this download's data.
            if(File.Exists(PATH_TEMP + @"\" + fileName)) {
                File.Delete(PATH_TEMP + @"\" + fileName);
            }
            labelPerc.Invoke((MethodInvoker)(() => { labelSpeed.Text = $"0 kb/s"; }));
            labelPerc.Invoke((MethodInvoker)(() => { labelPerc.Text = $"0%"; }));
            progressBar1.Invoke((MethodInvoker)(() => { progressBar1.Value = 0; }));
            Random ran = new Random();
            string strData = "&random=" + ran.Next();
            // For server S and file "a.dll" this gives "S/download2.php?file=a.dll&random=<n>".
            downloadUrl = downloadUrl + @"/download2.php?file=" + fileName +strData;
            using (var client = new HttpClientDownloadWithProgress(downloadUrl, PATH_TEMP + @"\" + fileName)) {
                sw.Start();
                client.ProgressChanged +=
                    (totalFileSize, totalBytesDownloaded, progressPercentage) => {
                        // Any exception inside the handler, such as from Invoke on a disposed
                        // form, is ignored so progress reports cannot stop the download.
                        try {
                            labelPerc.Invoke(
                                (MethodInvoker)(() => {
                                    // Example: 1,024,000 bytes after 2 seconds is 1000 KB / 2 s,
                                    // shown as "500.00 kb/s".
                                    labelSpeed.Text = $"{((Convert.ToDouble(totalBytesDownloaded) / 1024d) / sw.Elapsed.TotalSeconds):0.00}" + " kb/s";
                                    labelPerc.Text = $"{Convert.ToInt32(progressPercentage)}" + "%";
                                })
                            );
                            progressBar1.Invoke(
                                (MethodInvoker)(() => {
                                    // A value outside the bar's range throws here and is absorbed
                                    // by the empty catch.
                                    progressBar1.Value = Convert.ToInt32(progressPercentage);
                                })
                            );
                        } catch {
                        }
                    };
                await client.StartDownloadAsync();
            }
        }

        /// <summary>
        /// Completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e"></param>
        private void Completed(object sender, AsyncCompletedEventArgs e) {
            // Works on entry downloadPos - 1, the one downloadStart last sent. Unlike
            // timerAfterDownload_Tick, it re-enables timerDownload rather than clearing
            // IS_DOWNLOADING.
            if (!e.Cancelled) {
                bool isDownload = true;
                if (txtLog.InvokeRequired) {
                    txtLog.Invoke((MethodInvoker)(() => { txtLog.Text = txtLog.Text + _updateList[downloadPos - 1].FileName + " Update Complete...\r\n"; }));
                } else {
                    txtLog.Text = txtLog.Text + _updateList[downloadPos - 1].FileName + " Update Complete...\r\n";
                }
                int position = downloadPos - 1;
                if(!File.Exists(PATH_TEMP + @"\" + _updateList[position].FileName)) {
                    isDownload = false;
                }
                // FileInfo.Length throws for a missing file; the isDownload check before it means
                // Length is read only when the file exists.
                FileInfo fInfo = new FileInfo(PATH_TEMP + @"\" + _updateList[position].FileName);
                if(isDownload && fInfo.Length == 0) {
                    isDownload = false;
                }

                string fileName = _updateList[position].Path + "\\" + _updateList[position].FileName;
                // Running copies of the target are ended before the old file is deleted and
                // replaced.
                ProcessKill(fileName);
                if (isDownload && File.Exists(fileName)) {
                    File.Delete(fileName);
                }
                if (isDownload) {
                    File.Move(PATH_TEMP + @"\" + _updateList[position].FileName, fileName);
                }
                if (!isDownload) {
                    MessageBox.Show("파일 다운로드에 실패하였습니다.\n이전 버전으로 실행합니다");
                }
                // RunFile is launched hidden, with RunArg, even after a failed download.
                if (_updateList[position].RunFile.Length > 0) {
                    using (Process p = new Process()) {
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p.StartInfo.FileName = _updateList[position].RunFile;
                        p.StartInfo.Arguments = _updateList[position].RunArg;
                        p.Start();
                    }
                }
                timerDownload.Enabled = true;
            }
        }

        /// <summary>
        /// Frms the download shown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void frmDownload_Shown(object sender, EventArgs e) {
            // IsFirst arms the timer only on the first Shown event; the 2000 ms interval replaces
            // the designer's 1000.
            if (IsFirst) {
                timerDownload.Interval = 2000;
                timerDownload.Enabled = true;
            }

            IsFirst = false;
        }

        /// <summary>
        /// Timers the download tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void timerDownload_Tick(object sender, EventArgs e) {
            // Skipped while a download is in progress.
            if (!Support.Global.IS_DOWNLOADING) {
                downloadStart();
            }
        }

        /// <summary>
        /// Timers the close tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void timerClose_Tick(object sender, EventArgs e) {
            timerClose.Enabled = false;
            // Example: "C:\A\x.exe|-a|b" splits into three parts; loc is 11, so temp[1] becomes
            // "-a|b" and later bars stay in the arguments.
            string[] temp = afterProgram.Split('|');
            int loc = afterProgram.IndexOf('|');
            if (loc > 0) {
                temp[1] = afterProgram.Substring(loc + 1);
            }
            if (temp.Length > 1) {
                using (Process p = Process.Start(temp[0], temp[1])) {
                }
            } else {
                using (Process p = Process.Start(afterProgram)) {
                }
            }
            Close();
        }

        private void frmDownload_Load(object sender, EventArgs e) {

        }

        /// <summary>
        /// Runs every second from creation because the designer enables it. This form never sets
        /// IS_DOWN_COMPLETED to true, and resetting it here handles each completion once.
        /// </summary>
        private void timerAfterDownload_Tick(object sender, EventArgs e) {
            bool isDownload = true;
            if (Support.Global.IS_DOWN_COMPLETED) {
                Support.Global.IS_DOWN_COMPLETED = false;
                txtLog.Invoke((MethodInvoker)(() => { txtLog.Text = txtLog.Text + _updateList[downloadPos - 1].FileName + " Update Complete...\r\n"; }));
                int position = downloadPos - 1;
                // The file must exist and be non-empty to count as downloaded; the short-circuit
                // keeps Length from being read on a missing file.
                if (!File.Exists(PATH_TEMP + @"\" + _updateList[position].FileName)) {
                    isDownload = false;
                }
                FileInfo fInfo = new FileInfo(PATH_TEMP + @"\" + _updateList[position].FileName);
                if (isDownload && fInfo.Length == 0) {
                    isDownload = false;
                }

                string fileName = _updateList[position].Path + "\\" + _updateList[position].FileName;
                // Ends running copies of the target, by executable name, before the delete and
                // move.
                ProcessKill(fileName);
                if (isDownload && File.Exists(fileName)) {
                    File.Delete(fileName);
                }
                if (isDownload) {
                    File.Move(PATH_TEMP + @"\" + _updateList[position].FileName, fileName);
                }
                if (!isDownload) {
                    MessageBox.Show("파일 다운로드에 실패하였습니다.\n이전 버전으로 실행합니다");
                }
                // The entry's follow-up program is started hidden, whether or not the download
                // succeeded.
                if (_updateList[position].RunFile.Length > 0) {
                    using (Process p = new Process()) {
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p.StartInfo.FileName = _updateList[position].RunFile;
                        p.StartInfo.Arguments = _updateList[position].RunArg;
                        p.Start();
                    }
                }

                // Clearing this lets the next timerDownload tick call downloadStart, which resumes
                // at downloadPos.
                Support.Global.IS_DOWNLOADING = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the three timers, so disposing it stops them with the form.
            if (disposing && (null != components)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.labelPerc = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.labelFileName = new System.Windows.Forms.Label();
            this.timerDownload = new System.Windows.Forms.Timer(this.components);
            this.timerClose = new System.Windows.Forms.Timer(this.components);
            this.timerAfterDownload = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelSpeed
            // 
            this.labelSpeed.AutoSize = true;
            this.labelSpeed.Location = new System.Drawing.Point(63, 26);
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Size = new System.Drawing.Size(41, 12);
            this.labelSpeed.TabIndex = 0;
            this.labelSpeed.Text = "0 kb/s";
            // 
            // labelPerc
            // 
            this.labelPerc.AutoSize = true;
            this.labelPerc.Location = new System.Drawing.Point(298, 45);
            this.labelPerc.Name = "labelPerc";
            this.labelPerc.Size = new System.Drawing.Size(21, 12);
            this.labelPerc.TabIndex = 1;
            this.labelPerc.Text = "0%";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(13, 45);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(281, 10);
            this.progressBar1.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "전송속도";
            // 
            // txtLog
            // 
            this.txtLog.Location = new System.Drawing.Point(14, 62);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.Size = new System.Drawing.Size(280, 65);
            this.txtLog.TabIndex = 9;
            // 
            // labelFileName
            // 
            this.labelFileName.AutoSize = true;
            this.labelFileName.Location = new System.Drawing.Point(12, 8);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(9, 12);
            this.labelFileName.TabIndex = 10;
            this.labelFileName.Text = " ";
            // 
            // timerDownload
            // 
            this.timerDownload.Interval = 1000;
            this.timerDownload.Tick += new System.EventHandler(this.timerDownload_Tick);
            // 
            // timerClose
            // 
            this.timerClose.Interval = 1000;
            this.timerClose.Tick += new System.EventHandler(this.timerClose_Tick);
            // 
            // timerAfterDownload
            // 
            this.timerAfterDownload.Enabled = true;
            this.timerAfterDownload.Interval = 1000;
            this.timerAfterDownload.Tick += new System.EventHandler(this.timerAfterDownload_Tick);
            // 
            // frmDownload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(331, 138);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.labelPerc);
            this.Controls.Add(this.labelSpeed);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmDownload";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "File Download";
            this.Load += new System.EventHandler(this.frmDownload_Load);
            this.Shown += new System.EventHandler(this.frmDownload_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label labelSpeed;
        private Label labelPerc;
        private ProgressBar progressBar1;
        private Label label1;
        private TextBox txtLog;
        private Label labelFileName;
        /// <summary>
        /// Drives downloadStart; it starts disabled and is turned on by frmDownload_Shown.
        /// </summary>
        private Timer timerDownload;
        /// <summary>
        /// Turned on by downloadStart when no entry needs work; its tick launches the caller's
        /// program.
        /// </summary>
        private Timer timerClose;
        private Timer timerAfterDownload;
    }
}
