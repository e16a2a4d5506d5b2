/*
 * Builds a Windows desktop shortcut to VPNClient.exe through the WSH COM shortcut object. Main
 * picks the install folder under Program Files (x86) and stores the optional first argument in the
 * shared COMPANY field before calling CreateShortCut, which reads that field for the link name,
 * description and icon file.
 */
using GetInstalledSoftware.Control.Windows.Utilities;
using IWshRuntimeLibrary;
using System;

namespace CreateShortCut
{
    class Program
    {
        /// <summary>
        /// Stays null when no argument is given, which selects the plain description and icon; the
        /// link is then named "VPN .lnk".
        /// </summary>
        private static string COMPANY = null;
        static void Main(string[] args)
        {
            //デフォルト値設定
            string originalPath = Utils.GetProgramFilesx86() + @"\Timegate\VPNClient" ;
            //コマンドライン引数チェック
            if (args.Length > 0)
            {
                COMPANY = args[0];
                // The argument is appended with no separator, so "ABC" gives
                // ...\Timegate\VPNClientABC.
                originalPath = Utils.GetProgramFilesx86() + @"\Timegate\VPNClient" + COMPANY;
            }

            //ショートカット作成
            CreateShortCut( System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                            originalPath,
                            "VPNClient.exe");
        }

        /***********************************************************
          *  CreateShortCut
          *  shortCutPath : ショートカット作成パス
          *  originalPath : 作成したショートカットのオリジナルパス
          *  file         : ショートカットのオリジナルファイル
         **********************************************************/
        static void CreateShortCut(string shortCutPath, string originalPath, string file)
        {
            //WshShellクラス
            IWshRuntimeLibrary.WshShell shell = new WshShellClass();

            //ショートカット作成ファイル名
            IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut( 
                shortCutPath + @"\VPN " + COMPANY + @".lnk");
            shortcut.TargetPath = originalPath + @"\" + file;                   // リンク先
            shortcut.WorkingDirectory = originalPath;                           // 作業フォルダ
            if(COMPANY == null)
            {
                shortcut.Description = "VPN Client";                                // 説明
            }
            else
            {
                shortcut.Description = COMPANY + " VPN";
            }

            if(COMPANY == null)
            {
                // Substring keeps the text before the last dot, so file must contain a dot;
                // "VPNClient.exe" gives VPNClient.ico.
                shortcut.IconLocation = originalPath + @"\" +
                                        file.Substring(0, file.LastIndexOf(".")) + @".ico";            // アイコンへのパス
            }
            else
            {
                // With COMPANY "ABC", "VPNClient.exe" gives VPNClientABC.ico.
                shortcut.IconLocation = originalPath + @"\" +
                                        file.Substring(0, file.LastIndexOf(".")) + COMPANY + @".ico";            // アイコンへのパス
            }
                shortcut.Save();                                                    // ショートカットを作成・上書き
        }


    }
}
