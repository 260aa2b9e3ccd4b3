using System;
using System.Collections.Generic;
using System.IO;
using IXRARIX.BaseDesigner.Products;
using Newtonsoft.Json;

namespace IXRARIX.Project
{
    /// <summary>
    /// The spec sheet last picked for each catalog, kept in a log file in the common products
    /// folder so the same sheet is offered again the next time that catalog is added.
    /// </summary>
    public class LogPDFSelection
    {
        private readonly string logFile;
        private readonly Dictionary<string, ProductWebDocument> selections;

        public LogPDFSelection(string commonProductsPath)
        {
            logFile = Path.Combine(commonProductsPath ?? "", "PDFSelectionLog.json");
            selections = new Dictionary<string, ProductWebDocument>(StringComparer.OrdinalIgnoreCase);
            try
            {
                // A missing or unreadable log starts empty.
                if (File.Exists(logFile))
                    selections = JsonConvert.DeserializeObject<Dictionary<string, ProductWebDocument>>(File.ReadAllText(logFile)) is Dictionary<string, ProductWebDocument> read
                        ? new Dictionary<string, ProductWebDocument>(read, StringComparer.OrdinalIgnoreCase) : selections;
            }
            catch (Exception) { }
        }

        public void SaveSelection(string catalog, ProductWebDocument file)
        {
            if (!string.IsNullOrEmpty(catalog) && file != null)
                selections[catalog] = file;
        }

        public ProductWebDocument GetLastSelection(string catalog)
        {
            if (string.IsNullOrEmpty(catalog)) return null;
            selections.TryGetValue(catalog, out ProductWebDocument doc);
            return doc;
        }

        public void Save()
        {
            try
            {
                File.WriteAllText(logFile, JsonConvert.SerializeObject(selections, Formatting.Indented));
            }
            catch (Exception) { }
        }
    }
}
