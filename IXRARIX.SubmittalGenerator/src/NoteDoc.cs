/*
 * Builds a notes PDF with MigraDocCore: it registers styles, then lays out a portrait letter page
 * with an optional logo, the document name, a red banner, a date, and the project title and
 * location. After that it lists the notes, either as a two-column table or as labelled paragraphs
 * with bullet lines. Notes come from the Notes list, which ReadNoteJSON can fill. In table mode
 * with ProjectNotes set, they come from the project's key notes instead. ApplyRulesToNotes sets
 * each note's Visible flag by matching its comma-separated catalog terms against the project's
 * catalogs, and rendering skips hidden notes and notes with blank content. CreatePage refers to
 * styles by the styleID-suffixed names that DefineStyles registers.
 */
using IXRARIX.BaseDesigner.KeyNoteManager;
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.SubmittalGenerator
{
    using Project = IXRARIX.Project.Project;

    public class NoteDoc : BaseRenderedPDF
    {
        public NoteEditor Editor;
        /// <summary>
        /// When true, isComplete also counts the project's key notes, and table rendering replaces
        /// Notes with copies of them.
        /// </summary>
        public bool ProjectNotes;
        /// <summary>
        /// Selects the labelled-paragraph layout in CreatePage instead of the two-column table.
        /// </summary>
        public bool UseParagraphFormat;


        public NoteDoc( string name, bool include )
            : base( name, include )
        {     
            Notes = new BindingList<SubmittalNote>();
            // Lets a bound BindingList create new rows through SubmittalNote's parameterless
            // constructor.
            Notes.AllowNew = true;
        }

        /// <summary>
        /// Leaves Notes null, so every later use of Notes checks for null first.
        /// </summary>
        private NoteDoc()
        {     
        }

        public BindingList<SubmittalNote> Notes { get; set; }

        /// <summary>
        /// Counts notes without looking at Visible or Content, so a list of only hidden or blank
        /// notes still reports complete.
        /// </summary>
        public override bool isComplete()
        {
            if (Notes != null && Notes.Count() > 0)
                return true;            
            
            if (ProjectNotes &&  Project.Instance.KeyNoteManager.GetProjectNotes().Count() > 0)
                return true;

            return false;
        }

        internal override void DefineStyles( Document document )
        {
			// Normal
			document.Styles.AddStyle( styleID, "Normal" ).Font.Name = FontName;


            // Each style name carries the styleID suffix and is based on the styleID style, so
            // several documents can share one MigraDoc Document without name clashes.
            Style tablestyle = document.Styles.AddStyle( "Table" + styleID, styleID );
            tablestyle.Font.Name = FontName;
            tablestyle.Font.Size = 12;
            tablestyle.ParagraphFormat.SpaceBefore = ".2in";
            tablestyle.ParagraphFormat.SpaceAfter = ".1in";         
       
            Style notestyle = document.Styles.AddStyle( "Reference" + styleID, styleID );          
            notestyle.ParagraphFormat.SpaceBefore = ".2in";
            notestyle.ParagraphFormat.SpaceAfter = ".2in";
            // The right-aligned tab sits at 16cm, inside the 7in (about 17.8cm) text width that
            // CreatePage sets.
            notestyle.ParagraphFormat.TabStops.AddTabStop( "16cm", TabAlignment.Right );
 
            Style header1style = document.Styles.AddStyle( "Heading1" + styleID, styleID );
            header1style.Font.Name = FontName;
            header1style.Font.Size = 16;
            header1style.Font.Bold = true;
            header1style.Font.Color = Colors.Black;
            header1style.ParagraphFormat.SpaceAfter = 6;
            header1style.ParagraphFormat.Alignment = ParagraphAlignment.Center;


            Style headerRedstyle = document.Styles.AddStyle( "HeadingRed" + styleID, styleID );
            headerRedstyle.Font.Name = FontName;
            headerRedstyle.Font.Size = 14;
            headerRedstyle.Font.Bold = true;
            headerRedstyle.Font.Color = Colors.Red;
            headerRedstyle.ParagraphFormat.SpaceAfter = 6;
            headerRedstyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style header2style = document.Styles.AddStyle( "Heading2" + styleID, styleID );
            header2style.Font.Size = 12;
            header2style.Font.Bold = true;
            header2style.ParagraphFormat.PageBreakBefore = false;
            header2style.ParagraphFormat.SpaceBefore = 6;
            header2style.ParagraphFormat.SpaceAfter = 6;
           
            // This is the only style registered without the styleID suffix, and CreatePage refers
            // to it by the plain name "Date".
            Style datestyle = document.Styles.AddStyle( "Date", styleID );
            datestyle.Font.Size = 8;
            datestyle.Font.Color = Colors.Black;
            datestyle.ParagraphFormat.SpaceBefore = 4;
            datestyle.ParagraphFormat.SpaceAfter = 4;
            datestyle.ParagraphFormat.Alignment = ParagraphAlignment.Right;

            Style bulletlist = document.AddStyle( "BulletList" + styleID, styleID );
            bulletlist.ParagraphFormat.LeftIndent = ".25in";
            bulletlist.Font.Size = 12;           
            // ContinuePreviousList keeps consecutive bullet paragraphs in one list rather than
            // restarting each one.
            bulletlist.ParagraphFormat.ListInfo = new ListInfo
                                                       {
                                                           ContinuePreviousList = true,
                                                           ListType = ListType.BulletList1
                                                       };

            Style notebody = document.Styles.AddStyle( "Content" + styleID, styleID );
            notebody.Font.Size = 12;     
            notebody.ParagraphFormat.SpaceBefore = 2;
            notebody.ParagraphFormat.SpaceAfter = 2;

            Style noteLabel = document.Styles.AddStyle( "Label" + styleID, styleID );
            noteLabel.Font.Bold = true;
            noteLabel.Font.Size = 12;
            noteLabel.ParagraphFormat.SpaceBefore = ".25in";
            noteLabel.ParagraphFormat.SpaceAfter = 2;         
        }

        internal override void CreatePage( Document document )
        {
         
            Section section = document.AddSection();
            // Cloning keeps the margin and size changes below from altering the document's default
            // page setup.
            section.PageSetup = document.DefaultPageSetup.Clone();
            section.PageSetup.Orientation = Orientation.Portrait;
            section.PageSetup.TopMargin = ".5in";
            section.PageSetup.BottomMargin = ".5in";
            section.PageSetup.LeftMargin = ".5in";
            section.PageSetup.RightMargin = ".5in";
            section.PageSetup.PageWidth = "8.5in";
            section.PageSetup.PageHeight = "11in";
            // The logo goes only into the first-page header, so later pages have no header image.
            section.PageSetup.DifferentFirstPageHeaderFooter = true;

            // A missing or nonexistent logo path skips the image, and the page is built without
            // it.
            if (File.Exists(Project.Instance.Properties.ProjectLogoPath))
            {
                Image image1 = section.Headers.FirstPage.AddImage(Project.Instance.Properties.ProjectLogoPath);
                   image1.Height = ".33in";
                   image1.LockAspectRatio = true;
                   // Anchored to the margin's top-left with TopBottom wrap, so text starts below
                   // the image rather than beside it.
                   image1.RelativeVertical = RelativeVertical.Line;
                   image1.RelativeHorizontal = RelativeHorizontal.Margin;
                   image1.Top = ShapePosition.Top;
                   image1.Left = ShapePosition.Left;
                   image1.WrapFormat.Style = WrapStyle.TopBottom;
            }

            Paragraph header1 = section.AddParagraph();
            header1.Style = "Heading1" + styleID;
            header1.AddText( Name );

            Paragraph headerred = section.AddParagraph();
            headerred.Style = "HeadingRed" + styleID;
            headerred.AddText( "***Important***" );

            Paragraph date = section.AddParagraph();
            date.Style = "Date";
            date.AddText( DateString );

            Paragraph header2 = section.AddParagraph();
            header2.Style = "Heading2" + styleID;
            header2.AddText( String.Format("Project Name: {0}",Project.Instance.Properties.Title) );

            Paragraph address = section.AddParagraph();
            address.Style = "Heading2" + styleID;
            address.AddText( String.Format( "Location: {0}",Project.Instance.Properties.FullAddress ) );

            if ( !UseParagraphFormat )
            {
                #region Notes Table Printing
                Table table = section.AddTable();
                table.KeepTogether = false;
                table.Style = "Table" + styleID;
                table.Borders.Visible = false;
                // The column widths are 0.75in + 6.25in = 7in, which equals the 8.5in page minus
                // the two 0.5in margins.
                table.AddColumn( ".75in" ).Format.Alignment = ParagraphAlignment.Left;
                table.AddColumn( "6.25in" ).Format.Alignment = ParagraphAlignment.Left;

                if ( ProjectNotes )
                {
                    // Copies the key notes into fresh SubmittalNote objects, which default to
                    // Visible, so visibility set earlier on Notes does not carry over once Notes
                    // is replaced.
                    var notelist = new BindingList<SubmittalNote>();
                    var pnotes = Project.Instance.KeyNoteManager.GetProjectNotes();

                    foreach ( var pnote in pnotes )
                    {
                        notelist.Add( new SubmittalNote() { Label = pnote.Label, Content = pnote.Content } );
                    }

                    Notes = notelist;
                }
                

                // The counter advances only for rendered notes. For example, with note 1 hidden
                // and note 2 shown, note 2 is printed as "Note 1".
                int noteIndex = 1;
                if ( Notes != null )
                {
                    foreach ( var note in Notes )
                    {
                        if ( !String.IsNullOrWhiteSpace( note.Content ) && note.Visible )
                        {
                            Row row = table.AddRow();
                            string notelabel = GetWrappedText( String.Format( "Note {0}", noteIndex ), 75, 0.0, 0.0, FontName, 12, System.Drawing.FontStyle.Regular, true, true );
                        
                            // A label replaces the number only in ProjectNotes mode and is shown
                            // as "Note <label>". The counter still advances for labelled notes.
                            if (ProjectNotes && !String.IsNullOrEmpty(note.Label))
                               notelabel = GetWrappedText(String.Format("Note {0}", note.Label), 75, 0.0, 0.0, FontName, 12, System.Drawing.FontStyle.Regular, true, true);

                            row.Cells[0].AddParagraph( notelabel );
                            row.Cells[0].Format.Alignment = ParagraphAlignment.Left;
                            
                            string notecontent = GetWrappedText( note.Content, 625, 5, 5, FontName, 12, System.Drawing.FontStyle.Regular, true, true );

                            row.Cells[1].AddParagraph( notecontent );
                            row.Cells[1].Format.Alignment = ParagraphAlignment.Left;

                            
                            noteIndex++;
                        }

                    }
                }
                #endregion
            }
            else
            {
                if ( Notes != null )
                {
                    // In this layout Notes is used as it stands, even when ProjectNotes is set.
                    int noteIndex = 1;
                 
                    foreach ( var note in Notes )
                    {
                        if ( !String.IsNullOrWhiteSpace( note.Content ) && note.Visible )
                        {

                            // Unlabelled notes are numbered, while labelled notes print their
                            // label bare and do not advance the count. For example, labelled "A",
                            // then two unlabelled notes, print as "A", "Note 1", "Note 2".
                            if(String.IsNullOrEmpty(note.Label))
                            {
                                Paragraph para = section.AddParagraph(String.Format("Note {0}", noteIndex));
                                para.Style = "Label" + styleID;
                                noteIndex++;
                            }
                            else
                            {
                                Paragraph para = section.AddParagraph(note.Label);
                                para.Style = "Label" + styleID;
                            }

                            // Multi-line content becomes one bullet per line. Trim also drops a
                            // trailing '\r', so "a\r\nb" yields the bullets "a" and "b", and tabs
                            // are removed.
                            if (HasList(note.Content))
                            {
                                foreach (var notePart in GetListParts(note.Content))
                                {
                                    Paragraph paraContent2 = section.AddParagraph(notePart.Replace("\n", string.Empty).Replace("\t", string.Empty).Trim());
                                    paraContent2.Style = "BulletList" + styleID;
                                }
                            }
                            else
                            {
                                // Single-line content is still styled as one bullet item.
                                Paragraph paraContent = section.AddParagraph( note.Content, "BulletList" + styleID );
                            }
                        }
                    }
                }

                
            }
        }

        /// <summary>
        /// Only '\n' counts as a line break, and null content returns false.
        /// </summary>
        private bool HasList(string content)
        {
            if (content != null && content.Contains("\n"))
                return true;

            return false;
        }

        private string[] GetListParts(string content)
        {
            return content.Split('\n');
        }

        /// <summary>
        /// A missing file, a null JSON result or any exception while reading or parsing leaves
        /// Notes as it was. Notes is replaced only after a successful parse.
        /// </summary>
        public void ReadNoteJSON(string filepath)
        {
            if (File.Exists(filepath))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(filepath))
                    {
                        var result = JsonConvert.DeserializeObject<List<SubmittalNote>>(reader.ReadToEnd());

                        if (result != null)
                        {
                            Notes = new BindingList<SubmittalNote>(result);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string e = ex.Message;
                }
            
            }
        }

        /// <summary>
        /// Takes the Catalog of each design quantity the product manager returns and hands the list
        /// to the catalog-based overload.
        /// </summary>
        public void ApplyRulesToNotes(ProductManager schedule)
        {
            List<string> catalogs = new List<string>();
            var schedules = schedule.GetDesignQuantities(null, ProductManager.SortingType.ByProduct, true, true, true, true, false, false, true);
            foreach (var item in schedules)
            {
                catalogs.Add(item.Catalog);
            }
            
           ApplyRulesToNotes(catalogs);
        }

        public void ApplyRulesToNotes(List<string> catalogs)
        {          
            // A null catalog list changes no note's visibility.
            if (catalogs != null)
            {
               // Lowercases the caller's list in place. Together with the lowercased search terms,
               // this makes the ordinal Contains checks case-insensitive.
               for(int i = 0; i < catalogs.Count; i++)
                    catalogs[i] = catalogs[i].ToLowerInvariant();
                
                if (Notes != null && Notes.Count > 0)
                {
                    List<SubmittalNote> notelist = new List<SubmittalNote>();
                    foreach( SubmittalNote note in Notes)
                    {
                        // Notes without a CatalogContainsAny rule keep whatever Visible value they
                        // already have.
                        if (!String.IsNullOrEmpty(note.CatalogContainsAny))
                        {
                            string[] catalogContainsTerms = SearchTermPrepare(note.CatalogContainsAny);                            
                            // For example, catalogs ["abc-100", "abd-200"] with contains "ab"
                            // match both, and does-not-contain "200" removes "abd-200". That
                            // leaves ["abc-100"], so the note is shown.
                            string[] found = CatalogMatch(catalogs, catalogContainsTerms);
                            if (!String.IsNullOrEmpty(note.CatalogDoesNotContainAny))
                            {
                                string[] notContainTerms = SearchTermPrepare(note.CatalogDoesNotContainAny);
                                // The exclusion only filters catalogs that already matched, so a
                                // does-not-contain rule without any match on the contains side
                                // cannot make a note visible.
                                found = found.Except(CatalogMatch(found, notContainTerms)).ToArray();
                            }
                            if (found.Length > 0)
                            {
                                note.Visible = true;
                            }
                            else
                            {
                                note.Visible = false;
                            }
                        }
                                             
                    }                  
                }
            }
            
        }

        /// <summary>
        /// Returns each catalog that contains at least one term, with duplicates removed by the
        /// set. An empty term, as produced by "a,,b", is contained in every catalog and matches
        /// them all.
        /// </summary>
        static string [] CatalogMatch(IList<string> catalogs, IList<string> searchTerms)
        {
            HashSet<string> matchCatalogs = new HashSet<string>();
            foreach(string search in searchTerms)
            {
                foreach (string catalog in catalogs)
                {
                    if (catalog.Contains(search))
                        matchCatalogs.Add(catalog);
                }
            }
            return matchCatalogs.ToArray();
        }

        static string[] CatalogDoesNotMatch(IList<string> catalogs, IList<string> searchTerms)
        {
            HashSet<string> matchCatalogs = new HashSet<string>();
            foreach (string search in searchTerms)
            {
                foreach (string catalog in catalogs)
                {
                    if (!catalog.Contains(search))
                        matchCatalogs.Add(catalog);
                }
            }
            return matchCatalogs.ToArray();
        }

        /// <summary>
        /// Input without a comma becomes one lowercased term that keeps its surrounding spaces.
        /// With commas, each piece is trimmed, so "Abc, DEF" gives ["abc", "def"].
        /// </summary>
        static string[] SearchTermPrepare(string searchTerms)
        {
            if (searchTerms.IndexOf(',') < 0)            
                return new string[] { searchTerms.ToLowerInvariant() };
            
            List<string> searchTermsSplit = new List<string>();

            foreach (string searchTerm in searchTerms.Split(','))
            {
                searchTermsSplit.Add(searchTerm.Trim().ToLowerInvariant());
            }
            return searchTermsSplit.ToArray();
        }

        public class SubmittalNote
        {
            /// <summary>
            /// Defaults make a new note visible with empty text, so rendering skips it until
            /// Content is filled.
            /// </summary>
            public SubmittalNote()
            {               
                Visible = true;
                Content = "";
                Label = "";
            }

            public bool Visible { get; set; }
            /// <summary>
            /// Browsable(false) hides this property from grids and designers that honour
            /// BrowsableAttribute, leaving Visible and Content as the editable columns.
            /// </summary>
            [Browsable(false)]
            public string Label { get; set; }
            public string Content { get; set; }
            [Browsable(false)]
            public string CatalogContainsAny { get; set; }
            [Browsable(false)]
            public string CatalogDoesNotContainAny { get; set; }
        }
    }
}
