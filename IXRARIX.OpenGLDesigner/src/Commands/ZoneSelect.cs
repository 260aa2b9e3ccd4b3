/*
 * Selects a zone by its numeric ID, highlights the product inserts that belong to it, zooms the
 * view to them and puts the zone's fields in the property panel for editing. Start parses the ID
 * from the command's optional parameter, syncs the project's zones with this designer's entities,
 * then highlights. A later mouse-up reruns the same lookup through Execute. The aZone field holds
 * the zone from the latest lookup, and the browsable properties read and write through it, falling
 * back to empty text or zero when no zone is loaded.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using IXRARIX.Common;

using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;

using IXRARIX.Project;

#endregion

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Zone")]
    public class ZoneSelect : baseOpenGLCommand
    {
        /// <summary>
        /// Chain selection is turned off here, so Execute takes the highlight-and-properties path
        /// rather than only selecting products; repeating with right-click is also disabled.
        /// </summary>
        public ZoneSelect(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 15;
            _name = "ZoneSelect";
            _shortcutKey = "zs";
            ChainSelection = false;
            this.CanBeRepeatedWithRightClick = false;

            this.StatusBarName = "ZONE SELECT";
        }

        /// <summary>
        /// Refreshed by every lookup in Start, Execute and HighlightAndShowProps. It is null when
        /// ZoneID matches no zone, and then the property getters return empty strings or zero and
        /// the setters do nothing.
        /// </summary>
        private Zone aZone { get; set; }
        [Browsable(true), DisplayName("Name"),
        Description("Zone Label")]
        public string ZoneLabel
        {
            get { if (this.aZone != null) return this.aZone.Label; return ""; }
            // Only the label setter tells the designer that properties changed; the other zone
            // setters write their value without raising that event.
            set
            {
                if (this.aZone != null)
                {
                    this.aZone.Label = value;
                    this.designer.UI.RaiseDesignerPropsChanged(this.designer);
                }
            }
        }
        [Browsable(true), DisplayName("Type"),
        Description("Daylight, Dimming, TimeClock...")]
        public string ZoneDescription
        {
            get { if (this.aZone != null) return this.aZone.Description; return ""; }
            set
            {
                if (this.aZone != null)
                {
                    this.aZone.Description = value;
                }
            }
        }
        [Browsable(true), DisplayName("Load Type"),
        Description("eg downlights, troffers")]
        public string ZoneLoadDescription
        {
            get { if (this.aZone != null) return this.aZone.UserLoadDescription; return ""; }
            set
            {
                if (this.aZone != null)
                {
                    this.aZone.UserLoadDescription = value;
                }
            }
        }
        [Browsable(true), DisplayName("Watts Override"),
        Description("override when luminaires are not placed")]
        public double ZoneLoad
        {
            get { if (this.aZone != null) return this.aZone.UserLoadOverride; return 0; }
            set
            {
                if (this.aZone != null)
                {
                    this.aZone.UserLoadOverride = value;
                }
            }
        }
        /// <summary>
        /// Set by Start from the parsed optional parameter, hidden from the property grid, and read
        /// by every zone lookup.
        /// </summary>
        [Browsable(false)]
        public int ZoneID { get; set; }

        protected override void StepCompleted()
        {
        }

        /// <summary>
        /// The base handler runs first, then every mouse-up reruns Execute, which fetches the zone
        /// again by ZoneID.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            base.HandleMouseUp(e);

            return Execute();
        }

        #region Hightlight!

        /// <summary>
        /// Both the command's selection and the designer's selection are cleared before the lookup,
        /// so a missing zone leaves nothing selected. A zone with no products still gets its
        /// properties shown, but there is no selection, redraw or zoom.
        /// </summary>
        private void HighlightAndShowProps()
        {
            selectedEntities.Clear();
            this.OGdesigner.SelectedClear();

            this.aZone = Project.Project.Instance.ZoneManager.GetZone(ZoneID);
            if (this.aZone != null)
            {
                //this is needed if selected via shortcut instead of property grid 
                designer.PropertyPanel.SetCommandProperties(this);

                ProductInsert[] products = this.aZone.ProductsInZone;
                if (products != null && products.Length > 0)
                {
                    foreach (ProductInsert p in products)
                        selectedEntities.Add(p);

                    OGdesigner.SelectedAdd(products);

                    OGdesigner.Draw();

                    //zoom to selection
                    List<Vector3> vects = new List<Vector3>();
                    foreach (ProductInsert p in products)
                    {
                        vects.Add(p.Basepoint);
                    }
                    // Bounds come from a polyline through every product base point. They are
                    // padded by 6 in width and length and then scaled by 1.1 about the basepoint,
                    // so bounds of 10 by 4 become 16 by 10 before Scale is called.
                    BaseDesigner.Drawing.Rectangle r = new Polyline(-1, vects.ToArray()).GetBounds();
                    if (r != null)
                    {
                        r.Width += 6.0;
                        r.Length += 6.0;

                        r.Scale(r.Basepoint, 1.1, 1.1);

                        OGdesigner.ZoomRectangle(r);
                    }
                }
            }
            else
            {
                // When the zone is gone, the property panel is refreshed through the props-changed
                // event and the status bar reports it; nothing stays selected.
                this.designer.UI.RaiseDesignerPropsChanged(this.designer);
                this.RaiseCommandStatusChanged(StatusTypes.Step, string.Format("{0} - Zone no longer exists or could not be found", this.StatusBarName));
            }
        }

        #endregion

        #region Start/Cancel/Execute

        /// <summary>
        /// A non-numeric optional parameter throws before any sync or highlight, after the start
        /// status has already been raised.
        /// </summary>
        public override void Start()
        {
            int id = 0;
            this.RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", this.StatusBarName));

            if (int.TryParse(this.OptionalParameter, out id))
            {
                this.ZoneID = id;

                // Zones and entities for this designer are synced before HighlightAndShowProps
                // reads the zone's products.
                Project.Project.Instance.ZoneManager.SyncZonesAndEntities(this.designer.DesignerID);

                HighlightAndShowProps();
            }
            else
                throw new Exception("Invalid Zone ID");
        }

        /// <summary>
        /// After the base cancel, clearing the command properties removes this command's zone
        /// fields from the property panel.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            designer.PropertyPanel.SetCommandProperties(null);
        }

        /// <summary>
        /// Every path returns true. Any preview is ended and both selections are cleared before the
        /// zone is fetched again by ZoneID.
        /// </summary>
        public override bool Execute()
        {
            this.selectedEntities.Clear();
            this.OGdesigner.PreviewEnd();

            this.OGdesigner.SelectedClear();

            // ChainSelection is set false in the constructor; when it is false an existing zone
            // is highlighted again and its properties shown.
            this.aZone = Project.Project.Instance.ZoneManager.GetZone(this.ZoneID);
            if (this.aZone != null)
            {
                if (this.ChainSelection)
                {
                    // With chain selection on, products are only selected and counted in the
                    // status, with no property display or zoom. A null or empty product list still
                    // returns true, with a status message.
                    ProductInsert[] products = this.aZone.ProductsInZone;
                    if (products != null && products.Length > 0)
                    {
                        foreach (ProductInsert p in products)
                            this.selectedEntities.Add(p);

                        this.OGdesigner.SelectedAdd(products);
                        this.OGdesigner.Draw();
                        this.RaiseCommandStatusChanged(StatusTypes.Step, string.Format("{2} - Selected ({0}) Products in Zone {1}", products.Count(), this.aZone.Label, this.StatusBarName));
                        return true;
                    }
                    else
                    {
                        this.RaiseCommandStatusChanged(StatusTypes.Step, string.Format("{0} - No Products in Zone", this.StatusBarName));
                        return true;
                    }
                }
                else
                {
                    HighlightAndShowProps();
                    return true;
                }
            }

            // Reached only when no zone matches ZoneID: the riser manager is flagged for
            // regeneration, the view is redrawn and the property panel is emptied.
            this.RaiseCommandStatusChanged(StatusTypes.Step, string.Format("{0} - Unable to find Zone", this.StatusBarName));

            Project.Project.Instance.RiserManager.regenerationRequired = true;
            this.OGdesigner.Draw();

            designer.PropertyPanel.SetCommandProperties(null);
            return true;
        }

        #endregion
    }
}
