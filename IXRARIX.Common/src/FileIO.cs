using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace IXRARIX.Common
{
    /// <summary>
    /// File and folder helpers used across the program. The bool results report success; the
    /// failure itself is swallowed unless a method says otherwise.
    /// </summary>
    public static class FileIO
    {
        private static readonly char[] invalidFileNameChars =
            Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).Distinct().ToArray();

        /// <summary>
        /// Creates the folder (and its parents) when it is missing.
        /// </summary>
        public static void CreateAndValidateDirectory(string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Copies over an existing file (read-only or not), creating the target folder.
        /// </summary>
        public static bool CopyFile(string source, string destination)
        {
            try
            {
                CreateAndValidateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination)));
                if (File.Exists(destination))
                    File.SetAttributes(destination, FileAttributes.Normal);
                File.Copy(source, destination, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool MoveFile(string source, string destination, bool overwrite)
        {
            try
            {
                if (File.Exists(destination))
                {
                    if (!overwrite)
                        return false;
                    File.SetAttributes(destination, FileAttributes.Normal);
                    File.Delete(destination);
                }
                CreateAndValidateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination)));
                File.Move(source, destination);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A missing file counts as deleted.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes everything inside the folder; the folder itself goes too when deleteRoot is
        /// set. The first failure's message goes to error; with throwOnError it is thrown as well.
        /// </summary>
        public static bool DeleteEntireDirectory(string path, bool deleteRoot, ref string error, bool throwOnError = false)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                if (!dir.Exists)
                    return true;
                foreach (FileInfo file in dir.GetFiles("*", SearchOption.AllDirectories))
                {
                    file.Attributes = FileAttributes.Normal;
                    file.Delete();
                }
                foreach (DirectoryInfo sub in dir.GetDirectories())
                    sub.Delete(true);
                if (deleteRoot)
                    dir.Delete(true);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                if (throwOnError)
                    throw;
                return false;
            }
        }

        /// <summary>
        /// Copies the folder's files and subfolders into destination, overwriting files of the
        /// same name. A missing source copies nothing.
        /// </summary>
        public static void CopyDirectory(string source, string destination)
        {
            DirectoryInfo dir = new DirectoryInfo(source);
            if (!dir.Exists)
                return;
            CreateAndValidateDirectory(destination);
            foreach (FileInfo file in dir.GetFiles())
                CopyFile(file.FullName, Path.Combine(destination, file.Name));
            foreach (DirectoryInfo sub in dir.GetDirectories())
                CopyDirectory(sub.FullName, Path.Combine(destination, sub.Name));
        }

        /// <summary>
        /// Renames or moves a folder; across volumes it is copied and the source deleted.
        /// </summary>
        public static void MoveDirectory(string source, string destination)
        {
            string src = source.TrimEnd('\\', '/');
            string dst = destination.TrimEnd('\\', '/');
            try
            {
                Directory.Move(src, dst);
            }
            catch (IOException)
            {
                CopyDirectory(src, dst);
                string error = null;
                DeleteEntireDirectory(src, true, ref error);
            }
        }

        /// <summary>
        /// Appends extension (".pdf") unless the name already ends with it, in any case.
        /// </summary>
        public static string ForceExtension(string fileName, string extension)
        {
            if (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                return fileName;
            return fileName + extension;
        }

        /// <summary>
        /// The first name "name (n).ext", n = 1, 2 ..., that does not exist in the file's folder.
        /// Returns the name only, without the folder. The format places the name, n and the
        /// extension, so "{0}_{1}{2}" gives "name_n.ext".
        /// </summary>
        public static string FindAvailableDuplicateFileName(FileInfo file, string format = "{0} ({1}){2}")
        {
            string baseName = Path.GetFileNameWithoutExtension(file.Name);
            string name = file.Name;
            for (int n = 1; File.Exists(Path.Combine(file.DirectoryName, name)); n++)
                name = string.Format(format, baseName, n, file.Extension);
            return name;
        }

        /// <summary>
        /// Files in dir (and its subfolders when recursive) whose extension matches, in any case.
        /// </summary>
        public static List<FileInfo> GetDirectoryFiles(string dir, bool recursive, string extension)
        {
            DirectoryInfo di = new DirectoryInfo(dir);
            if (!di.Exists)
                return new List<FileInfo>();
            return di.GetFiles("*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Where(f => string.Equals(f.Extension, extension, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Replaces each character Windows does not allow in a file name with '_'.
        /// </summary>
        public static string GetValidFileName(string name)
        {
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (invalidFileNameChars.Contains(chars[i]))
                    chars[i] = '_';
            return new string(chars);
        }

        /// <summary>
        /// True while another handle keeps the file from being opened exclusively. A missing
        /// file is not locked.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            file.Refresh();
            if (!file.Exists)
                return false;
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
        }

        /// <summary>
        /// Clears the read-only marks on the folder and everything in it, so the program may
        /// rewrite what an earlier install left behind.
        /// </summary>
        public static void RemoveDirectorySecurity(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (!dir.Exists)
                return;
            dir.Attributes &= ~FileAttributes.ReadOnly;
            foreach (FileSystemInfo info in dir.GetFileSystemInfos("*", SearchOption.AllDirectories))
                info.Attributes &= ~FileAttributes.ReadOnly;
        }

        public static void SaveImageAsPNG(string fileName, Image image)
        {
            CreateAndValidateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            image.Save(fileName, ImageFormat.Png);
        }

        public static void WriteTextToFile(string fileName, string text)
        {
            CreateAndValidateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            File.WriteAllText(fileName, text);
        }

        public static void AppendTextToFile(string fileName, string text)
        {
            CreateAndValidateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            File.AppendAllText(fileName, text);
        }
    }
}
