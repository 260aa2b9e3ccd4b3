/*
 * Shows the cloud comments for a site in a scrolling side panel, either for a selection of
 * entities or for the whole site. The site-wide view is narrowed by location and status filters.
 * FillCommentsUI is the central path: it records which ids were asked for, skips a rebuild when
 * the request repeats, reads comments from the client's cache, builds one item container per
 * comment, and updates the status button. Clicking a comment raises EntityClicked and can open its
 * image. Right-clicking the user's own comment offers edit and delete, and the toolbars add
 * comments and reset a device's flag. Each of these changes ends by calling FillCommentsUI again,
 * either with forceRefresh or after setting lastIds to null, so the list is rebuilt from the
 * updated cache.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Project;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Cloud.UI;
using LANVATIA.Projects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using static IXRARIX.Project.ApplicationSettings.UserSettingsSection;


namespace LANVATIA.Cloud.UI
{
    using Point = System.Drawing.Point;
    public partial class CommentList : IXRARIX.BaseDesigner.SidePanels.BaseAuditPanel
    {
        /// <summary>
        /// Handler signature for EntityClicked; it receives the AssociatedEntityId of the comment
        /// whose item was clicked.
        /// </summary>
        public delegate void EntityNoteClickHander(Guid id);
        public event EntityNoteClickHander EntityClicked;
        /// <summary>
        /// Set to false when the "No Comments" placeholder is shown, and set to true by AddComment
        /// as soon as one comment is listed.
        /// </summary>
        public bool DisplayingComments { get;private set; }

        public CommentList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Markup colors used in the comment labels. All except dateColor, which is always gray,
        /// come from the application settings in the constructor.
        /// </summary>
        private Color titleColor;
        private Color userColor;
        private Color dateColor;
        private Color noteColor;
        private Color borderColor;

        /// <summary>
        /// Icons loaded by SetIcons. They stay null when no icon path or settings are given, and
        /// CreateItem then falls back to text or leaves out the icon.
        /// </summary>
        private Image imgPhoto = null;
        private Image imgVisible = null;
        private Image imgHidden = null;
        private Image imgReview = null;
        private Image imgSkipped = null;
        private Image imgAdded = null;
        private Image imgFilter = null;
        private Image imgAssigned = null;


        /// <summary>
        /// Filter switches for the site-wide view, toggled by the filter menu handlers. All start
        /// true, to match the designer's Checked buttons, and FilterComments reads them.
        /// </summary>
        private bool includeProducts = true;
        private bool includeRooms = true;
        private bool includeAssigned = true;
        private bool includeUnassigned = true;
        private bool includeAdded = true;
        private bool includeSkipped = true;
        private bool includeReview = true;


        private LanvatiaApiWrapper client;
        private Guid siteId;
        private Guid projectId;

        /// <summary>
        /// The ids and primary id of the last FillCommentsUI request. The repeat check compares
        /// against them, and GetEntityIdForCommentCreation uses them to choose the target for a new
        /// comment.
        /// </summary>
        private List<Guid> lastIds;
        private Guid? lastPrimaryId = null;

        /// <summary>
        /// One viewer window is kept and reused, so clicking further image comments replaces the
        /// picture instead of opening new windows.
        /// </summary>
        private ImageViewerForm imageViewer;
        /// <summary>
        /// Screen point of the last right-click on a comment. The context menu opens there, and the
        /// edit dialog is placed there later.
        /// </summary>
        private Point contextLocation;

        private string iconPath;
        /// <summary>
        /// The add button stays disabled until a fill or click finds a single valid target entity
        /// through SetAddCommentState.
        /// </summary>
        public CommentList(LanvatiaApiWrapper client, Guid projectId, Guid siteId, IXRARIX.Project.ApplicationSettings settings, string iconPath = null)
        {
            InitializeComponent();
            btnAddComment.Enabled = false;

            // get the color scheme
            titleColor = settings.AccentColor;
            userColor = settings.FontColor;
            dateColor = Color.Gray;
            noteColor = settings.FontColor;
            borderColor = settings.BorderColor;

            this.client = client;
            this.siteId = siteId;
            this.projectId = projectId;



            // The comment list uses a larger font than the toolbars, which the designer sets to 9
            // pt.
            this.itemPanel1.Font = new Font("SegoeUI", 10); ;

            this.itemPanel1.AutoScroll = true;
            this.itemPanel1.ItemClick += new EventHandler(ItemPanel1_ItemClick);
            this.itemPanel1.MouseDown += ItemPanel1_MouseDown;
            // Starts with one empty Guid, not an empty list, so the first FillCommentsUI call with
            // null or with real ids does not match the repeat check and always builds the list.
            this.lastIds = new List<Guid> { Guid.Empty };

            this.itemPanel1.BackgroundStyle.Border = eStyleBorderType.None;
            this.itemPanel1.BackgroundStyle.BorderColor = settings.BackGroundColor;
            this.BorderStyle = BorderStyle.None;
            this.iconPath = iconPath;
            this.settings = settings;


            // Icons must load after iconPath and settings are stored, because SetIcons returns at
            // once if either is null.
            SetIcons();
        }





        /// <summary>
        /// Loads the themed icons and puts them on the toolbar buttons. The Status toggle shows
        /// imgHidden when unchecked and imgVisible as its pressed image.
        /// </summary>
        private void SetIcons()
        {
            if(iconPath == null || settings == null)
            {
                return;
            }

            this.imgPhoto = IconHelper("Image", 32);
            this.imgHidden = IconHelper("Hidden", 16);
            this.imgVisible = IconHelper("Visible", 16);
            this.imgReview = IconHelper("flagged", 16);
            this.imgSkipped = IconHelper("removed", 16);
            this.imgAdded = IconHelper("added", 16);
            this.imgFilter = IconHelper("FilterMini", 32);
            this.imgAssigned = IconHelper("assigned", 16);


          

            btnFilter.Image = imgFilter;
            btnFilter.ButtonStyle = eButtonStyle.ImageAndText;

            btnAddComment.Image = IconHelper("Add", 16);
            btnAddComment.ButtonStyle = eButtonStyle.ImageAndText;



            btnFilter.Image = imgFilter;
            btnViewChanges.Text = "Status";
            btnViewChanges.Image = imgHidden;
            btnViewChanges.PressedImage = imgVisible;

            settings.ThemeControl(this.btnFilter);
            settings.ThemeControl(this.btnAddComment);
            settings.ThemeControl(this.itemPanel1);
            this.BackColor = settings.BackGroundColor;
        }

        /// <summary>
        /// Tries the icon at the requested size first. If none exists, it resizes the 32 px
        /// version. For example, ("Hidden", 16) with no 16 px file loads
        /// Icons/&lt;theme&gt;/32/Hidden.png and scales it to 16x16. Returns null when neither file
        /// exists.
        /// </summary>
        private Image IconHelper(string name, int size)
        {
            string imgPath = this.IconPathHelper(name, size.ToString());
            if(imgPath != null && File.Exists(imgPath))
            {
                return IXRARIX.Common.ImageHelper.LoadImageSafe(imgPath);
            }


            imgPath = this.IconPathHelper(name, "32");

            if(!string.IsNullOrEmpty(imgPath))
            {
                return IXRARIX.Common.ImageHelper.ResizeImage(imgPath, size, size);
            }

            return null;

        }
        /// <summary>
        /// Builds iconPath/Icons/dark or light/&lt;size&gt;/&lt;name&gt;.png from the user's theme.
        /// If that file is missing, it tries the Icons/Shared folder, and returns null when both
        /// are missing.
        /// </summary>
        private string IconPathHelper(string iconName, string size)
        {
            var imagePath = Path.Combine(this.iconPath, "Icons", this.settings.User.Theme == Themes.Dark ? "dark" : "light", size, iconName +  ".png");

          
            if(!File.Exists(imagePath))
            {
                imagePath = Path.Combine(this.iconPath, "Icons", "Shared", size, iconName + ".png");
            }

            if(!File.Exists(imagePath))
            {
                return null;
            }

            return imagePath;
        }

        /// <summary>
        /// The context menu opens only while the toolbars are visible, and only for a comment whose
        /// CreatedBy matches the client's user id. Hiding the toolbars through ShowToolBars
        /// therefore also turns off edit and delete.
        /// </summary>
        private void ItemPanel1_MouseDown(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right && bar2.Visible)
            {
                var labelItem = sender as BaseItem;
                if (labelItem != null)
                {

                    CommentCanonicalResponseDto eComment = labelItem.Tag  as CommentCanonicalResponseDto;

                    if (eComment != null)
                    {
                        if(eComment.Metadata.CreatedBy == client.UserId) { //current user can edit their own comments

                            // Both menu buttons carry the same comment, so whichever is clicked
                            // reads its target from its own Tag.
                            this.btnDeleteNote.Tag = this.btnEditNote.Tag = eComment;
                            this.contextLocation = labelItem.PointToScreen(e.Location);
                            this.btnContext.Popup(this.contextLocation);


                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every label inside a comment container is tagged with the comment, so a click on any
        /// part of it resolves to the same comment here.
        /// </summary>
        private async void ItemPanel1_ItemClick(object sender, EventArgs e)
        {
            var labelItem = sender as BaseItem;
            if (labelItem != null)
            {
                object obj;

                obj = labelItem.Tag;

                CommentCanonicalResponseDto comment = obj as CommentCanonicalResponseDto;

                if(comment != null)
                {
                    // Scrolls back to the top before raising EntityClicked, because a handler may
                    // call FillCommentsUI and rebuild the list.
                    itemPanel1.AutoScrollPosition = new Point(0, 0);

                    EntityClicked?.Invoke(comment.AssociatedEntityId);

                    this.SetAddCommentState(comment.AssociatedEntityId);

                    if (comment.HasImage)
                    {

                        try
                        {
                            // Fetches the image from the server on each click. The title is the
                            // same one the list shows for the entity, and failures while fetching
                            // or showing are caught with no further action.
                            var img = await client.GetCommentImage(comment.Id);
                            var title = GetCommentTitle(comment.AssociatedEntityId);
                            if (img != null)
                            {

                                if (imageViewer == null || imageViewer.IsDisposed)
                                {
                                    imageViewer = new ImageViewerForm(img, title);
                                    imageViewer.Show();
                                }
                                else
                                {
                                    imageViewer.SetImage(img, title);
                                    imageViewer.BringToFront();
                                }
                            }

                        }
                        catch(Exception)
                        {

                        }

                    }

                   



                }
            }
        }

        /// <summary>
        /// Rebuilds the panel. A non-empty entityIds selects "context mode": every cached comment
        /// related to those entities is shown, unfiltered, under a selection header. Null or empty
        /// shows all site comments after FilterComments.
        /// </summary>
        public void FillCommentsUI(IEnumerable<Guid> entityIds, Guid? primaryEntity = null, Boolean forceRefresh = false)
        {
            // The repeat check uses SequenceEqual, so order matters: a second call with [A, B]
            // returns early, but [B, A] rebuilds. After the first fill lastIds is an empty list,
            // not null, so a call with null ids always rebuilds, while a call with an empty
            // sequence is skipped.
            if (!forceRefresh)
            {
                //Check to see if what is identical to the last pull. If so, we can shortcut this function
                if ((entityIds != null && this.lastIds != null && entityIds.SequenceEqual(this.lastIds)) ||
                    (entityIds == null && this.lastIds == null))
                {
                    //This is the same data
                    return;
                }
            }


            lastPrimaryId = primaryEntity;
            if (this.lastIds == null)
            {
                this.lastIds = new List<Guid>();
            }

            // Clears and refills the stored list instead of keeping entityIds. A caller that
            // passes lastIds itself must pass a copy, because this Clear would otherwise empty the
            // source before AddRange reads it.
            this.lastIds.Clear();
            if (entityIds != null)
            {
                this.lastIds.AddRange(entityIds);
            }

            // Uses the ids just recorded, so the add button matches the new request before any
            // items are built.
            this.SetAddCommentState(this.GetEntityIdForCommentCreation());

            itemPanel1.Items.Clear();

            IEnumerable<CommentCanonicalResponseDto> comments = null;
            if(entityIds != null && entityIds.Any())
            {
                comments = this.client.GetCachedEntityRelatedComments(this.siteId, entityIds);
            }
            else
            {
                comments = this.client.GetCachedSiteComments(this.siteId);

                comments = this.FilterComments(comments, this.includeProducts, this.includeRooms, this.includeUnassigned, this.includeAssigned, this.includeSkipped, this.includeAdded);
            }

            // The status button only has meaning for exactly one entity. Several or none show
            // "Status: NA".
            if (entityIds != null && entityIds.Count() == 1)
            {
                SetStatus(entityIds.FirstOrDefault());
            }
            else
            {
                SetStatus(null);
            }
            

            //see if were in context mode
            if(entityIds != null && entityIds.Any())
            {
                this.itemPanel1.Items.Add(CreateSelectionItem(entityIds.Count()));
            }

            if (comments != null && comments.Any())
            {


                //reorder to place the primary entity comments at the top
                if (primaryEntity != null)
                {
                    // Comments on the primary entity are listed first, newest first. Except then
                    // removes them so the general loop below does not list them a second time.
                    foreach(var c in comments.Where(x=> x.AssociatedEntityId == primaryEntity).OrderByDescending(x => (x.Metadata.LastUpdate.Date)).ThenByDescending(x => (x.Metadata.LastUpdate.TimeOfDay)))
                    {
                        this.AddComment(c);
                    }

                    comments = comments.Except(comments.Where(x => x.AssociatedEntityId == primaryEntity));
                }

                // Newest first: sorting by date and then by time of day gives the same order as
                // sorting by the full LastUpdate.
                foreach (var comment in comments.OrderByDescending(x => (x.Metadata.LastUpdate.Date)).ThenByDescending(x => (x.Metadata.LastUpdate.TimeOfDay)))
                {
                    this.AddComment(comment);

                }
                   
               
               
                
                

            }else
            {

                // Shown when the request returns null or nothing, including when the filters
                // remove every site comment.
                itemPanel1.Items.Add(this.CreateEmptyItem());
                DisplayingComments = false;
            }

            itemPanel1.RecalcLayout();
            var syncInfo = IXRARIX.Project.Project.Instance.LastSync;
            // The changes toggle is shown only when the last sync's summary reports changes.
            this.btnViewChanges.Visible = syncInfo != null && (syncInfo.ChangeSummary?.HasChanges() ?? false);
        }

        /// <summary>
        /// Looks up the author's name in the client's cache only. If CreatedBy does not parse, the
        /// lookup uses Guid.Empty. A missing name leaves the user line empty.
        /// </summary>
        private void AddComment(CommentCanonicalResponseDto comment)
        {
            Guid uid;
            Guid.TryParse(comment.Metadata.CreatedBy, out uid);

            itemPanel1.Items.Add(CreateItem(siteId, comment, GetCachedUserName(uid)));

            // Each comment is followed by a separator line, so the panel alternates comment and
            // separator items.
            itemPanel1.Items.Add(CreateLineItem());

            this.DisplayingComments = true;

        }

        /// <summary>
        /// With the toolbars shown, the panel is undocked and keeps its designer bounds between the
        /// two bars through its anchors. Hidden, it fills the control.
        /// </summary>
        public void ShowToolBars(bool show)
        {
            this.bar1.Visible = show;
            this.bar2.Visible = show;

            if(show)
            {
                this.itemPanel1.Dock = DockStyle.None;
            }
            else
            {
                this.itemPanel1.Dock = DockStyle.Fill;
            }

        }

        /// <summary>
        /// Sets the reset-status button from the client's current flag. The flag goes into
        /// btnStatus.Tag and the id into btnClearStatus.Tag, and btnClearStatus_Click reads both.
        /// Unflagged disables the button because there is nothing to reset.
        /// </summary>
        private void SetStatus(Guid? id)
        {
            if(id == null || id == Guid.Empty)
            {
                btnStatus.Text = "Status: NA";
                btnStatus.Tooltip = "Status not applicable";
                btnStatus.Enabled = false;
                btnStatus.Image = null;
                return;

            }
                

            ProductLocationStatusFlagSerialization flag = this.client.GetCurrentFlag(id.Value);
            btnStatus.Tag = flag;
            btnClearStatus.Tag = id.Value;
            switch(flag)
            {
                case ProductLocationStatusFlagSerialization.Unflagged:
                    btnStatus.Text = "Status: OK";
                    btnStatus.Tooltip = "No flags set for this device";
                    btnStatus.Enabled = false;
                    break;
                case ProductLocationStatusFlagSerialization.Added:
                    btnStatus.Text = "Status: Added";
                    btnStatus.Tooltip = "Marked as added by installer";
                    btnStatus.Enabled = true;
                    break;
                case ProductLocationStatusFlagSerialization.NeedsReview:
                    btnStatus.Text = "Status: Review";
                    btnStatus.Tooltip = "Marked for review by installer";
                    btnStatus.Enabled = true;
                    break;
                case ProductLocationStatusFlagSerialization.MarkedForRemoval:
                    btnStatus.Text = "Status: Skipped";
                    btnStatus.Tooltip = "Marked as skipped by installer";
                    btnStatus.Enabled = true;
                    break;
            }
             
            // The flagged-for-removal list takes precedence over the flag from GetCurrentFlag. An
            // entity on that list is always shown and tagged as skipped.
            if(IsSkipped(id))
            {
                btnStatus.Tag = ProductLocationStatusFlagSerialization.MarkedForRemoval;
                btnStatus.Text = "Status: Skipped";
                btnStatus.Tooltip = "Marked as skipped by installer";
                btnStatus.Enabled = true;
            }
        }

        /// <summary>
        /// True only when the client's flagged-for-removal list exists and contains the id. A null
        /// id gives false.
        /// </summary>
        private bool IsSkipped(Guid? id)
        {
            if(id == null)
            {
                return false;
            }

            if(this.client.GetFlaggedForRemoval() != null)
            {
                if(this.client.GetFlaggedForRemoval().Contains((Guid)id))
                {
                    return true;
                }
            }

            return false;
        }

        

        private async Task<BaseItem> CreateItem(Guid siteId, CommentCanonicalResponseDto item)
        {
            string user = await GetUserName(siteId, item.Metadata.CreatedBy);
            return CreateItem(siteId, item, user);
        }

        /// <summary>
        /// Header item for context mode, such as "Notes for selection (3)". Clicking it goes back
        /// to the filtered site-wide view.
        /// </summary>
        private BaseItem CreateSelectionItem(int count)
        {
            var itemsPanelWidth = itemPanel1.Width;
            ButtonItem selectionButtonItem = new ButtonItem()
            {
                ForeColor = this.noteColor,
                ButtonStyle = eButtonStyle.TextOnlyAlways,

            };

            selectionButtonItem.Text = string.Format(@"<div align=""center""><font size=""-1"" color=""{0}"">Notes for selection ({1})</font></div>", HexConverter(this.dateColor), count);
            selectionButtonItem.Tooltip = "Click to clear filter";
            selectionButtonItem.Click += FileButton_Click;


            return selectionButtonItem;
        }


        private void FileButton_Click(object sender, EventArgs e)
        {
            // Null ids with forceRefresh leave context mode and rebuild the whole site list.
            this.FillCommentsUI(null, forceRefresh: true);
        }

        /// <summary>
        /// Builds a vertical container: a title, an optional row of status and assigned icons, the
        /// author, the local time, the note text and, for comments with an image, a picture line.
        /// </summary>
        private BaseItem CreateItem(Guid siteId, CommentCanonicalResponseDto item, string userName)
        {
            var itemsPanelWidth = itemPanel1.Width;
            // The note label is 25 px narrower than the panel. For example, the designer's 384 px
            // panel gives a 359 px note.
            var w = itemsPanelWidth - 25;

            string title = GetCommentTitle(item.AssociatedEntityId);
            // The stored ticks are read as UTC and converted to local time. "g" gives the short
            // date and short time.
            DateTime t = new DateTime(item.Metadata.LastUpdate.Ticks, DateTimeKind.Utc);
            string time = t.ToLocalTime().ToString("g");


            itemPanel1.Margin = new Padding(3, 0, 0, 0);

            ItemContainer c = new ItemContainer();
            c.ResizeItemsToFit = true;
            c.LayoutOrientation = eOrientation.Vertical;

            // The container and every label get the comment as Tag, and ItemPanel1_ItemClick and
            // ItemPanel1_MouseDown both depend on this.
            c.Tag = item;
            c.BeginGroup = true;

            LabelItem titleLbl = new LabelItem();
            titleLbl.Tag = item;
            titleLbl.WordWrap = true;
            titleLbl.Text = "<b><font size=\"+1\" color=\"" + HexConverter(titleColor) + "\">" + title + "</font></b>";

            c.SubItems.Add(titleLbl);


            ItemContainer infoDockContainer = new ItemContainer();
            infoDockContainer.Tag = item;
            infoDockContainer.LayoutOrientation = eOrientation.Horizontal;

            LabelItem statusLbl = new LabelItem();
            statusLbl.Tag = item;
            
            // Only Added, NeedsReview and MarkedForRemoval have icons. Unflagged, or a flag whose
            // icon failed to load, leaves Image null, and the label is then not added.
            ProductLocationStatusFlagSerialization flag = this.client.GetCurrentFlag(item.AssociatedEntityId);
            switch (flag)
            {
                case ProductLocationStatusFlagSerialization.Added:
                    statusLbl.Image = this.imgAdded;
                    statusLbl.Tooltip = "Flagged as added by installer";
                    break;
                case ProductLocationStatusFlagSerialization.NeedsReview:
                    statusLbl.Image = this.imgReview;
                    statusLbl.Tooltip = "Flagged for review by installer";
                    break;
                case ProductLocationStatusFlagSerialization.MarkedForRemoval:
                    statusLbl.Image = this.imgSkipped;
                    statusLbl.Tooltip = "Flagged as skipped by installer";
                    break;
            }

            if(statusLbl.Image != null)
            {
                infoDockContainer.SubItems.Add(statusLbl);
            }


            List<Guid> assigned = this.client.GetAssigned();

            if(assigned != null && assigned.Contains(item.AssociatedEntityId))
            {
                LabelItem icon = new LabelItem();
                icon.Tag = item;
                icon.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
                icon.Image = this.imgAssigned;
                icon.Tooltip = "Scanned by installer";
                infoDockContainer.SubItems.Add(icon);
            }

            // The icon row is added only if it holds a status or assigned icon, so comments
            // without either have no empty row.
            if (infoDockContainer.SubItems.Count > 0)
            {
                c.SubItems.Add(infoDockContainer);
            }

            LabelItem userLbl = new LabelItem();
            userLbl.Tag = item;
            userLbl.WordWrap = true;

            userLbl.Text = "<font size=\"-1\" color=\"" + HexConverter(userColor) + "\"><b>" + userName + "</b></font>";

            c.SubItems.Add(userLbl);

            LabelItem dateLbl = new LabelItem();
            dateLbl.Tag = item;
            dateLbl.WordWrap = true;
            dateLbl.Text = "<font size=\"-1\" color=\"" + HexConverter(dateColor) + "\">" + time + "</font>";

            c.SubItems.Add(dateLbl);
            // note
            LabelItem noteLbl = new LabelItem();
            noteLbl.Width = w;
            noteLbl.Tag = item;
            noteLbl.Text = "<div padding=\"5,0,8,0\"><font color=\"" + HexConverter(noteColor) + "\">" + item.Text + "</font></div>";

            c.SubItems.Add(noteLbl);


            LabelItem picLbl = new LabelItem();
            if (item.HasImage)
            {
                picLbl.Tag = item;
                picLbl.ForeColor = noteColor;
                // Without the photo icon, a text prompt is used instead. With it, only a 36 px
                // wide image label is shown.
                if (imgPhoto == null)
                {
                    picLbl.Text += "<font color=\"" + HexConverter(noteColor) + "\"><p padding=\"5,0,8,0\">Click to view Image</p></font>";
                }
                else
                {
                    picLbl.Width = 36;
                    picLbl.Image = imgPhoto;
                    picLbl.ImagePosition = eImagePosition.Left;
                }


                    c.SubItems.Add(picLbl);
            }

          


            return c;
        }

        /// <summary>
        /// Separator: a container with a 1 px top border in borderColor. Its 1x3 fixed-size child
        /// gives the line its height.
        /// </summary>
        private BaseItem CreateLineItem()
        {
            ItemContainer l = new ItemContainer();
            l.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            l.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
            l.LayoutOrientation = eOrientation.Vertical;
            l.BackgroundStyle.BorderTop = eStyleBorderType.Solid;
            l.BackgroundStyle.BorderWidth = 1;
            l.BackgroundStyle.BorderTopColor = borderColor;

            
            ItemContainer sub = new ItemContainer();
            
            sub.FixedSize = new Size(1, 3);
            l.SubItems.Add(sub);
            return l;
        }
        private BaseItem CreateEmptyItem(String lbl = "No Comments")
        {
            var itemsPanelWidth = itemPanel1.Width;
            ButtonItem fileButtonItem = new ButtonItem();
            fileButtonItem.ForeColor = noteColor ;
            fileButtonItem.ButtonStyle = eButtonStyle.TextOnlyAlways;
            fileButtonItem.Text = "<font color=\"" + HexConverter(noteColor) + "\"><p padding=\"5,0,8,0\">" + lbl + "</p></font>";


            return fileButtonItem;
        }

        /// <summary>
        /// Formats a color as #RRGGBB for the label markup, dropping alpha. For example, R=221,
        /// G=231, B=238 gives "#DDE7EE".
        /// </summary>
        private static string HexConverter(Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        /// <summary>
        /// Async version that asks the server for the author's name. Unparsable ids and unknown
        /// users give an empty string.
        /// </summary>
        private async Task<string> GetUserName(Guid siteId, string idString)

        {
            Guid id;
            if (Guid.TryParse(idString, out id))
            {
                var user = await this.client.GetSiteUserDisplayName(siteId, id);
                if (user != null)
                {
                    return user.DisplayName;
                }
            }

            return string.Empty;

        }

        private string GetCachedUserName(Guid azureId)
        {
            var user = this.client.GetCachedSiteUserDisplayName(this.siteId, azureId);
            if (user != null)
            {
                return user.DisplayName;
            }

            return string.Empty;
        }

        /// <summary>
        /// An empty id gives "Note". A room gives its label. A product insert gives the product's
        /// catalog, else its label, else "Note", followed by " [name]" when the insert has a name.
        /// For example, catalog "X1" and name "Hall" give "X1 [Hall]".
        /// </summary>
        private string GetCommentTitle(Guid entityId)
        {
            string title = "Note";
            if (entityId != Guid.Empty)
            {
                var entity =  Project.Instance.GetEntity(entityId);

                var room = entity.Ent as Room;
                if (room != null)
                {
                    title = room.Label;
                }
                else
                {
                    var pi = entity.Ent as ProductInsert;
                    if (pi != null)
                    {
                        var ps = Project.Instance.ProductSchedule;
                        var product = ps.GetProduct(pi.ProductID);
                        if (product != null)
                        {
                            if (!string.IsNullOrEmpty(product.Catalog))
                            {
                                title = product.Catalog;
                            }
                            else if (!string.IsNullOrEmpty(product.Label))
                            {
                                title = product.Label;
                            }
                        }

                        if (!string.IsNullOrEmpty(pi.Name))
                        {
                            title += " [" + pi.Name + "]";
                        }


                    }
                }
            }




            return title?.Trim();
        }

        /// <summary>
        /// The caller decides isProductLocation. Both callers pass true only when no primary entity
        /// is set.
        /// </summary>
        private async Task<CommentCanonicalResponseDto> PostComment(Guid entityId, string comment, bool isProductLocation)
        {
            var newComment = await this.client.PostComment(entityId, this.projectId, this.siteId, comment, isProductLocation);
            return newComment;
        }

        /// <summary>
        /// Product comments are kept only if their entity is in at least one enabled status set.
        /// They are merged and then reduced to one per comment Id, since an entity can be in
        /// several sets. Room comments are added after that and ignore the status switches. With
        /// includeProduct false, all status switches have no effect. The Needs Review switch is
        /// read from the includeReview field.
        /// </summary>
        private IEnumerable<CommentCanonicalResponseDto> FilterComments(IEnumerable<CommentCanonicalResponseDto> comments, bool includeProduct, bool includeRoom, bool includeUnasigned, bool includeAssigned, bool includeSkipped, bool includeAdded)
        {

            if(comments == null)
            {
                return comments;
            }
            List<CommentCanonicalResponseDto> returnedComments = new List<CommentCanonicalResponseDto>();

            if(includeProduct)
            {
                var productComments = comments.Where(x => x.AssociatedEntityType == CommentAssociatedEntityType.ProductLocation).ToList();

                
                
                //status filter
                if(includeSkipped)
                {
                    var removed = this.client.GetFlaggedForRemoval();
                    if(removed != null)
                    {
                        var adjusted = productComments.Where(x => removed.Contains(x.AssociatedEntityId));

                        returnedComments.AddRange(adjusted);
                    }
                }
                if (includeAdded)
                {
                    var added = this.client.GetCloudAdded();
                    if (added != null)
                    {
                        var adjusted = productComments.Where(x => added.Contains(x.AssociatedEntityId));

                        returnedComments.AddRange(adjusted);
                    }
                }

                if (includeReview)
                {
                    var review = this.client.GetCloudMarkedForReview();
                    if (review != null)
                    {
                        var adjusted = productComments.Where(x => review.Contains(x.AssociatedEntityId));

                        returnedComments.AddRange(adjusted);
                    }
                }
                if (includeUnasigned)
                {
                    var added = this.client.GetUnassigned();
                    if (added != null)
                    {
                        var adjusted = productComments.Where(x => added.Contains(x.AssociatedEntityId));

                        returnedComments.AddRange(adjusted);
                    }
                }

                if (includeAssigned)
                {
                    var review = this.client.GetAssigned();
                    if (review != null)
                    {
                        var adjusted = productComments.Where(x => review.Contains(x.AssociatedEntityId));

                        returnedComments.AddRange(adjusted);
                    }
                }

                    // Removes duplicates from the status merge. For example, a comment on an
                    // entity that is both assigned and flagged for review is added twice above but
                    // kept once.
                    returnedComments = returnedComments.GroupBy(x => x.Id).Select(x => x.First()).ToList();


            }

            if (includeRoom)
            {
                returnedComments.AddRange(comments.Where(x => x.AssociatedEntityType == CommentAssociatedEntityType.Room));
            }

            return returnedComments;

        }

        /// <summary>
        /// The primary entity wins when set. Otherwise a new comment needs exactly one recorded id.
        /// For example, [A, B] with no primary gives null, and adding is disabled.
        /// </summary>
        private Guid? GetEntityIdForCommentCreation()
        {
            if (this.lastIds != null && this.lastIds.Any())
            {
                if(this.lastPrimaryId != null)
                {
                    return (Guid)this.lastPrimaryId;
                }
                else
                {
                    if (this.lastIds.Count() == 1)
                    {
                        return this.lastIds.First();
                    }
                }
            }

            return null;
        }

         /// <summary>
         /// The button is disabled first and enabled only if the client finds the id as a product
         /// or room in its last response. A null id therefore always leaves it disabled.
         /// </summary>
         private void SetAddCommentState(Guid? entityGuid)
        {

            btnAddComment.Enabled = false;
            if (entityGuid != null)
            {
                //we should know what it is now
                this.btnAddComment.Enabled = this.client.IdExistAsProductOrRoomInLastResponse((Guid)entityGuid);
            }

        }

        private async void btnAddComment_Click(object sender, EventArgs e)
        {

            // Disabled while the dialog and the post are running, so a second click cannot start
            // another post. The finally block works out the state again.
            this.btnAddComment.Enabled = false;

            try
            {
                var entityGuid = this.GetEntityIdForCommentCreation();
                if (entityGuid != null)

                {
                    using (CommentEntry entry = new CommentEntry())
                    {

                        var loc = this.btnAddComment.PointToScreen(this.btnAddComment.PopupLocation);

                        // The entry dialog opens just above the button, shifted up by its own
                        // height.
                        entry.Location = new Point(loc.X, loc.Y - entry.Height);
                        entry.ShowDialog(this);
                        if (entry.DialogResult == DialogResult.OK)
                        {
                            await this.PostComment((Guid)entityGuid, entry.Comment, this.lastPrimaryId == null);

                            // Shows the entity that received the comment, plus the previous
                            // selection when a primary entity was set. Setting lastIds to null
                            // makes the repeat check fail, so the list is rebuilt from the updated
                            // cache.
                            var ids = new List<Guid>() { (Guid)entityGuid };
                            if(this.lastPrimaryId != null)
                            {
                                ids.AddRange(this.lastIds);
                                ids = ids.Distinct().ToList();
                            }
                            this.lastIds = null;
                            this.FillCommentsUI(ids, this.lastPrimaryId);
                        }
                        return;
                    }
                }



            }
            catch(Exception ex)
            {
                ErrorLogging.LogException(ex, IXRARIX.Project.Project.Instance.Properties.LanvatiaErrorLogs);
            }
            finally
            {
                this.SetAddCommentState(this.GetEntityIdForCommentCreation());
            }
        }

        /// <summary>
        /// Each filter handler flips its switch and forces a site-wide rebuild. This leaves context
        /// mode, and the menu item's AutoCheckOnClick keeps its check mark in step with the field.
        /// </summary>
        private void btnIncludeRooms_Click(object sender, EventArgs e)
        {
            this.includeRooms = !this.includeRooms;
            this.FillCommentsUI(null, forceRefresh:true);

        }

        private void btnIncludeProducts_Click(object sender, EventArgs e)
        {
            this.includeProducts = !this.includeProducts;
            this.FillCommentsUI(null, forceRefresh: true);
        }

        private void btnUnassigned_Click(object sender, EventArgs e)
        {
            this.includeUnassigned = !this.includeUnassigned;
            this.FillCommentsUI(null, forceRefresh: true);
        }

        private void btnAssigned_Click(object sender, EventArgs e)
        {
            this.includeAssigned = !this.includeAssigned;
            this.FillCommentsUI(null, forceRefresh: true);
        }

        private void btnSkipped_Click(object sender, EventArgs e)
        {
            this.includeSkipped = !this.includeSkipped;
            this.FillCommentsUI(null, forceRefresh: true);
        }

        private void btnAdded_Click(object sender, EventArgs e)
        {
            this.includeAdded = !this.includeAdded;
            this.FillCommentsUI(null, forceRefresh: true);
        }

        private void btnNeedsReview_Click(object sender, EventArgs e)
        {
            this.includeReview = !this.includeReview;
            this.FillCommentsUI(null, forceRefresh: true);
        }

        private void btnFilter_PopupClose(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Acts only when SetStatus has stored a flag and an entity id. Clearing a skipped flag
        /// requires a comment first, and cancelling that dialog leaves the flag as it is.
        /// </summary>
        private async void btnClearStatus_Click(object sender, EventArgs e)
        {
         

            if (this.btnStatus.Tag is ProductLocationStatusFlagSerialization)
            {
                var flag= (ProductLocationStatusFlagSerialization)this.btnStatus.Tag;
                var needsComment = flag == ProductLocationStatusFlagSerialization.MarkedForRemoval;

                Guid? commentId = null;
                if (btnClearStatus.Tag is Guid)
                {
                    var id = (Guid)btnClearStatus.Tag;

                    if(needsComment)
                    {
                        using (CommentEntry entry = new CommentEntry())
                        {

                            var loc = this.btnStatus.PointToScreen(this.btnStatus.PopupLocation);

                            entry.Location = loc;
                            entry.ShowDialog(this);
                            if (entry.DialogResult == DialogResult.OK)
                            {
                                try
                                {
                                    // If posting throws or returns null, commentId stays null and
                                    // the clear below still runs without a comment id.
                                    var response = await this.PostComment(id, entry.Comment, this.lastPrimaryId == null);
                                    if (response != null)
                                    {
                                        commentId = response.Id;
                                    }

                                    var ids = new List<Guid>() { (Guid)id };
                                    if (this.lastPrimaryId != null)
                                    {
                                        ids.AddRange(this.lastIds);
                                        ids = ids.Distinct().ToList();
                                    }
                                    this.lastIds = null;
                                    this.FillCommentsUI(ids, this.lastPrimaryId);
                                }
                                catch(Exception ex)
                                {
                                    ErrorLogging.LogException(ex, IXRARIX.Project.Project.Instance.Properties.LanvatiaErrorLogs);
                                }
                            }
                            else
                            {
                                return;
                            }

                        }
                    }

                    // The status is cleared first, and only then is a skipped device set back to
                    // unassigned. After that the button and the sync change summary are updated to
                    // match the new state. A failed call is logged and leaves both as they were.
                    try
                    {
                        await this.client.ClearDeviceStatus(id, commentId);
                        if (IsSkipped(id))
                        {
                            await this.client.ResetInstallationStatusToUnassigned(id);
                        }
                        this.SetStatus(id);

                        if(IXRARIX.Project.Project.Instance.LastSync != null && IXRARIX.Project.Project.Instance.LastSync.ChangeSummary != null)
                        {
                            IXRARIX.Project.Project.Instance.LastSync.ChangeSummary.RemoveFlag(id);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLogging.LogException(ex, IXRARIX.Project.Project.Instance.Properties.LanvatiaErrorLogs);
                    }
                }
            }
        }

        /// <summary>
        /// Saves only when the text actually changed. The list is then rebuilt by force, even if
        /// the server call failed.
        /// </summary>
        private async void btnEditNote_Click(object sender, EventArgs e)
        {
            CommentCanonicalResponseDto comment = this.btnEditNote.Tag as CommentCanonicalResponseDto;
            if(comment!= null && sender is BaseItem)
            {
                using (CommentEntry entry = new CommentEntry())
                {
                    entry.Text = "Edit Comment";
                    entry.Comment = comment.Text;
                    entry.OkText = "Save Edit";
                    entry.Location = this.contextLocation;
                  
                    if (entry.ShowDialog(this) == DialogResult.OK)
                    {

                        if (!string.Equals(comment.Text, entry.Comment))
                        {
                            try
                            {
                                await this.client.EditComment(comment, entry.Comment);

                            }
                            catch (Exception ex)
                            {
                                ErrorLogging.LogException(ex, IXRARIX.Project.Project.Instance.Properties.LanvatiaErrorLogs);
                            }

                            if(this.lastIds != null)
                            {
                                // Passes a copy because FillCommentsUI clears lastIds before
                                // copying the ids it receives.
                                this.FillCommentsUI(this.lastIds.ToArray(), this.lastPrimaryId, true);
                            }
                            else
                            {
                                this.FillCommentsUI(this.lastIds, this.lastPrimaryId, true);
                            }
                        }



                    }
                }

            }
        }

        /// <summary>
        /// The default button of the confirmation is No. After a Yes, the list is rebuilt by force
        /// from a copy of the last ids, whether or not the delete succeeded.
        /// </summary>
        private async void btnDeleteNote_Click(object sender, EventArgs e)
        {
            CommentCanonicalResponseDto comment = this.btnDeleteNote.Tag as CommentCanonicalResponseDto;
            if (comment != null)
            {
                if(MessageBoxEx.Show(this, "Are you sure you want to delete this note?\r\n \r\n '" + IXRARIX.Common.StringHelper.TruncateLongString(comment.Text, 50) + "'", "Delete Note?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    try
                    {
                        await this.client.DeleteComment(comment.Id);

                    }
                    catch (Exception ex)
                    {
                        ErrorLogging.LogException(ex, IXRARIX.Project.Project.Instance.Properties.LanvatiaErrorLogs);
                    }

                    if(this.lastIds != null)
                    {
                        this.FillCommentsUI(this.lastIds.ToArray(), this.lastPrimaryId, true);
                    }
                    else
                    {
                        this.FillCommentsUI(this.lastIds, this.lastPrimaryId, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the toggle command to the active designer on every checked change. Nothing happens
        /// when no designer is active.
        /// </summary>
        private void btnViewChanges_CheckedChanged(object sender, EventArgs e)
        {
            if(IXRARIX.Project.Project.Instance.ActiveDesigner != null)
            {
                IXRARIX.Project.Project.Instance.ActiveDesigner.StartCommand("ToggleSyncChanges", null);
            }
        }
    }
}
