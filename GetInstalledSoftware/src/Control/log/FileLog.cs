using System;
using System.IO;
using GetInstalledSoftware.Control.Windows.Utilities;

namespace GetInstalledSoftware.Control.log
{
    /// <summary>
    /// 로그파일 관련 Class
    /// </summary>
    public class FileLog
    {
       
       
   
        /// <summary>
        /// 프로그램 설치 경로 로그 쓰기
        /// </summary>
        public static void ProgramFolderWrite(string strType, string strTitle, string strMessage = null)
        {
            try
            {   // 로그 폴더 경로
                // One file per day, named vGate_ plus the yyyy-MM-dd date, so every entry from the
                // same day lands in the same file.
                string strLogFolderFullPath = Utils.GetProgramFilesx86() + @"\Timegate\Log";

                // 파일 실행 경로 + 파일명
                string strFileFullPath = strLogFolderFullPath + @"\vGate_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                // 로그 폴더를 체크한다.
                if (!Directory.Exists(strLogFolderFullPath))
                {   // 폴더 생성
                    Directory.CreateDirectory(strLogFolderFullPath);
                }

                // 파일 존재하는지 체크한다.
                if (!File.Exists(strFileFullPath))
                {   // 없다면 파일 생성하기
                    using (File.Create(strFileFullPath))
                    {// 로그 폴더에서 7일지난 파일을 모두 지운다.
                        // Cleanup runs only when the day's file is first created, so at most once
                        // per day. Today's name sorts after the cutoff, so it is never deleted
                        // here.
                        RemoveLog(strLogFolderFullPath, "vGate_");
                    }
                }

                // 기존 파일이 있으면 기존 파일에 쓰기
                using (StreamWriter writer = new StreamWriter(strFileFullPath, true))
                {
                    // Any exception, including ToUpper on a null strType, is swallowed below.
                    // Logging never fails the caller, and a failed entry is simply lost.
                    writer.WriteLine("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "][" + strType.ToUpper() + "] " + strTitle);
                    if (strMessage != null) { writer.Write(strMessage); }
                    writer.Close();
                    writer.Dispose();
                }
            }
            catch
            {
            }
        }








        /// <summary>
        /// 로그 삭제
        /// </summary>
        private static void RemoveLog(string strPath, string strPrefix = "")
        {
            string[] strFiles = Directory.GetFiles(strPath);    // 파일명
            // Because yyyy-MM-dd sorts like the date, a name lower than this cutoff is older. A
            // file seven days old equals it and is kept; one eight days old is deleted.
            string strStdFile = (strPrefix + DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd") + ".log").ToLower();   // 기준일

            for (int i = 0; i < strFiles.Length; i++)
            {
                // Every file in the folder is tested, not only prefixed ones. Substring strips the
                // folder and separator, relying on GetFiles returning paths that start with
                // strPath.
                if ((String.Compare(strStdFile, strFiles[i].Substring(strPath.Length + 1).ToLower())) > 0)
                {   //현재일 기준 7일 지난파일 삭제
                    File.Delete(strFiles[i]);
                }
            }
        }


        /// <summary>
        /// 로그 전체 삭제
        /// </summary>
        public static void RemoveLogAll(string strPath)
        {
            // Deletes only files directly in strPath; a missing folder throws
            // DirectoryNotFoundException.
            string[] strFiles = Directory.GetFiles(strPath);   // 파일명
  
            foreach (string oFile in strFiles)
            {   // 파일 전체 삭제
                File.Delete(oFile);  
            }

             
        }

        /// <summary>
        /// NIC 정보를 파일로 기록한다.
        /// </summary>
        /// <param name="strMACAddress">MAC 주소</param>
        public static void NICInfoWrite(string strMACAddress)
        {
            try
            {   // NIC 정보 폴더 경로
                string strLogFolderFullPath = Utils.GetProgramFilesx86() + @"\Timegate\vSetupNIC";

                // 폴더 경로 + 파일명
                string strFileFullPath = strLogFolderFullPath + @"\NIC_INFO.txt";

                // 폴더를 체크한다.
                if (!Directory.Exists(strLogFolderFullPath))
                {   // 폴더 생성
                    Directory.CreateDirectory(strLogFolderFullPath);
                }

                // 파일 존재하는지 체크한다.
                if (!File.Exists(strFileFullPath))
                {   // 없다면 파일 생성하기
                    using (File.Create(strFileFullPath))
                    {// 폴더에서 7일지난 로그 파일을 모두 지운다.
                        // With no prefix the cutoff is just the date plus ".log". NIC_INFO.txt
                        // starts with a letter, which sorts after digits, so it is kept.
                        RemoveLog(strLogFolderFullPath);
                    }
                }

                // 파일을 새로 쓰기
                using (StreamWriter writer = new StreamWriter(strFileFullPath, false))
                {
                    // Overwritten each time, so the file holds only the latest address as "mac|"
                    // plus the address. A null address leaves it empty.
                    if (strMACAddress != null) { writer.Write("mac|" + strMACAddress); }
                    writer.Close();
                    writer.Dispose();
                }
            }
            catch
            {
            }
        }
    }
}
