/*
 * Builds a PDF of smart room data. After the user picks a save path, it groups the loaded smart
 * room type definitions into one SOO2DataManager per code type. It then emits a landscape section
 * for every combination of solution type, code type and configuration, each with a header title, a
 * sequence-of-operations table built from the configuration's bool columns, and a product table
 * built by filtering the loaded product list and adding fixed zone catalog entries. All styles are
 * named with the suffix returned by DefineStyles, so styles must exist before any table is added.
 * Cell text passes through GetWrappedText, which inserts line breaks from measured character
 * widths, and rendering runs on a background task while notifications report progress.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator {
   /// <summary>
   /// Keeps no per-run state except inProgress; the document, managers and product lookups are
   /// rebuilt on each PrintData call.
   /// </summary>
   public static class PrintSmartRoomData {
      /// <summary>
      /// Set for the whole of a PrintData run and cleared in its finally block, so a second call
      /// made while the first is awaiting its render returns at once after releasing its own task
      /// token.
      /// </summary>
      private static bool inProgress = false;

      /// <summary>
      /// Runs from the UI thread as async void, so callers cannot await it; any exception inside
      /// the try is reported through HandleError rather than thrown to the caller.
      /// </summary>
      public async static void PrintData() {
         var asyncToken = Project.Project.Instance.AsyncManager.RegisterTask("Begin");
         // With no token there is nothing to release later, so the method leaves before touching
         // inProgress.
         if (asyncToken == null) {
            return;
         }
         // A run is already in progress: the token registered just above must be released here,
         // because this return happens before the try and its finally block.
         if (inProgress) {
            Project.Project.Instance.AsyncManager.TaskComplete(asyncToken);
            return;
         }

         try {
            inProgress = true;
            string filePath = null;
            // Returning from inside the try when the dialog is cancelled still runs the finally
            // block, which clears inProgress and completes the token.
            using (var save = new SaveFileDialog()) {
               save.Filter = "pdf files (*.pdf)|*.pdf|All files (*.*)|*.*";
               save.RestoreDirectory = true;
               save.Title = "Save Smart Room Data";

               if (save.ShowDialog(Project.Project.Instance.ActiveDesigner) != DialogResult.OK) {
                  return;
               }
               filePath = save.FileName;
            }

            // The smart room JSON is read only when either list is missing; the second check
            // catches a read that still left either list null.
            if (Project.Project.Instance.JsonRuleLookup.smartRoom2Types == null || Project.Project.Instance.JsonRuleLookup.smartRoom2Products == null) {
               Project.Project.Instance.JsonRuleLookup.ReadJsonSmartRooms2();
            }
            if (Project.Project.Instance.JsonRuleLookup.smartRoom2Types == null || Project.Project.Instance.JsonRuleLookup.smartRoom2Products == null) {
               Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar("Failed to load smart room jsons!", AppUIController.NotificationType.Error, 0, true);
               return;
            }
            // Several type entries can share one CodeType; they all feed the same manager, which
            // is created and has its column groups initialized only the first time that code type
            // is seen.
            var dataMgrLookup = new Dictionary<string, SOO2DataManager>();
            foreach (var data in Project.Project.Instance.JsonRuleLookup.smartRoom2Types) {
               if (!dataMgrLookup.ContainsKey(data.CodeType)) {
                  var newMgr = new SOO2DataManager();
                  newMgr.InitializeColumnGroups();
                  dataMgrLookup.Add(data.CodeType, newMgr);
               }

               data.ConvertToConfig(dataMgrLookup[data.CodeType]);
            }

            // DefineStyles must run before any section is built, since every paragraph and table
            // below names its style by joining a prefix to the returned ID.
            var doc = new Document();
            string styleID = DefineStyles(doc);

            // Loop nesting fixes section order: all code types for the first solution, then the
            // next solution, and so on; code types sort with CompoundStringCompare, and
            // configurations follow their position in the manager's display-name list.
            foreach (var solution in BaseSmartRoomPanel.solutionTypes) {
               foreach (var codeType in dataMgrLookup.Keys.OrderBy(x => x, new CompoundStringCompare()).ToList()) {
                  var sortedConfigNames = dataMgrLookup[codeType].GetAllConfigurationDisplayNames();
                  foreach (var config in dataMgrLookup[codeType].GetAllConfigurations().OrderBy(d => sortedConfigNames.IndexOf(d.Name)).ToList()) {

                     // Each configuration gets its own section, so it starts on a new page with a
                     // page setup cloned from the document default and then overridden.
                     var section = doc.AddSection();
                     section.PageSetup = doc.DefaultPageSetup.Clone();
                     section.PageSetup.Orientation = MigraDocCore.DocumentObjectModel.Orientation.Landscape;
                     section.PageSetup.BottomMargin = ".5in";
                     section.PageSetup.LeftMargin = ".5in";
                     section.PageSetup.RightMargin = ".5in";
                     section.PageSetup.PageWidth = "11in";
                     section.PageSetup.PageHeight = "17in";
                     section.PageSetup.TopMargin = "1in";

                     // The title goes in the primary header, so it repeats on every page the
                     // section spans, in the form "<solution> - <code type> - <configuration
                     // display text>".
                     var paragraph = section.Headers.Primary.AddParagraph();
                     paragraph.Style = "Heading1" + styleID;
                     string text = $"{solution} - {codeType} - {config.displayText}";
                     paragraph.AddText(text);

                     paragraph = section.AddParagraph();
                     paragraph.Style = "Heading2" + styleID;
                     paragraph.AddText($"SEQUENCE OF OPERATIONS:");
                     AddSOOTable(section, dataMgrLookup[codeType], config, styleID);

                     paragraph = section.AddParagraph();
                     paragraph.Style = "Heading2" + styleID;
                     // The leading line break adds space between the sequence table and this
                     // heading.
                     paragraph.AddText($"\r\nALL POSSIBLE RECOMMENDED PRODUCTS:");
                     AddProdTable(section, dataMgrLookup[codeType], config, styleID, solution);
                  }
               }
            }

            // The document is fully built on this thread; only rendering and saving move to a
            // worker thread, and the await returns here before the completion notice replaces the
            // progress notice.
            Project.Project.Instance.ActiveDesigner.UI.CancelNotifications();
            Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar("Print Smart Room Data In Progress...", AppUIController.NotificationType.Info, 0, false);
            await Task.Run(() => {
               PrintPDF(doc, filePath);
            });
            Project.Project.Instance.ActiveDesigner.UI.CancelNotifications();
            Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar("Print Smart Room Data Complete!", AppUIController.NotificationType.Info, AppUIController.StandardNotificationTime, true);
         } catch (Exception ex) {
            Project.Project.Instance.UI.HandleError("Failed to Print Smart Room Data", ex, "PrintData()");
         } finally {
            inProgress = false;
            Project.Project.Instance.AsyncManager.TaskComplete(asyncToken);
         }
      }

      /// <summary>
      /// Renders the MigraDoc document to PDF pages, then closes and disposes the PDF document in
      /// the finally block whether rendering and saving succeeded or not.
      /// </summary>
      static void PrintPDF(Document doc, string filePath) {
         PdfSetup.Ensure();
         PdfDocumentRenderer renderer = new PdfDocumentRenderer();
         renderer.Document = doc;
         try {
            renderer.RenderDocument();
            // save the document...
            if (renderer.PageCount > 0) {
               // The file is written only when rendering produced at least one page.
               renderer.PdfDocument.Save(filePath);
            }
         } catch (Exception ex) {
            throw ex;
         } finally {
            renderer.PdfDocument.Close();
            renderer.PdfDocument.Dispose();
         }
      }

      /// <summary>
      /// Builds the recommended-products table for one configuration: an eight-column grid of four
      /// category/catalog pairs per row, filled from products whose solution matches and whose bool
      /// requirements agree with the configuration, plus zone catalogs chosen by the
      /// configuration's mode flags. The table is already attached to the section when it is
      /// returned.
      /// </summary>
      static Table AddProdTable(Section section, SOO2DataManager sooMgr, SOO2Configuration config, string styleID, string solution) {
         string smartSpace = solution.ToLowerInvariant();
         var table = section.AddTable();
         table.Style = "Table" + styleID;
         table.Borders.Visible = true;
         table.Borders.Color = Colors.LightGray;

         // Columns alternate a 1in category and a 2.5in catalog, four pairs wide, 14in in total.
         for (int i = 0; i < 4; i++) {
            table.AddColumn($"{1.0}in");
            table.AddColumn(Unit.FromInch(2.5));
         }
         Row row = table.AddRow();
         row.HeadingFormat = true;

         // Header labels sit on the even (category) and odd (catalog) indexes of the eight
         // columns.
         for (int i = 0; i < 8; i += 2) {
            row.Cells[i].AddParagraph("CATEGORY");
            row.Cells[i].VerticalAlignment = VerticalAlignment.Bottom;
            row.Cells[i].Format.Alignment = ParagraphAlignment.Center;
            row.Cells[i + 1].AddParagraph("CATALOG");
            row.Cells[i + 1].VerticalAlignment = VerticalAlignment.Bottom;
            row.Cells[i + 1].Format.Alignment = ParagraphAlignment.Left;
         }

         // Maps a panel name to the set of its catalog strings; the set collapses duplicate
         // catalogs coming from different product entries.
         var productLookup = new Dictionary<string, HashSet<string>>();
         foreach (var product in Project.Project.Instance.JsonRuleLookup.smartRoom2Products) {
            // Solution names are compared case-insensitively by lowering both sides with the
            // invariant culture.
            if (product.Solution.ToLowerInvariant() == smartSpace) {
               bool valid = true;
               // A product stays valid unless some RequiredTrue column holds a bool false; columns
               // the manager does not return, or whose value is not a bool, do not disqualify it.
               foreach (var reqTrue in product.RequiredTrue) {
                  var column = sooMgr.GetColumn(reqTrue);
                  if (column != null) {
                     var colVal = config.GetCellValue(column);
                     if (colVal is bool) {
                        bool boolVal = (bool)colVal;
                        if (!boolVal) {
                           valid = false;
                           break;
                        }
                     }
                  }
               }

               if (valid) {
                  // Checked only for products that passed the RequiredTrue test; the first bool
                  // true among the RequiredFalse columns rejects the product.
                  foreach (var reqFalse in product.RequiredFalse) {
                     var column = sooMgr.GetColumn(reqFalse);
                     if (column != null) {
                        var colVal = config.GetCellValue(column);
                        if (colVal is bool) {
                           bool boolVal = (bool)colVal;
                           if (boolVal) {
                              valid = false;
                              break;
                           }
                        }
                     }
                  }

                  if (valid) {
                     if (!productLookup.ContainsKey(product.Panel)) {
                        productLookup.Add(product.Panel, new HashSet<string>());
                     }
                     productLookup[product.Panel].Add(product.Catalog);
                  }
               }
            }
         }

         //Add any other lines manually (yuck)
         // zones pp16 for nlight wired and RPP20 for nlight air
         bool vacanct = false, occupant = false, twoLevel = false, fiveLevel = false, manFO = false, manDim = false;
         bool hasWetExt = false;
         // The flags below are read from the manager by configuration ID and column key; a value
         // that is not a bool leaves its flag false.
         var obj = sooMgr.GetCellValue(config.ID, "vacancy_mode");
         if (obj is bool) {
            bool boolVal = (bool)obj;
            vacanct = boolVal;
         }
         obj = sooMgr.GetCellValue(config.ID, "occupancy_mode");
         if (obj is bool) {
            bool boolVal = (bool)obj;
            occupant = boolVal;
            if (boolVal) {
               // The occupied level is read only when occupancy mode is on; twoLevel is set for
               // exactly 50 and fiveLevel for exactly 70, and any other int leaves both false.
               obj = sooMgr.GetCellValue(config.ID, "occupied_level");
               if (obj is int) {
                  int intVal = (int)obj;
                  twoLevel = intVal == 50;
                  fiveLevel = intVal == 70;
               }
            }
         }
         // manDim becomes true if any of the four dimming-related columns is true; each later
         // lookup runs only while manDim is still false.
         obj = sooMgr.GetCellValue(config.ID, "manual_dimming");
         if (obj is bool) {
            bool boolVal = (bool)obj;
            manDim = boolVal;
         }
         if (!manDim) {
            obj = sooMgr.GetCellValue(config.ID, "dl_dimming");
            if (obj is bool) {
               bool boolVal = (bool)obj;
               manDim = boolVal;
            }
         }
         if (!manDim) {
            obj = sooMgr.GetCellValue(config.ID, "scene_control");
            if (obj is bool) {
               bool boolVal = (bool)obj;
               manDim = boolVal;
            }
         }
         if (!manDim) {
            obj = sooMgr.GetCellValue(config.ID, "graphic_touchscreen");
            if (obj is bool) {
               bool boolVal = (bool)obj;
               manDim = boolVal;
            }
         }
         // With no dimming control, manFO is forced true; with dimming, it takes the manual_onoff
         // value, so both groups of zone catalogs can appear together. Example: scene_control true
         // and manual_onoff true gives manDim true and manFO true.
         manFO = !manDim;
         if (!manFO) {
            obj = sooMgr.GetCellValue(config.ID, "manual_onoff");
            if (obj is bool) {
               bool boolVal = (bool)obj;
               manFO = boolVal;
            }
         }
         // hasWetExt is true when either the exterior or the wet location column is true, and it
         // appends " LT" to every suffixed zone catalog below.
         obj = sooMgr.GetCellValue(config.ID, "exterior_location");
         if (obj is bool) {
            bool boolVal = (bool)obj;
            hasWetExt = boolVal;
         }
         if (!hasWetExt) {
            obj = sooMgr.GetCellValue(config.ID, "wet_location");
            if (obj is bool) {
               bool boolVal = (bool)obj;
               hasWetExt = boolVal;
            }
         }
         // Solution names are matched exactly here, unlike the case-insensitive product filter
         // above. The Zones set is created for either recognized solution even if no flag adds to
         // it, and an empty set yields no cells in the grid.
         if (solution == "nLight Wired") {
            productLookup.Add("Zones", new HashSet<string>());
            if (manFO) {
               // Vacancy and occupancy entries are independent, so a configuration with both modes
               // gets both groups of catalogs.
               if (vacanct) {
                  productLookup["Zones"].Add($"NPP16 EFP SA{(hasWetExt ? " LT" : "")}");
                  productLookup["Zones"].Add($"NPP16 ER EFP SA{(hasWetExt ? " LT" : "")}");
               }
               if (occupant) {
                  // Example: occupancy on at level 70 with hasWetExt false skips this branch and
                  // adds "NPP16 EFP PA70" and "NPP16 ER EFP PA70".
                  if (twoLevel) {
                     productLookup["Zones"].Add($"NPP16 EFP PA{(hasWetExt ? " LT" : "")}");
                     productLookup["Zones"].Add($"NPP16 ER EFP PA{(hasWetExt ? " LT" : "")}");
                  } else if (fiveLevel) {
                     productLookup["Zones"].Add($"NPP16 EFP PA70{(hasWetExt ? " LT" : "")}");
                     productLookup["Zones"].Add($"NPP16 ER EFP PA70{(hasWetExt ? " LT" : "")}");
                  } else {
                     productLookup["Zones"].Add($"NPP16 EFP{(hasWetExt ? " LT" : "")}");
                     productLookup["Zones"].Add($"NPP16 ER EFP{(hasWetExt ? " LT" : "")}");
                  }
               }
            }
            if (manDim) {
               if (vacanct) {
                  productLookup["Zones"].Add($"NPP16 D EFP SA{(hasWetExt ? " LT" : "")}");
                  productLookup["Zones"].Add($"NPP16 D ER EFP SA{(hasWetExt ? " LT" : "")}");
               }
               if (occupant) {
                  if (twoLevel) {
                     productLookup["Zones"].Add($"NPP16 D EFP PA{(hasWetExt ? " LT" : "")}");
                     productLookup["Zones"].Add($"NPP16 D ER EFP PA{(hasWetExt ? " LT" : "")}");
                  } else if (fiveLevel) {
                     productLookup["Zones"].Add($"NPP16 D EFP PA70{(hasWetExt ? " LT" : "")}");
                     productLookup["Zones"].Add($"NPP16 D ER EFP PA70{(hasWetExt ? " LT" : "")}");
                  } else {
                     productLookup["Zones"].Add($"NPP16 D EFP{(hasWetExt ? " LT" : "")}");
                     productLookup["Zones"].Add($"NPP16 D ER EFP{(hasWetExt ? " LT" : "")}");
                  }
               }
               // These are added for every dimming configuration regardless of vacancy or
               // occupancy mode; the last one never takes the suffix.
               productLookup["Zones"].Add($"NSP5 PCD ELV 120{(hasWetExt ? " LT" : "")}");
               productLookup["Zones"].Add($"NSP5 PCD 2W{(hasWetExt ? " LT" : "")}");
               productLookup["Zones"].Add($"NSP5 PCD 3W{(hasWetExt ? " LT" : "")}");
               productLookup["Zones"].Add($"NSP5 PCD MLV{(hasWetExt ? " LT" : "")}");
               productLookup["Zones"].Add($"PP16 SHUNT");
            }
         } else if (solution == "nLight Air") {
            productLookup.Add("Zones", new HashSet<string>());
            if (manFO) {
               productLookup["Zones"].Add($"RPP20 24V EFP G2");
               productLookup["Zones"].Add($"RPP20 24V ER EFP G2");
            }
            if (manDim) {
               productLookup["Zones"].Add($"RPP20 DS 24V EFP G2");
               productLookup["Zones"].Add($"RPP20 DS 24V ER EFP G2");
            }
         }
         // Each catalog fills one category/catalog pair; curCol steps by two and wraps to 0 after
         // index 6, starting a new row. Example: panel A with two catalogs and panel B with three
         // fill a full first row (A, A, B, B) and one pair of a second row, leaving its other six
         // cells empty.
         int curCol = 0;
         Row curRow = null;
         // Panels and the catalogs within each panel are sorted with CompoundStringCompare, so
         // grid order does not depend on dictionary or set order.
         foreach (string panelKey in productLookup.Keys.OrderBy(x => x, new CompoundStringCompare())) {
            foreach (string productCatalog in productLookup[panelKey].OrderBy(x => x, new CompoundStringCompare())) {
               if (curCol == 0) {
                  curRow = table.AddRow();
                  curRow.HeadingFormat = true;
               }
               AddCellToRow(curRow, panelKey, curCol);
               curRow.Cells[curCol].VerticalAlignment = VerticalAlignment.Bottom;
               curRow.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
               AddCellToRow(curRow, productCatalog, curCol + 1);
               curRow.Cells[curCol + 1].VerticalAlignment = VerticalAlignment.Bottom;
               curRow.Cells[curCol + 1].Format.Alignment = ParagraphAlignment.Left;
               curCol += 2;
               if (curCol >= 8) {
                  curCol = 0;
               }
            }
         }
         return table;
      }

      /// <summary>
      /// Builds the sequence-of-operations table for one configuration using only bool columns: a
      /// row of group titles, each merged across its columns, a row of upward-rotated column
      /// titles, and one row of this configuration's values. Returns null and adds nothing to the
      /// section when no group has a bool column.
      /// </summary>
      static Table AddSOOTable(Section section, SOO2DataManager sooMgr, SOO2Configuration config, string styleID) {
         var colGroups = new List<SOO2ColumnGroup>();
         // cols and colWidths are filled in step, so index i of colWidths is the width of cols[i];
         // the column-adding loop below depends on that.
         var colGroupIDs = sooMgr.GetColumnGroupIDsInDisplayedOrder();
         var cols = new List<SOO2Column>();
         var colGroupSpanLookup = new Dictionary<int, int>();
         var colWidths = new List<double>();
         foreach (var id in colGroupIDs) {
            var group = sooMgr.GetColumnGroup(id);
            if (group != null) {
               // Groups without bool columns are skipped entirely, so they get no header cell and
               // no span entry.
               var groupCols = group.GetAllColumns().Where(x => x.columnType == typeof(bool)).ToArray();
               if (groupCols.Length > 0) {
                  colGroups.Add(group);
                  colGroupSpanLookup.Add(id, groupCols.Length);
                  double colSumWidth = 0;
                  foreach (var col in groupCols) {
                     cols.Add(col);
                     colSumWidth += col.minWidth;
                  }
                  // A column's width in inches is its minWidth times .012, rounded to two places;
                  // when the columns together are narrower than the group's minWidth, the
                  // shortfall is shared evenly. Example: columns of 50 and 30 in a group of 100
                  // get an extra round(20*.012/2, 2) = 0.12 each, giving 0.72 and 0.48.
                  if (colSumWidth >= group.minWidth) {
                     foreach (var col in groupCols) {
                        var colWidth = Math.Round(col.minWidth * .012, 2);
                        colWidths.Add(colWidth);
                     }
                  } else {
                     var colWidth = Math.Round((group.minWidth - colSumWidth) * .012 / groupCols.Length, 2);
                     foreach (var col in groupCols) {
                        var newColWidth = Math.Round(col.minWidth * .012, 2) + colWidth;
                        colWidths.Add(newColWidth);
                     }
                  }
               }
            }
         }
         if (cols.Count <= 0) {
            return null;
         }

         var table = section.AddTable();
         table.Style = "Table" + styleID;
         table.Borders.Visible = true;
         table.Borders.Color = Colors.LightGray;

         for (int i = 0; i < cols.Count; i++) {
            table.AddColumn(Unit.FromInch(colWidths[i]));
         }
         Row row = table.AddRow();
         row.HeadingFormat = true;

         // MergeRight is the span minus one, so a group with three bool columns merges its first
         // cell with the next two, and curCol jumps past all three to the next group's first
         // column.
         int curCol = 0;
         foreach (var group in colGroups) {
            row.Cells[curCol].AddParagraph(group.displayText);
            row.Cells[curCol].VerticalAlignment = VerticalAlignment.Bottom;
            row.Cells[curCol].MergeRight = colGroupSpanLookup[group.ID] - 1;
            row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
            curCol += colGroupSpanLookup[group.ID];
         }

         row = table.AddRow();
         row.HeadingFormat = true;
         curCol = 0;
         foreach (var col in cols) {
            // Each title goes in a text frame as wide as its column and 1.75in tall, with its text
            // running upward.
            var textFrame = row.Cells[curCol].AddTextFrame();
            textFrame.Orientation = TextOrientation.Upward;
            textFrame.WrapFormat.Style = WrapStyle.None;
            textFrame.Width = row.Cells[curCol].Column.Width;
            textFrame.Height = "1.75in";
            textFrame.MarginBottom = ".02in";
            textFrame.Left = ShapePosition.Left;
            curCol++;
            textFrame.AddParagraph(col.displayText);
         }

         curCol = 0;
         row = table.AddRow();
         foreach (var col in cols) {
            // The value row; for the bool columns kept above, AddCellToRow prints X for true and
            // leaves false cells empty.
            AddCellToRow(row, sooMgr.GetCellValue(config, col), curCol);
            curCol++;
         }
         return table;
      }

      /// <summary>
      /// Writes one value into cell curCol according to its exact runtime type. True becomes a
      /// centered X and false adds nothing; ints and doubles show wrapped text unless zero; a
      /// non-blank SOOColor shades the cell with its ARGB color instead of adding text; anything
      /// else is shown through ToString. A null value leaves the cell untouched.
      /// </summary>
      static void AddCellToRow(Row row, object val, int curCol) {
         if (val != null) {
            if (val.GetType() == typeof(bool)) {
               bool boolVal = (bool)val;
               if (boolVal) {
                  row.Cells[curCol].AddParagraph("X");
                  row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                  row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
               }
            } else if (val.GetType() == typeof(int)) {
               int intVal = (int)val;
               if (intVal != 0) {
                  // The width passed on is the column width in inches times 100, and the overload
                  // below then removes 5 before and 5 after, so a 0.72in column leaves 62.
                  var text = GetWrappedText(val.ToString(), row.Table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11);
                  row.Cells[curCol].AddParagraph(text);
                  row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                  row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
               } else {
                  row.Cells[curCol].AddParagraph("");
                  row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                  row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
               }
            } else if (val.GetType() == typeof(double)) {
               double dblVal = (double)val;
               if (dblVal != 0) {
                  var text = GetWrappedText(val.ToString(), row.Table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11);
                  row.Cells[curCol].AddParagraph(text);
                  row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                  row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
               } else {
                  row.Cells[curCol].AddParagraph("");
                  row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                  row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
               }
            } else if (val is SOO2DataManager.SOOColor) {
               var soocolor = (SOO2DataManager.SOOColor)val;
               if (soocolor.IsBlank) {
                  row.Cells[curCol].AddParagraph("");
                  row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                  row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
               } else {
                  row.Cells[curCol].Shading.Color = new MigraDocCore.DocumentObjectModel.Color(soocolor.Color.A, soocolor.Color.R, soocolor.Color.G, soocolor.Color.B);
               }
            } else {
               var text = GetWrappedText(val.ToString(), row.Table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11);
               row.Cells[curCol].AddParagraph(text);
               row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
               row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
            }
         }
      }

      /// <summary>
      /// Reduces the width by the two spacing values and builds a System.Drawing font from the
      /// name, size and style before delegating to the measuring overload.
      /// </summary>
      static string GetWrappedText(string original, double columnWidth, double spaceBefore, double spaceAfter, string fontName, double fontSize, FontStyle fontStyle = FontStyle.Regular, bool trimWhitespace = true, bool avoidWordSplits = true) {
         return GetWrappedText(original, columnWidth - spaceBefore - spaceAfter, new System.Drawing.Font(fontName, (float)(fontSize), fontStyle), trimWhitespace, avoidWordSplits);
      }

      /// <summary>
      /// Walks the string one character at a time, subtracting each character's measured width from
      /// the space left on the current line, and inserts a line break when that space goes
      /// negative. With avoidWordSplits it remembers where the current word started and rewinds to
      /// break before that word instead of inside it. Tabs are dropped, and null or blank input
      /// returns an empty string.
      /// </summary>
      static string GetWrappedText(string original, double columnWidth, System.Drawing.Font font, bool trimWhitespace = true, bool avoidWordSplits = true) {
         if (string.IsNullOrWhiteSpace(original)) {
            return "";
         }

         string processed = "";
         var tempColumnWidth = columnWidth;
         // Breaks inserted here use \r\n when the input already contains \r\n, and \n otherwise.
         var containsMultilineLFCR = original.Contains("\r\n");
         var firstChar = true; //only relevant if trimWhitespace is true
         // lastWordSplit is the output as it stood just before the latest space that followed a
         // non-space; idxWordSplit is the input index where the current word began, or -1 when no
         // start is known on this line.
         string lastWordSplit = "";
         int idxWordSplit = -1;

         for (int i = 0; i < original.Length; i++) {
            char c = original[i];
            // Existing breaks are kept unless they would come at the start of a line, so leading
            // breaks are dropped; a kept \n resets the line width and word tracking.
            if (c == '\r') {
               if (!firstChar) {
                  processed += "\r";
               }
               continue;
            } else if (c == '\n') {
               if (!firstChar) {
                  processed += '\n';
                  firstChar = true;
                  idxWordSplit = -1;
                  tempColumnWidth = columnWidth;
               }
               continue;
            }

            // Spaces at the start of a line are skipped before measuring when trimWhitespace is
            // set.
            if (trimWhitespace && firstChar && c == ' ') {
               continue;
            } else if (c == '\t') {
               continue;
            }

            var charWidth = Project.Project.Instance.TextBoundsHelper.GetCharWidth(font, c);
            tempColumnWidth -= charWidth;

            // The character does not fit. A character that would be first on its line is kept
            // anyway, so every line holds at least one character.
            if (tempColumnWidth < 0) {
               if (firstChar) {
                  processed += c;
               } else {
                  if (trimWhitespace && (c == ' ' || c == '\t')) {
                     tempColumnWidth = columnWidth;
                     processed += string.Format("{0}", containsMultilineLFCR ? "\r\n" : "\n");
                     firstChar = true;
                     idxWordSplit = -1;
                     continue;
                  } else if (avoidWordSplits && idxWordSplit >= 0) {
                     tempColumnWidth = columnWidth;
                     processed = string.Format("{0}{1}", lastWordSplit, containsMultilineLFCR ? "\r\n" : "\n");
                     i = idxWordSplit - 1;
                     firstChar = true;
                     idxWordSplit = -1;
                     continue;
                  } else {
                     // With no word start to return to, the break goes right before this
                     // character, splitting the word.
                     processed += string.Format("{0}{1}", containsMultilineLFCR ? "\r\n" : "\n", c);
                  }
               }
               // The overflowing character now begins the new line, so its width is taken from the
               // fresh line.
               tempColumnWidth = columnWidth - charWidth;
            } else {
               // While text fits, a space after a non-space records a snapshot and clears the word
               // start, and the first non-space after a space records the new word's index.
               if (avoidWordSplits && processed.Length > 0) {
                  if (c == ' ' || c == '\t') {
                     if (processed[processed.Length - 1] != ' ' && processed[processed.Length - 1] != '\t') {
                        idxWordSplit = -1;
                        lastWordSplit = processed;
                     }
                  } else if (!firstChar) {
                     if (processed[processed.Length - 1] == ' ' || processed[processed.Length - 1] == '\t') {
                        idxWordSplit = i;
                     }
                  }
               }

               processed += c;
            }
            firstChar = false;
         }

         return processed;
      }

      /// <summary>
      /// Creates a fresh GUID as the base style name, so each generated document gets its own style
      /// set. The table, reference and heading styles all inherit from that base, which inherits
      /// from Normal and sets Tahoma. Callers join "Table", "Heading1" or "Heading2" to the
      /// returned ID to apply a style.
      /// </summary>
      static string DefineStyles(Document document) {
         string styleID = System.Guid.NewGuid().ToString();

         // Default Style
         Style style = document.Styles.AddStyle(styleID, "Normal");
         style.Font.Name = "Tahoma";

         // Table Style
         Style tableStyle = document.Styles.AddStyle("Table" + styleID, styleID);
         tableStyle.Font.Size = 11;
         tableStyle.ParagraphFormat.SpaceBefore = ".05in";
         tableStyle.ParagraphFormat.SpaceAfter = ".05in";

         Style refStyle = document.Styles.AddStyle("Reference" + styleID, styleID);
         refStyle.ParagraphFormat.SpaceBefore = ".2in";
         refStyle.ParagraphFormat.SpaceAfter = ".2in";
         refStyle.ParagraphFormat.TabStops.AddTabStop("16cm", MigraDocCore.DocumentObjectModel.TabAlignment.Right);

         // Heading1 Style
         Style style1 = document.Styles.AddStyle("Heading1" + styleID, styleID);
         style1.Font.Size = 16;
         style1.Font.Bold = true;
         style1.Font.Underline = Underline.Single;
         style1.Font.Color = Colors.Black;
         // A plain number here is taken as points, while the other spacing values use inch
         // strings.
         style1.ParagraphFormat.SpaceAfter = 6;
         style1.ParagraphFormat.Alignment = ParagraphAlignment.Center;

         // Heading2 Style
         Style style2 = document.Styles.AddStyle("Heading2" + styleID, styleID);
         style2.Font.Size = 12;
         style2.Font.Bold = true;
         style2.ParagraphFormat.PageBreakBefore = false;
         return styleID;
      }
   }
}
