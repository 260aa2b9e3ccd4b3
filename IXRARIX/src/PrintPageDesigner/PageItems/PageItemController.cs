/*
 * Keeps the page items of one print sheet, gives them IDs, and saves them to a protobuf file.
 * Items join through AddPageItemToController or CopyPageItem. They leave through the Remove
 * methods, which also take their entities out of the sheet's EntMgr. Selection code maps drawn
 * entities back to the item that owns them by entity ID. DefinePrintItemMetaInfo must describe the
 * types before Save, Open, DeepCopy or CopyPageItem run, and each of those methods calls it first.
 * HasAutoSaveChanges is set by the methods that change items or issue IDs, and only Save clears
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.Common;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.Project;
using ProtoBuf;
using ProtoBuf.Meta;

namespace IXRARIX.PrintPageDesigner.PageItems
{
  /// <summary>
  /// Owns the item list for one PrintDesignerData. Each item points back here through its
  /// Controller, so any new controller instance must re-point every item it holds.
  /// </summary>
  public class PageItemController
  {
    #region Fields
    /// <summary>
    /// Source of new item IDs. It is rebuilt from GetHighestID in the constructors, after
    /// deserialization, and when an added item's ID collides, so new IDs are seeded from the
    /// highest ID present.
    /// </summary>
    IDManager IdentityManager;

    /// <summary>
    /// The only member of this class that the protobuf model serializes, as field 1. It can be null
    /// after a load, and Open and DeepCopy replace a null list with an empty one.
    /// </summary>
    public List<BasePageItem> ItemList { get; set; }

    /// <summary>
    /// Not part of the serialized model, so Open and the constructors have to set it. Its EntMgr
    /// and PrintController are used for entity removal and paper size.
    /// </summary>
    public PrintDesignerData data { get; set; }

    /// <summary>
    /// Dirty flag for autosave. It is raised by ID issue, adds and removes, and cleared only by
    /// Save.
    /// </summary>
    public bool HasAutoSaveChanges = false;
    #endregion Fields

    /// <summary>
    /// Issuing an ID means an item is being created or renumbered, so the sheet is marked as
    /// changed even if the caller never adds the item.
    /// </summary>
    public int GetNextID()
    {
      HasAutoSaveChanges = true;
      return IdentityManager.GetNewID();
    }

    #region Constructor
    public PageItemController(PrintDesignerData designer)
    {
      data = designer;
      // ItemList is still null at this point, so GetHighestID returns its floor of 1 and the
      // manager is seeded with 1.
      IdentityManager = new IDManager(GetHighestID());

      ItemList = new List<BasePageItem>();
    }

    /// <summary>
    /// Only adds a title block and skips the ID-collision check in AddPageItemToController. Call it
    /// on a new sheet, after the constructor has created ItemList.
    /// </summary>
    public void CreateDefaultPageItems()
    {
      ItemList.Add(new TitleBlockPageItem(this));
    }

    /// <summary>
    /// Leaves ItemList unset and attaches a placeholder PrintDesignerData. A loaded instance gets
    /// its real data assigned by Open.
    /// </summary>
    public PageItemController()
    {
      IdentityManager = new IDManager(GetHighestID());
      data = new PrintDesignerData(-1, Guid.NewGuid(), "TempData", true);
    }

    #endregion Constructor

    /// <summary> 
    /// Called after object has been deserialized
    /// </summary> 
    void OnDeserialized()
    {
      IdentityManager = new IDManager(GetHighestID());
      AddMissingGuids();
    }

    /// <summary>
    /// Items whose stored data had no field 9 come back with Guid.Empty, and each gets a fresh Guid
    /// here. Items that already have a Guid keep it.
    /// </summary>
    void AddMissingGuids()
    {
      if (ItemList != null)
      {
        foreach (BasePageItem item in ItemList)
        {
          if (item.Guid == Guid.Empty)
          {
            item.Guid = Guid.NewGuid();
          }
        }
      }
    }

    #region Add Page Items
    /// <summary>
    /// Add the page item to the appropriate list
    /// </summary>
    /// <param name="item"></param>
    public void AddPageItemToController(BasePageItem item)
    {
      if (ItemList.Where(x => x.ID == item.ID).FirstOrDefault() != null)
      {
        IdentityManager = new IDManager(GetHighestID());
        item.ID = GetNextID();
      }
      // The Controller link is set here rather than by the caller, so the item can reach this
      // controller's data once it is in the list.
      item.Controller = this;
      ItemList.Add(item);
      HasAutoSaveChanges = true;
    }
    #endregion Add Page Items

    #region Getters
    /// <summary>
    /// Gets the highest ID among the page items
    /// </summary>
    /// <returns></returns>
    internal int GetHighestID()
    {
      int ret = 1;
      if (ItemList != null)
      {
        foreach (BasePageItem item in ItemList)
        {
          if (item.ID > ret)
            ret = item.ID;
        }
      }
      return ret;
    }
    #endregion Getters

    #region Update
    /// <summary>
    /// Runs Update on every non-null item in two passes. Non-legend items go first, then
    /// LegendPageItem and LayoutDrawingLegend items, each group in list order. Example: [Legend,
    /// TitleBlock, Layout] updates TitleBlock, Layout, Legend.
    /// </summary>
    public void Update()
    {
      //make sure the legends get updated last, in case they need to remove something
      List<BasePageItem> first = new List<BasePageItem>();
      List<BasePageItem> last = new List<BasePageItem>();
      foreach(BasePageItem item in ItemList)
      {
        if(item != null)
        {
          if(item is LegendPageItem || item is LayoutDrawingLegend)
          {
            last.Add(item);
          }
          else
          {
            first.Add(item);
          }
        }
      }
      // Appending the legends after the other items is what puts them last. Updating them earlier
      // would let them read content that later updates still change.
      first.AddRange(last);
      foreach (BasePageItem item in first)
      {
        item.Update();
      }
    }
    #endregion Update

    #region Copy
    /// <summary>
    /// Copies a page item to a new instance, also copies the drawn entites
    /// </summary>
    /// <param name="itm"></param>
    /// <returns></returns>
    public BasePageItem CopyPageItem(BasePageItem itm)
    {
      BasePageItem newItm = ProtobufHelper<BasePageItem>.ProtoDeepCopy(itm, DefinePrintItemMetaInfo(null));
      // The copy gets a fresh ID, which also raises HasAutoSaveChanges, while its Guid is whatever
      // the round trip carried over.
      newItm.ID = GetNextID();
      newItm.Controller = this;
      // The copied DrawData still holds the source item's entities, so it is dropped and the copy
      // does not claim entities it does not own.
      newItm.DrawData = null;
      ItemList.Add(newItm);
      return newItm;
    }
    #endregion Copy

    #region Project Interactions
    /// <summary>
    /// Updates pageitems data from the projects data
    /// </summary>
    /// <param name="overrideExisting"></param>
    public void UpdatePageItemsFromProject(bool overrideExisting, bool overrideSheetName)
    {
      if (ItemList != null)
      {
        foreach (BasePageItem item in ItemList)
        {
          TitleBlockPageItem titleItem = item as TitleBlockPageItem;
          if (titleItem != null)
          {
            titleItem.UserLogoFile = Project.Project.Instance.Properties.TitleBlockPath;
            titleItem.UpdateBlockDataFromProject(overrideExisting, overrideSheetName);
          }
          else if (overrideSheetName) // if not title block and overriding sheetname, reset Layout drawing items to have correct sheet name
          {
            LayoutDrawingPageItem dwgItem = item as LayoutDrawingPageItem;
            // Relabeling happens only when the sheet links exactly one layout, because with
            // several the drawing to name it after would be ambiguous. Every layout item on the
            // sheet then takes that drawing's name.
            if (dwgItem != null && data.LinkedLayoutIDs != null && data.LinkedLayoutIDs.Count == 1)
            {
              BaseDesignerData drawingData = Project.Project.Instance.GetDrawingData(data.LinkedLayoutIDs[0]);
              if (drawingData != null)
              {
                dwgItem.Label = drawingData.Name;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Updates the sheetnumber from the project
    /// </summary>
    /// <param name="number"></param>
    public void UpdateSheetNumber(string number)
    {
      if (ItemList != null)
      {
        foreach (BasePageItem item in ItemList)
        {
          TitleBlockPageItem titleItem = item as TitleBlockPageItem;
          if (titleItem != null)
          {
            titleItem.sheetNumber = number;
            return;
          }
        }
      }
      HasAutoSaveChanges = true;
    }
    #endregion Project Interactions

    #region Selection

    /// <summary>
    /// Finds the owner of an entity by ID, matching either the item's BlockInstance or any entity
    /// in its DrawData. Items are searched in list order and the first match wins. A null entity or
    /// no match returns null.
    /// </summary>
    public BasePageItem GetPageItemFromEntities(Entity selected)
    {
      if (selected != null)
      {
        foreach (BasePageItem item in ItemList)
        {
          if (item.BlockInstance != null && item.BlockInstance.ID == selected.ID)
          {
            return item;
          }

          if (item.DrawData != null)
          {
            foreach (Entity ent in item.DrawData)
            {
              if (ent.ID == selected.ID)
              {
                return item;
              }
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Collects only DrawData entity IDs, so BlockInstance IDs are not part of the set, unlike the
    /// lookup above.
    /// </summary>
    public HashSet<int> GetAllPageItemEntIDs()
    {
      HashSet<int> ids = new HashSet<int>();

      if (ItemList != null)
      {
        foreach (BasePageItem item in ItemList)
        {
          if (item.DrawData != null)
          {
            foreach (Entity ent in item.DrawData)
            {
              ids.Add(ent.ID);
            }
          }
        }
      }
      return ids;
    }

    /// <summary>
    /// Maps each entity to its owning item. The HashSet collapses items hit by several entities, so
    /// each item appears once, in no promised order.
    /// </summary>
    public List<BasePageItem> GetPageItemFromEntities(ICollection<Entity> ents)
    {
      HashSet<BasePageItem> ret = new HashSet<BasePageItem>();
      foreach (Entity ent in ents)
      {
        BasePageItem item = GetPageItemFromEntities(ent);
        if (item != null)
        {
          ret.Add(item);
        }
      }
      return ret.ToList();
    }

    /// <summary>
    /// The complement of the lookup above: returns the entities no page item owns. Duplicate
    /// entities in the input collapse to one.
    /// </summary>
    public List<Entity> NonPageItemEnts(ICollection<Entity> pageents)
    {
      HashSet<Entity> ret = new HashSet<Entity>();
      foreach (Entity ent in pageents)
      {
        BasePageItem item = GetPageItemFromEntities(ent);
        if (item == null)
        {
          ret.Add(ent);
        }
      }
      return ret.ToList();
    }

    #endregion Selection

    #region Remove
    /// <summary>
    /// Finds the item by ID rather than by reference, so a copy with the same ID removes the stored
    /// instance. Its drawn entities leave EntMgr before the item leaves the list. An unknown ID
    /// changes nothing.
    /// </summary>
    public void RemovePageItem(BasePageItem itm)
    {
      if (ItemList != null)
      {
        BasePageItem item = ItemList.Where(x => x.ID == itm.ID).FirstOrDefault();
        if (item != null)
        {
          data.EntMgr.RemoveEntities(item.DrawData);
          ItemList.Remove(item);
          HasAutoSaveChanges = true;
        }
      }
    }

    public void RemovePageItems(IList<BasePageItem> items)
    {
      foreach (BasePageItem item in items)
      {
        RemovePageItem(item);
      }
    }

    /// <summary>
    /// Always removes index 0. RemovePageItem finds the first item with that ID, which is that same
    /// element, so the count drops by one on each pass and the loop ends.
    /// </summary>
    public void RemoveAllPageItems()
    {
      while (ItemList.Count > 0)
      {
        RemovePageItem(ItemList[0]);
      }
    }

    /// <summary>
    /// Takes each item's entities out of EntMgr and returns all of them, but leaves the items in
    /// ItemList and their DrawData untouched. Items in dontRemove, compared by List.Contains, are
    /// skipped.
    /// </summary>
    public List<Entity> RemoveAllPageItemsEntsFromEntMgr(List<BasePageItem> dontRemove = null)
    {
      List<Entity> ret = new List<Entity>();
      foreach (BasePageItem item in ItemList)
      {
        if (dontRemove == null || !dontRemove.Contains(item))
          ret.AddRange(data.EntMgr.RemoveEntities(item.DrawData));
      }
      return ret;
    }

    /// <summary>
    /// Drops DrawData references only, without touching EntMgr. It pairs with the method above when
    /// entities have already been taken out of the manager.
    /// </summary>
    public void ClearPageItemsDrawData(List<BasePageItem> dontClear = null)
    {
      foreach (BasePageItem item in ItemList)
      {
        if (dontClear == null || !dontClear.Contains(item))
          item.DrawData = null;
      }
    }
    #endregion Remove

    /// <summary>
    /// Page size from the print settings divided by 100, with width and height swapped in
    /// landscape. Example: PageWidth 850 and PageHeight 1100 give 8.5 × 11 in portrait and 11 × 8.5
    /// in landscape. The rectangle is centered on half its size, so its lower-left corner sits at
    /// the origin, at z = -1.
    /// </summary>
    public Rectangle GetPaperBounds()
    {
      double scl = 100.0;
      double wid = data.PrintController.Settings.LandScape ? data.PrintController.Settings.PageHeight / scl : data.PrintController.Settings.PageWidth / scl;
      double hgt = data.PrintController.Settings.LandScape ? data.PrintController.Settings.PageWidth / scl : data.PrintController.Settings.PageHeight / scl;
      return new Rectangle(-1, new Vector3(wid / 2, hgt / 2, -1), wid, hgt);
    }

    /// <summary>
    /// Returns the scale string of the layout item with the longest bounds diagonal, or "NOT TO
    /// SCALE" when no layout item qualifies. OfType never returns null, so the null check always
    /// passes.
    /// </summary>
    internal string GetPageScale()
    {
      var items = ItemList.OfType<LayoutDrawingPageItem>();
      if(items != null)
      {
        LayoutDrawingPageItem largestScaleItem = null;
        //if there is more than one item, make sure we get the one that
        //shows the most content rather than just being the first one
        if(items.Count() > 1)
        {
          // Starting at zero with a strict > means ties keep the earlier item. If every item has
          // zero-length bounds, none is chosen and the fallback text is returned.
          double maxDist = 0;
          foreach(var i in items)
          {
            double dist = Vector3.Distance(i.BoundsPt1, i.BoundsPt2);
            if(dist > maxDist)
            {
              maxDist = dist;
              largestScaleItem = i;
            }
          }
        }
        else
        {
          largestScaleItem = items.FirstOrDefault();
        }
        
        if(largestScaleItem != null)
        {
          return largestScaleItem.GetFullScaleString();
        }
      }
      return "NOT TO SCALE";
    }

    /// <summary>
    /// Returns one more than the highest riser detail number found on any print sheet in the
    /// project, not only this one. With no risers, or with null data, the result is 1. Example:
    /// detail numbers 2 and 5 give 6.
    /// </summary>
    public int GetNextRiserID()
    {
      //loop through all the drawings to find the highest riser detail number
      int max = 0;
      if(data != null)
      {
        foreach (BaseDesignerData ddata in Project.Project.Instance.GetPrintDesignerData())
        {
          PrintDesignerData pdata = ddata as PrintDesignerData;
          if (pdata != null)
          {
            foreach (BasePageItem item in pdata.PageItems.ItemList)
            {
              if(item is RiserPageItem)
              {
                // DetailNumber is text and is turned into a number by IntFromDirtyString before
                // comparing.
                int rd = ((RiserPageItem)item).DetailNumber.IntFromDirtyString();
                if (rd > max)
                  max = rd;
              }
            }
          }
        }
      }
      return max + 1;
    }

    /// <summary>
    /// Removes any pageitems that are dependant on the drawing
    /// </summary>
    public void RemoveDrawingDependantItems()
    {
      List<BasePageItem> dependant = new List<BasePageItem>();
      foreach (BasePageItem item in ItemList)
      {
        if(IsDrawingDependant(item))
        {
          dependant.Add(item);
        }
      }
      ItemList.RemoveAll(x => dependant.Contains(x));
    }

    #region Layout Dependancy
    // layout page item interactions
    public bool HasViewport()
    {
      foreach(BasePageItem item in ItemList)
      {
        if(item is LayoutDrawingPageItem)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// These four types are the ones ChangeDrawingItemDrawing and GetItemDrawing also handle.
    /// </summary>
    private bool IsDrawingDependant(BasePageItem item)
    {
      if (item is LayoutDrawingPageItem || item is WireLegendPageItem || item is LegendPageItem || item is ProductLookupPageItem)
        return true;
      return false;
    }

    /// <summary>
    /// A layout item gets the single drawing ID and its label is rebuilt from it. The legend-style
    /// items get a new one-element DrawingIDs list that replaces any earlier list. Other item types
    /// are left unchanged.
    /// </summary>
    internal void ChangeDrawingItemDrawing(BasePageItem item, int desiredDrawingID)
    {
      LayoutDrawingPageItem layoutItem = item as LayoutDrawingPageItem;
      if (layoutItem != null)
      {
        layoutItem.DrawingID = desiredDrawingID;
        layoutItem.SetLabel();
        return;
      }

      WireLegendPageItem wireItem = item as WireLegendPageItem;
      if (wireItem != null)
      {
        wireItem.DrawingIDs = new List<int>() { desiredDrawingID };
        return;
      }

      LegendPageItem legendItem = item as LegendPageItem;
      if (legendItem != null)
      {
        legendItem.DrawingIDs = new List<int>() { desiredDrawingID };
        return;
      }

      ProductLookupPageItem productItem = item as ProductLookupPageItem;
      if (productItem != null)
      {
        productItem.DrawingIDs = new List<int>() { desiredDrawingID };
        return;
      }
    }

    /// <summary>
    /// Reads the drawing ID from whichever of the four dependent types the item is, or returns -1
    /// for any other item.
    /// </summary>
    internal int GetItemDrawing(BasePageItem item)
    {
      LayoutDrawingPageItem itm = item as LayoutDrawingPageItem;
      if (itm != null)
      {
        return itm.DrawingID;
      }
      WireLegendPageItem wiretem = item as WireLegendPageItem;
      if (wiretem != null)
      {
        return wiretem.DrawingID;
      }
      LegendPageItem legendItem = item as LegendPageItem;
      if (legendItem != null)
      {
        return legendItem.DrawingID;
      }
      ProductLookupPageItem productItem = item as ProductLookupPageItem;
      if (productItem != null)
      {
        return productItem.DrawingID;
      }

      return -1;
    }
    #endregion Layout Dependancy

    #region Proto Serializers
    /// <summary>
    /// Builds the protobuf contract for the controller and every page item type. A null model means
    /// RuntimeTypeModel.Default, which is what every call in this class passes. The IsDefined guard
    /// makes later calls return the model unchanged, so includeEnts only takes effect on the first
    /// call for a given model.
    /// </summary>
    public static RuntimeTypeModel DefinePrintItemMetaInfo(RuntimeTypeModel model, bool includeEnts = true)
        {
            if (model == null)
                model = RuntimeTypeModel.Default;

      if (!model.IsDefined(typeof(PageItemController)))
      {
        // Adding with false turns off protobuf-net's attribute-based discovery, so only the
        // members named here are written. Existing printitems.bin files are decoded by these
        // numbers, so renumbering a member or a subtype makes saved data read into the wrong
        // member or be lost.
        MetaType metaPageItemController = model.Add(typeof(PageItemController), false);
        metaPageItemController.Add(1,"ItemList");
        // OnDeserialized callback
        metaPageItemController.SetCallbacks(null, null, null, "OnDeserialized");

        MetaType metaBasePageItem = model.Add(typeof(BasePageItem), false);
        metaBasePageItem.Add(1, "ID");
        metaBasePageItem.Add(2, "LayerID");
        metaBasePageItem.Add(3, "X");
        metaBasePageItem.Add(4, "Y");
        metaBasePageItem.Add(5, "Width");
        metaBasePageItem.Add(6, "Height");
        // When includeEnts is false, DrawData is left out of the contract and items serialize
        // without their entities.
        if (includeEnts)
        {
          metaBasePageItem.Add(7, "DrawData");
        }
        metaBasePageItem.Add(8, "Z");
        metaBasePageItem.Add(9, "Guid");
        // Subtype tags identify the concrete class in the stream. A new page item type needs a new
        // tag here and its own MetaType block below.
        metaBasePageItem.AddSubType(102, typeof(TitleBlockPageItem));
        metaBasePageItem.AddSubType(103, typeof(LegendPageItem));
        metaBasePageItem.AddSubType(104, typeof(NotePageItem));
        metaBasePageItem.AddSubType(105, typeof(PaperPageItem));
        metaBasePageItem.AddSubType(107, typeof(BaseDrawingItem));
        metaBasePageItem.AddSubType(108, typeof(PanelScheduleItem));
        metaBasePageItem.AddSubType(109, typeof(SOOConfigTableItem));
        metaBasePageItem.AddSubType(110, typeof(SwitchScheduleItem));
        metaBasePageItem.AddSubType(111, typeof(SOODescription));
        metaBasePageItem.AddSubType(112, typeof(SOO2Description));
        metaBasePageItem.AddSubType(113, typeof(SOO2ConfigTableItem));
        metaBasePageItem.AddSubType(114, typeof(SOO2Narrative));
        metaBasePageItem.AddSubType(115, typeof(RiserLegend));
        metaBasePageItem.AddSubType(116, typeof(LayoutDrawingLegend));
        metaBasePageItem.AddSubType(117, typeof(KeyNoteLegend));
        metaBasePageItem.AddSubType(118, typeof(DCHubSchedule));

        MetaType metaBaseDrawingItem = model.Add(typeof(BaseDrawingItem), false);
        metaBaseDrawingItem.Add(1, "Label");
        metaBaseDrawingItem.Add(2, "Subtitle");
        metaBaseDrawingItem.Add(3, "DetailNumber");
        metaBaseDrawingItem.Add(4, "Scale");
        metaBaseDrawingItem.Add(5, "ArchNum");
        metaBaseDrawingItem.Add(6, "ArchDenom");
        metaBaseDrawingItem.Add(7, "ScaleFromValue");
        metaBaseDrawingItem.AddSubType(101, typeof(LayoutDrawingPageItem));
        metaBaseDrawingItem.AddSubType(102, typeof(RiserPageItem));
        metaBaseDrawingItem.AddSubType(103, typeof(DWGNotePageItem));
        metaBaseDrawingItem.AddSubType(104, typeof(Riser2PageItem));

        MetaType metaTitleBlockPageItem = model.Add(typeof(TitleBlockPageItem), false);
        metaTitleBlockPageItem.Add(1, "Horizontal");
        metaTitleBlockPageItem.Add(2, "title");
        metaTitleBlockPageItem.Add(3, "location");
        metaTitleBlockPageItem.Add(4, "createdBy");
        metaTitleBlockPageItem.Add(5, "drawingType");
        metaTitleBlockPageItem.Add(6, "preparedFor");
        metaTitleBlockPageItem.Add(7, "projectNumber");
        metaTitleBlockPageItem.Add(8, "sheetNumber");
        metaTitleBlockPageItem.Add(9, "referencedDWG");
        metaTitleBlockPageItem.Add(10, "scale");
        metaTitleBlockPageItem.Add(11, "date");
        metaTitleBlockPageItem.Add(12, "scale");
        metaTitleBlockPageItem.Add(13, "titleFontHeight");
        metaTitleBlockPageItem.Add(14, "detailFontHeight");
        metaTitleBlockPageItem.Add(15, "defaultLineWeight");
        metaTitleBlockPageItem.Add(16, "ImageFile");
        metaTitleBlockPageItem.Add(17, "borderStyle");
        metaTitleBlockPageItem.Add(18, "UserLogoFile");

        model.Add(typeof(PaperPageItem), false);

        MetaType metaLayoutDrawingPageItem = model.Add(typeof(LayoutDrawingPageItem), false);
        metaLayoutDrawingPageItem.Add(1, "DrawingID");
        metaLayoutDrawingPageItem.Add(3, "FontHeight");
        metaLayoutDrawingPageItem.Add(4, "LayerMgr");
        metaLayoutDrawingPageItem.Add(5, "GrayscaleOverride");
        metaLayoutDrawingPageItem.Add(9, "BoundsPt1");
        metaLayoutDrawingPageItem.Add(10, "BoundsPt2");
        metaLayoutDrawingPageItem.Add(11, "ClippingPath");
        metaLayoutDrawingPageItem.Add(12, "selectedScene");
        metaLayoutDrawingPageItem.Add(13, "CoverageBeams");
        metaLayoutDrawingPageItem.Add(14, "CoverageRings");
        metaLayoutDrawingPageItem.Add(15, "WireLabels");
        metaLayoutDrawingPageItem.Add(16, "RoomLabels");
        metaLayoutDrawingPageItem.Add(17, "ProductIDs");
        metaLayoutDrawingPageItem.Add(18, "useScale");
        metaLayoutDrawingPageItem.Add(19, "HideProductsAndConnections");
        metaLayoutDrawingPageItem.Add(20, "Phases");
        metaLayoutDrawingPageItem.Add(21, "SyncLayersToDesign");
        metaLayoutDrawingPageItem.Add(22, "ShowNPS");
        metaLayoutDrawingPageItem.Add(23, "ProductAddresses");
        metaLayoutDrawingPageItem.Add(24, "ShowLuminaireWattage");


        MetaType metaLegendPageItem = model.Add(typeof(LegendPageItem), false);
        metaLegendPageItem.Add(1, "DrawingID");
        metaLegendPageItem.Add(2, "TextHeight");
        metaLegendPageItem.Add(3, "MaxRows");
        metaLegendPageItem.Add(4, "IncludeControls");
        metaLegendPageItem.Add(5, "IncludeLuminaires");
        metaLegendPageItem.Add(6, "DrawBorders");
        metaLegendPageItem.Add(7, "DrawLogo");
        metaLegendPageItem.Add(8, "Order");
        metaLegendPageItem.Add(9, "ShowLabels");
        metaLegendPageItem.Add(10, "ShowCatalog");
        metaLegendPageItem.Add(11, "ShowCategory");
        metaLegendPageItem.Add(12, "ShowDescription");
        metaLegendPageItem.Add(13, "ShowManufacturer");
        metaLegendPageItem.Add(15, "ShowQuantities");
        metaLegendPageItem.Add(16, "SymbolScale");
        metaLegendPageItem.Add(17, "DrawingIDs");
        metaLegendPageItem.Add(18, "ShowCustomImages");
        metaLegendPageItem.Add(19, "Phases");
        metaLegendPageItem.Add(20, "Wipeout");
        metaLegendPageItem.AddSubType(101, typeof(WireLegendPageItem));
        metaLegendPageItem.AddSubType(102, typeof(ProductLookupPageItem));

        MetaType metaWireLegendPageItem = model.Add(typeof(WireLegendPageItem), false);
        metaWireLegendPageItem.Add(1, "ShowQuantityDetail");

        MetaType metaKeyNoteLegend = model.Add(typeof(KeyNoteLegend), false);
        metaKeyNoteLegend.Add(1, "DrawingIDs");
        metaKeyNoteLegend.Add(2, "TextHeight");
        metaKeyNoteLegend.Add(3, "projectNotes");
        metaKeyNoteLegend.Add(4, "ByCategory");

        MetaType metaProductLookupPageItem = model.Add(typeof(ProductLookupPageItem), false);
        metaProductLookupPageItem.Add(1, "sort");


        MetaType metaPhase = model.Add(typeof(Phase), false);
        metaPhase.Add(1, "ID");
        metaPhase.Add(2, "Name");
        metaPhase.Add(3, "Style");
        metaPhase.Add(4, "Color");

        MetaType metaRiserPageItem = model.Add(typeof(RiserPageItem), false);
        metaRiserPageItem.Add(1, "LayoutID");
        metaRiserPageItem.Add(2, "RoomID");
        metaRiserPageItem.Add(4, "Columns");
        metaRiserPageItem.Add(5, "ExpandLuminaires");
        metaRiserPageItem.Add(8, "BridgeID");
        metaRiserPageItem.Add(9, "PortID");
        metaRiserPageItem.Add(10, "ConvertToBlack");
        metaRiserPageItem.Add(11, "WireTypeID");
        metaRiserPageItem.Add(12, "ZoneID");
        metaRiserPageItem.Add(13, "ethernetRiser");

        metaRiserPageItem.AddSubType(101, typeof(AirRiserPageItem));

        MetaType metaR2Identifier = model.Add(typeof(R2Identifier), false);
        metaR2Identifier.Add(1, "_riserType");
        metaR2Identifier.Add(2, "_primaryWireType");
        metaR2Identifier.Add(3, "_drawingID");
        metaR2Identifier.Add(4, "_startInsertID");
        metaR2Identifier.Add(5, "_roomName");
        MetaType metaRiser2PageItem = model.Add(typeof(Riser2PageItem), false);
        metaRiser2PageItem.Add(1, "riserIdentity");
        metaRiser2PageItem.Add(2, "partNum");
        metaRiser2PageItem.Add(3, "ConvertToBlack");
        metaRiser2PageItem.Add(4, "Columns");

        MetaType metaDWGNotePageItem = model.Add(typeof(DWGNotePageItem), false);
        metaDWGNotePageItem.Add(1, "NoteEnts");

        MetaType metaNotePageItem = model.Add(typeof(NotePageItem), false);
        metaNotePageItem.Add(1, "TextHeight");
        metaNotePageItem.Add(2, "Title");
        metaNotePageItem.Add(3, "Body");

        MetaType metaPanelScheduleItem = model.Add(typeof(PanelScheduleItem), false);
        metaPanelScheduleItem.Add(1, "PanelDrawingID");
        metaPanelScheduleItem.Add(2, "PanelEntityID");
        metaPanelScheduleItem.Add(3, "textHeight");
        metaPanelScheduleItem.Add(4, "UserWidth");

        MetaType metaSwitchScheduleItem = model.Add(typeof(SwitchScheduleItem), false);
        metaSwitchScheduleItem.Add(1, "switchID");
        metaSwitchScheduleItem.Add(2, "textHeight");
        metaSwitchScheduleItem.Add(3, "UserWidth");

        MetaType metaSOOConfiTableItem = model.Add(typeof(SOOConfigTableItem), false);
        metaSOOConfiTableItem.Add(1, "TextHeight");

        MetaType metaAirRiserPageItem = model.Add(typeof(AirRiserPageItem), false);
        metaAirRiserPageItem.Add(1, "Radio");
        metaAirRiserPageItem.Add(2, "Rooms");
        metaAirRiserPageItem.Add(3, "AirBridge");

        MetaType metaSOODescription = model.Add(typeof(SOODescription), false);
        metaSOODescription.Add(2, "TextHeight");
        metaSOODescription.Add(3, "ColumnWidth");
        metaSOODescription.Add(4, "UserHeight");

        MetaType metaSOO2Description = model.Add(typeof(SOO2Description), false);
        metaSOO2Description.Add(2, "TextHeight");
        metaSOO2Description.Add(3, "ColumnWidth");
        metaSOO2Description.Add(4, "UserHeight");

        MetaType metaSOO2Narrative = model.Add(typeof(SOO2Narrative), false);
        metaSOO2Narrative.Add(2, "TextHeight");
        metaSOO2Narrative.Add(3, "ColumnWidth");
        metaSOO2Narrative.Add(4, "UserHeight");

        MetaType metaSOO2ConfigTable = model.Add(typeof(SOO2ConfigTableItem), false);
        metaSOO2ConfigTable.Add(1, "TextHeight");

        MetaType metaRiserLegend = model.Add(typeof(RiserLegend), false);
        metaRiserLegend.Add(1, "TextHeight");
        metaRiserLegend.Add(2, "RisersPerRow");
        metaRiserLegend.Add(3, "DrawingIDs");

        MetaType metaLayoutDrawingLegend = model.Add(typeof(LayoutDrawingLegend), false);
        metaLayoutDrawingLegend.Add(1, "ProjectWide");
        metaLayoutDrawingLegend.Add(2, "Scene");
        metaLayoutDrawingLegend.Add(3, "TextHeight");
        metaLayoutDrawingLegend.Add(4, "MaxRows");
        metaLayoutDrawingLegend.Add(5, "DrawBorders");
        metaLayoutDrawingLegend.Add(6, "SymbolScale");
        metaLayoutDrawingLegend.Add(7, "Wipeout");
        metaLayoutDrawingLegend.Add(8, "Title");
        metaLayoutDrawingLegend.Add(9, "Subtitle");

        MetaType metaDCHubSchedule = model.Add(typeof(DCHubSchedule), false);
        metaDCHubSchedule.Add(1, "DCHub");
        metaDCHubSchedule.Add(2, "TextHeight");
      }
      return model;
    }

    /// <summary>
    /// Overwrites the file with the whole controller, including item entities, because the default
    /// model is used.
    /// </summary>
    void SerializeToFile(string path)
        {
            File.WriteAllBytes(path, ProtobufHelper<PageItemController>.ToByteArray(this, DefinePrintItemMetaInfo(null)));
        }

        /// <summary>
        /// The file name is appended directly to directory, so directory must end with a path
        /// separator. HasAutoSaveChanges is cleared only after the write returns, so a failed write
        /// leaves the sheet marked dirty.
        /// </summary>
        public void Save(string directory)
        {
            string filename = directory + "printitems.bin";
            SerializeToFile(filename);
            HasAutoSaveChanges = false;
        }

    /// <summary>
    /// Returns a new controller read from the directory and leaves this instance unchanged. It
    /// returns null if there is no printitems.bin. As in Save, directory must end with a separator.
    /// </summary>
    public PageItemController Open(string directory, PrintDesignerData data)
    {
      string filename = directory + "printitems.bin";
      if (File.Exists(filename))
      {
        PageItemController pageItemController;//opens the items
        pageItemController = ProtobufHelper<PageItemController>.FileToObject(filename, DefinePrintItemMetaInfo(null));
        // data is not serialized, so the loaded controller is attached to the caller's sheet here
        // before any item uses it.
        pageItemController.data = data;
        List<BasePageItem> toRemove = new List<BasePageItem>();
        if (pageItemController.ItemList != null)
        {
          foreach (var item in pageItemController.ItemList)
          {
            // Controller is not serialized either, so every loaded item has to be pointed back at
            // the new controller.
            item.Controller = pageItemController;
            if (item is SOOConfigTableItem)
            {
              // SOOConfigTableItem and SOODescription items are exploded and then removed from the
              // loaded list. They are collected in toRemove because removing while enumerating
              // ItemList would throw.
              toRemove.Add(item);
              (item as SOOConfigTableItem).Explode();
            }
            else if (item is SOODescription)
            {
              toRemove.Add(item);
              (item as SOODescription).Explode();
            }
          }
          foreach (BasePageItem item in toRemove)
          {
            pageItemController.ItemList.Remove(item);
          }
        }
        else
        {
          pageItemController.ItemList = new List<BasePageItem>();
        }
        return pageItemController;
      }
      return null;
    }

    /// <summary>
    /// Clones through a protobuf round trip. The copy's items keep their IDs and Guids, and the
    /// after-deserialize callback reseeds its ID manager. data is not part of the contract, so the
    /// copy does not carry this instance's data.
    /// </summary>
    public PageItemController DeepCopy()
    {
      PageItemController copyItemController = ProtobufHelper<PageItemController>.ProtoDeepCopy(this, DefinePrintItemMetaInfo(null));
      if(copyItemController.ItemList == null)
      {
        copyItemController.ItemList = new List<BasePageItem>();
      }
      else
      {
        // Items from the round trip have no Controller, so each is pointed at the copy rather than
        // the source.
        foreach (BasePageItem item in copyItemController.ItemList)
          item.Controller = copyItemController;
      }
      return copyItemController;
    }
    #endregion Proto Serializers
  }
}
