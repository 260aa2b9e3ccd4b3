/*
 * Print-page designer data that adds a page item controller and a print controller to the base
 * designer data. It loads and saves page items alongside the base data and reads and writes
 * design.xml, which holds print settings, linked layout ids and the unlocked flag. Locked pages
 * share the project riser manager's print settings and skip saving. During Save, entities of page
 * items tied to the active command selection are taken out of the entity manager around the base
 * save and then added back.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using IXRARIX.BaseDesigner.Project;
using System.Collections.Generic;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Common;

namespace IXRARIX.PrintPageDesigner.DesignerClasses
{
	public class PrintDesignerData : BaseDesignerData
	{
		/// <summary>
		/// Locked pages take the riser manager's printSettings object itself rather than their own
		/// settings.
		/// </summary>
		public PrintDesignerData(int id, Guid guid, string name, bool unlockedPage = true) : base(id, guid, name, unlockedPage)
		{
			PageItems = new PageItemController(this);
			this.UnlockedPage = unlockedPage;
			KindOfDesigner = Kind.Print;
			PrintController = new PrintController(this, unlockedPage);
			if (!unlockedPage)
			{
				PrintController.Settings = Project.Project.Instance.RiserManager.printSettings;
			}
			EntMgr.Layers.CreatePrintLayers();
		}

		public PageItemController PageItems { get; set; }

		/// One riser can be in multiple sheets (riser and detail)
		public List<int> LinkedLayoutIDs { get; set; }

		public override void Open()
		{
			base.Open();
			this.EntMgr.Layers.CreatePrintLayers();

			// Add layout items
			var mgr = PageItems.Open(DataPath, this);
			// A null result from Open keeps the controller built in the constructor.
			if (mgr != null)
			{
				PageItems = mgr;
			}

			if (this.PageItems != null)
			{
				var layoutDrawingIDs = this.PageItems.ItemList.Where((item) => item is LayoutDrawingPageItem).Cast<LayoutDrawingPageItem>().Select((item) => item.DrawingID).ToList();
				// Only one layout drawing item counts: a single item with DrawingID 7 gives [7],
				// but two items leave the links unset; ids that are already present are kept.
				if (layoutDrawingIDs.Count() == 1)
				{
					if (LinkedLayoutIDs == null || LinkedLayoutIDs.Count() == 0)
					{
						this.LinkedLayoutIDs = layoutDrawingIDs;
					}
				}
			}		
		}

		public override bool HasAutoSaveChanges()
		{
			// Locked pages never report autosave changes.
			return UnlockedPage && (this.PageItems != null) && this.PageItems.HasAutoSaveChanges;
		}

		public override void Save(string directory)
		{
			if (!UnlockedPage) return;
			// Grab all page item entities that are linked to the selected entities
			var pageItemEntities = new List<BasePageItem>();

			// Collects every page item that has at least one drawn entity whose ID is among the
			// active designer's current command selection.
			if (Project.Project.Instance.ActiveDesigner != null && 
				PageItems.ItemList != null &&
				Project.Project.Instance.ActiveDesigner.currentCommandSelectedEntities != null)
			{
				foreach (var item in PageItems.ItemList)
				{
					if (item != null && item.DrawData != null)
					{
						foreach (var ent in item.DrawData)
						{
							var found = Project.Project.Instance.ActiveDesigner.currentCommandSelectedEntities.FirstOrDefault(x => x.ID == ent.ID);
							if (found != null)
							{
								pageItemEntities.Add(item);
								// Break keeps each item from being added more than once.
								break;
							}
						}
					}
				}
			}
			
			// The removed entities are missing from the manager while the base data is saved and
			// are re-added afterwards.
			List<Entity> entitiesToDelete = this.PageItems.RemoveAllPageItemsEntsFromEntMgr(pageItemEntities);
			
			base.Save(directory);
			PageItems?.Save(directory);

			foreach (var ent in entitiesToDelete)
			{

				// Block definitions go back to the CADBlocks bucket and every other entity goes
				// back to Entities.
				if (ent is BlockDefinition)
					base.EntMgr.AddToManager(ent.Layer, ent, EntityManager.Bucket.CADBlocks, true);
				else
					base.EntMgr.AddToManager(ent.Layer, ent, EntityManager.Bucket.Entities, true);
			}
		}

		public override void ApplyProjectSettings(bool overrideExisting, bool overrideSheetName)
		{
			PageItems?.UpdatePageItemsFromProject(overrideExisting, overrideSheetName);
		}

		public void ActivateForPrint()
		{
			PageItems?.Update();
		}

		public override void ActivateForExport()
		{
			// Page items are refreshed before the base export runs.
			PageItems?.Update();
			base.ActivateForExport();
		}

		/// <summary>
		/// Reads design.xml from DataPath; when the file is missing nothing changes, and the method
		/// returns true in both cases.
		/// </summary>
		public override bool OpenXML()
		{
			string filename = DataPath + "design.xml";

			if (File.Exists(filename))
			{

				XmlDocument doc = new XmlDocument();
				// A null resolver stops Load from fetching external DTDs or entities.
				doc.XmlResolver = null;

				doc.Load(filename);
				XmlElement root = (XmlElement)doc.SelectSingleNode("/design");

				if (PrintController != null)
				{
					XmlNode printnode = root.GetChildNode("printsettings");
					PrintController.Settings.FromXMLNode(printnode);
				}

				int[] LayoutIDs = root.GetIntArrayFromChildNode("linkedlayoutids");
				// An empty array leaves any existing LinkedLayoutIDs unchanged.
				if (LayoutIDs.Length > 0)
				{
					this.LinkedLayoutIDs = LayoutIDs.ToList();
				}
				// A missing node counts as an unlocked page.
				UnlockedPage = root.GetBoolFromChildNode("userriserpage", true);

			}

			return true;
		}
		/// <summary>
		/// Writes the title, serializer version, links, print settings and unlocked flag to
		/// directory + "design.xml", so directory needs a trailing separator; exceptions are
		/// caught.
		/// </summary>
		public override void SaveXML(string directory)
		{
			try
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = "\t";

				XmlDocument doc = new XmlDocument();
				doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
					"<design></design>");
				XmlElement root = (XmlElement)doc.SelectSingleNode("/design");
				root.ToAttribute("title", base.Name, doc);

				root.ToAttribute("serializerversion", IXRARIX.BaseDesigner.EntityManager.EntityManager.CurrentVersion.ToString(), doc);

				if (LinkedLayoutIDs != null)
				{
					root.ToNode(doc, "linkedlayoutids", LinkedLayoutIDs.ToArray());
				}
				if (PrintController != null)
				{
					root.AppendChild(PrintController.Settings.ToXMLNode(doc));

				}
				root.ToNode(doc, "userriserpage", UnlockedPage);			
				using (var writer = new XmlTextWriter(directory + "design.xml", null))
				{
					writer.Formatting = Formatting.Indented;
					doc.Save(writer);
					writer.Close();
					doc = null;
				}
			}
			catch (Exception ex)
			{

			}
		}
	  }
}
