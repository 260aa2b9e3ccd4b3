/*
 * Builds DotNetBar ribbon tabs, bars and buttons for a BaseDesigner from XML files under the
 * application's Ribbons folder, and resolves icon files for them. Read and GetBtnsFromXML load a
 * file and pass each root child to ReadRibbon or ReadRibbonButtons, which both hand every
 * button-like element to ReadNode; ReadNode builds items recursively and wires the Cycle click
 * handlers onto child items. Icons are resolved through a theme folder, a Shared folder and a
 * 32-pixel fallback, with resizing for smaller sizes. The static counter and the designer's
 * rfOnlyBtns list are the only state the calls share.
 */
using DevComponents.DotNetBar;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using static IXRARIX.Project.ApplicationSettings.UserSettingsSection;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    using Project = IXRARIX.Project;
    public static class RibbonXMLReader
    {
        /// <summary>
        /// Shared by every ReadRibbon call across all files, so unnamed containers are numbered
        /// mergeContainer0, mergeContainer1 and so on for the whole run; it advances even when a
        /// container has its own name.
        /// </summary>
        static int cnt = 0;
        /// <summary>
        /// Each child of the root element becomes one merge container, that is one ribbon tab; a
        /// missing file adds nothing and raises no error.
        /// </summary>
        public static void Read(BaseDesigner designer, string filename)
        {
            string xpath = System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath + "Ribbons\\", filename);
            if (System.IO.File.Exists(xpath))
            {
                var xml = System.Xml.Linq.XDocument.Load(xpath);
                List<RibbonBarMergeContainer> ribbonBarMergeContainers = new List<RibbonBarMergeContainer>();
                foreach (var rib in xml.Root.Elements())
                {
                    RibbonBarMergeContainer mergeContainer = ReadRibbon(rib, designer);
                    ribbonBarMergeContainers.Add(mergeContainer);
                    // Set after Add, so the index is 1-based: the first tab gets 1, the second 2.
                    mergeContainer.MergeRibbonTabItemIndex = ribbonBarMergeContainers.Count();
                }
                // The containers are added to the designer together, only after every tab in the
                // file has been built.
                designer.Controls.AddRange(ribbonBarMergeContainers.ToArray());
            }
       
        }

        /// <summary>
        /// Children of the tab element are ribbon bars; inside a bar, a buttonGroup becomes a
        /// vertical ItemContainer that stacks its buttons, Button and Image become direct items,
        /// and any other element name is skipped.
        /// </summary>
        static RibbonBarMergeContainer ReadRibbon(System.Xml.Linq.XElement ele, BaseDesigner designer)
        {
            RibbonBarMergeContainer mergeContainer = new RibbonBarMergeContainer()
            {
                RibbonTabText = ele.Attributes("text")?.FirstOrDefault()?.Value,
            };

            // A missing or empty name falls back to the counter-based name below.
            string name = ele.Attributes("name")?.FirstOrDefault()?.Value ?? "";
            if (!string.IsNullOrEmpty(name))
            {
                mergeContainer.Name = name;
            }
            else
            {
                mergeContainer.Name = "mergeContainer" + cnt;
            }
            mergeContainer.StretchLastRibbonBar = true;
            mergeContainer.Font = new System.Drawing.Font("segoe ui", 8.75F, FontStyle.Regular);

            cnt++;
            foreach (var bar in ele.Elements())//ribbon bars
            {
                RibbonBar ribbonBar;
                #region set layout 
                // Each bar element must carry titleVisible as true or false, because bool.Parse
                // accepts nothing else.
                ribbonBar = new RibbonBar()
                {
                    LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F",
                    Text = bar.Attributes("text")?.FirstOrDefault()?.Value,
                    TitleVisible = bool.Parse(bar.Attributes("titleVisible")?.FirstOrDefault()?.Value),

                };
                ribbonBar.CanCustomize = false;
                ribbonBar.Font = new System.Drawing.Font("segoe ui", 9.75F, FontStyle.Regular);

                #endregion

                foreach (var node in bar.Elements())
                {
                    // Vertical orientation stacks the group's buttons one above another within a
                    // single column of the bar.
                    if (node.Name == "buttonGroup")
                    {
                        ItemContainer ic = new ItemContainer();
                        ic.LayoutOrientation = eOrientation.Vertical;

                        foreach (var buttons in node.Elements())
                        {
                            BaseItem item = ReadNode(buttons, designer);

                            ic.SubItems.Add(item);
                        }
                        ribbonBar.Items.Add(ic);

                    }
                    else if (node.Name == "Button" || node.Name == "Image")
                    {
                        BaseItem item = ReadNode(node, designer);

                        ribbonBar.Items.Add(item);
                    }

                }

                ribbonBar.DialogLauncherVisible = false;
                mergeContainer.Controls.Add(ribbonBar);


            }
          
            return mergeContainer;
        }

        /// <summary>
        /// Returns a flat list of the button items in a ribbon file without building any controls;
        /// a missing file gives an empty list. ReadNode still runs, so rfOnly buttons are appended
        /// to designer.rfOnlyBtns on every call, as new instances each time.
        /// </summary>
        public static List<BaseItem> GetBtnsFromXML(string filename,BaseDesigner designer)
        {
            List<BaseItem> items = new List<BaseItem>();
            string xpath = System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath + "Ribbons\\", filename);
            if (System.IO.File.Exists(xpath))
            {
                var xml = System.Xml.Linq.XDocument.Load(xpath);
                foreach (var rib in xml.Root.Elements())
                {
                    var ritems = ReadRibbonButtons(rib, designer);
                    if(ritems != null)
                        items.AddRange(ritems);
                }
            }
            return items;
        }
        /// <summary>
        /// Walks the tab, then bar, then item levels; unlike ReadRibbon it takes only Button and
        /// buttonGroup entries, so top-level Image entries are not returned.
        /// </summary>
        static List<BaseItem> ReadRibbonButtons(System.Xml.Linq.XElement ele, BaseDesigner designer)
        {
            List<BaseItem> items = new List<BaseItem>();
            foreach (var cont in ele.Elements())
            {
                foreach (var node in cont.Elements())
                {
                    if (node.Name == "buttonGroup")
                    {
                        foreach (var buttons in node.Elements())
                        {
                            BaseItem item = ReadNode(buttons, designer);

                            items.Add(item);
                        }

                    }
                    else if (node.Name == "Button")
                    {
                        BaseItem item = ReadNode(node, designer);

                        items.Add(item);
                    }

                }
            }
            return items;
        }

        /// <summary>
        /// Turns one XML element into a DotNetBar item: Button, ComboBox, Label, Image and Blank
        /// are recognised, and any other name gives null. Button children are read recursively into
        /// the button's submenu.
        /// </summary>
        static BaseItem ReadNode(
            System.Xml.Linq.XElement node, 
            BaseDesigner designer)
        {
            if (node.Name == "Button")
            {

                ButtonItem btn = new ButtonItem();
                #region Properties
                // The name is assigned only when present; otherwise the ButtonItem keeps its
                // default name.
                string name = node.Attributes("name")?.FirstOrDefault()?.Value ?? "";
                if (!string.IsNullOrEmpty(name))
                {
                    btn.Name = name;
                }
                bool doCycle = false;
                // The three cycle flags are optional and default to false; when present they must
                // be true or false. Only one of them takes effect, in the order doCycle,
                // doCycleRename, doCycleImage (see the child loop below).
                if (!string.IsNullOrEmpty(node.Attributes("doCycle").FirstOrDefault()?.Value))
                {
                    doCycle = bool.Parse(node.Attributes("doCycle").FirstOrDefault()?.Value ?? "");
                }

                bool doCycleRename = false;
                if (!string.IsNullOrEmpty(node.Attributes("doCycleRename").FirstOrDefault()?.Value))
                {
                    doCycleRename = bool.Parse(node.Attributes("doCycleRename").FirstOrDefault()?.Value ?? "");
                }

                bool doCycleImage = false;
                if (!string.IsNullOrEmpty(node.Attributes("doCycleImage").FirstOrDefault()?.Value))
                {
                    doCycleImage = bool.Parse(node.Attributes("doCycleImage").FirstOrDefault()?.Value ?? "");
                }

                string name2 = node.Attributes("label")?.FirstOrDefault()?.Value ?? "";
                name2 = name2 ?? "";

                // Description keeps the item's own label even when the displayed text is changed
                // below, so CycleClickRename can later copy it onto the parent.
                btn.Description = name2;//temp store the true label for cycle rename
                if (node.Parent != null)
                {
                    // A Button nested in a Button is a submenu entry; its cycleText, when present,
                    // replaces the label shown in the menu.
                    if (node.Parent.Name == "Button")
                    {
                        var label2 = node.Attributes("cycleText")?.FirstOrDefault()?.Value;
                        if (label2 != null)
                        {
                            name2 = node.Attributes("cycleText")?.FirstOrDefault()?.Value;
                        }
                    }
                    else if (node.Parent.Name == "buttonGroup")
                    {
                        // forceNoText on the group hides the text of every button in it;
                        // Description still holds the label.
                        var label2 = node.Parent.Attributes("forceNoText")?.FirstOrDefault()?.Value;
                        if (label2 == "true")
                        {
                            name2 = "";
                        }
                    }
                }

                // A rename-cycling button starts out showing its first child's label, so the
                // parent reads as if that child had already been picked.
                if (node.HasElements && doCycleRename)
                {
                    XElement child = node.Elements().FirstOrDefault();
                    if (child.Name == "Button")
                    {
                        name2 = child.Attributes("label")?.FirstOrDefault()?.Value ?? ""; ;
                    }
                }

                btn.Text = name2;
                // Every button shares the designer's single command object; the command attribute
                // becomes the parameter that tells the buttons apart.
                btn.Command = designer.designerCommand1;
                btn.CommandParameter = node.Attributes("command")?.FirstOrDefault()?.Value;
                btn.Tooltip = node.Attributes("tooltip")?.FirstOrDefault()?.Value;
                btn.Tag = node.Attributes("tag")?.FirstOrDefault()?.Value;

                btn.AutoCollapseOnClick = false;// you have to right click twice when setting true 
                btn.AutoExpandOnClick = false;
                btn.ColorTable = eButtonColor.Flat;


                // Buttons marked debug="true" are hidden unless debugging is enabled in the user
                // settings.
                if (!string.IsNullOrEmpty(node.Attributes("debug").FirstOrDefault()?.Value))
                {
                    bool dbg = bool.Parse(node.Attributes("debug").FirstOrDefault()?.Value);
                    if (!Project.Project.Instance.settings.User.DebugEnabled && dbg)
                    {
                        btn.Visible = false;
                    }
                }

                // An explicit autoExpandOnClick also decides whether the button is drawn as a
                // split button.
                if (!string.IsNullOrEmpty(node.Attributes("autoExpandOnClick")?.FirstOrDefault()?.Value))
                {
                    btn.AutoExpandOnClick = bool.Parse(node.Attributes("autoExpandOnClick")?.FirstOrDefault()?.Value);
                    btn.SplitButton = btn.AutoExpandOnClick;
                }
                if (!string.IsNullOrEmpty(node.Attributes("beginSection")?.FirstOrDefault()?.Value))
                {
                    btn.BeginGroup = bool.Parse(node.Attributes("beginSection")?.FirstOrDefault()?.Value);
                }

                string icon = node.Attributes("icon")?.FirstOrDefault()?.Value;
                string size = node.Attributes("size")?.FirstOrDefault()?.Value;
                // forceSize on the parent group overrides each child's own size attribute, so the
                // whole group uses one icon size.
                if (node.Parent != null && node.Parent.Name == "buttonGroup")
                {
                    var size2 = node.Parent.Attributes("forceSize")?.FirstOrDefault()?.Value;
                    if (size2 != null)
                    {
                        size = node.Parent.Attributes("forceSize")?.FirstOrDefault()?.Value;
                    }
                }

                int siz = 32;
                Int32.TryParse(size, out siz);

                // rfOnly buttons are collected on the designer whether or not RF features are
                // enabled; only their visibility depends on that setting.
                if (!string.IsNullOrEmpty(node.Attributes("rfonly").FirstOrDefault()?.Value))
                {
                    bool rfonly = bool.Parse(node.Attributes("rfonly").FirstOrDefault()?.Value);

                    if (rfonly)
                    {
                        // The list is created on first use, so designers with no rfOnly buttons
                        // keep it null.
                        if(designer.rfOnlyBtns == null)
                            designer.rfOnlyBtns = new List<ButtonItem>();
                        designer.rfOnlyBtns.Add(btn);
                    }

                    if (!Project.Project.Instance.settings.User.EnableRFFeatures && rfonly)
                    {
                        btn.Visible = false;
                    }
                }
                #endregion

                #region Icon stuff
                // Icon lookup order: theme folder at the requested size, then Shared at that size,
                // then the theme folder at 32. For size "16" and icon "save" under the dark theme
                // the paths are Icons\Dark\16\save.png, Icons\Shared\16\save.png and
                // Icons\Dark\32\save.png, the last scaled down to 16x16 below.
                if (size != null && icon != null)
                {
                    // iconFilenameHelper returns "" when settings are not available;
                    // File.Exists("") is false, so the lookup just moves on to the next candidate.
                    var path = iconFilenameHelper(size, icon);
                    if (!System.IO.File.Exists(path))
                    {
                        path = iconSharedFilenameHelper(size, icon);
                        if (!System.IO.File.Exists(path))
                        {
                            //then try to load upscale 32
                            path = iconFilenameHelper("32", icon);
                            if (!System.IO.File.Exists(path))
                            {
                                path = null;
                            }
                        }
                    }
                    if (path != null)
                    {
                        btn.Image = ImageHelper.LoadImageSafe(path);
                        // Only sizes below 32 are scaled, so a 48-pixel icon is shown at its
                        // file's own size.
                        btn.Image = siz < 32 ? ImageHelper.ResizeImage(btn.Image, siz, siz) : btn.Image;

                        btn.DisabledImage = DisabledIconHelper(icon, siz);
                    }
                }
                #endregion
                btn.ButtonStyle = eButtonStyle.ImageAndText;
                // Size "16" puts the image left of the text; any other given size puts it on top;
                // with no size the default position is kept.
                if (size != null)
                {
                    if(size == "16")
                        btn.ImagePosition = eImagePosition.Left;
                    else
                        btn.ImagePosition = eImagePosition.Top;
                }
                // Unknown child elements give null and are dropped. Children close the popup when
                // clicked so a choice dismisses the menu, and a cycle flag makes that click copy
                // the child's data onto this button.
                foreach (var child in node.Elements())
                {
                    BaseItem recurse = ReadNode(child, designer);

                    if (recurse != null)
                    {
                        if (doCycle)
                        {
                            recurse.Click += CycleClick;
                        }
                        else if (doCycleRename)
                        {
                            recurse.Click += CycleClickRename;
                        }
                        else if (doCycleImage)
                        {
                            recurse.Click += CycleImgClick;
                        }
                        recurse.AutoCollapseOnClick = true;

                        btn.SubItems.Add(recurse);
                    }
                }

                // A button with a submenu that does not expand on click becomes a split button, so
                // its main part runs its own command and the arrow opens the menu.
                if (!btn.AutoExpandOnClick)
                {
                    if (btn.SubItems.Count > 0)
                    {
                        btn.SplitButton = true;
                    }
                }


                return btn;
            }
            else if (node.Name == "ComboBox")
            {
                #region Combo
                // Combo elements must carry an integer width, since int.Parse throws on a missing
                // or non-numeric value.
                return new ComboBoxItem()
                {
                    ComboWidth = int.Parse(node.Attributes("width")?.FirstOrDefault()?.Value),
                };
                #endregion
            }
            else if (node.Name == "Label")
            {
                #region Label
                return new LabelItem()
                {
                    Text = node.Attributes("text")?.FirstOrDefault()?.Value
                };
                #endregion
            }
            else if (node.Name == "Image")
            {
                #region Image
                // Image entries are large buttons with the picture above the label and hot
                // tracking drawn on the image; they get no command or disabled image.
                ButtonItem btn = new ButtonItem()
                {
                    Text = node.Attributes("label")?.FirstOrDefault()?.Value,
                    Tooltip = node.Attributes("tooltip")?.FirstOrDefault()?.Value,

                    AutoCollapseOnClick = false,
                    AutoExpandOnClick = false,
                    ColorTable = eButtonColor.Flat,
                    HotTrackingStyle = eHotTrackingStyle.Image,

                    ButtonStyle = eButtonStyle.ImageAndText,
                    ImagePosition = eImagePosition.Top
                };
                string name = node.Attributes("name")?.FirstOrDefault()?.Value ?? "";
                if (!string.IsNullOrEmpty(name))
                {
                    btn.Name = name;
                }
                var icon = node.Attributes("icon")?.FirstOrDefault()?.Value;
                var size = node.Attributes("size")?.FirstOrDefault()?.Value;
                int siz = 32;
                // Any size below 32 becomes 22, including an unparsable or missing size, which
                // TryParse turns into 0; for example size "16" gives a 22x22 image. Unlike Button,
                // there is no fallback to the 32 folder.
                Int32.TryParse(size, out siz);
                if (siz < 32)
                {
                    siz = 22;
                }
                if (size != null && icon != null)
                {
                    var path = iconFilenameHelper(size, icon);
                    if (!System.IO.File.Exists(path))
                    {
                        path = iconSharedFilenameHelper(size, icon);
                        if (!System.IO.File.Exists(path))
                        {
                            path = null;
                        }
                    }
                    if (path != null)
                    {
                        btn.Image = ImageHelper.LoadImageSafe(path);
                        btn.Image = siz < 32 ? ImageHelper.ResizeImage(btn.Image, siz, siz) : btn.Image;
                    }
                }
                #endregion
                return btn;
            }
            else if (node.Name == "Blank")
            {
                #region Blank
                // An empty label that takes up a slot, used as a spacer.
                return new LabelItem()
                {
                    Text = ""
                };
                #endregion
            }
            return null;
        }

        /// <summary>
        /// Copies the picked child's image (only when it has one), command parameter, tooltip and
        /// tag onto the parent split button, so the parent's main part then runs the last chosen
        /// command.
        /// </summary>
        static void CycleClick(object sender, EventArgs e)
        {
            //act as if this button was clicked, and copy image from there
            ButtonItem cur = sender as ButtonItem;
            if (cur != null)
            {
                ButtonItem parent = cur.Parent as ButtonItem;
                if (parent != null)//return if not button item
                {
                    if (cur.Image != null)
                    {
                        parent.Image = cur.Image;
                    }
                    parent.CommandParameter = cur.CommandParameter;
                    parent.Tooltip = cur.Tooltip;
                    parent.Tag = cur.Tag;
                }
            }

        }
        /// <summary>
        /// Like CycleClick, but the image is copied even when null and the parent's text becomes
        /// the child's stored label from Description; the changed text width needs the parent
        /// container refreshed and the ribbon bar laid out again.
        /// </summary>
        static void CycleClickRename(object sender, EventArgs e)
        {
            //act as if this button was clicked, and copy image from there
            ButtonItem cur = sender as ButtonItem;
            if (cur != null)
            {
                ButtonItem parent = cur.Parent as ButtonItem;
                if (parent != null)//return if not button item
                {
                    parent.Image = cur.Image;
                    parent.CommandParameter = cur.CommandParameter;
                    parent.Tooltip = cur.Tooltip;
                    parent.Tag = cur.Tag;
                    parent.Text = cur.Description;

                    if (parent.Parent != null)
                    {
                        parent.Parent.Refresh();
                    }
                    // ContainerControl is cast to RibbonBar; when the button is hosted elsewhere
                    // the cast gives null and no resize happens.
                    ResizeRibbonBar(parent.ContainerControl as RibbonBar);
                }
            }

        }

        /// <summary>
        /// Setting AutoSize to true makes the bar measure its items again; the original value is
        /// put back afterwards, so a bar that was not auto-sized stays that way. Hide and Show make
        /// it redraw at the new layout.
        /// </summary>
        private static void ResizeRibbonBar(RibbonBar bar)
        {
            if(bar != null)
            {
                bool initialAutoSize = bar.AutoSize;
                bar.AutoSize = true;
                if (!initialAutoSize)
                    bar.AutoSize = false;

                bar.Hide();
                bar.Show();
            }
        }

        /// <summary>
        /// Copies only the image and tooltip, so the parent keeps its own command while showing the
        /// picked child's picture.
        /// </summary>
        static void CycleImgClick(object sender, EventArgs e)
        {
            //act as if this button was clicked, and copy image from there
            ButtonItem cur = sender as ButtonItem;
            if (cur != null)
            {
                ButtonItem parent = cur.Parent as ButtonItem;
                if (parent != null)//return if not button item
                {
                    parent.Image = cur.Image;
                    parent.Tooltip = cur.Tooltip;
                }
            }
        }

        /// <summary>
        /// Builds CommonApplicationPath\Icons\Dark or Light\size\filename.png according to the
        /// user's theme; returns "" when settings, user settings, properties or the common path are
        /// missing, which makes callers' File.Exists checks fail.
        /// </summary>
        public static string iconFilenameHelper(string size, string filename)
        {
            if (Project.Project.Instance.settings == null ||
                Project.Project.Instance.settings.User == null ||
                Project.Project.Instance.Properties == null ||
                Project.Project.Instance.Properties.CommonApplicationPath == null)
            {
                return "";
            }
            if (Project.Project.Instance.settings.User.Theme == Themes.Dark)
            {
                return System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, System.IO.Path.Combine("Icons", System.IO.Path.Combine("Dark", System.IO.Path.Combine(size, filename + ".png"))));
            }
            else
            {
                return System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, System.IO.Path.Combine("Icons", System.IO.Path.Combine("Light", System.IO.Path.Combine(size, filename + ".png"))));
            }
        }

        /// <summary>
        /// Same layout as iconFilenameHelper but under Icons\Shared, which does not depend on the
        /// theme; it needs only the properties and the common path.
        /// </summary>
        public static string iconSharedFilenameHelper(string size, string filename)
        {
            if (Project.Project.Instance.Properties == null || Project.Project.Instance.Properties.CommonApplicationPath == null)
            {
                return "";
            }
            return System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, System.IO.Path.Combine("Icons", System.IO.Path.Combine("Shared", System.IO.Path.Combine(size, filename + ".png"))));
        }

        /// <summary>
        /// Disabled icons are not themed. For size 16 and name "save" it tries
        /// Icons\Disabled\16\save_disable.png, then Icons\Disabled\save_disable.png scaled to
        /// 16x16; for size 32 only the second path, unscaled. Returns null when neither exists.
        /// </summary>
        public static Image DisabledIconHelper(string name, int size)
        {
            string path = null;
            if (size != 32)
            {
                path = System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, System.IO.Path.Combine("Icons", System.IO.Path.Combine("Disabled", System.IO.Path.Combine(size.ToString(), name + "_disable.png"))));
                if (System.IO.File.Exists(path))
                {
                    return ImageHelper.LoadImageSafe(path);
                }
            }
            path = System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, System.IO.Path.Combine("Icons", System.IO.Path.Combine("Disabled", name + "_disable.png")));
            if (path != null && System.IO.File.Exists(path))
            {
                if (size != 32)
                {
                    return ImageHelper.ResizeImage(path, size, size);
                }
                return ImageHelper.LoadImageSafe(path);
            }
            return null;
        }

        /// <summary>
        /// Search order: theme at the requested size, theme at 32 scaled down, Shared at the
        /// requested size, Shared at 32 scaled. For name "save" at size 24 that is Dark or
        /// Light\24, then \32 scaled to 24x24, then Shared\24, then Shared\32 scaled; null if none
        /// exists.
        /// </summary>
        public static Bitmap IconHelper(string name, int size = 16)
        {
            string path = null;

            path = iconFilenameHelper(size.ToString(), name);

            if (path != null && System.IO.File.Exists(path))
            {
                return ImageHelper.LoadImageSafe(path);
            }

            if (size != 32)
            {
                path = iconFilenameHelper("32", name);
                if (path != null && System.IO.File.Exists(path))
                {
                    return ImageHelper.ResizeImage(path, size, size);
                }
            }

            path = iconSharedFilenameHelper(size.ToString(), name);
            if (path != null && System.IO.File.Exists(path))
            {
                return ImageHelper.LoadImageSafe(path);
            }

            if (size != 32)
            {
                path = iconSharedFilenameHelper("32", name);
                if (path != null && System.IO.File.Exists(path))
                {
                    return ImageHelper.ResizeImage(path, size, size);
                }
            }

            return null;
        }

        /// <summary>
        /// Uses only the 32-pixel files, theme first and then Shared, scaled to x by y, so the
        /// result need not be square.
        /// </summary>
        public static Bitmap IconHelper(string name, int x, int y)
        {
            string path = null;

            path = iconFilenameHelper("32", name);
            if (path != null && System.IO.File.Exists(path))
            {
                return ImageHelper.ResizeImage(path, x, y);
            }

            path = iconSharedFilenameHelper("32", name);
            if (path != null && System.IO.File.Exists(path))
            {
                return ImageHelper.ResizeImage(path, x, y);
            }

            return null;
        }

        /// <summary>
        /// Works on a copy so the source bitmap is left unchanged; pixels equal to search take
        /// replace's RGB but keep their own alpha, so soft edges stay soft.
        /// </summary>
        static Bitmap ReplaceColor(Bitmap bmp, System.Drawing.Color search, System.Drawing.Color replace)
        {
            Bitmap b = new Bitmap(bmp);

            for (int i = 0; i < b.Width; i++)
            {
                for (int j = 0; j < b.Height; j++)
                {
                    var col = b.GetPixel(i, j);
                    if (col == search)
                    {
                        b.SetPixel(i, j, System.Drawing.Color.FromArgb(col.A, replace.R, replace.G, replace.B));
                    }
                }
            }
            return b;
        }

        /// <summary>
        /// Loads the file and recolours every visible near-grey pixel, meaning R and G, and G and
        /// B, differ by less than 5; for example (120,122,124) with alpha 255 is replaced,
        /// (120,130,124) is not. Alpha is kept from the source.
        /// </summary>
        static Bitmap ReplaceGray(string file, System.Drawing.Color replace)
        {
            Bitmap b = new Bitmap(file);

            for (int i = 0; i < b.Width; i++)
            {
                for (int j = 0; j < b.Height; j++)
                {
                    var col = b.GetPixel(i, j);
                    if (Math.Abs(col.R - col.G) < 5 && Math.Abs(col.G - col.B) < 5 && col.A > 0)
                    {
                        b.SetPixel(i, j, System.Drawing.Color.FromArgb(col.A, replace.R, replace.G, replace.B));
                    }
                }
            }
            return b;
        }
    }


}
