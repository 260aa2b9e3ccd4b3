/*
 * On first run, copies user data from a legacy program-data folder into the current one: the
 * top-level files and three subfolders, and only when the current folder has no settings file yet.
 */
using IXRARIX.Common;
using System.Collections.Generic;
using System.IO;

namespace VisualControls
{
    public class ProgramUpgrades
    {
        private static string legacyFolderName = "Visual Solutions";

        public static void UpgradeFromLegacyVisualSolutions(string commonPath)
        {
            // Every occurrence of the current folder name in the path is replaced. Folder and file
            // names are later appended directly, so commonPath must end with a separator.
            string legacyPath = commonPath.Replace(frmMain.ProgramaDataFolderName, legacyFolderName);

            //if no data exists in this one, and it exists in the legacy one, move the templates and settings into here
            if (!File.Exists(commonPath + "ApplicationSettings.xml") &&
                 Directory.Exists(legacyPath))
            {
                // copy all the files
                foreach (var file in Directory.GetFiles(legacyPath))
                {
                    FileIO.CopyFile(file, commonPath + Path.GetFileName(file));
                }



                List<string> legacySubFolders = new List<string> { "Products", "UserFavorites", @"Templates\User" };
                legacySubFolders.ForEach(folderName => {
                    if (Directory.Exists(legacyPath + folderName))
                    {
                        FileIO.CopyDirectory(legacyPath + folderName, commonPath + folderName);
                    }
                });
            }
        }
    }
}
