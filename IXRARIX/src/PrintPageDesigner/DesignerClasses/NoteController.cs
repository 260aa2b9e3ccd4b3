/*
 * Manages reusable note templates for the print designer. It picks a common and a user template
 * folder from the file type, with XML using Notes and DWG using CADNotes. It runs the dialogs for
 * choosing or saving notes and reads and writes the XML note format. A note chosen in the manager
 * dialog is placed by running the designer command "PlaceNote" or "PlaceDWGNote" with that note's
 * file path. Save writes title, body, size and fixed border and colour values. The readers take
 * back only the title, body, width and height.
 */
using DevComponents.DotNetBar.Controls;

using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Common;
using IXRARIX.PrintPageDesigner.Commands;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using System;
using System.Xml;

namespace IXRARIX.PrintPageDesigner.DesignerClasses
{
    public class NoteController
    {
        public enum fileType { xml, dwg };
        public fileType FileType { get; set; }
        public PrintDesigner designer;
        public string CommonNotePath { get; set; }
        public string UserNotePath { get; set; }

        public NoteController(PrintDesigner designer, fileType fileType)
        {
            this.designer = designer;
            FileType = fileType;
            // Folder paths are built by plain concatenation and end in a backslash, so a file name
            // can be appended directly.
            if (FileType == fileType.xml)
            {
                CommonNotePath = Project.Project.Instance.Properties.CommonApplicationPath + "Templates\\Common\\Notes\\";
                UserNotePath = Project.Project.Instance.Properties.CommonApplicationPath + "Templates\\User\\Notes\\";
            }
            else
            {
                CommonNotePath = Project.Project.Instance.Properties.CommonApplicationPath + "Templates\\Common\\CADNotes\\";
                UserNotePath = Project.Project.Instance.Properties.CommonApplicationPath + "Templates\\User\\CADNotes\\";
            }
        }

        public void ShowNoteManager()
        {
            using (frmNotes noteManager = new frmNotes(this))
            {
                noteManager.TitleText = (FileType == fileType.xml) ? "Manage Notes" : "Manage Details";
                var result = noteManager.ShowDialog(designer);
                // Something is placed only when the dialog returns OK and a note is selected.
                // Cancel or an empty selection does nothing.
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    if (noteManager.selectedNote != null)
                    {
                        // The selected note's runtime type picks the command. A selection of any
                        // other type is ignored.
                        if (noteManager.selectedNote is frmNotes.XMLNote t)
                        {
                            designer.ExecuteCommand(0, new CommandArgs(0, "PlaceNote", t.filepath));
                        }
                        else if (noteManager.selectedNote is frmNotes.DWGNote p)
                        {
                            designer.ExecuteCommand(0, new CommandArgs(0, "PlaceDWGNote", p.filepath));
                        }
                    }
                }
            }
        }

        public void SaveNoteDialog(NotePageItem note)
        {
            using (ManageNotes m = new ManageNotes(this, note))
            {
                m.controller = this;
                m.TitleText = (FileType == fileType.xml) ? "Manage Notes" : "Manage Details";
                m.ShowDialog(designer);
            }
        }

        public void Save(NotePageItem note, string fileName)
        {
            try
            {
                // XmlWriter.Create overwrites an existing file of the same name. Border width and
                // all three colours are written as constants, not taken from the note.
                using (XmlWriter xw = XmlWriter.Create(fileName))
                {
                    xw.WriteStartDocument();
                    xw.WriteStartElement("notepageitem");
                    xw.WriteElementString("title", note.Title);
                    xw.WriteElementString("body", note.Body);
                    xw.WriteElementString("width", note.Width.ToString());
                    xw.WriteElementString("height", note.Height.ToString());
                    xw.WriteElementString("borderwidth", "1");
                    xw.WriteElementString("bordercolor", XMLHelper.ColorToString(System.Drawing.Color.Black));
                    xw.WriteElementString("backcolor", XMLHelper.ColorToString(System.Drawing.Color.White));
                    xw.WriteElementString("textcolor", XMLHelper.ColorToString(System.Drawing.Color.Black));
                    // WriteEndDocument also closes the still-open notepageitem element.
                    xw.WriteEndDocument();
                }

            }
            catch (Exception ex)
            {
                // Failures go to the designer's error UI and are not rethrown, so callers cannot
                // tell that the save failed.
                designer.UI.HandleError("Cannot save note.", ex);
            }
        }



        /// <summary>
        /// If anything throws while loading or reading, the catch swallows it and the method
        /// returns ("", "", -1, -1). A width of -1 therefore marks a failed read.
        /// </summary>
        public static (string title, string body, int width, int height) ReadNoteFromFile(string fileName)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                // With a null resolver, the document does not fetch external DTDs or entities
                // while loading.
                xml.XmlResolver = null;
                xml.Load(fileName);
                // The XPath "//notepageitem" matches the first element of that name anywhere in
                // the document.
                XmlElement eNote = (XmlElement)xml.SelectSingleNode("//notepageitem");

                string title = XMLHelper.GetStringFromChildNode(eNote, "title");
                string body = XMLHelper.GetStringFromChildNode(eNote, "body");
                int width = XMLHelper.GetIntFromChildNode(eNote, "width");
                int height = XMLHelper.GetIntFromChildNode(eNote, "height");
                return (title, body, width, height);
            }
            catch
            {

            }
            return ("","",-1,-1);
        }

        /// <summary>
        /// The note is created before the try block, so a failed read returns a note that still has
        /// its defaults or only the fields set before the exception. It does not return a sentinel.
        /// </summary>
        public NotePageItem OpenFromFile(string fileName)
        {
            NotePageItem note = new NotePageItem(designer.PageItems);
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.Load(fileName);
                XmlElement eNote = (XmlElement)xml.SelectSingleNode("//notepageitem");


                note.Title = XMLHelper.GetStringFromChildNode(eNote, "title");
                note.Body = XMLHelper.GetStringFromChildNode(eNote, "body");
                note.Width = XMLHelper.GetIntFromChildNode(eNote, "width");
                note.Height = XMLHelper.GetIntFromChildNode(eNote, "height");

            }
            catch (Exception)
            {
                
            }
            return note;
        }


    }
}
