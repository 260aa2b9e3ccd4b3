/*
 * Lets the user choose which columns and extras a room summary section shows, using a panel of
 * checkboxes. SetDoc loads the section's flags into the boxes. Each later box change copies every
 * box back into the section and raises OnDocUpdated. EnableEvents attaches or detaches the
 * handlers on the panel's checkboxes. Each routine that sets Checked in code first saves that
 * state, turns events off, and restores it afterwards, so its own changes do not re-enter
 * UIChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator.docEditors
{
    public class RoomSummaryEditor : BaseDocEditor
    {
        /// <summary>
        /// Stays null when SetDoc is given a section of another type; SetCheckBoxesBox and
        /// UIChanged then do nothing.
        /// </summary>
        private RoomSummaryDoc roomsDoc = null;
        /// <summary>
        /// Must match whether the handlers are really attached, because the EnableEvents setter
        /// acts only when the requested value differs from this one.
        /// </summary>
        private bool _EnableEvents = false;


        /// <summary>
        /// Handlers are attached last, after InitializeComponent has created the boxes and theming
        /// is applied, so setup does not reach UIChanged.
        /// </summary>
        public RoomSummaryEditor(Project.ApplicationSettings settings) : base(settings)
        {
            InitializeComponent();
            settings.ThemeAllControls(this);
            flowLayoutPanel1.BackColor = settings.BackGroundColor;
            EnableEvents = true;
        }

        public override void SetDoc(BaseSubmittalSection doc)
        {
            // A non-RoomSummaryDoc becomes null here and leaves the boxes showing whatever they
            // held before.
            roomsDoc = doc as RoomSummaryDoc;
            SetCheckBoxesBox();
        }

        private void SetCheckBoxesBox()
        {
            if (roomsDoc != null)
            {
                // Without this, each Checked assignment below would fire UIChanged, write
                // half-loaded values back into the section and raise OnDocUpdated for a mere load.
                // The prior state is restored rather than forced on, so a caller that had events
                // off keeps them off.
                bool enable = EnableEvents;
                EnableEvents = false;

                chkNotInRoom.Checked = roomsDoc.ShowNotInRoom;
                chkTag.Checked = roomsDoc.includeTagColumn;
                chkSwitchLeg.Checked = roomsDoc.includeSwitchLegColumn;
                chkLabel.Checked = roomsDoc.includeLabelColumn;
                chkIcon.Checked = roomsDoc.includeIconColumn;
                chkImage.Checked = roomsDoc.includeImageColumn;
                chkID.Checked = roomsDoc.includeIDColumn;
                chkCatalog.Checked = roomsDoc.includeCatalogColumn;
                chkZone.Checked = roomsDoc.includeZoneColumn;
                chkBarcode.Checked = roomsDoc.includeBarcode;

                chkSOO.Checked = roomsDoc.ShowSOO;
                chkRoomImage.Checked = roomsDoc.ShowImage;

                EnableEvents = enable;
            }
        }

        /// <summary>
        /// Turning events on while they are already on is ignored, so a box never gets UIChanged
        /// twice, which would save and notify twice per click. The Select All box is skipped by its
        /// Text, so changing that caption would also subscribe it to UIChanged.
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                return _EnableEvents;
            }

            set
            {
                if(value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    foreach (var cb in flowLayoutPanel1.Controls)
                    {
                        if (cb is CheckBox box)
                        {
                            if (box.Text != "Select All")
                            {
                                box.CheckedChanged += UIChanged;
                            }
                        }
                    }

                    chkSelectAll.CheckedChanged += chkSelectAll_CheckedChanged;
                }
                else if(!value && _EnableEvents)
                {
                    _EnableEvents = false;

                    foreach (var cb in flowLayoutPanel1.Controls)
                    {
                        if (cb is CheckBox box)
                        {
                            if (box.Text != "Select All")
                            {
                                box.CheckedChanged -= UIChanged;
                            }
                        }
                    }

                    chkSelectAll.CheckedChanged -= chkSelectAll_CheckedChanged;
                }
            }
        }

        /// <summary>
        /// Events are off while the other boxes are set, so no per-box saves happen. The single
        /// UIChanged call then saves everything. For example, checking Select All with three boxes
        /// clear turns those three on, followed by one save and one update.
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            bool enable = EnableEvents;
            EnableEvents = false;

            CheckBox cb = sender as CheckBox;

            foreach (var obj in flowLayoutPanel1.Controls)
            {
                if (obj is CheckBox box)
                {
                    if (box.Text != "Select All")
                    {
                        box.Checked = cb.Checked;
                    }
                }
            }

            UIChanged(sender, e);
            EnableEvents = enable;
        }

        private void UIChanged(object sender, EventArgs e)
        {
            bool enable = EnableEvents;
            EnableEvents = false;

            if (roomsDoc != null)
            {
                roomsDoc.includeTagColumn = chkTag.Checked;
                roomsDoc.includeSwitchLegColumn = chkSwitchLeg.Checked;
                roomsDoc.includeLabelColumn = chkLabel.Checked;
                roomsDoc.includeIconColumn = chkIcon.Checked;
                roomsDoc.includeImageColumn = chkImage.Checked;
                roomsDoc.includeIDColumn = chkID.Checked;
                roomsDoc.includeCatalogColumn = chkCatalog.Checked;
                roomsDoc.includeZoneColumn = chkZone.Checked;
                roomsDoc.includeBarcode = chkBarcode.Checked;

                roomsDoc.ShowImage = chkRoomImage.Checked;
                roomsDoc.ShowSOO = chkSOO.Checked;
                roomsDoc.ShowNotInRoom = chkNotInRoom.Checked;

                // Clears Select All once any listed box is off. Events are still disabled, so this
                // uncheck does not run chkSelectAll_CheckedChanged, which would clear every box.
                // chkNotInRoom is absent from the list, so it never clears Select All. Nothing
                // here re-checks Select All when all boxes come back on.
                if (chkSelectAll.Checked)
                {
                    if (!chkTag.Checked || !chkSwitchLeg.Checked || !chkLabel.Checked || !chkIcon.Checked || !chkImage.Checked || !chkID.Checked || !chkCatalog.Checked || !chkZone.Checked || !chkBarcode.Checked || !chkRoomImage.Checked || !chkSOO.Checked)
                    {
                        chkSelectAll.Checked = false;
                    }
                }

                // Raised once per change, after every flag has been written.
                OnDocUpdated(new SectionUpdatedEventArgs(roomsDoc));
            }

            EnableEvents = enable;
        }

        protected override void Dispose(bool disposing)
        {
            // The null test skips disposal when no component container exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkLabel = new System.Windows.Forms.CheckBox();
            this.chkIcon = new System.Windows.Forms.CheckBox();
            this.chkID = new System.Windows.Forms.CheckBox();
            this.chkZone = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.line1 = new DevComponents.DotNetBar.Controls.Line();
            this.chkRoomImage = new System.Windows.Forms.CheckBox();
            this.chkSOO = new System.Windows.Forms.CheckBox();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.chkImage = new System.Windows.Forms.CheckBox();
            this.chkTag = new System.Windows.Forms.CheckBox();
            this.chkSwitchLeg = new System.Windows.Forms.CheckBox();
            this.chkCatalog = new System.Windows.Forms.CheckBox();
            this.chkBarcode = new System.Windows.Forms.CheckBox();
            this.chkNotInRoom = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkLabel
            // 
            this.chkLabel.AutoSize = true;
            this.chkLabel.Location = new System.Drawing.Point(3, 177);
            this.chkLabel.Name = "chkLabel";
            this.chkLabel.Size = new System.Drawing.Size(54, 19);
            this.chkLabel.TabIndex = 1;
            this.chkLabel.Text = "Label";
            this.chkLabel.UseVisualStyleBackColor = true;
            // 
            // chkIcon
            // 
            this.chkIcon.AutoSize = true;
            this.chkIcon.Location = new System.Drawing.Point(3, 202);
            this.chkIcon.Name = "chkIcon";
            this.chkIcon.Size = new System.Drawing.Size(49, 19);
            this.chkIcon.TabIndex = 2;
            this.chkIcon.Text = "Icon";
            this.chkIcon.UseVisualStyleBackColor = true;
            // 
            // chkID
            // 
            this.chkID.AutoSize = true;
            this.chkID.Location = new System.Drawing.Point(3, 252);
            this.chkID.Name = "chkID";
            this.chkID.Size = new System.Drawing.Size(78, 19);
            this.chkID.TabIndex = 3;
            this.chkID.Text = "Unique ID";
            this.chkID.UseVisualStyleBackColor = true;
            // 
            // chkZone
            // 
            this.chkZone.AutoSize = true;
            this.chkZone.Location = new System.Drawing.Point(3, 352);
            this.chkZone.Name = "chkZone";
            this.chkZone.Size = new System.Drawing.Size(53, 19);
            this.chkZone.TabIndex = 8;
            this.chkZone.Text = "Zone";
            this.chkZone.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.flowLayoutPanel1.Controls.Add(this.labelX1);
            this.flowLayoutPanel1.Controls.Add(this.chkSelectAll);
            this.flowLayoutPanel1.Controls.Add(this.line1);
            this.flowLayoutPanel1.Controls.Add(this.chkRoomImage);
            this.flowLayoutPanel1.Controls.Add(this.chkSOO);
            this.flowLayoutPanel1.Controls.Add(this.chkNotInRoom);
            this.flowLayoutPanel1.Controls.Add(this.labelX2);
            this.flowLayoutPanel1.Controls.Add(this.chkLabel);
            this.flowLayoutPanel1.Controls.Add(this.chkIcon);
            this.flowLayoutPanel1.Controls.Add(this.chkImage);
            this.flowLayoutPanel1.Controls.Add(this.chkID);
            this.flowLayoutPanel1.Controls.Add(this.chkTag);
            this.flowLayoutPanel1.Controls.Add(this.chkSwitchLeg);
            this.flowLayoutPanel1.Controls.Add(this.chkCatalog);
            this.flowLayoutPanel1.Controls.Add(this.chkZone);
            this.flowLayoutPanel1.Controls.Add(this.chkBarcode);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(226, 414);
            this.flowLayoutPanel1.TabIndex = 10;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // labelX1
            // 
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rectangular;
            this.labelX1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.Location = new System.Drawing.Point(3, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(175, 23);
            this.labelX1.TabIndex = 23;
            this.labelX1.Text = "Included when applicable";
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Location = new System.Drawing.Point(3, 32);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(74, 19);
            this.chkSelectAll.TabIndex = 15;
            this.chkSelectAll.Text = "Select All";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            // 
            // line1
            // 
            this.line1.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.line1.Location = new System.Drawing.Point(3, 57);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(223, 10);
            this.line1.TabIndex = 19;
            // 
            // chkRoomImage
            // 
            this.chkRoomImage.AutoSize = true;
            this.chkRoomImage.Location = new System.Drawing.Point(3, 73);
            this.chkRoomImage.Name = "chkRoomImage";
            this.chkRoomImage.Size = new System.Drawing.Size(94, 19);
            this.chkRoomImage.TabIndex = 17;
            this.chkRoomImage.Text = "Room Image";
            this.chkRoomImage.UseVisualStyleBackColor = true;
            // 
            // chkSOO
            // 
            this.chkSOO.AutoSize = true;
            this.chkSOO.Location = new System.Drawing.Point(3, 98);
            this.chkSOO.Name = "chkSOO";
            this.chkSOO.Size = new System.Drawing.Size(101, 19);
            this.chkSOO.TabIndex = 18;
            this.chkSOO.Text = "SOO Narrative";
            this.chkSOO.UseVisualStyleBackColor = true;
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rectangular;
            this.labelX2.Location = new System.Drawing.Point(3, 148);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(142, 23);
            this.labelX2.TabIndex = 24;
            this.labelX2.Text = "Table Columns";
            // 
            // chkImage
            // 
            this.chkImage.AutoSize = true;
            this.chkImage.Location = new System.Drawing.Point(3, 227);
            this.chkImage.Name = "chkImage";
            this.chkImage.Size = new System.Drawing.Size(104, 19);
            this.chkImage.TabIndex = 11;
            this.chkImage.Text = "Product Image";
            this.chkImage.UseVisualStyleBackColor = true;
            // 
            // chkTag
            // 
            this.chkTag.AutoSize = true;
            this.chkTag.Location = new System.Drawing.Point(3, 277);
            this.chkTag.Name = "chkTag";
            this.chkTag.Size = new System.Drawing.Size(44, 19);
            this.chkTag.TabIndex = 10;
            this.chkTag.Text = "Tag";
            this.chkTag.UseVisualStyleBackColor = true;
            // 
            // chkSwitchLeg
            // 
            this.chkSwitchLeg.AutoSize = true;
            this.chkSwitchLeg.Location = new System.Drawing.Point(3, 302);
            this.chkSwitchLeg.Name = "chkSwitchLeg";
            this.chkSwitchLeg.Size = new System.Drawing.Size(83, 19);
            this.chkSwitchLeg.TabIndex = 16;
            this.chkSwitchLeg.Text = "Switch Leg";
            this.chkSwitchLeg.UseVisualStyleBackColor = true;
            // 
            // chkCatalog
            // 
            this.chkCatalog.AutoSize = true;
            this.chkCatalog.Location = new System.Drawing.Point(3, 327);
            this.chkCatalog.Name = "chkCatalog";
            this.chkCatalog.Size = new System.Drawing.Size(67, 19);
            this.chkCatalog.TabIndex = 4;
            this.chkCatalog.Text = "Catalog";
            this.chkCatalog.UseVisualStyleBackColor = true;
            // 
            // chkBarcode
            // 
            this.chkBarcode.AutoSize = true;
            this.chkBarcode.Location = new System.Drawing.Point(3, 377);
            this.chkBarcode.Name = "chkBarcode";
            this.chkBarcode.Size = new System.Drawing.Size(107, 19);
            this.chkBarcode.TabIndex = 22;
            this.chkBarcode.Text = "Barcode Sticker";
            this.chkBarcode.UseVisualStyleBackColor = true;
            // 
            // chkNotInRoom
            // 
            this.chkNotInRoom.AutoSize = true;
            this.chkNotInRoom.Location = new System.Drawing.Point(3, 123);
            this.chkNotInRoom.Name = "chkNotInRoom";
            this.chkNotInRoom.Size = new System.Drawing.Size(176, 19);
            this.chkNotInRoom.TabIndex = 25;
            this.chkNotInRoom.Text = "Show products not in rooms";
            this.chkNotInRoom.UseVisualStyleBackColor = true;
            // 
            // RoomSummaryEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "RoomSummaryEditor";
            this.Size = new System.Drawing.Size(236, 469);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkLabel;
        private System.Windows.Forms.CheckBox chkIcon;
        private System.Windows.Forms.CheckBox chkID;
        private System.Windows.Forms.CheckBox chkZone;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.CheckBox chkTag;
        private System.Windows.Forms.CheckBox chkImage;
        private System.Windows.Forms.CheckBox chkSelectAll;
        private System.Windows.Forms.CheckBox chkSwitchLeg;
        private System.Windows.Forms.CheckBox chkRoomImage;
        private System.Windows.Forms.CheckBox chkSOO;
        private DevComponents.DotNetBar.Controls.Line line1;
        private System.Windows.Forms.CheckBox chkCatalog;
        private System.Windows.Forms.CheckBox chkBarcode;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private System.Windows.Forms.CheckBox chkNotInRoom;
    }
}
