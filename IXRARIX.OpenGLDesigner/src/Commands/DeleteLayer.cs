/*
 * Deletes the layers in `selected` and their entities after the user confirms. Start throws when
 * `selected` is null. Otherwise it recursively adds every entity on each layer and its child
 * layers to selectedEntities and the designer selection, then calls Execute. Execute counts
 * matching entities across all layout and symbol-group designer data to word the warning. On Yes
 * it records undo from the gathered entities, removes each layer from this designer's entity
 * manager and refreshes. Cancelled starts true and keeps the user's answer.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
	public class DeleteLayer : baseOpenGLCommand
	{
		public bool Cancelled { get; private set; } = true;

		public DeleteLayer(OpenGLDesigner designer)
			: base(designer)
		{
			_id = 33;
			_name = "DeleteLayer";
			_shortcutKey = "tl";
			StatusBarName = "DELETE LAYER";
		}

		public List<IXRARIX.BaseDesigner.Drawing.Layer> selected { get; set; }

        #region Methods

        /// <summary>
        /// Recurses through GetChildren, so a layer's whole subtree is highlighted; layers with no
        /// entities still have their children visited.
        /// </summary>
        private void highlightlayerents(IXRARIX.BaseDesigner.Drawing.Layer l)
        {
            IXRARIX.BaseDesigner.Drawing.Entity[] ents;
            ents = designer.EntManager.GetEntitiesByLayer(l.ID, true);
            if (ents != null)
            {
                foreach (IXRARIX.BaseDesigner.Drawing.Entity e in ents)
                {
                   selectedEntities.Add(e);
                }

                OGdesigner.SelectedAdd(ents);
            }

            if (l.HasChildren)
            {
                foreach (IXRARIX.BaseDesigner.Drawing.Layer ch in l.GetChildren)
                {
                    highlightlayerents(ch);
                }
            }


        }
        public override void Start()
		{
            if (selected != null)
            {
                foreach(IXRARIX.BaseDesigner.Drawing.Layer x in selected)
                {
                    highlightlayerents(x);
                    
                }

                OGdesigner.Draw();
                Execute();
            }
            else
                throw new Exception("Invalid layer ID");
		}
		/// <summary>
		/// Walks up the Parent chain and returns true as soon as any ancestor's ID is in parentIDs;
		/// the layer's own ID is not checked. Example: with A and its child B both selected,
		/// parentIDs is {A, B}, and B returns true because its parent is A.
		/// </summary>
		public bool IsLayerChildOf(IXRARIX.BaseDesigner.Drawing.Layer layer, ref HashSet<int> parentIDs)
		{
			if (layer.Parent == null)
			{
				return false;
			}

			if (parentIDs.Contains(layer.Parent.ID))
			{
				return true;
			}

			return IsLayerChildOf(layer.Parent, ref parentIDs);
		}

		public override bool Execute()
		{
			HashSet<int> parentIDs = new HashSet<int>();
			foreach (IXRARIX.BaseDesigner.Drawing.Layer layer in selected)
			{
				parentIDs.Add(layer.ID);
			}

			int totalLayers = 0;
			int numDesigns = 0;
			bool hasLayersOnCurrentdesign = false;

			foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
			{
				if (data.EntMgr != null)
				{
					int numEntitiesOnData = 0;

					foreach (IXRARIX.BaseDesigner.Drawing.Layer layer in selected)
					{
						// `Layers.RemoveLayer` skips deleting child layers, so we skip searching through them here.
						if (IsLayerChildOf(layer, ref parentIDs))
						{
							continue;
						}

						// A positive GlobalID lets each design be searched for its own copy of the
						// layer; otherwise only the current design is counted, by local ID.
						if (layer.GlobalID > 0)
						{
							var dataLayer = data.EntMgr.Layers.FindLayerFromGlobal(layer.GlobalID);
							if (dataLayer != null)
							{
								numEntitiesOnData += data.EntMgr.GetEntitiesByLayer(dataLayer.ID, true).Length;
							}
						}
						else
						{
							// The design does not contain a link to a global layer.
							// This is likely a managed typical, or an unmanaged design.
							// Count only the local layer.
							if (data.ID == designer.DesignerID)
							{
								numEntitiesOnData += data.EntMgr.GetEntitiesByLayer(layer.ID, true).Length;
							}
						}
					}

					if (numEntitiesOnData > 0)
					{
						// totalLayers adds up entity counts, not layers; numDesigns counts only
						// designs with at least one matching entity.
						totalLayers += numEntitiesOnData;
						++numDesigns;

						if (data.ID == designer.DesignerID)
						{
							hasLayersOnCurrentdesign = true;
						}
					}
				}
			}

			string message = null;

			// Examples: 5 entities all on the current design use the "current design" text; 5 on
			// one other design use "another design"; entities on 3 designs name the count of 3;
			// zero entities use the shorter message.
			if (totalLayers > 0)
			{
				if (numDesigns == 1)
				{
					if (hasLayersOnCurrentdesign)
					{
						message = $"Are you sure you want to delete this Layer, its sub layers and all {totalLayers} associated entities on the current design?\r\nThis can not be undone.";
					}
					else
					{
						message = $"Are you sure you want to delete this Layer, its sub layers and all {totalLayers} associated entities on another design?\r\nThis can not be undone.";
					}
				}
				else
				{
					message = $"Are you sure you want to delete this Layer, its sub layers and all {totalLayers} associated entities on {numDesigns} designs?\r\nThis can not be undone.";
				}
			}
			else
			{
				message = $"Are you sure you want to delete this Layer and its sub layers?\r\nThis can not be undone.";
			}

			// Any answer other than Yes, including closing the box, counts as cancelled.
			Cancelled = OGdesigner.UI.ShowMessageBox("Delete Layer?", message, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes;

			if (!Cancelled)
			{
				OGdesigner.SelectedClear();
				OGdesigner.PreviewEnd();

				// The undo snapshot is taken from the entities Start gathered, before any layer is
				// removed.
				undoRedo.CreateUndo(selectedEntities);
				List<IXRARIX.BaseDesigner.Drawing.Entity> deletedEntities = new List<IXRARIX.BaseDesigner.Drawing.Entity>();

				foreach (IXRARIX.BaseDesigner.Drawing.Layer layer in selected)
				{
					// Removal runs only on this designer's entity manager, even though the count
					// above spanned other designs.
					IXRARIX.BaseDesigner.Drawing.Entity[] removedEntities = designer.EntManager.RemoveLayer(layer.ID, true, false);
					if (removedEntities != null)
					{
						deletedEntities.AddRange(removedEntities);
					}
				}

				undoRedo.CreateRedo(null);
				CreateUndoItem(null);
				// The removed entities are handed to RefreshDesigner so the view can drop them.
				designer.RefreshDesigner(null, null, deletedEntities.ToArray());
			}
			else
			{
				OGdesigner.SelectedClear();
				OGdesigner.PreviewEnd();
				OGdesigner.Draw();
			}

			RaiseCommandStatusChanged(StatusTypes.Finished, $"Reset layers");

			// Returns true whether or not the user cancelled.
			return true;
		}

		#endregion Methods
	}
}
