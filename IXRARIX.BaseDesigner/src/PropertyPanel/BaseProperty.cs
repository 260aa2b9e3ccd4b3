/*
 * Base row control for the property panel. It wraps one property described by a
 * PropertyDescriptor, holds its value and every selected object it applies to, and gives
 * subclasses the shared work of styling, comparing values across a multi-selection and writing a
 * new value back. The constructor builds MyProperty and picks the Command or Entity look; more
 * objects can join through AddEntityToList. A subclass renders the value and, on edit, calls
 * SaveToSelectedObjects. That method wraps the write in an undo/redo snapshot pair, rolls back the
 * objects it reached if a write throws or is not taken, and raises PropertyValueChanged only when
 * nothing was rolled back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Commands;
using DevComponents.DotNetBar;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    public class BaseProperty : UserControl
    {
        #region Declarations
        public delegate void PropValueChangedHandler(object sender, object value);
        public event PropValueChangedHandler PropertyValueChanged;

        public delegate void PropSizeChangedHandler(object sender, BaseProperty prop);
        public event PropSizeChangedHandler PropSizeChanged;

        /// <summary>
        /// Holds the before and after snapshots of one SaveToSelectedObjects call; CreateUndoItem
        /// commits it only when both are recorded.
        /// </summary>
        protected UndoRedo UndoRedoHelper;

        public bool isUpdating = false;

        /// <summary>
        /// Display data for one property plus the objects it is bound to; the first entry of
        /// PropertyObjects comes from the constructor or ReloadProperty, later ones from
        /// AddEntityToList.
        /// </summary>
        public class PropInfo
        {
            public string Name;
            public string Category;
            public object Value;
            public string ToolTip;
            public bool ReadOnly;
            public List<PropertyObject> PropertyObjects;  //for properties where multiple entity types are involved

            public PropInfo()
            {
                this.PropertyObjects = new List<PropertyObject>();
            }
        }
        public PropInfo MyProperty { get; set; }

        public bool ValueChanged { get; set; }

        /// <summary>
        /// Binds a descriptor to one owning object; defaultValue holds that object's last known
        /// value, which AllValuesTheSame compares and SaveToSelectedObjects updates or restores.
        /// </summary>
        public class PropertyObject
        {
            public System.ComponentModel.PropertyDescriptor propDesc;
            public object ParentClass;
            public object defaultValue;

            public PropertyObject(System.ComponentModel.PropertyDescriptor prop, object obj, object value)
            {
                this.propDesc = prop;
                this.ParentClass = obj;
                this.defaultValue = value;
            }
        }

        /// <summary>
        /// Cache for AllValuesTheSame: once it turns false it stays false for this instance.
        /// </summary>
        protected bool _AllValuesTheSame = true;
        private PropertyTypes _PropertyType = PropertyTypes.Entity;
        /// <summary>
        /// Background chosen by the PropertyType setter; ApplyLabel restores it.
        /// </summary>
        private Color defBackColor;
        protected BaseDesigner designer;
        protected bool _isValid = true;
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                this._isValid = value;
            }
        }

        public enum PropertyTypes
        {
            Entity,
            Command,
            // Other names callers use for the members above.
            PHASEPOLYLINE = Entity, Object = Entity,
            GUI = Command, CommandProperties = Command
        }

        /// <summary>
        /// Ratio of the project DPI to 96, set in the constructor; stays 1 at 96 DPI.
        /// </summary>
        protected float dpiScale = 1f;
        protected int maxLabelLength = 128;

        public PropertyTypes PropertyType
        {
            get
            {
                return _PropertyType;
            }
            // Command rows take the accent background and Entity rows the panel background; both
            // use the project font color. The chosen background is kept in defBackColor so
            // ApplyLabel can reset to it.
            set
            {
                _PropertyType = value;
                if (_PropertyType == PropertyTypes.Command)
                {
                    this.BackColor = Project.Project.Instance.settings.AccentColor;
                    this.ForeColor = this.lblLabel.ForeColor = Project.Project.Instance.settings.FontColor;
                }
                else
                {
                    this.ForeColor = this.lblLabel.ForeColor = Project.Project.Instance.settings.FontColor;
                    this.BackColor = Project.Project.Instance.settings.PanelBackground;
                }
                defBackColor = this.BackColor;
            }
        }
        

        /// <summary>
        /// Sets the label width and records it in maxLabelLength; subclasses override this to move
        /// their editor past the label.
        /// </summary>
        public virtual void SetLabelWidth(int lblWidth)
        {
            lblLabel.Width = lblWidth;
            maxLabelLength = lblWidth;
        }

        /// <summary>
        /// Reports the label's display width, which can differ from the width last passed to
        /// SetLabelWidth because the label auto-sizes.
        /// </summary>
        public int LabelWidth()
        {
            return lblLabel.DisplayRectangle.Width;
        }
        #endregion

        protected int TimerInterval = 750;
        protected int rightPadding = 3;        

        private Color _BackColor = Color.White;
        private Color _AccentColor = Color.White;

        #region Constructors
        protected BaseProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds MyProperty from the descriptor: read-only if the descriptor says so or
        /// forceReadOnly is set, and the value is read once from parentObject and stored both in
        /// Value and as the first PropertyObject's defaultValue.
        /// </summary>
        public BaseProperty(BaseDesigner designer, System.ComponentModel.PropertyDescriptor propDesc, object parentObject, bool forceReadOnly)
        {
            InitializeComponent();

            this.designer = designer;
            UndoRedoHelper = new UndoRedo(designer);

            this.ForeColor = this.lblLabel.ForeColor = Project.Project.Instance.settings.AtlernateFontColor;
            this._AccentColor = Project.Project.Instance.settings.AccentColor;
            this._BackColor = Project.Project.Instance.settings.PanelBackground;

            // A DPI other than 96 gives a scale relative to 96, e.g. 144 DPI gives 1.5; the check
            // truncates DPI to int first, so 96.4 counts as 96.
            float dpi = Project.Project.Instance.settings.DPI;
            this.dpiScale = 1f;
            if ((int)Project.Project.Instance.settings.DPI != 96)
            {
                this.dpiScale = dpi / 96f;
            }

            BaseProperty.PropInfo info = new PropInfo();
            info.Category = propDesc.Category;
            info.Name = propDesc.DisplayName;
            info.ReadOnly = propDesc.IsReadOnly | forceReadOnly;
            info.ToolTip = propDesc.Description;

            object value = propDesc.GetValue(parentObject);

            // A property on a command, or one whose declared type is BaseCommand, is grouped under
            // the command's name and styled as a Command row; the command is taken from the owner
            // first, else from the value.
            if (parentObject is BaseCommand || propDesc.PropertyType == typeof(BaseCommand))
            {
                BaseCommand cmd = null;

                if (parentObject is BaseCommand)
                {
                    cmd = (BaseCommand)parentObject;
                }
                else if (value is BaseCommand)
                {
                    cmd = (BaseCommand)value;
                }

                info.Category = cmd.Name;

                this.PropertyType = BaseProperty.PropertyTypes.Command;
            }
            else
            {
                this.PropertyType = BaseProperty.PropertyTypes.Entity;
            }
            info.Value = value;
            info.PropertyObjects.Add(new PropertyObject(propDesc, parentObject, info.Value));
            this.MyProperty = info;

            // Rows stack from the top of their container, and every resize is forwarded through
            // PropSizeChanged.
            this.Dock = DockStyle.Top;
            this.Resize += new EventHandler(BaseProperty_Resize);
            this.EnabledChanged += new EventHandler(BaseProperty_EnabledChanged);            

        }
        #endregion

        /// <summary>
        /// Re-reads the value for a new owner; a getter that throws yields null. The object list is
        /// reset to just this owner, so objects added through AddEntityToList are dropped.
        /// </summary>
        public virtual void ReloadProperty(System.ComponentModel.PropertyDescriptor propDesc, object parentObject)
        {
            BaseProperty.PropInfo info = this.MyProperty;

            try
            {
                info.Value = propDesc.GetValue(parentObject);
            }
            catch (Exception)
            {
                info.Value = null;
            }
            
            info.PropertyObjects.Clear();
            info.PropertyObjects.Add(new PropertyObject(propDesc, parentObject, info.Value));
            this.MyProperty = info;
        }

        /// <summary>
        /// Sets the label text and restores the background from defBackColor; Command rows turn
        /// both label and control text white, other rows give only the label the alternate font
        /// color.
        /// </summary>
        public virtual void ApplyLabel(string label)
        {
            lblLabel.Text = label;
            this.BackColor = defBackColor;
            if (this._PropertyType == BaseProperty.PropertyTypes.Command)
            {
                this.ForeColor = this.lblLabel.ForeColor = Color.White;
            }
            else
            {
                this.lblLabel.ForeColor = Project.Project.Instance.settings.AtlernateFontColor;
            }
        }

        /// <summary>
        /// Compares each object's defaultValue with the one before it, so the values must match
        /// pairwise in list order; the first object is only recorded. A false result is cached in
        /// _AllValuesTheSame and returned on later calls without checking again.
        /// </summary>
        public bool AllValuesTheSame
        {
            get
            {
                if (!this._AllValuesTheSame)
                {
                    return this._AllValuesTheSame;
                }
                bool allValuesTheSame = true;

                int iteration = 0;
                object lastValue = null;
                foreach (PropertyObject po in MyProperty.PropertyObjects)
                {
                    if (iteration > 0)
                    {
                        // When the previous value was null this is a reference comparison, so only
                        // another null matches.
                        if (lastValue == null)
                        {
                            if (po.defaultValue != lastValue)
                            {
                                allValuesTheSame = false;
                            }
                        }
                        else
                        {
                            bool boolVal = false;
                            double dblVal = 0;
                            // Values whose text parses as a number are compared after rounding to
                            // three decimals: 1.0004 and 1.0001 both round to 1.000 and match,
                            // while 1.0004 and 1.0006 give 1.000 and 1.001 and differ. A number
                            // after a value that doesn't parse counts as different.
                            if (po.defaultValue != null && Double.TryParse(po.defaultValue.ToString(), out dblVal))
                            {
                                double dblLas = 0;
                                if (Double.TryParse(lastValue.ToString(), out dblLas))
                                {
                                    if (Math.Round(dblVal, 3) != Math.Round(dblLas, 3))
                                    {
                                        allValuesTheSame = false;
                                    }
                                }
                                else
                                {
                                    allValuesTheSame = false;
                                }

                            }

                            else if (po.defaultValue is Enum)
                            {
                                // Enums compare by their integer value.
                                if ((int)po.defaultValue != (int)lastValue)
                                {
                                    allValuesTheSame = false;
                                }
                            }
                            else if (po.defaultValue is System.Drawing.Color)
                            {
                                // Colors compare with Equals.
                                if (!po.defaultValue.Equals(lastValue))
                                {
                                    allValuesTheSame = false;
                                }
                            }
                            else if (po.defaultValue != null && bool.TryParse(po.defaultValue.ToString(), out boolVal))
                            {
                                // Text that parses as a boolean, e.g. "True" against "False", is
                                // compared as booleans; a previous value that doesn't parse counts
                                // as different.
                                bool lastBoolVal = false;
                                if (bool.TryParse(lastValue.ToString(), out lastBoolVal))
                                {
                                    if (lastBoolVal != boolVal)
                                    {
                                        allValuesTheSame = false;
                                    }
                                }
                                else
                                {
                                    allValuesTheSame = false;
                                }
                            }

                            else if (!object.Equals(po.defaultValue, lastValue))
                            {
                                // Any other value falls back to object.Equals.
                                allValuesTheSame = false;
                            }
                        }
                    }

                    // Each object's value becomes the reference for the next one.
                    lastValue = po.defaultValue;
                    iteration++;
                }

                this._AllValuesTheSame = allValuesTheSame;
                return allValuesTheSame;
            }
        }

        /// <summary>
        /// Mirrors this control's Enabled onto its direct child controls only.
        /// </summary>
        private void BaseProperty_EnabledChanged(object sender, EventArgs e)
        {
            foreach (var c in this.Controls)
            {
                ((Control)c).Enabled = this.Enabled;
            }
        }

        /// <summary>
        /// Shows an information notification prefixed with a bold "Properties" tag.
        /// </summary>
        protected void ShowNotification(string message)
        {
            designer.UI.ShowNotificationBar("<b>Properties</b> - " + message, AppUIController.NotificationType.Information, 0, true);
        }

        protected void CancelNotifications()
        {
            designer.UI.CancelNotifications();
        }

        protected void HideNotification(string message)
        {
        }

        /// <summary>
        /// Adds another selected object, reading its current value so AllValuesTheSame can compare
        /// it with the rest.
        /// </summary>
        public virtual void AddEntityToList(System.ComponentModel.PropertyDescriptor propDesc, object obj)
        {
            this.MyProperty.PropertyObjects.Add(new PropertyObject(propDesc, obj, propDesc.GetValue(obj)));
        }

        public virtual void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {

        }

        private void BaseProperty_Resize(object sender, EventArgs e)
        {
            if (this.PropSizeChanged != null)
            {
                this.PropSizeChanged(this, this);
            }
        }

        /// <summary>
        /// Base rows report no changes; subclasses override this to detect and save edits.
        /// </summary>
        public virtual bool HasPropertyChanges()
        {
            return false;
        }

        public virtual void Update(object obj)
        {

        }

        /// <summary>
        /// Writes value to every bound object; returns true when nothing had to be rolled back.
        /// </summary>
        protected virtual bool SaveToSelectedObjects(object value)
        {
            // Snapshot of the selected entities before the write, for the undo step.
            UndoRedoHelper.CreateUndo(this.PullEntsFromInstanceInfo(designer.PropertyPanel.SelectedEntities));

            bool allSet = false;

            // Original value of each object reached, used for rollback.
            Dictionary<PropertyObject, object> lastValue = new Dictionary<PropertyObject, object>();
            try
            {
                foreach (BaseProperty.PropertyObject po in this.MyProperty.PropertyObjects)
                {
                    lastValue.Add(po, po.propDesc.GetValue(po.ParentClass));

                    // Objects already holding the value are skipped. If reading back after a write
                    // still gives the old value, the setter did not take it, and that marks the
                    // whole batch for rollback.
                    if (!object.Equals(value, po.propDesc.GetValue(po.ParentClass)))
                    {
                        po.defaultValue = value;
                        po.propDesc.SetValue(po.ParentClass, value);

                        if (object.Equals(lastValue[po], po.propDesc.GetValue(po.ParentClass)))
                        {
                            allSet = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception is reported and also triggers rollback; only objects reached before
                // it are in lastValue.
                this.designer.UI.HandleError("Cannot set property.", exc, "SaveToSelectedObjects");
                allSet = true;
            }

            // On rollback every recorded object gets its old value and defaultValue back and no
            // change event fires; otherwise listeners get PropertyValueChanged.
            if (allSet)
            {
                foreach (var key in lastValue.Keys)
                {
                    key.defaultValue = lastValue[key];
                    key.propDesc.SetValue(key.ParentClass, lastValue[key]);
                }
            }
            else
            {
                FirePropertyChanged(value);
            }

            // The after snapshot is taken in both cases, and CreateUndoItem commits only if the
            // helper holds both snapshots.
            UndoRedoHelper.CreateRedo(this.PullEntsFromInstanceInfo(designer.PropertyPanel.SelectedEntities));
            this.CreateUndoItem();

            if (Project.Project.Instance.ActiveDesigner != null)
            {
                Project.Project.Instance.ActiveDesigner.ResetOriginalTextInTextEditCommand();
            }

            // Outside print pages the riser manager is flagged for regeneration.
            if (!this.designer.IsPrintPage)
                Project.Project.Instance.RiserManager.regenerationRequired = true;

            return !allSet;
        }

        /// <summary>
        /// Turns the selection into the entities a snapshot must cover: label texts of
        /// ZoneInstanceInfo, RoomInstanceInfo and ProdGroupInstanceInfo items are added alongside
        /// the item, and any BaseInstanceInfo is replaced by the entity from GetEntity. A null
        /// selection gives an empty array.
        /// </summary>
        protected virtual Entity[] PullEntsFromInstanceInfo(IList<Entity> selected)
        {
            IList<Entity> renderableEntities = new List<Entity>();

            if (selected != null)
            {
                foreach (Entity drawObj in selected)
                {
                    ZoneInstanceInfo zInfo = drawObj as ZoneInstanceInfo;
                    if (zInfo != null)
                    {
                        Text zTxt = zInfo.GetLabelText();

                        if (zTxt != null)
                        {
                            renderableEntities.Add(zTxt);
                        }
                    }

                    RoomInstanceInfo roomInfo = drawObj as RoomInstanceInfo;
                    if (roomInfo != null)
                    {
                        Text aTxt = this.designer.EntManager.RoomLabels.GetRoomLabel(roomInfo.Ent as Room);
                        if (aTxt != null)
                        {
                            renderableEntities.Add(aTxt);
                        }
                    }

                    ProdGroupInstanceInfo pgroupInfo = drawObj as ProdGroupInstanceInfo;
                    if (pgroupInfo != null)
                    {
                        renderableEntities.Add(pgroupInfo.aTxt);
                    }

                    BaseInstanceInfo bInfo = drawObj as BaseInstanceInfo;
                    if (bInfo != null)
                    {
                        renderableEntities.Add(bInfo.GetEntity());
                    }
                    else
                    {
                        renderableEntities.Add(drawObj);
                    }
                }
            }

            return renderableEntities.ToArray();
        }

        /// <summary>
        /// Commits the helper's snapshots as one undo point, labelled "Property Changes" unless
        /// override text is given. Returns false in every case.
        /// </summary>
        protected bool CreateUndoItem(string undoMessageOverride = null)
        {
            if (this.UndoRedoHelper.BeforeSet && this.UndoRedoHelper.AfterSet && this.designer != null)
            {
                designer.UndoRedo.CommitUndoPoint(string.IsNullOrEmpty(undoMessageOverride) ? "Property Changes" : undoMessageOverride, this.UndoRedoHelper);
            }

            return false;
        }

        /// <summary>
        /// Raises PropertyValueChanged with the new value when there are listeners.
        /// </summary>
        public virtual void FirePropertyChanged(object value)
        {
            if (this.PropertyValueChanged != null)
            {
                this.PropertyValueChanged(this, value);
            }
        }

        #region Destroy
        public virtual void Clear()
        {

        }
        #endregion

        #region Designer Properties
        private System.ComponentModel.IContainer components;		// Required designer variable.
        public System.Windows.Forms.Label lblLabel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        #endregion

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblLabel
            // 
            this.lblLabel.AutoSize = true;
            this.lblLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLabel.ForeColor = System.Drawing.Color.White;
            this.lblLabel.Location = new System.Drawing.Point(6, 12);
            this.lblLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new System.Drawing.Size(110, 25);
            this.lblLabel.TabIndex = 6;
            this.lblLabel.Text = "My Property";
            // 
            // BaseProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.Controls.Add(this.lblLabel);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "BaseProperty";
            this.Size = new System.Drawing.Size(434, 48);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
