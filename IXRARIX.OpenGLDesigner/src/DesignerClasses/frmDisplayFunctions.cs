/*
 * Drives a floating viewer panel that loads a project output directory through a ProjectExplorer
 * and draws its surfaces, calc planes, auxiliary data and face markers in the active OpenGL
 * designer's render window. Every display choice lives in a static field, so settings survive
 * closing and reopening the form. Shown applies the theme, copies those statics back into the
 * controls with InitializeValues, draws once, and only then sets EnableEvents; while that flag is
 * false, handlers ignore control changes. Each user edit updates a static and calls UpdateOpenGL,
 * which clears the window and rebuilds the scene from the statics. Typed IDs wait on one-second
 * timers, and labels, panels and lines pass mouse events on so the form can be dragged by its
 * body.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Display.Enum;
using IXRARIX.Project;
using System.Linq;
using Display;
using System.IO;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System.IO.Compression;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    public partial class frmDisplayFunctions : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region Enum
        /// <summary>
        /// Calc plane result shown on the grid. Direct, Inter and Total have the same numbers (1,
        /// 2, 3) that UpdateCounts passes to NumberOfCalcPlanes and UpdateOpenGL passes as
        /// calcType; Off (0) means no grid and a calc plane count of zero.
        /// </summary>
        public enum calcPlaneStates
        {
            Off = 0,
            Direct = 1,
            Inter = 2,
            Total = 3
        }

        /// <summary>
        /// Colouring mode for the calc grid; the numbers 0, 1 and 2 are the same as the heatMapType
        /// values UpdateOpenGL passes to DisplayCalcGrid.
        /// </summary>
        public enum calcPlaneSurfTypes
        {
            None = 0,
            Heat = 1,
            Height = 2
        }
        #endregion

        #region Constant and Readonly
        /// <summary>
        /// Set true in Shown and false in FormClosed; being static, it can be read without holding
        /// a form instance.
        /// </summary>
        public static bool alreadyShown = false;

        /// <summary>
        /// Items of the "Type" combo, in display order. Index 0 ("None") is the default, and each
        /// other string must match a case in GetCurrentDisplayDataType exactly; "None" and any
        /// unmatched text fall through to DataType.Invalid.
        /// </summary>
        public static readonly string[] displayTypes = {"None",
            "Reflectance", "Transmittance", "Parent ID",
            "Form Factors", "Initial Illuminances", "Inter-Reflected Illuminances", "Final Illuminances",
            "Initial Exitances", "Inter-Reflected Exitances", "Final Exitances",
            "Initial Flux", "Inter-Reflected Flux", "Final Flux",
            "Area" };

        /// <summary>
        /// Items of the surface identifier combo. These exact strings are matched in GetMaxSurfID
        /// and in the face-marker switch of UpdateOpenGL, so renaming one here means renaming it
        /// there too.
        /// </summary>
        public static readonly string[] surfaceIdentifierTypes = {"Luminaires", "Blockers", "Disc Surf", "Mother Surf", "User Surf" };
        #endregion

        #region Properties
        /// <summary>
        /// Directory last chosen with Browse. It is static, so it is still set when a new form
        /// instance is shown; null is shown as an empty label and makes the explorer load fail.
        /// </summary>
        public static string selectedDir;

        /// <summary>
        /// Selected surface identifier type; InitializeValues resets it to the first entry when it
        /// is null or not in surfaceIdentifierTypes.
        /// </summary>
        public static string surfaceIDType;
        /// <summary>
        /// Selected display data type; validated against displayTypes the same way in
        /// InitializeValues.
        /// </summary>
        public static string displayingType;

        /// <summary>
        /// Face counts from the loaded explorer, refreshed by UpdateCounts and zeroed when nothing
        /// is loaded. They set the upper bound for the surface identifier ID.
        /// </summary>
        public static int numLums;
        public static int numBlockers;
        public static int numDiscSurf;
        public static int numMotherSurf;
        public static int numUserSurf;
        /// <summary>
        /// Calc planes for the current calcPlaneState only; it is 0 whenever the state is Off,
        /// which also forces calcPlanesID to 0 in the handlers.
        /// </summary>
        public static int numCalcPlanes;

        /// <summary>
        /// 1-based face index for the marker; 0 means no face and suppresses DisplayFaceMarkers.
        /// </summary>
        public static int surfaceIdentifierID;
        /// <summary>
        /// 1-based calc plane index; the grid is drawn only when it lies in 1..numCalcPlanes.
        /// </summary>
        public static int calcPlanesID;
        public static bool surfaceIdentifierEnabled;

        /// <summary>
        /// Visibility flags read by UpdateOpenGL. Most default to false, so on first show
        /// InitializeValues unticks boxes the designer had ticked, apart from disc surfaces and
        /// doll house, which start true.
        /// </summary>
        public static bool displayLums;
        public static bool displayBlockers;
        public static bool displayMotherSurf;
        public static bool displayDiscSurf = true;
        public static bool displayUserSurf;
        public static bool displayIDsOfSurfs;
        public static bool displayDaylight;
        public static bool displayDollHouse = true;
        /// <summary>
        /// Both default to their zero member (Off, None).
        /// </summary>
        public static calcPlaneStates calcPlaneState;
        public static calcPlaneSurfTypes calcPlaneSurfType;
        #endregion

        #region Fields
        /// <summary>
        /// Debounce timers for typed IDs: each keystroke restarts a one-second countdown, and the
        /// tick parses the text and redraws once.
        /// </summary>
        private System.Windows.Forms.Timer calcPlanesIDTimer;
        private System.Windows.Forms.Timer surfIDTimer;
        /// <summary>
        /// Arrow bitmaps created from the theme font colour, each shared by an up or down button
        /// pair; ApplySettings replaces them on every call.
        /// </summary>
        private Image downImg;
        private Image upImg;
        /// <summary>
        /// Loaded directory data. It is owned by this form and is null when nothing is loaded or
        /// loading failed; it is cleared from the render window and disposed before a reload and on
        /// close.
        /// </summary>
        private ProjectExplorer projExplorer;
        /// <summary>
        /// Gate checked first by every handler. Code that sets control values clears it, then
        /// restores it, so the resulting Changed events do not run a redraw midway through an
        /// update.
        /// </summary>
        public bool EnableEvents;
        /// <summary>
        /// Drag state: set on mouse down and cleared on mouse up, with the press point in the
        /// sending control's coordinates.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;
        #endregion

        #region Constructors and Destructors
        public frmDisplayFunctions()
        {
            EnableEvents = false; //Form not fully intitialized; no ui updates!
            InitializeComponent();

            // Intervals are in milliseconds, so a redraw runs one second after the last keystroke
            // in an ID box.
            calcPlanesIDTimer = new System.Windows.Forms.Timer();
            calcPlanesIDTimer.Interval = 1000;
            calcPlanesIDTimer.Tick += CalcPlanesIDTimer_Tick;

            surfIDTimer = new System.Windows.Forms.Timer();
            surfIDTimer.Interval = 1000;
            surfIDTimer.Tick += SurfIDTimer_Tick;

            // Setting SelectedIndex raises SelectedValueChanged, but EnableEvents is still false,
            // so the handlers return without touching the statics.
            cmboDisplayingType.Items.AddRange(displayTypes);
            cmboDisplayingType.SelectedIndex = 0;

            cmboSurfIDType.Items.AddRange(surfaceIdentifierTypes);
            cmboSurfIDType.SelectedIndex = 0;

            // The form itself is draggable; AddClickAndDragEventsWalk adds the same handlers to
            // the passive child controls.
            MouseDown += Form1_MouseDown;
            MouseUp += Form1_MouseUp;
            MouseMove += Form1_MouseMove;

            AddClickAndDragEventsWalk(this);
        }
        #endregion

        #region Methods
        public void ApplySettings() //Happens upon project loading; is not a theme change.
        {
            // General theming runs first; the lines after it and ApplySettingsWalk override
            // specific colours, so this call must stay ahead of them.
            IXRARIX.Project.Project.Instance.settings.ThemeAllControls(this); //Set ALL colors

            this.BackColor = IXRARIX.Project.Project.Instance.settings.BackGroundColor;

            //Arrows adjust to icon color.
            if (this.upImg != null)
            {
                // The buttons are detached before the old bitmap is disposed, so no button is left
                // holding a disposed image while the new one is built.
                btnCalcIDUp.Image = null;
                btnSurfIDUp.Image = null;

                upImg.Dispose();
            }

            // The arrows are redrawn in the theme font colour so they stay visible against the
            // themed button background.
            upImg = CreateUpArrowImage(IXRARIX.Project.Project.Instance.settings.FontColor);

            btnCalcIDUp.Image = upImg;
            btnSurfIDUp.Image = upImg;


            if (this.downImg != null)
            {
                btnCalcIDDown.Image = null;
                btnSurfIDDown.Image = null;

                downImg.Dispose();
            }

            downImg = CreateDownArrowImage(IXRARIX.Project.Project.Instance.settings.FontColor);

            btnCalcIDDown.Image = downImg;
            btnSurfIDDown.Image = downImg;


            // Runs last so its per-type colours win over ThemeAllControls.
            ApplySettingsWalk(this);
        }

        /// <summary>
        /// Draws a 5x3 upward triangle: the centre column x=2 spans all three rows, row 1 covers
        /// x=1..3 and row 2 covers x=0..4, giving widths 1, 3, 5 from top to bottom.
        /// </summary>
        private Image CreateUpArrowImage(Color color)
        {
            Bitmap toRet = new Bitmap(5, 3);
            using (Graphics g = Graphics.FromImage(toRet))
            {
                // Starts transparent so only the arrow pixels show over the button colour.
                g.Clear(Color.Transparent);
                Pen p = new Pen(color);

                g.DrawLine(p, new Point(2, 0), new Point(2, 2));
                g.DrawLine(p, new Point(1, 1), new Point(3, 1));
                g.DrawLine(p, new Point(0, 2), new Point(4, 2));

                p.Dispose();
            }
            return toRet;
        }

        /// <summary>
        /// Mirror of the up arrow: row 0 is the full width x=0..4 and row 2 only the centre pixel,
        /// so the point faces down.
        /// </summary>
        private Image CreateDownArrowImage(Color color)
        {
            Bitmap toRet = new Bitmap(5, 3);
            using (Graphics g = Graphics.FromImage(toRet))
            {
                g.Clear(Color.Transparent);
                Pen p = new Pen(color);

                g.DrawLine(p, new Point(2, 2), new Point(2, 0));
                g.DrawLine(p, new Point(1, 1), new Point(3, 1));
                g.DrawLine(p, new Point(0, 0), new Point(4, 0));

                p.Dispose();
            }
            return toRet;
        }

        /// <summary>
        /// Recursively recolours this control and all its descendants by type, depth first.
        /// </summary>
        private void ApplySettingsWalk(Control ctrl)
        {
            // TableLayoutPanel and FlowLayoutPanel derive from Panel, so their cases must stay
            // above the Panel case; C# rejects a case already covered by an earlier one. The
            // separator lines take the font colour so they stand out from the form background.
            switch (ctrl) //Apply settings fixes on a case by case basis.
            {
                case TableLayoutPanel tableLayoutPanel:
                    tableLayoutPanel.BackColor = this.BackColor;
                    break;

                case FlowLayoutPanel flowLayoutPanel:
                    flowLayoutPanel.BackColor = this.BackColor;
                    break;

                case Panel panel:
                    panel.BackColor = this.BackColor;
                    break;

                case TextBoxX textBoxX:
                    textBoxX.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
                    break;

                case Line line:
                    line.BackColor = IXRARIX.Project.Project.Instance.settings.FontColor;
                    break;

                default:
                    break;
            }

            // The loop runs for every control, including ones that matched no case, so nested
            // containers are always reached.
            foreach (object co in ctrl.Controls)
            {
                Control c = co as Control;

                if (c != null)
                {
                    ApplySettingsWalk(c);
                }
            }
        }

        /// <summary>
        /// Hooks the drag handlers onto containers, lines and labels anywhere in the tree. Buttons,
        /// check boxes, text boxes and combos are left out, so clicking them still works normally
        /// instead of starting a drag.
        /// </summary>
        private void AddClickAndDragEventsWalk(Control ctrl)
        {
            if (ctrl is TableLayoutPanel || ctrl is Panel || ctrl is FlowLayoutPanel ||
                ctrl is PanelEx || ctrl is Line || ctrl is LabelX)
            {
                ctrl.MouseDown += Form1_MouseDown;
                ctrl.MouseUp += Form1_MouseUp;
                ctrl.MouseMove += Form1_MouseMove;
            }

            foreach (object co in ctrl.Controls)
            {
                Control c = co as Control;

                if (c != null)
                {
                    AddClickAndDragEventsWalk(c);
                }
            }
        }


        /// <summary>
        /// Replaces the loaded data with the contents of selectedDir. It clears and disposes the
        /// old explorer from the render window, builds a new one, refreshes the counts, and may
        /// swap the disc/user visibility defaults. It does not redraw; callers follow it with
        /// UpdateOpenGL.
        /// </summary>
        private void SelectedDirUpdated()
        {
            //Destroy current data
            if (Project.Project.Instance.ActiveDesigner is OpenGLDesigner ogd)
            {
                //Destroy Display
                var rw = ogd.RenderWindow;

                // With no explorer there is nothing of ours to clear, so the render window is set
                // to DisplayMode.Invalid instead.
                if (projExplorer != null)
                {
                    projExplorer.Clear(rw);
                    projExplorer.Dispose();
                    projExplorer = null;
                }
                else
                {
                    rw.SetDisplayMode(DisplayMode.Invalid);
                }
            }

            //Load new data
            try
            {
                // The constructor may throw for a missing or unreadable directory; that path nulls
                // the explorer, shows a short error, and returns before the counts are refreshed.
                projExplorer = new ProjectExplorer(selectedDir);

                // Partial read errors still keep the explorer, so whatever loaded can be shown;
                // the longer notification points to the log written in that directory.
                if (projExplorer.FileReadErrors())
                {
                    Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar(
                        "Selected Directory has errors! Refer to new ProjectExplorerLog.txt file in the selected directory for details.",
                        IXRARIX.BaseDesigner.AppUIController.NotificationType.Error, IXRARIX.BaseDesigner.AppUIController.LongNotificationTime, true);
                }
            }
            catch
            {
                projExplorer = null;
                Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar(
                        "Failed to load selected directory!",
                        IXRARIX.BaseDesigner.AppUIController.NotificationType.Error, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true);

                return;
            }

            UpdateCounts();

            // When the directory has user surfaces but no disc surfaces and only disc surfaces are
            // set to show, the view would be empty, so it swaps to user surfaces. Example:
            // numDiscSurf 0, numUserSurf 12, disc on, user off gives disc off and user on.
            if (numDiscSurf <= 0 && numUserSurf > 0 && displayDiscSurf == true && displayUserSurf == false)
            {
                // Events are suspended so setting the boxes does not call UpdateOpenGL halfway
                // through; the statics are set directly alongside them.
                bool temp = EnableEvents;
                EnableEvents = false;

                displayDiscSurf = false;
                chkDiscSurf.Checked = false;

                displayUserSurf = true;
                chkUserSurf.Checked = true;

                EnableEvents = temp;
            }
        }


        /// <summary>
        /// Copies the static settings into the controls after loading the directory. Statics that
        /// no longer fit are corrected first: unknown combo strings go back to the first entry, and
        /// IDs above the new counts are lowered. It restores the caller's EnableEvents value rather
        /// than forcing true, because Shown calls it before events are enabled.
        /// </summary>
        private void InitializeValues()
        {
            bool temp = EnableEvents;
            EnableEvents = false;

            // selectedDir may be null the first time the form is shown.
            lblDir.Text = (selectedDir ?? "");

            //Update all data from directory
            SelectedDirUpdated();

            // Enabled first so the SelectedItem, Text and Checked assignments below apply; the
            // final Enabled states are set at the end from the restored settings.
            cmboSurfIDType.Enabled = true;
            txtSurfID.Enabled = true;
            btnSurfIDDown.Enabled = true;
            btnSurfIDUp.Enabled = true;

            rdCalcPlanesSTNone.Enabled = true;
            rdCalcPlanesSTHeat.Enabled = true;
            rdCalcPlanesSTHeight.Enabled = true;


            if (surfaceIDType == null)
            {
                surfaceIDType = surfaceIdentifierTypes.First();
            }
            else if (!surfaceIdentifierTypes.Contains(surfaceIDType))
            {
                surfaceIDType = surfaceIdentifierTypes.First();
            }

            cmboSurfIDType.SelectedItem = surfaceIDType;



            if (displayingType == null)
            {
                displayingType = displayTypes.First();
            }
            else if (!displayTypes.Contains(displayingType))
            {
                displayingType = displayTypes.First();
            }

            cmboDisplayingType.SelectedItem = displayingType;


            // Only the upper bound is enforced here. Example: a saved ID of 9 with 4 luminaires
            // becomes 4, and a saved 0 stays 0, meaning no marker.
            int maxSurfID = GetMaxSurfID();
            if (surfaceIdentifierID > maxSurfID)
            {
                surfaceIdentifierID = maxSurfID;
            }
            txtSurfID.Text = surfaceIdentifierID.ToString();


            // numCalcPlanes was just recalculated for the saved calcPlaneState, so an Off state
            // lowers any saved ID to 0.
            if (calcPlanesID > numCalcPlanes)
            {
                calcPlanesID = numCalcPlanes;
            }
            txtCalcPlanesID.Text = calcPlanesID.ToString();


            switch (calcPlaneState)
            {
                case calcPlaneStates.Off:
                    rdCalcPlanesOff.Checked = true;
                    break;
                case calcPlaneStates.Direct:
                    rdCalcPlanesDirect.Checked = true;
                    break;
                case calcPlaneStates.Inter:
                    rdCalcPlanesInter.Checked = true;
                    break;
                // Any value other than Off, Direct or Inter selects Total, the same fallback
                // UpdateOpenGL uses for calcType.
                default:
                    rdCalcPlanesTotal.Checked = true;
                    break;
            }

            switch (calcPlaneSurfType)
            {
                case calcPlaneSurfTypes.None:
                    rdCalcPlanesSTNone.Checked = true;
                    break;
                case calcPlaneSurfTypes.Heat:
                    rdCalcPlanesSTHeat.Checked = true;
                    break;
                default:
                    rdCalcPlanesSTHeight.Checked = true;
                    break;
            }




            // With EnableEvents false, these assignments do not reach the handlers, so the statics
            // stay the source of truth.
            chkSurfIDEnabled.Checked = surfaceIdentifierEnabled;

            chkLums.Checked = displayLums;
            chkBlockers.Checked = displayBlockers;
            chkMotherSurf.Checked = displayMotherSurf;
            chkDiscSurf.Checked = displayDiscSurf;
            chkUserSurf.Checked = displayUserSurf;

            chkIDsOfSurfs.Checked = displayIDsOfSurfs;
            chkDaylighting.Checked = displayDaylight;
            chkDollHouse.Checked = displayDollHouse;

            cmboSurfIDType.Enabled = surfaceIdentifierEnabled;
            txtSurfID.Enabled = surfaceIdentifierEnabled;
            btnSurfIDUp.Enabled = surfaceIdentifierEnabled;
            btnSurfIDDown.Enabled = surfaceIdentifierEnabled;

            // The surface-type radios are used only when a calc plane result is shown, so they are
            // greyed out while Off is checked.
            rdCalcPlanesSTNone.Enabled = !rdCalcPlanesOff.Checked;
            rdCalcPlanesSTHeat.Enabled = !rdCalcPlanesOff.Checked;
            rdCalcPlanesSTHeight.Enabled = !rdCalcPlanesOff.Checked;

            EnableEvents = temp;
        }

        /// <summary>
        /// Largest valid surface identifier ID for the current surfaceIDType, taken from the stored
        /// counts. An unmatched type returns 0, which makes the ID handlers fall back to 0.
        /// </summary>
        private int GetMaxSurfID()
        {
            switch (surfaceIDType)
            {
                case "Luminaires":
                    return numLums;

                case "Blockers":
                    return numBlockers;

                case "Disc Surf":
                    return numDiscSurf;

                case "Mother Surf":
                    return numMotherSurf;

                case "User Surf":
                    return numUserSurf;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reads the face counts and the calc plane count for the current calcPlaneState from the
        /// explorer, or zeroes them when nothing is loaded, and shows the five face counts in the
        /// labels. Nothing changes when the active designer is not an OpenGLDesigner.
        /// </summary>
        private void UpdateCounts()
        {
            if (Project.Project.Instance.ActiveDesigner is OpenGLDesigner ogd)
            {
                var rw = ogd.RenderWindow;

                if (projExplorer != null)
                {
                    numBlockers = projExplorer.NumberOfBlockerFaces();
                    numDiscSurf = projExplorer.NumberOfDiscFaces();
                    numLums = projExplorer.NumberOfLumsFaces();
                    numMotherSurf = projExplorer.NumberOfMotherFaces();
                    numUserSurf = projExplorer.NumberOfUserFaces();

                    // The argument 1, 2 or 3 is the calcPlaneStates number for Direct, Inter or
                    // Total, so each result type can have a different plane count.
                    switch (calcPlaneState)
                    {
                        case calcPlaneStates.Off:
                            numCalcPlanes = 0;
                            break;
                        case calcPlaneStates.Direct:
                            numCalcPlanes = projExplorer.NumberOfCalcPlanes(1);
                            break;
                        case calcPlaneStates.Inter:
                            numCalcPlanes = projExplorer.NumberOfCalcPlanes(2);
                            break;
                        default:
                            numCalcPlanes = projExplorer.NumberOfCalcPlanes(3);
                            break;
                    }
                }
                else
                {
                    numBlockers = 0;
                    numDiscSurf = 0;
                    numLums = 0;
                    numMotherSurf = 0;
                    numUserSurf = 0;
                    numCalcPlanes = 0;
                }


                // numCalcPlanes has no label; it only bounds calcPlanesID.
                lblLumCount.Text = numLums.ToString(); ;
                lblBlockersCount.Text = numBlockers.ToString(); ;
                lblDiscSurfCount.Text = numDiscSurf.ToString(); ;
                lblMotherSurfCount.Text = numMotherSurf.ToString(); ;
                lblUserSurfCount.Text = numUserSurf.ToString(); ;
            }
        }

        /// <summary>
        /// Maps the displayingType string to the explorer's data type for the per-face text. "None"
        /// and any unknown string give Invalid.
        /// </summary>
        private ProjectExplorer.DataType GetCurrentDisplayDataType()
        {
            switch (displayingType)
            {
                case "Reflectance":
                    return ProjectExplorer.DataType.Reflectance;

                case "Transmittance":
                    return ProjectExplorer.DataType.Transmittance;

                case "Parent ID":
                    return ProjectExplorer.DataType.ParentID;

                case "Form Factors":
                    return ProjectExplorer.DataType.FormFactor;

                case "Initial Illuminances":
                    return ProjectExplorer.DataType.InitialIlluminance;

                case "Inter-Reflected Illuminances":
                    return ProjectExplorer.DataType.InterIlluminance;

                case "Final Illuminances":
                    return ProjectExplorer.DataType.FinalIlluminance;

                case "Initial Exitances":
                    return ProjectExplorer.DataType.InitialExitance;

                case "Inter-Reflected Exitances":
                    return ProjectExplorer.DataType.InterExitance;

                case "Final Exitances":
                    return ProjectExplorer.DataType.FinalExitance;

                case "Initial Flux":
                    return ProjectExplorer.DataType.InitialFlux;

                case "Inter-Reflected Flux":
                    return ProjectExplorer.DataType.InterFlux;

                case "Final Flux":
                    return ProjectExplorer.DataType.FinalFlux;

                case "Area":
                    return ProjectExplorer.DataType.AREA;

                default:
                    return ProjectExplorer.DataType.Invalid;
            }
        }

        #region UI Logic
        
        /// <summary>
        /// Rebuilds the whole scene from the statics and the auxiliary check boxes: it clears the
        /// window, then draws edges, faces and text for each enabled surface group in the order
        /// disc, mother, user, luminaires, blockers, then doll-house mode, the calc grid, auxiliary
        /// data and the face marker, and finally calls Draw. It does nothing without an
        /// OpenGLDesigner and a loaded explorer, and an exception at any step ends the pass before
        /// Draw.
        /// </summary>
        private void UpdateOpenGL()
        {
            if (Project.Project.Instance.ActiveDesigner is OpenGLDesigner ogd && projExplorer != null)
            {
                var rw = ogd.RenderWindow;

                try
                {
                    projExplorer.Clear(rw);

                    if (displayDiscSurf)
                    {
                        projExplorer.DisplayEdges(rw, ProjectExplorer.SurfaceType.Disc);
                        projExplorer.DisplayFaces(rw, ProjectExplorer.SurfaceType.Disc);
                        projExplorer.DisplayText(rw, ProjectExplorer.SurfaceType.Disc, displayIDsOfSurfs, GetCurrentDisplayDataType());
                    }

                    if (displayMotherSurf)
                    {
                        projExplorer.DisplayEdges(rw, ProjectExplorer.SurfaceType.Mother);
                        projExplorer.DisplayFaces(rw, ProjectExplorer.SurfaceType.Mother);
                        projExplorer.DisplayText(rw, ProjectExplorer.SurfaceType.Mother, displayIDsOfSurfs, GetCurrentDisplayDataType());
                    }

                    if (displayUserSurf)
                    {
                        projExplorer.DisplayEdges(rw, ProjectExplorer.SurfaceType.User);
                        projExplorer.DisplayFaces(rw, ProjectExplorer.SurfaceType.User);
                        projExplorer.DisplayText(rw, ProjectExplorer.SurfaceType.User, displayIDsOfSurfs, GetCurrentDisplayDataType());
                    }

                    if (displayLums)
                    {
                        projExplorer.DisplayEdges(rw, ProjectExplorer.SurfaceType.Lums);
                        projExplorer.DisplayFaces(rw, ProjectExplorer.SurfaceType.Lums);
                        projExplorer.DisplayText(rw, ProjectExplorer.SurfaceType.Lums, displayIDsOfSurfs, GetCurrentDisplayDataType());
                    }

                    if (displayBlockers)
                    {
                        projExplorer.DisplayEdges(rw, ProjectExplorer.SurfaceType.Blocker);
                        projExplorer.DisplayFaces(rw, ProjectExplorer.SurfaceType.Blocker);
                        projExplorer.DisplayText(rw, ProjectExplorer.SurfaceType.Blocker, displayIDsOfSurfs, GetCurrentDisplayDataType());
                    }

                    // Doll-house mode is set on every redraw so the window always matches the
                    // static.
                    rw.SetDollHouse(displayDollHouse);

                    bool displayCalcGrid = calcPlaneState != calcPlaneStates.Off;
                    // Out-of-range IDs, which typed text can produce because the timers do not
                    // bound it, turn the grid off instead of reaching DisplayCalcGrid. Example:
                    // state Inter, calcPlanesID 3, numCalcPlanes 5 calls DisplayCalcGrid(rw, 3, 2,
                    // heatMapType), while an ID of 6 draws no grid.
                    if (calcPlanesID <= 0 || calcPlanesID > numCalcPlanes)
                    {
                        displayCalcGrid = false;
                    }

                    if (displayCalcGrid)
                    {
                        int calcType = 1; //Direct
                        int heatMapType = 0; //None

                        switch (calcPlaneState)
                        {
                            case calcPlaneStates.Direct:
                                calcType = 1; //Direct
                                break;

                            case calcPlaneStates.Inter:
                                calcType = 2; //Inter
                                break;

                            default:
                                calcType = 3; //Total
                                break;
                        }

                        switch (calcPlaneSurfType)
                        {
                            case calcPlaneSurfTypes.None:
                                heatMapType = 0; //None
                                break;

                            case calcPlaneSurfTypes.Heat:
                                heatMapType = 1; //Heat
                                break;

                            default:
                                heatMapType = 2; //Height
                                break;
                        }



                        projExplorer.DisplayCalcGrid(rw, calcPlanesID, calcType, heatMapType);
                    }

                    // The auxiliary options are read straight from the check boxes, not from
                    // statics, so they reset to unchecked with each new form.
                    if (chkDisplayEnts.Checked)
                    {
                        projExplorer.DisplayAuxiliaryEntities(rw);
                    }

                    if (chkDisplayText.Checked)
                    {
                        projExplorer.DisplayAuxiliaryText(rw);
                    }

                    if (chkSurfIDEnabled.Checked)
                    {
                        string selectedSurfaceType = cmboSurfIDType.SelectedItem as string;
                        // An ID of 0 means no face is selected, so no marker is drawn; the ID is
                        // not checked against the count here.
                        if (selectedSurfaceType != null && surfaceIdentifierID > 0)
                        {
                            ProjectExplorer.SurfaceType surfaceType;

                            switch (selectedSurfaceType)
                            {
                                case "Luminaires":
                                    surfaceType = ProjectExplorer.SurfaceType.Lums;
                                    break;

                                case "Blockers":
                                    surfaceType = ProjectExplorer.SurfaceType.Blocker;
                                    break;

                                case "Disc Surf":
                                    surfaceType = ProjectExplorer.SurfaceType.Disc;
                                    break;

                                case "Mother Surf":
                                    surfaceType = ProjectExplorer.SurfaceType.Mother;
                                    break;

                                // "User Surf", and any other string, maps to User.
                                default:
                                    surfaceType = ProjectExplorer.SurfaceType.User;
                                    break;
                            }

                            projExplorer.DisplayFaceMarkers(rw, surfaceType, surfaceIdentifierID);
                        }
                    }

                    rw.Draw();
                }
                catch
                {
                }
            }
        }
        #endregion

        #endregion

        #region Event Handlers
        /// <summary>
        /// Records the press point so later moves can shift the form by the pointer's offset from
        /// it.
        /// </summary>
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        /// <summary>
        /// Moves the form by how far the pointer has moved from the press point. Example: form at
        /// (100,100), pressed at (10,5), pointer now at (15,8) gives (100-10+15, 100-5+8) =
        /// (105,103). The press and move events come from the same control, so their coordinates
        /// share one origin.
        /// </summary>
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown == true)
            {
                Location = new Point(
                    (Location.X - lastLocation.X) + e.X,
                    (Location.Y - lastLocation.Y) + e.Y);

                // Repaints right away so the form does not trail behind the pointer while
                // dragging.
                this.Update();
            }
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }


        /// <summary>
        /// Runs the first-display sequence in order: theme, restore controls, first draw, reset the
        /// camera and turn on mouse rotation in the designer, then enable events. EnableEvents must
        /// become true last, or the control assignments in InitializeValues would each start a
        /// redraw.
        /// </summary>
        private void frmDisplayFunctions_Shown(object sender, EventArgs e)
        {
            ApplySettings();
            alreadyShown = true;

            InitializeValues();

            //Must call this to enable OpenGLDrawing!
            UpdateOpenGL();

            if (Project.Project.Instance.ActiveDesigner is OpenGLDesigner ogd)
            {
                var rw = ogd.RenderWindow;

                // Fixed oblique starting view, then zoom to fit whatever was loaded.
                rw.View.ViewByAngle(-30, 60);
                rw.View.ZoomAll();

                ogd.mouseRotate = true;
            }

            EnableEvents = true;
        }

        /// <summary>
        /// Removes this form's geometry from the render window, redraws it without that geometry,
        /// frees the explorer, and disposes the form. The statics are left as they are, so the next
        /// instance restores them.
        /// </summary>
        private void frmDisplayFunctions_FormClosed(object sender, FormClosedEventArgs e)
        {
            EnableEvents = false; //Form no longer exists!
            alreadyShown = false;

            if (projExplorer != null)
            {
                if (Project.Project.Instance.ActiveDesigner is OpenGLDesigner ogd)
                {
                    var rw = ogd.RenderWindow;

                    projExplorer.Clear(rw);
                    rw.Draw();
                }

                projExplorer.Dispose();
                projExplorer = null;
            }

            this.Dispose();
        }

        /// <summary>
        /// Besides storing the flag, it greys out the type combo, ID box and arrows so they cannot
        /// be changed while the marker is off.
        /// </summary>
        private void chkSurfIDEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            surfaceIdentifierEnabled = chkSurfIDEnabled.Checked;

            cmboSurfIDType.Enabled = surfaceIdentifierEnabled;
            txtSurfID.Enabled = surfaceIdentifierEnabled;
            btnSurfIDUp.Enabled = surfaceIdentifierEnabled;
            btnSurfIDDown.Enabled = surfaceIdentifierEnabled;

            UpdateOpenGL();
        }

        /// <summary>
        /// Lets the user pick a directory, starting from the last used path when it still exists,
        /// and saves that choice in the user settings. It then reloads the data, redraws, and
        /// resets the camera for the new model.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            string newPath = null;

            using (var fbd = new FolderBrowserDialog())
            {
                fbd.RootFolder = Environment.SpecialFolder.Desktop;

                if (!string.IsNullOrWhiteSpace(Project.Project.Instance.settings.User.LastDisplayFunctionsPath) &&
                    Directory.Exists(Project.Project.Instance.settings.User.LastDisplayFunctionsPath))
                {
                    fbd.SelectedPath = Project.Project.Instance.settings.User.LastDisplayFunctionsPath;
                }

                // Owned by the main MDI form so the dialog opens above the application rather than
                // behind this top-most panel.
                if (fbd.ShowDialog(Project.Project.Instance.MDIForm) == DialogResult.OK)
                {
                    newPath = fbd.SelectedPath;

                    Project.Project.Instance.settings.User.LastDisplayFunctionsPath = fbd.SelectedPath;
                    Project.Project.Instance.UI.RaiseSaveSettings();
                }
            }

            // A cancelled dialog leaves newPath null, so the current directory and display stay
            // unchanged.
            if (string.IsNullOrWhiteSpace(newPath)) return;

            selectedDir = newPath;
            lblDir.Text = newPath;

            SelectedDirUpdated();
            UpdateOpenGL();

            if (Project.Project.Instance.ActiveDesigner is OpenGLDesigner ogd)
            {
                var rw = ogd.RenderWindow;

                rw.View.ViewByAngle(-30, 60);
                rw.View.ZoomAll();
            }
        }

        /// <summary>
        /// A new surface type resets the ID to its first face, or to 0 if that type has no faces,
        /// and redraws with the marker there.
        /// </summary>
        private void cmboSurfIDType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            string selection = cmboSurfIDType.SelectedItem as string;

            if (selection != null)
            {
                surfaceIDType = selection;

                int maxSurfID = GetMaxSurfID();
                if (maxSurfID > 0)
                {
                    surfaceIdentifierID = 1;
                }
                else
                {
                    surfaceIdentifierID = 0;
                }

                // Events are suspended while the text is set so the TextChanged handler does not
                // start the debounce timer for a value that is already applied.
                EnableEvents = false;
                txtSurfID.Text = surfaceIdentifierID.ToString();
                EnableEvents = true;

                UpdateOpenGL();
            }
        }

        private void cmboDisplayingType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            string selection = cmboDisplayingType.SelectedItem as string;

            if (selection != null)
            {
                displayingType = selection;
                UpdateOpenGL();
            }
        }

        /// <summary>
        /// Stop runs before the guard, so a programmatic text change cancels any pending tick; with
        /// events on, each keystroke restarts the one-second wait. Example: typing "123" quickly
        /// gives a single redraw one second after the "3".
        /// </summary>
        private void txtSurfID_TextChanged(object sender, EventArgs e)
        {
            surfIDTimer.Stop();

            if (!EnableEvents) return;

            surfIDTimer.Start();
        }

        /// <summary>
        /// Steps the marker to the next face, starting from whatever the text box holds, and keeps
        /// it at most GetMaxSurfID. Example: text "4" with 4 faces gives 5, clamped to 4; text
        /// "abc" gives 0+1 = 1, or 0 if the type has no faces.
        /// </summary>
        private void btnSurfIDUp_Click(object sender, EventArgs e)
        {
            // Stopping the timer first keeps a pending tick from re-reading the text after the
            // button has applied its own value.
            surfIDTimer.Stop();

            if (!EnableEvents) return;

            int surfID;
            if (int.TryParse(txtSurfID.Text, out surfID))
            {
                surfaceIdentifierID = surfID;
            }
            else
            {
                surfaceIdentifierID = 0;
            }
            surfaceIdentifierID++;

            int maxSurfID = GetMaxSurfID();
            if (surfaceIdentifierID > maxSurfID)
            {
                surfaceIdentifierID = maxSurfID;
            }
            EnableEvents = false;
            txtSurfID.Text = surfaceIdentifierID.ToString();
            EnableEvents = true;

            UpdateOpenGL();
        }

        /// <summary>
        /// Steps the marker to the previous face. It does not go below 1 when faces exist, and
        /// stays at 0 when there are none. Example: text "1" with 6 faces gives 0, raised to 1;
        /// text "0" with no faces gives -1, raised to 0.
        /// </summary>
        private void btnSurfIDDown_Click(object sender, EventArgs e)
        {
            surfIDTimer.Stop();

            if (!EnableEvents) return;

            int surfID;
            if (int.TryParse(txtSurfID.Text, out surfID))
            {
                surfaceIdentifierID = surfID;
            }
            else
            {
                surfaceIdentifierID = 0;
            }
            surfaceIdentifierID--;

            int maxSurfID = GetMaxSurfID();
            if (surfaceIdentifierID < 1 && maxSurfID >= 1)
            {
                surfaceIdentifierID = 1;
            }
            else if (surfaceIdentifierID < 0 && maxSurfID <= 0)
            {
                surfaceIdentifierID = 0;
            }

            EnableEvents = false;
            txtSurfID.Text = surfaceIdentifierID.ToString();
            EnableEvents = true;

            UpdateOpenGL();
        }

        /// <summary>
        /// Applies the typed ID after the pause. A value that does not parse becomes 0, meaning no
        /// marker; the value is not clamped, and UpdateOpenGL only checks that it is above 0.
        /// </summary>
        private void SurfIDTimer_Tick(object sender, EventArgs e)
        {
            surfIDTimer.Stop();

            if (!EnableEvents) return;

            int surfID;
            if (int.TryParse(txtSurfID.Text, out surfID))
            {
                surfaceIdentifierID = surfID;
            }
            else
            {
                surfaceIdentifierID = 0;
            }

            UpdateOpenGL();
        }

        /// <summary>
        /// Same debounce pattern as txtSurfID_TextChanged, using the calc plane timer.
        /// </summary>
        private void txtCalcPlanesID_TextChanged(object sender, EventArgs e)
        {
            calcPlanesIDTimer.Stop();

            if (!EnableEvents) return;

            calcPlanesIDTimer.Start();
        }

        /// <summary>
        /// Like btnSurfIDUp_Click, but bounded by numCalcPlanes. Example: text "5" with 5 planes
        /// gives 6, clamped to 5; with state Off numCalcPlanes is 0, so the result is always 0.
        /// </summary>
        private void btnCalcIDUp_Click(object sender, EventArgs e)
        {
            calcPlanesIDTimer.Stop();

            if (!EnableEvents) return;

            int calcPlanesIDInt;
            if (int.TryParse(txtCalcPlanesID.Text, out calcPlanesIDInt))
            {
                calcPlanesID = calcPlanesIDInt;
            }
            else
            {
                calcPlanesID = 0;
            }
            calcPlanesID++;

            if (calcPlanesID > numCalcPlanes)
            {
                calcPlanesID = numCalcPlanes;
            }
            EnableEvents = false;
            txtCalcPlanesID.Text = calcPlanesID.ToString();
            EnableEvents = true;

            UpdateOpenGL();
        }

        /// <summary>
        /// Like btnSurfIDDown_Click: it does not go below 1 when planes exist, and stays at 0 when
        /// there are none.
        /// </summary>
        private void btnCalcIDDown_Click(object sender, EventArgs e)
        {
            calcPlanesIDTimer.Stop();

            if (!EnableEvents) return;

            int calcPlanesIDInt;
            if (int.TryParse(txtCalcPlanesID.Text, out calcPlanesIDInt))
            {
                calcPlanesID = calcPlanesIDInt;
            }
            else
            {
                calcPlanesID = 0;
            }
            calcPlanesID--;

            if (calcPlanesID < 1 && numCalcPlanes >= 1)
            {
                calcPlanesID = 1;
            }
            else if (calcPlanesID < 0 && numCalcPlanes <= 0)
            {
                calcPlanesID = 0;
            }
            EnableEvents = false;
            txtCalcPlanesID.Text = calcPlanesID.ToString();
            EnableEvents = true;

            UpdateOpenGL();
        }

        /// <summary>
        /// Applies the typed calc plane ID after the pause; an out-of-range value just hides the
        /// grid in UpdateOpenGL.
        /// </summary>
        private void CalcPlanesIDTimer_Tick(object sender, EventArgs e)
        {
            calcPlanesIDTimer.Stop();

            if (!EnableEvents) return;

            int calcPlanesIDInt;
            if (int.TryParse(txtCalcPlanesID.Text, out calcPlanesIDInt))
            {
                calcPlanesID = calcPlanesIDInt;
            }
            else
            {
                calcPlanesID = 0;
            }

            UpdateOpenGL();
        }

        /// <summary>
        /// All four radios share this handler, and switching raises it twice (once for the one
        /// unchecked, once for the one checked). Because it reads all the radios rather than the
        /// sender, both calls store the same state.
        /// </summary>
        private void rdCalcPlanes_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            if (rdCalcPlanesOff.Checked)
            {
                calcPlaneState = calcPlaneStates.Off;
            }
            else if (rdCalcPlanesDirect.Checked)
            {
                calcPlaneState = calcPlaneStates.Direct;
            }
            else if (rdCalcPlanesInter.Checked)
            {
                calcPlaneState = calcPlaneStates.Inter;
            }
            else
            {
                calcPlaneState = calcPlaneStates.Total;
            }

            // The plane count depends on the result type, so it is recalculated first, and the ID
            // restarts at the first plane, or 0 when the state is Off or there are no planes.
            UpdateCounts();

            if (numCalcPlanes <= 0)
            {
                calcPlanesID = 0;
            }
            else
            {
                calcPlanesID = 1;
            }

            rdCalcPlanesSTNone.Enabled = !rdCalcPlanesOff.Checked;
            rdCalcPlanesSTHeat.Enabled = !rdCalcPlanesOff.Checked;
            rdCalcPlanesSTHeight.Enabled = !rdCalcPlanesOff.Checked;

            EnableEvents = false;
            txtCalcPlanesID.Text = calcPlanesID.ToString();
            EnableEvents = true;

            UpdateOpenGL();
        }



        /// <summary>
        /// Each visibility handler copies its box into the matching static and redraws; the statics
        /// are what UpdateOpenGL and InitializeValues read.
        /// </summary>
        private void chkLums_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            displayLums = chkLums.Checked;

            UpdateOpenGL();
        }

        private void chkBlockers_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            displayBlockers = chkBlockers.Checked;

            UpdateOpenGL();
        }

        private void chkMotherSurf_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            displayMotherSurf = chkMotherSurf.Checked;

            UpdateOpenGL();
        }

        private void chkDiscSurf_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            displayDiscSurf = chkDiscSurf.Checked;

            UpdateOpenGL();
        }

        private void chkUserSurf_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            displayUserSurf = chkUserSurf.Checked;

            UpdateOpenGL();
        }

        private void chkIDsOfSurfs_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            displayIDsOfSurfs = chkIDsOfSurfs.Checked;

            UpdateOpenGL();
        }

        private void chkDaylighting_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            displayDaylight = chkDaylighting.Checked;

            UpdateOpenGL();
        }

        private void chkDollHouse_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            displayDollHouse = chkDollHouse.Checked;

            UpdateOpenGL();
        }

        /// <summary>
        /// Loads auxiliary data into the render window through the explorer without redrawing; the
        /// Display Ents and Display Text boxes decide whether UpdateOpenGL shows it.
        /// </summary>
        private void btnLoadAux_Click(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            if (Project.Project.Instance.ActiveDesigner is OpenGLDesigner ogd && projExplorer != null)
            {
                var rw = ogd.RenderWindow;

                projExplorer.LoadAuxiliaryData(rw);
            }
        }

        /// <summary>
        /// Only redraws; UpdateOpenGL reads chkDisplayEnts.Checked directly.
        /// </summary>
        private void chkDisplayEnts_CheckValueChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            UpdateOpenGL();
        }

        private void chkDisplayText_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            UpdateOpenGL();
        }

        /// <summary>
        /// Shared by the three surface-type radios and, like rdCalcPlanes_CheckedChanged, derives
        /// the value from all of them, so the double event for a switch gives the same result.
        /// </summary>
        private void rdCalcPlanesSurfType_CheckedChanged(object sender, EventArgs e)
        {
            if (!EnableEvents) return;

            if (rdCalcPlanesSTNone.Checked)
            {
                calcPlaneSurfType = calcPlaneSurfTypes.None;
            }
            else if (rdCalcPlanesSTHeat.Checked)
            {
                calcPlaneSurfType = calcPlaneSurfTypes.Heat;
            }
            else
            {
                calcPlaneSurfType = calcPlaneSurfTypes.Height;
            }

            UpdateOpenGL();
        }



        /// <summary>
        /// Prevents anything that is not a positive integer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPositiveIntsOnly_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the first character of the culture's decimal separator and negative sign is
            // passed to the helper.
            char sep = (IXRARIX.Project.Project.Instance.CultureNumberDecimalSeprator[0]);
            char neg = (IXRARIX.Project.Project.Instance.CultureNegativeSign[0]);

            DevComponents.DotNetBar.Controls.TextBoxX textBox = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            if (textBox != null)
            {
                // A true result from the helper means the key is rejected: setting Handled stops
                // the character from reaching the text box.
                if (IXRARIX.Common.StringHelper.SuppressTextboxKeyPressCheck(textBox.Text ?? "", e.KeyChar, textBox.SelectionStart, textBox.SelectionLength, sep, neg, false, false))
                {
                    e.Handled = true;
                    return;
                }
            }
        }
        #endregion
    }
}
