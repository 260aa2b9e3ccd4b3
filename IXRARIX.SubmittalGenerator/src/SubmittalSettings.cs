/*
 * Builds, keeps current, saves and prints a submittal: an ordered list of sections, where each
 * section may hold its own list of pages. CreateDefaultPages lays out a default list, and
 * UpdateProductPages reconciles it with the project's product quantities by adding or removing
 * brand package sections and putting back standard pages that are missing. Open loads the saved
 * settings and converts older section types, and Save writes them back and prunes unreferenced
 * files. PrintPages generates each included, complete section's PDF in parallel, then flattens the
 * tree, renders document-based sections, assigns start page numbers and merges everything into one
 * PdfSharpCore document. Problems found while merging and saving are collected into
 * CreationReport, and progress goes out through the SubmittalStatusUpdate event.
 */
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static IXRARIX.SubmittalGenerator.PackageDoc;
using System.Drawing.Imaging;
using MigraDocCore.DocumentObjectModel.Shapes;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;

namespace IXRARIX.SubmittalGenerator
{
	/// <summary>
	/// Most members read project data, paths and managers from the shared Project.Project.Instance,
	/// so that instance must be loaded before any of them are called.
	/// </summary>
	public class SubmittalSettings
	{
		public string Name { get; set; }
		/// <summary>
		/// Copied onto every included section and its pages just before printing; Open sets it to
		/// the current time on every load.
		/// </summary>
		public DateTime Date { get; set; }
		/// <summary>
		/// Top-level sections in print order. UpdateProductPages, FindPage and CleanupSubmittal do
		/// nothing while it is null, so CreateDefaultPages or Open has to fill it first.
		/// </summary>
		public List<BaseSubmittalSection> Sections { get; set; }
		/// <summary>
		/// When true, CombinePages stamps a page number on every page after the first.
		/// </summary>
		public bool Paginate { get; set; }
		/// <summary>
		/// PrintPages clears this, and CombinePages sets it to the collected problem lines; an
		/// empty string means nothing was recorded.
		/// </summary>
		public string CreationReport
		{
			get;
			set;
		}

		/// <summary>
		/// Replaces any existing list with a fresh one: one General package, "Common Pages", holds
		/// the front matter, warranties, BOM and sequence-of-operations pages, followed by six
		/// top-level sections. The boolean passed to each constructor differs per page, so the
		/// defaults decide which pages start with true.
		/// </summary>
		public void CreateDefaultPages()
		{
			Sections = new List<BaseSubmittalSection>();

			PackageDoc packageOne = new PackageDoc("Common Pages", true, PackageDoc.PackageKind.General);
			packageOne.Pages.Add(new MainCover("Cover", true));
			packageOne.Pages.Add(new TableOfContentsDoc("Table of Contents", true));
			packageOne.Pages.Add(new ApprovalWSDoc("Approval Worksheet", true));
			packageOne.Pages.Add(new PDFDoc("Responses to Submittal Comments", false, null, false, false));
			packageOne.Pages.Add(new NoteDoc("Project Notes", true) { ProjectNotes = true});
			NoteDoc productNotes = new NoteDoc("Product Notes", true);
			// Product notes are loaded from a JSON file in the common submittal folder, and the
			// selection rules run against the product schedule only while AutoSelectProductNotes
			// is set.
			productNotes.ReadNoteJSON(Path.Combine(Project.Project.Instance.Properties.CommonSubmittalPath, "nlight.json"));
			if(AutoSelectProductNotes)
			{
				productNotes.ApplyRulesToNotes(Project.Project.Instance.ProductSchedule);
			}
			packageOne.Pages.Add(productNotes);
			packageOne.Pages.Add(new PDFDoc("Onsite Service Request Form", true, "Onsite Service Request Form.pdf", true));
			packageOne.Pages.Add(new PDFDoc("Controls Warranty", true, "Controls Warranty.pdf", true));
			packageOne.Pages.Add(new PDFDoc("Services Warranty", true, "Services Warranty.pdf", true));
			packageOne.Pages.Add(new PDFDoc("Bill of Materials (external)", true, null, false, false));
			packageOne.Pages.Add(new BOMDoc("Bill Of Materials", true));
			packageOne.Pages.Add(new BarcodeDoc("Barcode Template", false));
			packageOne.Pages.Add(new PortSchedule("Network Port Schedule", false));
			packageOne.Pages.Add(new SOO2Doc("Sequence of Operations Matrix", true));
			packageOne.Pages.Add(new SOO2NarrativeDoc("Sequence of Operations Narrative", true));
			packageOne.Pages.Add(new SOOSummaryDoc("Sequence of Operations Assignments", true));
			Sections.Add(packageOne);

			// This order matters to UpdateProductPages, which inserts brand packages at the spec
			// sheets position. With this layout that is index 5, so new packages land just before
			// "Spec Sheets".
			Sections.Add(new PrintPageDoc("Supplemental", true, PrintPageDoc.PageFilter.Misc));
			Sections.Add(new PrintPageDoc("Design Pages", true, PrintPageDoc.PageFilter.Layouts));
			Sections.Add(new PrintPageDoc("Risers", true, PrintPageDoc.PageFilter.Risers));
			Sections.Add(new PanelScheduleDoc("Panel Schedules", false));
			Sections.Add(new CutsheetDoc("Spec Sheets", true));
			Sections.Add(new RoomSummaryDoc("Room Summaries", false));
		}

		/// <summary>
		/// Case-insensitive prefix match on the catalog string that ignores rows with zero
		/// quantity. For example, a row with catalog "GR24-ABC" and quantity 3 matches the prefix
		/// "gr24".
		/// </summary>
		private bool HasControlThatStartsWith(List<ProductCount> prodCounts, string cat)
		{
			return prodCounts.FirstOrDefault(x => x.Quantity > 0 && x.Catalog.ToLowerInvariant().StartsWith(cat.ToLowerInvariant())) != null;
		}

