/*
 * Downloads a file from a URL into a fresh temp file and copies it over the destination path only
 * if the download is non-empty, then deletes the temp file. The async path registers itself and
 * the download as tasks with the project's AsyncManager and releases each token in a finally
 * block. The synchronous path does not register.
 */
using System;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using IXRARIX.Common;


namespace IXRARIX.BaseDesigner.Project
{
    public static class UpdateLocalReferenceFileHelper
    {
        public static async Task UpdateAndVerify(string url, string path)
        {
            // An empty URL or path returns without doing anything.
            if(string.IsNullOrEmpty(path) || string.IsNullOrEmpty(url))
            {
                return;
            }
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask(nameof(UpdateAndVerify));

            // When RegisterTask gives no token, nothing is downloaded.
            if (token == null)
            {
                return;
            }
            try
            {
                // GetTempFileName creates an empty file. If the download is skipped because its
                // own token is null, the file stays zero-length and the destination is left
                // unchanged.
                string temp = Path.GetTempFileName();
                await UpdateReferenceFile(url, temp);
                VerifyFileAndCopy(temp, path);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        public static void UpdateAndVerifySynchronus(string url, string path)
        {
            string temp = Path.GetTempFileName();
            UpdateReferenceFileSynchronus(url, temp);
            VerifyFileAndCopy(temp, path);

        }

        private static void VerifyFileAndCopy(string temp, string path)
        {
            if (File.Exists(temp))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(temp);
                    // A zero-length download is not copied, so a failed or empty download keeps
                    // the existing file.
                    if (fileInfo.Length > 0)
                    {
                        FileIO.CopyFile(temp, path);
                    }
                    // Errors from the copy or delete are swallowed; a failed copy also skips this
                    // delete.
                    File.Delete(temp); //remove temporary file regardlessif it was corrupt
                }
                catch
                {

                }
            }
        }



        private static async Task UpdateReferenceFile(string url, string path)
        {
            // Registers separately from UpdateAndVerify, so two tokens are held during the
            // download.
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask(nameof(UpdateReferenceFile));
            if (token == null)
            {
                return;
            }
            try
            {
                using (WebClient wc = new WebClient())
                {
                    await wc.DownloadFileTaskAsync(new Uri(url), path);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }
        private static void UpdateReferenceFileSynchronus(string url, string path)
        {
            using (WebClient wc = new WebClient())
            {
                // Download errors propagate to the caller, and the temp file is not cleaned up in
                // that case.
                wc.DownloadFile(new Uri(url), path);
            }
        }
    }
}
