/*
 * Prepares a per-user folder under the roaming application data path, named after the Title
 * setting, and seeds it from the program's folder. The Content files and cstation.db are copied
 * only when missing, so later changes to the copies are kept.
 */
using System.IO;
using System.Windows.Forms;
using System;

namespace CoverStationDX
{
    internal class ContentFiles
    {
        private ContentFiles() { }

        public static void CheckAndCopy()
        {
            string basedir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + Properties.Settings.Default.Title;

            //フォルダーが存在するか。
            if (!Directory.Exists(basedir))
            {
                Directory.CreateDirectory(basedir);
            }

            //フォルダーが存在するか。
            string contentDir = basedir + @"\Content";
            // Files are copied only when the Content folder is first created. Once it exists,
            // files later added beside the program are not copied, and subfolders never are.
            if (!Directory.Exists(contentDir))
            {
                Directory.CreateDirectory(contentDir);

                //CoverStationが入っているフォルダーにある、「Content」フォルダのバックアップを作る。
                string content = Path.GetDirectoryName(Application.ExecutablePath) + @"\Content";
                DirectoryInfo directoryInfo = new DirectoryInfo(content);

                foreach (var file in directoryInfo.GetFiles())
                {
                    File.Copy(file.FullName, contentDir + @"\" + file.Name);
                }
            }

            string destinationDbFile = basedir + @"\cstation.db";

            //ファイルが存在するか。
            if (!File.Exists(destinationDbFile))
            {
                //CoverStationが入っているフォルダーにある、「cstation.db」ファイルのバックアップを作る。
                string cstation = Path.GetDirectoryName(Application.ExecutablePath);
                File.Copy(cstation + @"\cstation.db", destinationDbFile);
            }
        }
    }
}