		/// <summary>
		/// Unlike the prefix and brand checks, this one and the air check do not look at Quantity,
		/// so any listed product counts.
		/// </summary>
		private bool HasnLightWiredControl(List<ProductCount> prodCounts)
		{
			return prodCounts.FirstOrDefault(x => x.product.IsnLightEnabled() && !x.product.IsnLightAir()) != null;
		}

		private bool HasnLightAirControl(List<ProductCount> prodCounts)
		{
			return prodCounts.FirstOrDefault(x => x.product.IsnLightAir()) != null;
		}

		/// <summary>
		/// A null Manufacturer gives null from the null-conditional call, which never equals the
		/// lowered brand, so such rows never match.
		/// </summary>
		private bool HasControlThatFromBrand(List<ProductCount> prodCounts, string brand)
		{
			return prodCounts.FirstOrDefault(x => x.Quantity > 0 && x.Manufacturer?.ToLowerInvariant() == brand.ToLowerInvariant()) != null;
		}

		/// <summary>
		/// Works in stages: it decides which package kinds the products call for, deletes package
		/// sections that are no longer needed, creates only the missing ones, and then makes sure
		/// every standard page and section exists and is named as expected. Pages that already
		/// exist are kept, so any choices the user made on them survive.
		/// </summary>
		public void UpdateProductPages()
		{
			if(Sections != null)
			{
				List<PackageDoc.PackageKind> packages = new List<PackageDoc.PackageKind>();
				//find the product packages we need
				List<ProductCount> prodCounts = Project.Project.Instance.ProductSchedule.GetProjectQuantities(includeHiddenProducts: true);
				// A wired-control product takes precedence: when one is present, only that kind is
				// chosen from this group, and the air kind and the two brand kinds in the else
				// branch are not added.
				if(HasnLightWiredControl(prodCounts))
				{
					packages.Add(PackageDoc.PackageKind.nLight);
				}
				else
				{
					if(HasnLightAirControl(prodCounts))
					{
						packages.Add(PackageDoc.PackageKind.nLightAir);
					}
					if(HasControlThatFromBrand(prodCounts, "sensor switch"))
					{
						packages.Add(PackageDoc.PackageKind.SensorSwitch);
					}
					if(HasControlThatFromBrand(prodCounts, "fresco"))
					{
						packages.Add(PackageDoc.PackageKind.Fresco);
					}
				}
				// These two kinds are decided independently of the branch above, so they can
				// appear alongside any of the others.
				if(HasControlThatStartsWith(prodCounts, "gr14") || HasControlThatStartsWith(prodCounts, "gr24"))
				{
					packages.Add(PackageDoc.PackageKind.LCD);
				}
				if(HasControlThatFromBrand(prodCounts, "pathway"))
				{
					packages.Add(PackageDoc.PackageKind.Pathway);
				}

				//check to see if we have any spec sheets in the section list
				int cutsheetIndex = -1;
				// The spec sheets section is the default insertion point for new packages. Its
				// name is reset to "Spec Sheets" every time this runs.
				BaseSubmittalSection cutsheets = Sections.Where(x => x is CutsheetDoc).FirstOrDefault();
				if(cutsheets != null)
				{
					cutsheets.Name = "Spec Sheets";
					cutsheetIndex = Sections.IndexOf(cutsheets);
				}

				//remove any package pages that we don't need
				List<BaseSubmittalSection> packagePages = Sections.Where(x => x is PackageDoc).ToList();
				List<BaseSubmittalSection> toRemove = new List<BaseSubmittalSection>();
				PackageDoc generalDoc = null;

				if(packagePages != null)
				{
					// Each non-General package moves the insertion point to its own index, so new
					// packages go where the last existing brand package sat. A kind that is
					// already present is taken off the needed list so it is not created twice, and
					// a kind that is no longer needed is queued for removal. The last General
					// package seen becomes generalDoc.
					foreach(BaseSubmittalSection package in packagePages)
					{
						PackageDoc pkg = (PackageDoc)package;
						if(pkg.Kind != PackageDoc.PackageKind.General)
						{
							cutsheetIndex = Sections.IndexOf(package);
							if(packages.Contains(pkg.Kind))
							{
								packages.Remove(pkg.Kind);
							}
							else
							{
								toRemove.Add(package);
							}
						}
						else
						{
							generalDoc = pkg;
						}

						//found everything we need?
						if(packages.Count == 0)
						{
							continue;
						}
					}
				}

				//remove these
				foreach(BaseSubmittalSection pkg in toRemove)
				{
					Sections.Remove(pkg);
				}

				//add in any new package sections
				foreach(PackageKind pk in packages)
				{
					// Each needed kind that is still missing gets a fresh package from the
					// builders in the region below; a kind with no case leaves pak null and is
					// skipped.
					BaseSubmittalSection pak = null;

					switch(pk)
					{
						case PackageKind.nLight:
							pak = nLightPackage(Project.Project.Instance.ProductSchedule);
							break;
						case PackageKind.nLightAir:
							pak = nLightAirPackage(Project.Project.Instance.ProductSchedule);
							break;
						case PackageKind.SensorSwitch:
							pak = SSIPackage();
							break;
						case PackageKind.Fresco:
							pak = FrescoPackage();
							break;
						case PackageKind.LCD:
							pak = LCDPackage();
							break;
						case PackageKind.Pathway:
							pak = PathwayPackage();
							break;
						default:
							break;
					}

					if(pak != null)
					{
						// Insertion keeps packages in a block ahead of the insertion point. For
						// example, with spec sheets at index 5 and two new packages, they go to 5
						// and 6 and the spec sheets move to 7. An index of 0 or one past the end
						// falls back to appending.
						if(cutsheetIndex > 0 && cutsheetIndex < Sections.Count)
						{
							Sections.Insert(cutsheetIndex, pak);
							cutsheetIndex++;
						}
						else
						{
							Sections.Add(pak);
						}
					}
				}

				//check to see if we only have one package doc, remove the cover page
				var allPacks = Sections.Where(x => x is PackageDoc);
				// When exactly one package section remains, its SectionCoverDoc page, if it has
				// one, is marked not included. The query is lazy, so Count and ToArray each run it
				// against the current list.
				if(allPacks != null && allPacks.Count() == 1)
				{
					var brandCover = allPacks.ToArray()[0].Pages.Where(x => x is SectionCoverDoc).FirstOrDefault();
					if(brandCover != null)
					{
						brandCover.Included = false;
					}
				}

				//find all our append here sections (check inside the common package)
				var toIterate = new List<BaseSubmittalSection>();
				// toIterate refers to the same list object as either Sections or the General
				// package's Pages, not a copy. Every Insert and Add made through it below
				// therefore changes that list directly.
				toIterate = Sections;
				if(generalDoc != null)
				{
					toIterate = generalDoc.Pages;
				}

				//check the notes
				foreach(var nd in toIterate.Where(x => x is NoteDoc).ToList())
				{
					NoteDoc nd1 = nd as NoteDoc;
					// Re-runs the note selection rules, because product quantities may have
					// changed since the notes were last evaluated.
					if(nd1 != null && AutoSelectProductNotes)
					{
						nd1.ApplyRulesToNotes(Project.Project.Instance.ProductSchedule);
					}
				}

				//BOM doc
				if(toIterate.Where(x => x is BOMDoc).FirstOrDefault() == null)
				{
					// With no BOMDoc, the first entry whose name contains "bill of materials" in
					// any case is treated as the external bill. A generated BOMDoc goes right
					// after it, and the entry is renamed to mark it as external.
					BaseSubmittalSection externalBOM = toIterate.Where(x => x.Name.ToLowerInvariant().Contains("bill of materials")).FirstOrDefault();
					if(externalBOM != null)
					{
						int spot = toIterate.IndexOf(externalBOM);
						// An index of 0 skips the insertion, but the rename below still happens.
						if(spot > 0)
						{
							toIterate.Insert(spot + 1, new BOMDoc("Bill Of Materials", false));
						}
						externalBOM.Name = "Bill Of Materials (external)";
					}
				}

				//SOO2Doc
				if(toIterate.Where(x => x is SOO2Doc).FirstOrDefault() == null)
				{
					//find the soo2 narrative sheet 
					BaseSubmittalSection narrativeDoc = toIterate.Where(x => x is SOO2NarrativeDoc).FirstOrDefault();
					// A missing matrix page goes just before the narrative page. If there is no
					// narrative page either, it is appended to the section named exactly "Common
					// Pages", or to the top level when no such section exists.
					if(narrativeDoc != null)
					{
						int spot = toIterate.IndexOf(narrativeDoc);
						if(spot > 0)
						{
							toIterate.Insert(spot, new SOO2Doc("Sequence of Operations Matrix", false));
						}
					}
					else
					{
						BaseSubmittalSection commonPageSection = null;
						foreach(BaseSubmittalSection sect in Sections)
						{
							//inside the common pages?
							if(sect.Name == "Common Pages")
							{
								commonPageSection = sect;
								break;
							}
						}
						if(commonPageSection != null)
						{
							commonPageSection.Pages.Add(new SOO2Doc("Sequence of Operations Matrix", false));
						}
						else
						{
							Sections.Add(new SOO2Doc("Sequence of Operations Matrix", false));
						}
					}
				}

				//SOO2NarrativeDoc
				if(toIterate.Where(x => x is SOO2NarrativeDoc).FirstOrDefault() == null)
				{
					//find the soo2 matrix sheet 
					BaseSubmittalSection soo2Matrix = toIterate.Where(x => x is SOO2Doc).FirstOrDefault();
					// Mirrors the matrix block. If neither page existed and toIterate is the
					// common package, the matrix was just appended there, so the narrative is
					// inserted in front of it and ends up ahead of the matrix.
					if(soo2Matrix != null)
					{
						int spot = toIterate.IndexOf(soo2Matrix);
						if(spot > 0)
						{
							toIterate.Insert(spot, new SOO2NarrativeDoc("Sequence of Operations Narrative", false));
						}
					}
					else
					{
						BaseSubmittalSection commonPageSection = null;
						foreach(BaseSubmittalSection sect in Sections)
						{
							//inside the common pages?
							if(sect.Name == "Common Pages")
							{
								commonPageSection = sect;
								break;
							}
						}
						if(commonPageSection != null)
						{
							commonPageSection.Pages.Add(new SOO2NarrativeDoc("Sequence of Operations Narrative", false));
						}
						else
						{
							Sections.Add(new SOO2NarrativeDoc("Sequence of Operations Narrative", false));
						}
					}
				}

				if(toIterate.Where(x => x is BarcodeDoc).FirstOrDefault() == null)
				{
					toIterate.Insert(Sections.Count - 1, new BarcodeDoc("Barcode Template", false));
				}

				if(toIterate.Where(x => x is PortSchedule).FirstOrDefault() == null)
				{
					toIterate.Insert(Sections.Count - 1, new PortSchedule("Network Port Schedule", false)); 
				}

				if(toIterate.Where(x => x is SOOSummaryDoc).FirstOrDefault() == null)
				{
					toIterate.Add(new SOOSummaryDoc("Sequence of Operations Assignments", false));
				}

				// Files are matched by their exact Filepath string. A missing services warranty
				// goes just before the onsite service request form, but only when that form exists
				// and is not the first entry.
				if(toIterate.Where(x => x is PDFDoc).Where(x => ((PDFDoc)x).Filepath == "Services Warranty.pdf").FirstOrDefault() == null)
				{
					BaseSubmittalSection warranty = toIterate.Where(x => x is PDFDoc).Where(x => ((PDFDoc)x).Filepath == "Onsite Service Request Form.pdf").FirstOrDefault();
					if (warranty != null)
					{
						var spot = toIterate.IndexOf(warranty);
						if(spot > 0)
						{
							toIterate.Insert(spot, new PDFDoc("Services Warranty", true, "Services Warranty.pdf", true)); 
						}
					}
				}

				//ensure we have section pages
				if(Sections.Where(x => x is PrintPageDoc).Where(x => ((PrintPageDoc)x).Filter == PrintPageDoc.PageFilter.Misc).FirstOrDefault() == null)
				{
					// didAdd covers both fallbacks, a missing Layouts section and a Layouts
					// section at index 0: in either case the Misc section is appended at the end.
					bool didAdd = false;
					var layoutPage = Sections.Where(x => x is PrintPageDoc).Where(x => ((PrintPageDoc)x).Filter == PrintPageDoc.PageFilter.Layouts).FirstOrDefault();
					if(layoutPage != null)
					{
						int spot = Sections.IndexOf(layoutPage);
						if(spot > 0)
						{
							Sections.Insert(spot, new PrintPageDoc("Supplemental", true, PrintPageDoc.PageFilter.Misc));
							didAdd = true;
						}
					}
					if(!didAdd)
					{
						Sections.Add(new PrintPageDoc("Supplemental", true, PrintPageDoc.PageFilter.Misc));
					}
				}

				//names
				BaseSubmittalSection ds = Sections.Where(x => x is PrintPageDoc).Where(x => ((PrintPageDoc)x).Filter == PrintPageDoc.PageFilter.Layouts).FirstOrDefault();
				// A Layouts-filter section named "Layouts" or "Designs" is given the name
				// CreateDefaultPages uses; any other custom name is left alone.
				if(ds != null)
				{
					//this is a temporary change until people actually have upgraded in the field
					if(ds.Name == "Layouts" || ds.Name == "Designs")
					{
						ds.Name = "Design Pages"; 
					}
				}

				// Room summaries are only ever appended. Panel schedules go just before the Risers
				// section when one exists, and are appended otherwise.
				if(Sections.Where(x => x is RoomSummaryDoc).FirstOrDefault() == null)
				{
					Sections.Add(new RoomSummaryDoc("Room Summaries", false));
				}
				//add panel schedules, insert before risers or add
				BaseSubmittalSection supp = Sections.Where(x => x is PanelScheduleDoc).FirstOrDefault();
				if(supp == null)
				{
					var spot = Sections.Where(x => x is PrintPageDoc && ((PrintPageDoc)x).Filter == PrintPageDoc.PageFilter.Risers).FirstOrDefault();
					if(spot != null)
					{
						int index = Sections.IndexOf(spot);
						Sections.Insert(index, new PanelScheduleDoc("Panel Schedules", false));
					}
					else
					{
						Sections.Add(new PanelScheduleDoc("Panel Schedules", false));
					}
				}

				//check the notes, again, for pathway
				BaseSubmittalSection pws = Sections.Where(x => x is PackageDoc && ((PackageDoc)x).Kind == PackageDoc.PackageKind.Pathway).FirstOrDefault();
				// Notes inside the package whose Kind is Pathway get the rules applied again,
				// whether or not AutoSelectProductNotes is set.
				if(pws != null)
				{
					foreach(var nd in pws.Pages.Where(x => x is NoteDoc).ToList())
					{
						NoteDoc nd1 = nd as NoteDoc;
						if(nd1 != null)
						{
							nd1.ApplyRulesToNotes(Project.Project.Instance.ProductSchedule);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds up PageCount for top-level sections that are included and complete. Pages nested
		/// inside a section only count through that section's own PageCount.
		/// </summary>
		public int TotalPages()
		{
			int count = 0;
			foreach (BaseSubmittalSection section in Sections.Where(x => x.Included && x.isComplete()))
			{
				count += section.PageCount();
			}
			return count;
		}

		/// <summary>
		/// Walks the whole tree depth first, calling AutoSelectDesigners on every PrintPageDoc at
		/// any depth, whether or not it is included.
		/// </summary>
		public void SetUpInitialPageSelections(List<BaseSubmittalSection> sections)
		{
			foreach (BaseSubmittalSection section in sections)
			{
				PrintPageDoc doc = section as PrintPageDoc;

				if (doc != null)
				{
					doc.AutoSelectDesigners();

				}

				if (section.Pages != null)
				{
					SetUpInitialPageSelections(section.Pages);
				}
			}
		}

		/// <summary>
		/// Asks each top-level section's FindSection in order and returns the first hit. It returns
		/// null when Sections is null or no section finds the name.
		/// </summary>
		public BaseSubmittalSection FindPage(string name)
		{
			if (Sections != null)
			{
				foreach (var section in Sections)
				{
					BaseSubmittalSection r = section.FindSection(name);
					if (r != null) return r;
				}
			}

			return null;
		}

		#region Package Pages for UpdateProductPages()

		/// <summary>
		/// Each builder in this region returns a new, unattached package whose first page is its
		/// cover; UpdateProductPages decides where it is placed.
		/// </summary>
		private BaseSubmittalSection SSIPackage()
		{
			PackageDoc doc = new PackageDoc("Sensor Switch Section", true, PackageDoc.PackageKind.SensorSwitch);
			doc.Pages.Add(new SectionCoverDoc("SSI Cover", true, "Sensor Switch"));
			return doc;
		}

		/// <summary>
		/// Takes the product schedule as a parameter and queries quantities again, including hidden
		/// products, to decide the pages that depend on which products are present.
		/// </summary>
		private BaseSubmittalSection nLightPackage(Project.ProductManager schedule)
		{
			PackageDoc doc = new PackageDoc("nLight Section", true, PackageDoc.PackageKind.nLight);
			doc.Pages.Add(new SectionCoverDoc("nLight Cover", true, "nLight" ));
			doc.Pages.Add(new nGraveCutsDoc("Engraving Forms", true));
			doc.Pages.Add(new PDFDoc("Installation Worksheet", true, "nLight Installation Worksheet.pdf", true));
			//IT Reqs
			List<ProductCount> prodCounts = schedule.GetProjectQuantities(includeHiddenProducts: true);
			// The IT requirements page is always added, but its boolean argument is true only when
			// some catalog with a positive quantity starts with one of the three prefixes.
			bool itRequired = HasControlThatStartsWith(prodCounts, "necy") || HasControlThatStartsWith(prodCounts, "nbrg") || HasControlThatStartsWith(prodCounts, "ngwy");
			doc.Pages.Add(new PDFDoc("IT Requirements", itRequired, "IT Reqs.pdf", true));
			// The extra installation worksheet is added only when the brand test passed here
			// matches a product with a positive quantity.
			if(HasControlThatFromBrand(prodCounts, "fresco"))
			{
				doc.Pages.Add(new PDFDoc("Fresco Installation Worksheet", true, "FCS Installation Worksheet.pdf", true));
			}
			doc.Pages.Add(new PDFDoc("Visual Installer", false, "Visual Installer Trifold.pdf", true));
			return doc;
		}

		private BaseSubmittalSection nLightAirPackage(Project.ProductManager schedule)
		{
			PackageDoc doc = new PackageDoc("nLight Air Section", true, PackageDoc.PackageKind.nLightAir);
			doc.Pages.Add(new SectionCoverDoc("nLight Air Cover", true, "nLight Air"));
			doc.Pages.Add(new nGraveCutsDoc("Engraving Forms", true));
			doc.Pages.Add(new PDFDoc("Visual Installer", false, "Visual Installer Trifold.pdf", true));
			return doc;
		}

		private BaseSubmittalSection FrescoPackage()
		{
			PackageDoc doc = new PackageDoc("Fresco Section", true, PackageDoc.PackageKind.Fresco);
			doc.Pages.Add(new SectionCoverDoc("Cover", true, "Fresco"));
			doc.Pages.Add(new PDFDoc("Installation Worksheet", true, "FCS Installation Worksheet.pdf", true));
			return doc;
		}

		private BaseSubmittalSection LCDPackage()
		{
			PackageDoc doc = new PackageDoc("LC&D Section", true, PackageDoc.PackageKind.LCD);
			doc.Pages.Add(new SectionCoverDoc("Cover", true, "LC&D"));
			doc.Pages.Add(new PDFDoc("Installation Worksheet", true, "LCD Installation Worksheet.pdf", true));
			return doc;
		}

		/// <summary>
		/// The cover here is a PDFDoc rather than a SectionCoverDoc, so the single-package cover
		/// check in UpdateProductPages finds no cover in this package.
		/// </summary>
		private BaseSubmittalSection PathwayPackage()
		{
			PackageDoc doc = new PackageDoc("Pathway Section", true, PackageDoc.PackageKind.Pathway);
			doc.Pages.Add(new PDFDoc("Cover", true, "pathway-section-header.pdf", true));

			NoteDoc notes = new NoteDoc("Pathway Product Notes", true);
			notes.ReadNoteJSON(Path.Combine(Project.Project.Instance.Properties.CommonSubmittalPath, "pathway.json"));
			if(AutoSelectProductNotes)
			{
				notes.ApplyRulesToNotes(Project.Project.Instance.ProductSchedule);
			}
			notes.UseParagraphFormat = true; 
			doc.Pages.Add(notes);

			doc.Pages.Add(new PDFDoc("0-10 Best Practices", false, "0-10vdc-best-practice.pdf", true));
			doc.Pages.Add(new PDFDoc("Cognito Quick Reference", false, "cognito-quick-reference.pdf", true));
			doc.Pages.Add(new PDFDoc("DMX Installation Guide", true, "dmx-installation-assistance-guide.pdf", true));
			doc.Pages.Add(new PDFDoc("DMX Wiring Pin Guide", true, "dmx-wiring-pin-color-guide.pdf", true));
			doc.Pages.Add(new PDFDoc("Factory Defaulting Ethernet Devices", true, "factory-defaulting-pathway-ethernet-devices.pdf", true));
			doc.Pages.Add(new PDFDoc("Wall Station Install Guide", false, "pathway-wall-station-inserts-install-guide.pdf", true));

			return doc;
		}

		#endregion

		/// <summary>
		/// Handlers receive plain progress text. Per-section messages are raised from task
		/// continuations in PrintPages, so a handler may run off the caller's thread.
		/// </summary>
		public delegate void SubmittalStatusUpdateHandler(string msg);
		public event SubmittalStatusUpdateHandler SubmittalStatusUpdate;

		protected virtual void UpdateStatus(string msg)
		{
			// With no subscribers, the null-conditional call does nothing.
			SubmittalStatusUpdate?.Invoke(msg);
		}

		/// <summary>
		/// Registers itself with the project's async manager, and a null token means the work is
		/// not started at all. The finally block reports completion for every registered run,
		/// whether it succeeds or throws.
		/// </summary>
		public async Task PrintPages(string filename)
		{
			Project.Project proj = Project.Project.Instance;
			var token = proj.AsyncManager.RegisterTask("PrintPages");

			if (token == null) return;

			try
			{
				CreationReport = null;
				UpdateStatus("Creating PDFs...");
				// create collection of section tasks
				var tasks = new List<Task>();
				// Only top-level sections that are included and complete are generated here. Their
				// pages get the date, but their PDFs are produced by the section's own GetPDF.
				foreach (var section in Sections)
				{
					if (section.Included && section.isComplete())
					{
						section.Date = Date;
						if (section.Pages != null)
						{
							foreach (var pdoc in section.Pages)
							{
								pdoc.Date = Date;
							}
						}

						// Each section's GetPDF runs on its own thread-pool task, so sections are
						// generated concurrently, and the status message follows each one. The
						// loop variable is a fresh variable on each pass, so every lambda sees its
						// own section.
						var t = Task.Run(() => { section.GetPDF(); }).ContinueWith((x) => UpdateStatus(section.Name + " complete"));
						tasks.Add(t);
					}
				}

				// await on remaining tasks
				await Task.WhenAll(tasks);

				await PrepareAndCombine(filename);
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				Project.Project.Instance.AsyncManager.TaskComplete(token);
			}
		}

		/// <summary>
		/// Order matters: the tree is flattened first, document-based sections are rendered to
		/// files, start page numbers are assigned over the tree counting from 1, and the files are
		/// merged last in flattened order.
		/// </summary>
		private async Task PrepareAndCombine(string filename)
		{
			var allSections = new List<BaseSubmittalSection>();
			GetSections(Sections, ref allSections);
			int count = 1;

			RenderPDFs(allSections);
			SetPageNumbers(Sections, ref count);

			await CombinePages(allSections, filename);
		}

		// generate all .pdf's ahead of print, render any docs to .pdfs now
		private void RenderPDFs(List<BaseSubmittalSection> Sections)
		{
			// The parameter hides the Sections property; here it is the flattened list from
			// GetSections, so nested pages are rendered too. Only BaseRenderedPDF sections that
			// are included and complete are handled.
			foreach (var section in Sections)
			{
				if (section.Included && section.isComplete() && section is BaseRenderedPDF)
				{
					UpdateStatus("Rendering " + section.Name);
					var section2 = (BaseRenderedPDF)section;
					MigraDocCore.Rendering.PdfDocumentRenderer renderer = new MigraDocCore.Rendering.PdfDocumentRenderer();
					renderer.Document = section2.DocToRender;
					renderer.RenderDocument();

					// A render with no pages saves no file and records nothing, so the section
					// adds no path to be merged.
					if (renderer.PageCount > 0)
					{
						section2.documentPages = renderer.PdfDocument.PageCount;
						// The GUID suffix gives every render a unique temporary file name, even
						// for sections with the same name or repeated prints.
						string tmpName = Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, section.Name
							+ Guid.NewGuid().ToString() + ".pdf");
						section2._pdfFilePath.Add(tmpName);
						renderer.PdfDocument.Save(tmpName);
						renderer.PdfDocument.Close();
						renderer.PdfDocument.Dispose();
					}
					else
					{
						renderer.PdfDocument.Close();
						renderer.PdfDocument.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Merges the pdf files of the given sections into one document with bookmarks, a table of contents and branding, and saves it.
		/// </summary>
		/// <param name="Sections"></param>
		/// <param name="outputPath"></param>
		/// <returns></returns>
		private async Task CombinePages(List<BaseSubmittalSection> Sections, string outputPath)
		{
			// The Sections parameter is the flattened list and hides the property, while the table
			// of contents below uses this.Sections, the tree. A failure on one file is recorded
			// and the loop moves on to the next.
			UpdateStatus("combining pages...");
			StringBuilder sb = new StringBuilder();
			PdfSharpCore.Pdf.PdfDocument outputDocument = new PdfSharpCore.Pdf.PdfDocument();

			foreach (var section in Sections)
			{
				if (section.Included && section.isComplete())
				{
					var fileCollection = section.PDFFilePaths();
					if(fileCollection != null)
					{
						foreach (var file in fileCollection)
						{
							try
							{
								int tries = 0;
								FileInfo info = new FileInfo(file);
								// Waits up to 100 tries of 100 ms, about 10 seconds, for a locked
								// file to be released, then tries to open it anyway.
								while(FileIO.IsFileLocked(info) && tries < 100)
								{
									System.Threading.Thread.Sleep(100);
									tries++;
								}

								// Import mode is what allows these pages to be copied into another
								// document. Every copied page also gets its own outline entry.
								PdfSharpCore.Pdf.PdfDocument inputDocument = PdfSharpCore.Pdf.IO.PdfReader.Open(file, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Import);
								int count = inputDocument.PageCount;
								int count2 = outputDocument.PageCount;
								for (int idx = 0; idx < count; idx++)
								{
									PdfSharpCore.Pdf.PdfPage page = inputDocument.Pages[idx];
									var p = outputDocument.AddPage(page);
									var outlineName = "";
									//section changes for rooms
									if(section is RoomSummaryDoc)
									{
										// The bookmark index is the number of outline entries
										// already in the whole output document, not a count within
										// this section. When it runs past RoomBookmarkNames, the
										// section name is used instead.
										var idx2 = outputDocument.Outlines.Count;
										if(idx2 < ((RoomSummaryDoc)section).RoomBookmarkNames.Count)
										{
											outlineName = ((RoomSummaryDoc)section).RoomBookmarkNames[idx2];
										}
										else
										{
											outlineName = section.Name;
										}
									}
									else
									{
										outlineName = section.GetNameFromPath(file);
									}
									outputDocument.Outlines.Add(outlineName, p);

								}
								// Compares the page count before and after with the number of
								// source pages and records the section if they differ.
								if (count2 + count != outputDocument.PageCount)
								{
									sb.AppendLine("Page Dropped! " + section.Name);
								}
							}
							catch (Exception exe)
							{
								sb.AppendLine(string.Format("Error combining path in {0}: {1}", section.GetNameFromPath(file), exe.Message));
							}
						}
						// Runs after all of the section's files have been read, so its temporary
						// files are no longer needed by the merge.
						await section.CleanUpTempFolder();
					}
				}
				//errors
				if(!string.IsNullOrWhiteSpace(section.Errors))
				{
					// This check sits outside the included-and-complete test, so each listed
					// section's Errors text is added to the report either way.
					sb.AppendLine(section.Errors);
				}
			}

			//create the table of contents
			TableOfContentsDoc.CreateTOC(outputDocument, this.Sections);
			// Branding is drawn before the optional page numbers, and both skip the first page.
			AddBranding(outputDocument);
			if (Paginate)
				AddPageNumbers(outputDocument);

			try
			{
				// A save failure is recorded in the report instead of being rethrown, so callers
				// must read CreationReport to find out the file was not written.
				outputDocument.Save(outputPath);
			}
			catch (Exception ex)
			{
				if(ex.Message.Contains("being used by another process"))
				{
					sb.AppendLine(string.Format("Could not save file, it is being used by another process", outputPath, ex.Message));
				}
				else
				{
					sb.AppendLine(string.Format("Could not save file", outputPath, ex.Message));
				}
			}

			// Holds one line per problem found, or an empty string when none were recorded.
			CreationReport = sb.ToString();
		}

		/// <summary>
		/// The number drawn is the page's 1-based position in the merged file. The first page is
		/// left blank, so numbering visibly starts at "2" on the second page.
		/// </summary>
		private void AddPageNumbers(PdfSharpCore.Pdf.PdfDocument file)
		{
			UpdateStatus("Adding page numbers...");
			PdfSharpCore.Drawing.XFont smallHeaderFont = new PdfSharpCore.Drawing.XFont("Tahoma", 8);
			PdfSharpCore.Drawing.XBrush brush = PdfSharpCore.Drawing.XBrushes.Black;
			int count = 1;
			foreach (var page in file.Pages)
			{
				if (count > 1)
				{
					// The text is right-aligned in a band one font height tall, 1.25 font heights
					// above the bottom edge, and its right side stops one font height short of the
					// page edge.
					var boundingRect = new PdfSharpCore.Drawing.XRect(0, page.Height - smallHeaderFont.Height * 1.25, page.Width - smallHeaderFont.Height, smallHeaderFont.Height);
					using (PdfSharpCore.Drawing.XGraphics g = PdfSharpCore.Drawing.XGraphics.FromPdfPage(page))
					{
						g.DrawString("" + count, smallHeaderFont, brush, boundingRect, PdfSharpCore.Drawing.XStringFormats.CenterRight);
					}
				}
				count++;
			}
		}

		/// <summary>
		/// Writes a fixed text at the bottom left of every page except the first.
		/// </summary>
		private void AddBranding(PdfSharpCore.Pdf.PdfDocument file)
		{
			UpdateStatus("Wrapping up...");
			PdfSharpCore.Drawing.XFont smallHeaderFont = new PdfSharpCore.Drawing.XFont("Tahoma", 8);
			PdfSharpCore.Drawing.XBrush brush = PdfSharpCore.Drawing.XBrushes.Black;
			string vcText = "Created in Visual Controls";

			int count = 0;
			foreach (var page in file.Pages)
			{
				if (count > 0)
				{
					var boundingRect = new PdfSharpCore.Drawing.XRect(smallHeaderFont.Height, page.Height - smallHeaderFont.Height * 1.25, 1.25, smallHeaderFont.Height);
					using (PdfSharpCore.Drawing.XGraphics g = PdfSharpCore.Drawing.XGraphics.FromPdfPage(page))
					{
						g.DrawString(vcText, smallHeaderFont, brush, boundingRect, PdfSharpCore.Drawing.XStringFormats.CenterLeft);
					}
				}
				count++;
			}
		}

		/// <summary>
		/// Descends depth first. A section that is excluded or incomplete drops out together with
		/// all of its children, and package sections are left out themselves while their pages are
		/// kept.
		/// </summary>
		private void GetSections(IList<BaseSubmittalSection> sections, ref List<BaseSubmittalSection> all)
		{
			foreach (var section in sections)
			{
				if (section.Included && section.isComplete())
				{
					if(!(section is PackageDoc))
					{
						all.Add(section);
					}
					if (section.Pages != null && section.Pages.Count > 0)
					{
						GetSections(section.Pages, ref all);
					}
				}
			}
		}

		/// <summary>
		/// Every included, complete section gets the current number as its start, but only
		/// non-package sections move it forward. For example, a package whose cover has 1 page and
		/// table of contents has 2 gives the package 1, the cover 1, the contents 2 and the next
		/// page 4.
		/// </summary>
		private void SetPageNumbers(List<BaseSubmittalSection> sections, ref int currentPage)
		{
			foreach (var section in sections)
			{
				if (section.Included && section.isComplete())
				{
					section.StartPageNumber = currentPage;
					if(!(section is PackageDoc))
					{
						currentPage += section.PageCount();
					}
					if (section.Pages != null && section.Pages.Count > 0)
					{
						SetPageNumbers(section.Pages, ref currentPage);
					}
				}
			}
		}

		/// <summary>
		/// With more than one entry, the list is flattened and filtered like GetSections. With one
		/// entry or none, it is used as given without looking at its pages, so passing a single
		/// package selects nothing.
		/// </summary>
		public void AutoPickPages(IList<BaseSubmittalSection> sections)
		{
			var all = new List<BaseSubmittalSection>();
			if (sections.Count > 1)
			{
				GetSections(sections, ref all);
			}
			else
			{
				all.AddRange(sections);
			}

			foreach (var section in all)
			{
				PrintPageDoc doc = section as PrintPageDoc;
				if (doc != null)
				{
					doc.AutoSelectDesigners();
				}
			}
		}

		/// <summary>
		/// The settings file name is appended directly to ProjectDataPath, so that path has to end
		/// with a separator. A missing file, or a failed load, produces the default layout with
		/// initial selections instead.
		/// </summary>
		public static SubmittalSettings Open()
		{
			SubmittalSettings result = null;

			string path = Project.Project.Instance.Properties.ProjectDataPath + "submittal.bin";
			if (File.Exists(path))
			{
				try
				{
					result = ProtobufHelper<SubmittalSettings>.FileToObject(path, ProtobufDefinition.DefineEntityMetaInfo());
					if (result != null && result.Sections != null)
					{
						// The loop runs over a copy because the migration steps insert into and
						// remove from result.Sections.
						List<BaseSubmittalSection> oldSOOFiles = new List<BaseSubmittalSection>(result.Sections);
						foreach (var section in oldSOOFiles)
						{
							// Only top-level entries are tested against these types. Converted PDF
							// pages are appended at the end when an SOO manager exists.
							if (section is SOODoc)
							{
								if (Project.Project.Instance.SOOManager != null)
								{
									PDFDoc doc = ((SOODoc)section).CreatePDFDoc();
									if(doc != null)
									{
										result.Sections.Add(doc);
									}
								}
								var index = result.Sections.IndexOf(section);
								if(index < 0 || index >= result.Sections.Count)
								{
									index = 0;
								}
								// Replaces the old entry where it stood. For example, an entry at
								// index 3 gets the new matrix at 3, moves to 4, and is then
								// removed at 4.
								result.Sections.Insert(index, new SOO2Doc("Sequence of Operations Matrix", true));
								if(result.Sections.Count > (index + 1) && (index + 1) >= 0)
								{
									result.Sections.RemoveAt(index + 1);
								}
							}
							else if (section is SOODiscriptionDoc)
							{
								// Older description sections are dropped after their optional PDF
								// conversion, and newer description sections are dropped without
								// one.
								if (Project.Project.Instance.SOOManager != null)
								{
									PDFDoc doc = ((SOODiscriptionDoc)section).CreatePDFDoc();
									if (doc != null)
									{
										result.Sections.Add(doc);
									}
								}
								var index = result.Sections.IndexOf(section);
								if (index < 0 || index >= result.Sections.Count)
								{
									index = 0;
								}
								if (result.Sections.IndexOf(section) >= 0)
								{
									result.Sections.RemoveAt(index);
								}
							}
							else if (section is SOO2DescriptionDoc)
							{
								if (result.Sections.IndexOf(section) >= 0)
								{
									result.Sections.RemoveAt(result.Sections.IndexOf(section));
								}
							}
							else if(section is NoteDoc && section.Name == "Product Notes")
							{
								// Removes every note whose content exactly matches the fixed text.
								// It walks backwards so that a removal does not shift an unvisited
								// index.
								var notedoc = section as NoteDoc;
								//remove the nLight note
								for(int i = notedoc.Notes.Count - 1; i >= 0; i--)
								{
									if (notedoc.Notes[i].Content == "nLight recommends stranded Cat5, 5E or 6 network cable. Network cable shall be plenum rated if required per specifications and/or site conditions. Maximum cable length per zone is 1500ft.")
									{
										notedoc.Notes.RemoveAt(i);
									}
								}
							}
							// Runs for every entry in the copy, including the entries just removed
							// from the list.
							section.CheckForOldSOOPages();
						}
					}
				}
				catch (Exception exe)
				{
					// A load or migration error is shown through the UI when one exists, and the
					// user gets the default layout instead of the saved one.
					result = new SubmittalSettings();
					result.CreateDefaultPages();
					result.SetUpInitialPageSelections(result.Sections);

					if (Project.Project.Instance.UI != null)
					{
						Project.Project.Instance.UI.HandleError("Unable to open submittal", exe);
					}
				}
			}
			else
			{
				result = new SubmittalSettings();
				result.CreateDefaultPages();
				result.SetUpInitialPageSelections(result.Sections);
			}

			result.Date = DateTime.Now;

			return result;
		}

		/// <summary>
		/// Looks up the "Project Notes" page anywhere in the tree and converts it as
		/// TransitionProjectNotes describes.
		/// </summary>
		public void CleanupSubmittal()
		{
			if (Sections != null)
			{
				var found = FindPage("Project Notes");
				if (found != null)
				{
					// after submittals open/create, if there are notes still in thems, move them to a default submittal
					// this is for people with old notes in any submittals
					TransitionProjectNotes(found);
				}
			}
		}

		public void Save(string scratchDir)
		{
			// The file name is appended directly to scratchDir, so it has to end with a separator.
			// Directory cleanup runs only after a successful write.
			ProtobufHelper<SubmittalSettings>.SerializeToFile(scratchDir + "submittal.bin", this, ProtobufDefinition.DefineEntityMetaInfo());
			CleanSubmittalDirectory();
		}

		/// <summary>
		/// A notes page that is not yet marked as project notes has each note's content handed to
		/// the key note manager and its list emptied. Either way it ends up marked and named as the
		/// project notes page.
		/// </summary>
		private void TransitionProjectNotes(BaseSubmittalSection notes)
		{
			//do project notes
			NoteDoc projectNotes = notes as NoteDoc;
			if (projectNotes != null)
			{
				if (projectNotes.Notes != null && !projectNotes.ProjectNotes)
				{
					foreach (var pnote in projectNotes.Notes)
					{
						Project.Project.Instance.KeyNoteManager.AddNote(pnote.Content, true);
					}
					projectNotes.Notes.Clear();
				}
				projectNotes.ProjectNotes = true;
				projectNotes.Name = "Project Notes";
			}
		}

		/// <summary>
		/// If we changed length of a pdf or placed a pdf into a different position in the submittal, we could have left an old pdf behind.
		/// Try to delete any pdfs left in the project submittal directory.
		/// </summary>
		private void CleanSubmittalDirectory()
		{
			// Collects the full paths of PDFDoc files, from top-level sections and their direct
			// pages, that exist in the submittal folder. Every other file at the top of that
			// folder is deleted. Any exception ends the cleanup without reaching the caller.
			try
			{
				if (Directory.Exists(Project.Project.Instance.Properties.ProjectSubmittalPath))
				{
					List<string> checkables = new List<string>();
					foreach (var section in Sections)
					{
						if (section.Pages != null)
						{
							foreach (var page in section.Pages)
							{
								PDFDoc doc = page as PDFDoc;
								if (doc != null && !string.IsNullOrEmpty(doc.Filepath) && File.Exists(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, doc.Filepath)))
								{
									checkables.Add(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, doc.Filepath));
								}
							}
						}

						PDFDoc pdf = section as PDFDoc;
						if (pdf != null && !string.IsNullOrEmpty(pdf.Filepath) && File.Exists(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, pdf.Filepath)))
						{
							checkables.Add(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, pdf.Filepath));
						}
					}

					DirectoryInfo info = new DirectoryInfo(Project.Project.Instance.Properties.ProjectSubmittalPath);
					foreach (var file in info.GetFiles())
					{
						// The match is an exact string comparison of full paths built with the
						// same Path.Combine calls, so a file referenced under a differently formed
						// path would be deleted.
						if (!checkables.Contains(file.FullName))
						{
							Common.FileIO.DeleteFile(file.FullName);
						}
					}
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// CreateDefaultPages must come first so that UpdateProductPages has a list to reconcile.
		/// Selection runs last so that any PrintPageDoc added along the way is included.
		/// </summary>
		public void ResetAllSections()
		{
			//create new sections
			CreateDefaultPages();
			//add in any necessary documents (cutsheets, product packages, etc)
			UpdateProductPages();
			//auto select cutsheets
			SetUpInitialPageSelections(Sections);
		}

		/// <summary>
		/// Defaults to true, and it has to be set before CreateDefaultPages, UpdateProductPages or
		/// the path package builder runs for it to affect their note selection.
		/// </summary>
		public bool AutoSelectProductNotes { get; set; } = true;
	}
}
