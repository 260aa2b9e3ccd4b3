/*
 * Finds where a search image appears inside a target image and lets the user preview, then place,
 * a chosen product at every match. On Shown the form themes itself, loads the products of aType
 * into the btnSymbol drop-down and runs a preview straight away. A preview loads the target bitmap
 * once, runs one full search, and from then on only re-searches at the slider's tolerance. Pixel
 * match rectangles become drawing points, which go to parentCommand.UpdatePreview. The match
 * points, the products returned, the one-time search flag and the static tolerance and orientation
 * are shared by preview, slider, product change, rotate, place and close.
 */
using DevComponents.DotNetBar;
using DevComponents.Editors;
using IXRARIX.Common;
using IXRARIX.Common.ImageMatching;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using static IXRARIX.BaseDesigner.AppUIController;
using System.Drawing.Imaging;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmImageSearch : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region Member Variables

        /// <summary>
        /// Loaded on first use by SetTargetBitMap and kept for the form's life; its pixel size is
        /// the scale for ConvertToPts.
        /// </summary>
        Bitmap TargetBitmap;
        /// <summary>
        /// Static, so the slider position carries over to the next instance of the form.
        /// </summary>
        static int LastTolerance = 0;
        ImageBlockMatching matcher;
        Stopwatch sw;
        /// <summary>
        /// Set by Place before any work, so the closing handler keeps the bitmaps and the preview
        /// once placement has started.
        /// </summary>
        bool productsPlaced;
        ProductInsert[] lastProducts;
        /// <summary>
        /// Public and static: the rotation in degrees, shared by every instance and by callers;
        /// each rotate click lowers it by 90.
        /// </summary>
        public static int Orientation = 0;

        #endregion


        #region Public Properties

        /// <summary>
        /// Picks which product schedule fills the product drop-down.
        /// </summary>
        public Product.ObjectType aType
        {
            get;
            set;
        }

        public Product aProduct
        {
            get;
            set;
        }

        public System.Drawing.Bitmap SearchImage
        {
            get;
            set;
        }

        /// <summary>
        ///  Image to search for product positions.
        /// </summary>
        public ImageFrame TargetImage
        {
            get;
            set;
        }

        public SearchImage parentCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Maps slider value v to (90 - v) / 100, so -10 gives 1.0, 0 gives 0.9 and 10 gives 0.8.
        /// The left end sits under the "Fewer Matches" label. Reading it also stores v in
        /// LastTolerance.
        /// </summary>
        double Tolerance
        {
            get
            {
                LastTolerance = trackBar1.Value;
                return ((-trackBar1.Value) + 90) / 100d;
            }
        }

        /// <summary>
        /// With the TrackBar default Maximum of 10 this is (89.5 - 10) / 100 = 0.795, half a step
        /// below the lowest value Tolerance can return.
        /// </summary>
        double MinTolerance
        {
            get
            {
                return ((-trackBar1.Maximum) + 89.5) / 100;
            }
        }
        #endregion

        public frmImageSearch()
        {
            InitializeComponent();
            progressBarX1.Visible = false;

            // Each form gets its own matcher. Its progress is routed to the progress bar, and the
            // handler is removed again when the form closes.
            matcher = new ImageBlockMatching();
            matcher.Progress += Matcher_Progress;

            progressBarX1.Maximum = 100;
            progressBarX1.Minimum = 0;
            progressBarX1.ProgressType = eProgressItemType.Standard;
            // The saved value is restored before ValueChanged is hooked, so restoring it does not
            // start a re-search.
            trackBar1.Value = LastTolerance;
            lblResult.Text = "Use Preview To Check For Matches";

            sw = new Stopwatch();

            // A second closing handler; the one wired in InitializeComponent is added first, so it
            // runs first.
            FormClosing += FrmImageSearch_FormClosing; ;
            trackBar1.ValueChanged += slider1_ValueChanged;
            progressBarX1.VisibleChanged += ProgressBarX1_VisibleChanged;
            buttonX1.Image = RibbonXMLReader.IconHelper("rotate", 20);

            // Preview is hidden, so the Shown handler is the only place in this code that calls
            // the preview routine.
            btnPreview.Visible = false;
        }

        /// <summary>
        /// The progress bar doubles as a busy flag: while it is shown, Place, Preview and the
        /// slider are disabled.
        /// </summary>
        private void ProgressBarX1_VisibleChanged(object sender, EventArgs e)
        {
            LockUI(progressBarX1.Visible);
        }

        private void FrmImageSearch_FormClosing(object sender, FormClosingEventArgs e)
        {
            pictureBox1.Image = null;
            pictureBox1.SuspendLayout();
            sw.Stop();
        }

        #region Block Match Progress Feedback

        /// <summary>
        /// The matcher reports a fraction, scaled here to the bar's 0 to 100 range, so 0.42 becomes
        /// 42. The search runs in Task.Run, so the value is marshalled to the UI thread with Invoke
        /// when needed.
        /// </summary>
        private void Matcher_Progress(double percent)
        {

            if (!progressBarX1.Visible)
                progressBarX1.Visible = true;

            if (progressBarX1.InvokeRequired)
            {
                SetProgressValue d = new SetProgressValue(SetProgress);
                progressBarX1.Invoke(d, new object[] { (int)(percent * 100.0) });
            }
            else
            {
                SetProgress((int)(percent * 100.0));
            }
        }

        private delegate void SetProgressValue(int value);

        private void SetProgress(int value)
        {
            progressBarX1.Value = value;
        }

        #endregion

        /// <summary>
        /// Loads the target only when it is still null, so later previews and Place reuse the same
        /// bitmap.
        /// </summary>
        private void SetTargetBitMap()
        {
            if (TargetBitmap == null)
            {
                TargetBitmap = IXRARIX.Common.ImageHelper.LoadImageSafe(TargetImage.GetActiveImagePath);
            }
        }

        /// <summary>
        /// A null token from the async manager means the task was not registered, and nothing runs.
        /// The first call does the full search at a fixed 0.8 and sets imgProcessed; later calls
        /// only re-search at the current tolerance. The result is sent to UpdatePreview with true,
        /// which is the flag the preview paths pass, as opposed to false on Place.
        /// </summary>
        private async void btnPreview_Click(object sender, EventArgs e)
        {
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("btnPreview_Click");
            if (token == null) { return; }

            try
            {
                SetTargetBitMap();
                lblResult.Visible = false;
                progressBarX1.Visible = true;
                sw.Restart();
                // Read on the UI thread before Task.Run, because the getter reads the TrackBar.
                float searchTolerance = (float)Tolerance;

                LockUI(true);
                try
                {
                    await Task.Run(() =>
                    {
                        if (!imgProcessed)
                        {
                            matcher.SearchImage(TargetBitmap, SearchImage, 0.8f);
                            imgProcessed = true;
                        }

                        var matches = matcher.ReSearchImage(searchTolerance);
                        lastProducts = parentCommand.UpdatePreview(ConvertToPts(matches), aProduct, Orientation, true);
                    });
                }
                catch (Exception ex)
                {
                    progressBarX1.Visible = false;
                    UpdateStatus(ex.Message);
                    return;
                }

                progressBarX1.Visible = false;
                UpdateStatus();
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every exit path, so the registered task is always released.
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        bool imgProcessed = false;

        void LockUI(bool locked)
        {
            btnPlace.Enabled = !locked;
            btnPreview.Enabled = !locked;
            trackBar1.Enabled = !locked;
        }

        Vector3[] lastMatches;

        /// <summary>
        /// The target image is centred on its Basepoint, so originOffset is its lower-left corner.
        /// X takes the match centre in pixels times image Width over bitmap width. Y flips the
        /// bitmap's downward axis: (H - Y) / H times Length is the match's top edge, less half its
        /// height. Example: bitmap 1000x500, image 200x100 at (0,0), bounds X=100 Y=50 W=20 H=10. X
        /// = 20 + 2 - 100 = -78, Y = 90 - 1 - 50 = 39, Z = 10, and with ShapeScale 1 the point is
        /// unchanged.
        /// </summary>
        private Vector3[] ConvertToPts(BlockMatch[] matches)
        {
            List<Vector3> locations = new List<Vector3>();
            Vector3 originOffset = TargetImage.Basepoint - new Vector3(TargetImage.Width / 2, TargetImage.Length / 2, 0);

            foreach (var m in matches)
            {
                Vector3 location = originOffset + new Vector3((double)m.Bounds.X / TargetBitmap.Width * TargetImage.Width + (double)m.Bounds.Width / TargetBitmap.Width * TargetImage.Width / 2, ((double)(TargetBitmap.Height - m.Bounds.Y) / TargetBitmap.Height * TargetImage.Length) - ((double)m.Bounds.Height / TargetBitmap.Height * TargetImage.Length) / 2, 0);
                location.Z = 10;

                // Checking the image being scaled ( NOT [as it should be] taking account of margin padding from the breakUp image).
                Vector3 pt = location - TargetImage.Basepoint;
                pt.X *= TargetImage.ShapeScale;
                pt.Y *= TargetImage.ShapeScale;
                location = pt + TargetImage.Basepoint;

                locations.Add(location);
            }

            // Points that compare equal under Vector3 equality are dropped. The list is kept so
            // Place, product changes and rotation can reuse it without searching again.
            lastMatches = locations.Distinct().ToArray();

            return lastMatches;
        }

        /// <summary>
        /// With stored matches, Place only asks UpdatePreview to commit them with false. Without
        /// them it runs a fresh full search at the current tolerance on a worker thread. A failure
        /// raises a warning notification when a UI is available, then shows the message and closes
        /// the form. Because productsPlaced is already true, that close keeps the bitmaps and does
        /// not clear the preview.
        /// </summary>
        private async void btnPlace_Click(object sender, EventArgs e)
        {
            var token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("btnPlace_Click");
            if (token == null) { return; }

            try
            {
                productsPlaced = true;

                if(lastMatches != null)
                {
                    lastProducts = parentCommand.UpdatePreview(lastMatches, aProduct, Orientation, false);
                }
                else
                {
                    lblResult.Visible = false;
                    progressBarX1.Visible = true;

                    SetTargetBitMap();

                    sw.Restart();
                    double aTolerance = Tolerance;

                    try
                    {
                        await Task.Run(() =>
                        {
                            BlockMatch[] foundMatches = matcher.FindAllMatches(TargetBitmap, SearchImage, (float)aTolerance);
                            lastProducts = parentCommand.UpdatePreview(ConvertToPts(foundMatches), aProduct, Orientation, false);
                        });
                    }
                    catch (Exception ex)
                    {
                        if(parentCommand != null && parentCommand.designer.UI != null)
                            parentCommand.designer.UI.ShowNotificationBar(ex.Message, IXRARIX.BaseDesigner.AppUIController.NotificationType.Warning, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true); // Needs to present a message if/when fails.
                        UpdateStatus(ex.Message);
                        Close();
                        return;
                    }

                    progressBarX1.Visible = false;
                    UpdateStatus();
                }

                Close(); // Only closes when operation is complete.
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// An error text wins. When fewer products came back than matches, the product count is
        /// reported as new matches, so 12 matches and 9 products show "9 New matches found".
        /// Otherwise the match count is shown, and "No Matches" only when no match list exists.
        /// </summary>
        private void UpdateStatus(string error = null)
        {
            lblResult.Visible = true;

            if (!string.IsNullOrEmpty(error))
            {
                lblResult.Text = error;
            }
            else if (lastMatches != null)
            {                
                if (lastProducts != null && lastProducts.Length < lastMatches.Length)
                {
                    lblResult.Text = string.Format("{0} New matches found ", lastProducts.Length);
                }
                else
                {
                    lblResult.Text = string.Format("{0} Matches found", lastMatches.Length);
                }
            }
            else
            {
                lblResult.Text = "No Matches";
            }

        }

        #region Theming

        private void frmImageSearch_Shown(object sender, EventArgs e)
        {
            IXRARIX.Project.Project.Instance.settings.ThemeAllControls(this);

            pictureBox1.Image = SearchImage;
            // The first product in the schedule for aType replaces any product set beforehand.
            // When the schedule is empty, aProduct is left as it was and the drop-down stays
            // unfilled.
            IXRARIX.BaseDesigner.Information.Product res = IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(aType).FirstOrDefault();
            if (res != null)
            {
                aProduct = res;
                SetDataSource(aProduct);
                SetInfo(aProduct);
            }
            // Called directly because the Preview button is hidden, so the first search starts as
            // soon as the form appears.
            btnPreview_Click(null, null);
        }

        /// <summary>
        /// Unchecks every entry, then checks and recolours the entry whose Tag is == to the product
        /// and shows that product's symbol on the main button.
        /// </summary>
        private void SetInfo(IXRARIX.BaseDesigner.Information.Product theProduct)
        {
            foreach (ButtonItem scbi in btnSymbol.SubItems)
            {
                // reset the UI to inactive
                scbi.Checked = false;

                IXRARIX.BaseDesigner.Information.Product i = scbi.Tag as IXRARIX.BaseDesigner.Information.Product;
                if (i != null && i == theProduct)
                {
                    scbi.Checked = true;
                    scbi.ColorTable = eButtonColor.Office2007WithBackground;

                    btnSymbol.Image = GetImage(i);
                }
            }
        }

        /// <summary>
        /// Returns null when the product has no 2D model or symbol. Otherwise it copies the symbol
        /// entities into a block; non-control products without a Text entity get a label at the
        /// model bounds' base point. Wireless arcs are added and the block rebuilt when the user
        /// setting is on. The block is rendered at the button's height and turned by Orientation.
        /// </summary>
        Image GetImage(IXRARIX.BaseDesigner.Information.Product aProduct)
        {
            if (aProduct.Model2D != null && aProduct.Model2D.Symbol != null)
            {
                List<Entity> entitiesWithTags = new System.Collections.Generic.List<Entity>();
                entitiesWithTags.AddRange(aProduct.Model2D.Symbol);

                IXRARIX.BaseDesigner.Drawing.Rectangle gdiRect = null;
                IXRARIX.BaseDesigner.Drawing.Text label = null;

                // text not wuited for all 2d device types (emergency)
                if (aProduct.Type != Product.ObjectType.Control)
                {
                    // adding label to start
                    if (entitiesWithTags.Where((x) => x.GetType() == typeof(BaseDesigner.Drawing.Text)).FirstOrDefault() == null)
                    {
                        var model2d = aProduct.Model2D.GetBounds();
                        label = new IXRARIX.BaseDesigner.Drawing.Text(10000)
                        {
                            Basepoint = new Vector3(model2d?.Basepoint.X ?? 0, model2d?.Basepoint.Y ?? 0, 10),
                            Content = aProduct.Label,
                            HorizontalAlignment = BaseDesigner.Drawing.Text.HAlign.Left,
                            VerticalAlignment = BaseDesigner.Drawing.Text.VAlign.Bottom,
                            Color = Color.Black,
                            Font = new Font("Arial", 0.66f)
                        };

                        entitiesWithTags.Add(label);
                    }
                }
                var block = new BaseDesigner.Drawing.BlockDefinition(-1, entitiesWithTags.ToArray());
                if (aProduct.Type != Product.ObjectType.Control && aProduct.UseWipeoutPlan == true)
                {
                    IXRARIX.BaseDesigner.EntityManager.EntityManager.AddWipeOut(block, aProduct.PlanWipeoutStyle);
                }

                if (IXRARIX.Project.Project.Instance.settings.User.ShowWifiArcs)
                {
                    var arcs = IXRARIX.Project.Project.Instance.ProductSchedule.GetWirelessArcs(aProduct.ID, 1,1 );
                    if (arcs != null)
                    {
                        entitiesWithTags.AddRange(arcs);
                        block = new BaseDesigner.Drawing.BlockDefinition(-1, entitiesWithTags.ToArray());
                    }
                }

                return ImageHelper.RotateImage(ToGDIimageHelper.CreateEntityImage(block.Symbol, this.btnSymbol.Height, Color.Transparent, 1, gdiRect), Orientation);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing when initialProduct is null. For controls, products in the initial
        /// product's category come first, sorted by Catalog; the rest follow grouped by category in
        /// category order, each group sorted by Catalog. Other types are sorted by Label.
        /// </summary>
        private void SetDataSource(Product initialProduct)
        {
            List<Product> products = new List<Product>();

            if (initialProduct != null)
            {
                products.AddRange(IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(aType));

                if (aType == Product.ObjectType.Control)
                {
                    // add the products of the initial product's category to the top
                    List<Product> embedded2d = new List<Product>();
                    embedded2d.AddRange(products.Where((x) => x.Category == initialProduct.Category));

                    products = products.Except(embedded2d).ToList();
                    embedded2d.Sort(delegate (Product x, Product y) { return string.Compare(x.Catalog, y.Catalog); });



                    foreach (var cat in products.OrderBy(y => y.Category).GroupBy(x => x.Category))
                    {
                        foreach (var c in cat.OrderBy(x => x.Catalog))
                        {
                            embedded2d.Add(c);
                        }
                    }

                    products = embedded2d;
                }
                else
                {
                    products.Sort(delegate (Product x, Product y) { return string.Compare(x.Label, y.Label); });
                }

                btnSymbol.SubItems.Clear();
                foreach (var p in products)
                {
                    //if it's a 3D device - show labels otherwise default on catalog for 2D
                    if (p.Type == initialProduct.Type)
                    {
                        // Entries read "Label : Catalog", with the short description, cut to 42
                        // characters, as a grey second line. Control products show only their
                        // catalog.
                        string markup = string.Format("{0} : {1}", p.Label.RemoveLineBreaks(), p.Catalog.RemoveLineBreaks());
                        if (p.ShortDescription != null)
                        {
                            markup = string.Format(@"<font color=""{0}"">{1}</font><br/><font color=""{2}"">{3}</font>",
                             btnSymbol.ForeColor.Name,
                             markup,
                             System.Drawing.Color.Gray.Name,
                             p.ShortDescription.RemoveLineBreaks().TruncateLongString(42));
                        }

                        if (p.Type == Product.ObjectType.Control)
                            markup = p.Catalog;

                        ButtonItem scbi = new DevComponents.DotNetBar.ButtonItem
                        {
                            Text = (markup),
                            Tag = p
                        };
                        scbi.Click += Btn_Click;

                        scbi.Image = IXRARIX.Project.Project.Instance.ProductSchedule.GetThumbnail(p.ID, false); // passing true is not scaling the image up geometry

                        btnSymbol.SubItems.Add(scbi);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the product and, when matches exist, re-previews them with the new product without
        /// searching again. lastProducts is not updated here.
        /// </summary>
        private void Btn_Click(object sender, EventArgs e)
        {
            if (sender is ButtonItem bi)
            {
                aProduct = (Product)bi.Tag;
                SetInfo(aProduct);

                if(lastMatches != null)
                {                   
                    parentCommand.UpdatePreview(lastMatches, aProduct, Orientation, true);
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs synchronously on the UI thread. Before the first full search it only clears
        /// lastMatches and saves the value, so a later Place does a full FindAllMatches. After it,
        /// ConvertToPts refills lastMatches at once.
        /// </summary>
        private void slider1_ValueChanged(object sender, EventArgs e)
        {
            lastMatches = null; // To force a recalc of matches for certain.
            LastTolerance = trackBar1.Value;

            if (imgProcessed)
            {
                var matches = matcher.ReSearchImage((float)Tolerance);
                lastProducts = parentCommand.UpdatePreview(ConvertToPts(matches), aProduct, Orientation, true);
                UpdateStatus();
            }
        }

        /// <summary>
        /// Detaches and drops the matcher. If nothing was placed, it disposes both bitmaps,
        /// including SearchImage, which was set from outside, so the caller must not use it
        /// afterwards. It then clears the preview by passing null points.
        /// </summary>
        private void frmImageSearch_FormClosing(object sender, FormClosingEventArgs e)
        {
            matcher.Progress -= Matcher_Progress;
            matcher = null;

            if (!productsPlaced)
            {
                if(TargetBitmap != null)
                    TargetBitmap.Dispose();

                if(SearchImage != null)
                    SearchImage.Dispose();

                parentCommand.UpdatePreview(null, aProduct, Orientation, false);
            }
        }

        /// <summary>
        /// Orientation is not wrapped, so repeated clicks give -90, -180, -270, -360 and so on. The
        /// symbol and any preview are redrawn at the new angle.
        /// </summary>
        private void buttonX1_Click(object sender, EventArgs e)
        {
            Orientation -= 90;

            if(aProduct != null)
            {
                btnSymbol.Image = GetImage(aProduct);
            }

            if(lastMatches != null)
                parentCommand.UpdatePreview(lastMatches, aProduct, Orientation, true);
        }

    }
}
