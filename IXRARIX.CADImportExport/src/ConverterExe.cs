/*
 * Finds the converter executable's path. Location tries two registry keys under the 64-bit view of
 * HKEY_LOCAL_MACHINE, starting with the one named by the current major.minor version. From the
 * first key found it returns InstallPath combined with ConverterTool. Without either key it falls
 * back to a file beside the program, or to an empty string.
 */
using System;
using System.IO;

using Microsoft.Win32;

namespace IXRARIX.CADImportExport
{
    public class ConverterExe
    {
        /// <summary>
        /// Order matters: the version-specific key is tried before the fixed key. The array is
        /// built once, at type initialisation, from VersionFolderName.
        /// </summary>
        static string[] potentialRealDWGKeyPaths = {
            $@"Software\Jalrotra Brands\Visual Controls\{VersionFolderName}\RealDWG",
            @"Software\Jalrotra Brands\Visual Controls 2017\RealDWG"
        };

        /// <summary>
        /// Uses only major and minor, so version 4.2.1 gives "4.2".
        /// </summary>
        public static string VersionFolderName
        {
            get
            {
                return string.Format("{0}.{1}", Project.Project.currentVersion.Major, Project.Project.currentVersion.Minor);
            }
        }

        public static string Location
        {
            get
            {
                foreach (string path in potentialRealDWGKeyPaths)
                {
                    // The 64-bit view is opened explicitly, so a 32-bit process still reads the
                    // 64-bit registry.
                    using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        using (RegistryKey subkey = rk.OpenSubKey(path))
                        {
                            if (subkey != null)
                            {
                                // InstallPath is made absolute and Path.Combine appends
                                // ConverterTool to it. A rooted ConverterTool replaces InstallPath
                                // entirely.
                                string strLocation = Path.GetFullPath(subkey.GetValue("InstallPath", string.Empty).ToString());
                                string strConverterPath = subkey.GetValue("ConverterTool", string.Empty).ToString();
                                var location = Path.Combine(strLocation, strConverterPath);

                                if (!String.IsNullOrEmpty(location)) { return location; }
                            }
                        }
                    }
                }
                // Without a registry entry: the converter installed beside the program.
                var besideProgram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RealDWGConverter.exe");
                return File.Exists(besideProgram) ? besideProgram : String.Empty;
            }
        }
    }
}
