using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using OfficeOpenXml;

namespace VisualControls
{
    /// <summary>
    /// Keeps the reference files of the common data folder up to date from the manifest
    /// FileList.xlsx: its first sheet lists, from the second row on, a file path relative to the
    /// folder (column A) and the address it is downloaded from (column B). A file is downloaded
    /// when it is missing or the server's copy is newer.
    /// </summary>
    public class ReferenceFileUpdater
    {
        private const string PricingFile = @"Products\Services\pricing.enc";
        private readonly string manifest;
        private readonly string folder;

        public ReferenceFileUpdater(string fileList)
        {
            manifest = fileList;
            folder = Path.GetDirectoryName(fileList);
        }

        /// <summary>Refreshes every listed file but the pricing; true when any file changed.</summary>
        public async Task<bool> Update()
        {
            bool changed = false;
            foreach (var entry in ReadManifest())
            {
                if (!string.Equals(entry.Key, PricingFile, StringComparison.OrdinalIgnoreCase))
                {
                    changed |= await Download(entry.Key, entry.Value);
                }
            }
            return changed;
        }

        /// <summary>Refreshes the pricing file when the manifest lists it.</summary>
        public async Task DownloadPricing()
        {
            foreach (var entry in ReadManifest())
            {
                if (string.Equals(entry.Key, PricingFile, StringComparison.OrdinalIgnoreCase))
                {
                    await Download(entry.Key, entry.Value);
                }
            }
        }

        private List<KeyValuePair<string, string>> ReadManifest()
        {
            var entries = new List<KeyValuePair<string, string>>();
            if (!File.Exists(manifest))
            {
                return entries;
            }
            using (var package = new ExcelPackage(new FileInfo(manifest)))
            {
                var sheet = package.Workbook.Worksheets[1];
                if (sheet?.Dimension == null)
                {
                    return entries;
                }
                for (int row = 2; row <= sheet.Dimension.End.Row; row++)
                {
                    string file = sheet.Cells[row, 1].Text?.Trim();
                    string url = sheet.Cells[row, 2].Text?.Trim();
                    if (!string.IsNullOrEmpty(file) && !string.IsNullOrEmpty(url))
                    {
                        entries.Add(new KeyValuePair<string, string>(file, url));
                    }
                }
            }
            return entries;
        }

        private async Task<bool> Download(string relativePath, string url)
        {
            string target = Path.Combine(folder, relativePath);
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                if (File.Exists(target))
                {
                    request.Headers.IfModifiedSince = File.GetLastWriteTimeUtc(target);
                }
                using (var response = await http.SendAsync(request))
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.NotModified || !response.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    File.WriteAllBytes(target, data);
                    return true;
                }
            }
        }
    }
}
