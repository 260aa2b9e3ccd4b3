#region Usings

using System;
using System.Linq;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common.WindowsControls;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.SidePanels;
#endregion Usings
namespace IXRARIX.ControlsDesigner.SidePanels
{
	public partial class LayoutPropertiesPanel : BasePropertiesPanel
	{
		#region Constructor

		/// <summary>
		/// Constructor without parameter
		/// </summary>
		public LayoutPropertiesPanel()
		{
			InitializeComponent();
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="myDesigner">the designer</param>
		public LayoutPropertiesPanel(BaseDesigner.BaseDesigner myDesigner) : base(myDesigner)
		{
            InitializeComponent();
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Sets the parameters of the panel
        /// </summary>
        /// <param name="selectedEnts">List of entities</param>
        public override void SetEntityProperties(Entity[] selectedEnts)
		{
            isSettingProperties = true;
            clearLastSelectedCtrlTimer.Enabled = false;
			ControlHelper.BegingUpdates(propPanel);
			base.SetEntityProperties(selectedEnts);
			MixedEntityTypes = false;
			AllFieldsHaveMultipleValues = false;

			// Nothing to do when the same entities are selected again
			if (lastEnts != null && selectedEnts == lastEnts)
			{
				ControlHelper.EndUpdates(propPanel);
				isSettingProperties = false;
				return;
			}

			// Update lastEnts
			lastEnts = selectedEnts;

			isUpdating = true;
			
			HasDefaultProps = false;
			SelectedEntities = selectedEnts;
			
			// Remove any existing group panels
			ClearProperties();

			// If any entities support properties
			if (SelectedEntities != null && SelectedEntities.Count() > 0)
			{
				// Check to see if we have entities of the same type
				Type type = null;
				// The first entity fixes the type. Any WireInstanceInfo counts as one type, any
				// other BaseInstanceInfo as a second, and everything else by its exact runtime
				// type. The first entity that doesn't match marks the selection as mixed and ends
				// the scan. For example, two wires are not mixed, but a wire with a non-wire
				// instance is.
				foreach (Entity ent in SelectedEntities)
				{
					if (type == null)
					{
						if (ent is BaseInstanceInfo)
						{
							if (ent is WireInstanceInfo)
							{
								type = typeof(WireInstanceInfo);
							}
							else
							{
								type = typeof (BaseInstanceInfo);
							}
						}
						else
						{
							// Non-instance entities match only this exact runtime type, not a
							// subclass.
							type = ent.GetType();
						}
					}
					else if (type == typeof (WireInstanceInfo) && ent is WireInstanceInfo)
					{
						continue;
					}
					else if (type == typeof (BaseInstanceInfo) && type != typeof (WireInstanceInfo) && ent is BaseInstanceInfo && !(ent is WireInstanceInfo))
					{
						continue;
					}
					else if (ent.GetType() != type)
					{
						MixedEntityTypes = true;
						break;
					}
				}

				// Display common properties for a group of the same type
				// or individual properties for a group with a mixture of types
				foreach (Entity sEntity in SelectedEntities)
				{
					// Stop once every field already differs, since further entities cannot narrow
					// the shared values.
					AddObjectProperties(sEntity, ignoreMultiEdit: false);
					if (AllFieldsHaveMultipleValues)
					{
						break;
					}
				}
				// Stays false for a null or empty selection.
				HasDefaultProps = true;
			}

			// Render the groups
			RenderGroupPanels();

			DealWithLastFocusedControl();

            ControlHelper.EndUpdates(propPanel);
            isSettingProperties = false;
        }
        #endregion Methods
    }
}
