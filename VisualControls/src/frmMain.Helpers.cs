using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;

using IXRARIX.BaseDesigner;
using IXRARIX.PrintPageDesigner;
using DevComponents.DotNetBar.SuperGrid;

using IXRARIX.Project;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using Newtonsoft.Json;

namespace VisualControls
{
  public partial class frmMain : RibbonForm
  {
    #region Members


    #endregion

    #region Properties


    #endregion

    #region Helping Methods

    /// <summary>
    /// Should be called to update layout viewports with the synced layers of their drawings.
    /// </summary>
    private void UIForceViewportLayersSync()
    {
      var LayoutPrintDataList = Project.Instance.GetPrintDesignerData();
      foreach (var LayoutPrintData in LayoutPrintDataList)
      {
        var LayoutPrintDesignerData = LayoutPrintData as PrintDesignerData;
        if (LayoutPrintDesignerData == null || LayoutPrintDesignerData.PageItems == null)
          continue;
        foreach (var Item in LayoutPrintDesignerData.PageItems.ItemList)
        {
          var LayoutDrawingItem = Item as LayoutDrawingPageItem;
          if (LayoutDrawingItem == null)
            continue;
          // Items whose drawing is gone or has no entity manager keep their current layer manager
          // unchanged.
          var LayoutDrawingData = Project.Instance.GetDrawingData(LayoutDrawingItem.DrawingID);
          if (LayoutDrawingData == null || LayoutDrawingData.EntMgr == null)
            continue;
          var HiddenLayers = LayoutDrawingItem.LayerMgr.GetAllLayers();
          // The old layer manager's layers are captured first because this assignment replaces it
          // with a copy of the drawing's layers; merging them back afterwards keeps the viewport's
          // own view settings while picking up layers added or removed in the drawing.
          LayoutDrawingItem.LayerMgr = LayoutDrawingData.EntMgr.Layers;
          LayoutDrawingItem.LayerMgr.TryToMergeLayerSettings(HiddenLayers);
        }
      }
    }

    /// <summary>
    /// Returns install status of Fixture based on Guid
    /// </summary>
    /// <param name="id">Guid</param>
    /// <returns>Status value, or -1 when no client is available</returns>
    private int GetInstallStatus(Guid id)
    {
      // Without a client the status cannot be queried, so -1 is returned, which callers must tell
      // apart from real status values.
      if (nIAClient != null)
      {
        return (int)nIAClient.GetInstalledStatus(id);
      }

      return -1;
    }

    /// <summary>
    /// For each <see cref="IXRARIX.BaseDesigner.Project.BaseDesignerData"/> creates <see cref="HashSet{T}"/> of hidden layer ids.
    /// </summary>
    private Dictionary<int, HashSet<int>> GetHiddenLayersPerDrawingForCloud()
    {
      Dictionary<int, HashSet<int>> hiddenLayersPerDrawing = new Dictionary<int, HashSet<int>>();

      foreach (var designerData in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
      {
        // Every drawing gets an entry, even with no hidden layers, so an empty set means all
        // layers are visible. Add throws if two designer data share an ID.
        hiddenLayersPerDrawing.Add(designerData.ID, new HashSet<int>());

        // Only layers in Hidden mode are collected; any other mode counts as shown.
        foreach (var layer in designerData.EntMgr.Layers.GetAllLayers().Where(l => l.Mode == Layer.Modes.Hidden))
        {
          hiddenLayersPerDrawing[designerData.ID].Add(layer.ID);
        }
      }

      return hiddenLayersPerDrawing;
    }

    /// <summary>
    /// Refreshes LayoutDesigner when called.
    /// </summary>
    private void RefreshLayoutDesigner()
    {
      // Other designer types are left untouched, so calling this while they are active does
      // nothing.
      if (ActiveDesigner is LayoutDesigner)
      {
        ActiveDesigner.RefreshDesigner();
      }
    }

    #endregion

    #region Boilerplate

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
