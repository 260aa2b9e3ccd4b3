/*
 * Keeps a project's revision entries (numeric ID, letter code, author, date, summary) in list
 * order, and saves them to and loads them from an XML file. New entries get an ID one above the
 * current maximum and a letter code from StringHelper.ConvertInttoAlpha, with the author taken
 * from Project.Instance.Properties.CurrentUser. Removing and editing look entries up by ID in the
 * list held by Project.Instance.History. The "current" revision is the last entry in the list, not
 * the one with the highest ID. Save and Open use the same element names, so a saved file reloads
 * with the same entries in the same order.
 */
using IXRARIX.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace IXRARIX.Project
{
    [Serializable]
    public class RevisionHistory
    {
        public List<RevisionItem> Revisions { get; set; }

        public RevisionHistory()
        {
            this.Revisions = new List<RevisionItem>();
        }

        [Serializable]
        public class RevisionItem
        {
            public int ID;
            public string Rev;
            public string By;
            public DateTime Date;
            public string Summary;
        }

        public static string GetRevisionLayerName(RevisionItem rev)
        {
            // The date part uses the current culture's short date format, so the same revision can
            // produce different layer names on machines with different locales.
            return string.Format("Rev {0} - {1}", rev.Rev, rev.Date.ToShortDateString());
        }

        public void AddHistory(string summary)
        {
            RevisionItem item = new RevisionItem();
            // Gaps left by removed entries are not reused: with IDs 1, 2 and 5 present the new ID
            // is 6, and an empty list starts at 1.
            item.ID = Revisions.Count == 0 ? 1 : Revisions.Max(x => x.ID) + 1;
            item.Rev = StringHelper.ConvertInttoAlpha(item.ID);

            if (Revisions.Count > 0)
            {
                // Codes can be edited by hand through the five-argument UpdateSummary, so the code
                // derived from the ID may already be taken. The loop first recomputes the code for
                // ID itself, then tries ID+1, ID+2 and so on until it finds an unused code.
                var keys = Revisions.Select(x => x.Rev).ToArray();
                int lastIndex = item.ID;
                while (keys.Contains(item.Rev))
                {
                    item.Rev = StringHelper.ConvertInttoAlpha(lastIndex++);
                }
            }

            item.Date = DateTime.Now;
            item.By = Project.Instance.Properties.CurrentUser;
            item.Summary = summary;
            Revisions.Add(item);
        }

        public void AppendHistoryStateDuringSave()
        {
            // Creation metadata is filled only while CreatedBy is empty, so it is set on the first
            // save and again after ClearHistory empties it.
            if (string.IsNullOrEmpty(Project.Instance.Properties.CreatedBy))
            {
                Project.Instance.Properties.CreatedBy = Project.Instance.Properties.CurrentUser;
                Project.Instance.Properties.Created = DateTime.Now;
            }

            // Unlike AddHistory, this path does not check whether the derived code is already in
            // use.
            RevisionItem item = new RevisionItem();
            item.ID = Revisions.Count == 0 ? 1 : Revisions.Max(x => x.ID) + 1;
            item.Rev = StringHelper.ConvertInttoAlpha(item.ID);
            item.Date = DateTime.Now;
            item.By = Project.Instance.Properties.CurrentUser;
            item.Summary = "File Saved";
            Revisions.Add(item);
        }

        public string GetCurrentRev()
        {
            // An empty history reports "A" without adding an entry.
            if (Revisions.Count > 0)
                return Revisions[Revisions.Count - 1].Rev;
            return "A";
        }

        public RevisionItem GetCurrentRevisionItem()
        {
            if (Revisions.Count > 0)
                return Revisions.Last();
            return null;
        }

        public void RemoveRevision(int id)
        {
            // Returning straight after Remove ends the foreach before it advances over the
            // modified list. The matching revision layer is deleted through Project as well.
            foreach (RevisionItem item in Project.Instance.History.Revisions)
            {
                if (item.ID == id)
                {
                    Project.Instance.History.Revisions.Remove(item);
                    Project.Instance.DeleteRevisionLayer(item);
                    return;
                }
            }
        }

        public void UpdateSummary(int id, string summary)
        {
            foreach (RevisionItem item in Project.Instance.History.Revisions)
            {
                if (item.ID == id)
                {
                    item.Summary = summary;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the edited item, or null when no entry has this ID. If the date text does not
        /// parse, the stored Date is left unchanged and the other fields are still updated.
        /// </summary>
        public RevisionItem UpdateSummary(int id, string rev, string date, string by, string summary)
        {
            foreach (RevisionItem item in Project.Instance.History.Revisions)
            {
                if (item.ID == id)
                {
                    item.Rev = rev;
                    item.By = by;
                    item.Summary = summary;
                    DateTime datetime = DateTime.Now;
                    if (DateTime.TryParse(date, out datetime))
                    {
                        item.Date = datetime;
                    }
                    return item;
                }
            }
            return null;
        }

        public void Save(string fileName)
        {
            using (XmlWriter writer = XmlWriter.Create(fileName))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("revisionhistory");
                writer.WriteStartElement("revisions");
                foreach (RevisionItem item in Revisions)
                {
                    writer.WriteStartElement("revision");
                    writer.WriteElementString("id", item.ID.ToString());
                    writer.WriteElementString("rev", item.Rev);
                    // The invariant culture keeps the stored text independent of the machine's
                    // regional settings.
                    writer.WriteElementString("date", item.Date.ToString("G", System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteElementString("by", item.By);
                    writer.WriteElementString("summary", item.Summary);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        public void Open(string fileName)
        {
            // The list is replaced before the file check, so a missing file leaves an empty
            // history and not the previous one.
            Revisions = new List<RevisionItem>();

            if (File.Exists(fileName))
            {
                XmlDocument document = new XmlDocument();
                document.Load(fileName);
                var nodes = ((XmlElement)document.SelectSingleNode("//revisionhistory")).GetChildNode("revisions");

                // Each child of "revisions" becomes one entry, in document order, matching the one
                // "revision" element per item that Save writes.
                foreach (XmlNode node in nodes)
                {
                    RevisionItem item = new RevisionItem();
                    item.ID = node.GetIntFromChildNode("id");
                    item.Rev = node.GetStringFromChildNode("rev");
                    item.Date = node.GetDateFromChildNode("date");
                    item.By = node.GetStringFromChildNode("by");
                    item.Summary = node.GetStringFromChildNode("summary");
                    Revisions.Add(item);
                }
            }
        }

        public void ClearHistory()
        {
            // Clearing CreatedBy makes the next AppendHistoryStateDuringSave record a new creator
            // and creation time.
            Project.Instance.Properties.CreatedBy = "";
            Project.Instance.Properties.Created = DateTime.Now;

            Revisions.Clear();
        }

        /// <summary>
        /// Reports a modal edit style, and EditValue returns the same fixed string whatever value
        /// it is given.
        /// </summary>
        internal class ChangeHistoryUITypeEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                string ret = "B";
                return ret;
            }
        }
    }
}
