/*
 * Lets the user pick one text entity in the OpenGL designer and then resize its width by dragging
 * corner grips, edit its content in a popup dialog, or pass it to another command. A left click
 * selects the text. QuickEdit then snapshots it into originalText, and DrawPreviewPoints draws a
 * dashed preview outline with grips. A mouse press on a grip starts a drag, which HandleMouseMove
 * turns into a new Width through DetermineWidth and writes straight into the selected entity. A
 * press on the text body opens the editor. Execute compares the live entity with the snapshot and,
 * if anything changed, records undo and redo entries from the two.
 */
namespace IXRARIX.OpenGLDesigner.Commands
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using IXRARIX.BaseDesigner;
    using IXRARIX.BaseDesigner.Commands;
    using IXRARIX.BaseDesigner.Drawing;
    using IXRARIX.BaseDesigner.EntityManager;
    using static IXRARIX.BaseDesigner.Project.ProductGroupManager;
    using IXRARIX.BaseDesigner.PropertyPanel;
    using IXRARIX.Project;
    using Project = IXRARIX.Project;

    /// <summary>
    /// Single-step command built on one SelectionStep. selectedText is the live entity being
    /// changed, originalText is its snapshot for undo, and previewText is a coloured copy drawn in
    /// the preview layer.
    /// </summary>
    [DisplayName("Text Edit")]
    public class TextEdit : baseOpenGLCommand
    {
        // Steps    
        SelectionStep select;

        // vars    
        private IXRARIX.BaseDesigner.Drawing.Vector3 lastLocation;
        /// <summary>
        /// Index into Corners of the grip being dragged, or -1 until a grip is hit. DetermineWidth
        /// treats indices 0 and 3 as lying on the side opposite the text direction.
        /// </summary>
        private int selectedCorner = -1;
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();
        /// <summary>
        /// Z at which grip crosses are drawn. It starts at 1 and is set to the text's base Z plus
        /// one (truncated to int) only when a stale preview is rebuilt.
        /// </summary>
        private int zPlane = 1;
        private int previewTextID = -1;
        /// <summary>
        /// Live entity under edit; grip drags and dialog edits are written to it directly.
        /// </summary>
        IXRARIX.BaseDesigner.Drawing.Text selectedText = null;
        /// <summary>
        /// Preview-layer copy of selectedText. PreviewTextDoesntMatch compares it with the live
        /// text, and DrawPreviewPoints rebuilds it when they differ.
        /// </summary>
        IXRARIX.BaseDesigner.Drawing.Text previewText = null;
        /// <summary>
        /// Deep copy taken when the text is picked. It is the undo state and the baseline for
        /// TextWasModified.
        /// </summary>
        IXRARIX.BaseDesigner.Drawing.Text originalText = null;
        /// <summary>
        /// Vertices of the preview bounds, widened to Width when Width exceeds the natural bounds.
        /// They are the grip positions for both drawing and hit-testing.
        /// </summary>
        private Vector3[] Corners = null;
        private Vector3[] OriginalCorners = null;
        /// <summary>
        /// True while a grip drag is in progress, from the mouse press that hit a grip until the
        /// next left mouse up.
        /// </summary>
        bool cpStartFound = false;
        /// <summary>
        /// Set by any grip drag and never cleared here. It makes Execute record undo even when the
        /// property comparison finds no change, and it stops presses on other texts from switching
        /// to Select.
        /// </summary>
        bool somethingMoved = false;
        /// <summary>
        /// Lower bound on a dragged width; 0 means not yet computed. The first drag sets it to 1.01
        /// times the width of 'M' in the text's font, and that value is reused for the rest of this
        /// command instance.
        /// </summary>
        private double MinWidth = 0;
        /// <summary>
        /// While true, Execute does nothing. It is raised before a click-to-select is processed and
        /// lowered once a text has been picked.
        /// </summary>
        private bool stillSelecting = false;

        // constructor    
        public TextEdit(OpenGLDesigner designer)
            : base(designer)
        {

            // Command identity: id 5 and typed shortcut "te". StatusBarName is reused in every
            // status message.
            _id = 5;
            _name = "TextEdit";
            _shortcutKey = "te";
            // Right-click executes this command in HandleMouseUp rather than repeating it.
            this.CanBeRepeatedWithRightClick = false;
            StatusBarName = "TEXT EDIT";

            // focus to allow for start    
            this.focusOpenGLStart = false;
            // define steps    

      

            DefineSteps();

            // Complete chainselection so you don't have to execute and then reselect the command    
            this.ChainSelection = true;

        }

        // define steps    
        private void DefineSteps()
        {
            // Sole step of the command. Its prompt says left-click selects and right-click
            // completes; the completion is handled by HandleMouseUp calling Execute.
            this.select = new SelectionStep(this, BaseCommand.StatusTypes.None, string.Format("{0} - Left-click to select text or right-click to complete", StatusBarName), "Select");

            // Define Steps    
            this.steps = new List<OperationStep>    
            {    
                this.select    
            };
        }

        /// <summary>
        /// Takes the first Text found in selectedEntities. This is a HashSet, so with several texts
        /// selected, which one wins is not defined. The text is snapshotted as originalText before
        /// any change, its grips are drawn, and the selecting phase ends. If no Text is selected,
        /// nothing is set and stillSelecting keeps its value, so Execute stays inert.
        /// </summary>
        public void QuickEdit()
        {
            foreach (Entity ent in selectedEntities)
            {
                if (ent is IXRARIX.BaseDesigner.Drawing.Text txt)
                {
                    this.selectedText = txt;
                    originalText = txt.DeepCopy() as IXRARIX.BaseDesigner.Drawing.Text;
                    this.DrawPreviewPoints();
                    this.stillSelecting = false;
                    break;
                }
            }
        }

        /// <summary>
        /// With a text picked, keys pass that text to other work. A registered non-view-only
        /// shortcut starts that command with the text as its selection, Delete erases it, Ctrl+C
        /// copies it and executes this command, and Space selects similar entities. With no text
        /// picked, or for other keys, the base handling applies.
        /// </summary>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (this.selectedText != null)
            {
                BaseCommand cmd = designer.CMDController.GetCMDByShortCut(e);
                if (cmd != null && !cmd.ViewOnly)
                {
                    // Cancel runs first so this command's preview and highlights are cleared and
                    // the text is redrawn before the new command takes over.
                    this.Cancel();
                    cmd.selectedEntities = new HashSet<Entity>() { this.selectedText };
                    cmd.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    this.OGdesigner.SetCurrentCommand(cmd);
                    cmd.Start();
                }

                // Erase .............................    
                if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                {
                    this.Cancel();

                    Erase selection = new Erase(this.OGdesigner);
                    this.OGdesigner.SelectedClear();
                    selection.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    this.OGdesigner.SetCurrentCommand(selection);
                    selection.QuickErase(new Entity[] { this.selectedText });
                }
                // Copy ............................. 
                else if (e.KeyCode == System.Windows.Forms.Keys.C && e.Modifiers == System.Windows.Forms.Keys.Control)
                {
                    Project.Project.Instance.CopyPasteMgr.AddToClipboard(this.designer.DesignerID, new Entity[] { this.selectedText }, true);
                    this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.ClipboardUpdated, string.Format("{0} - Selection copied to clipboard", StatusBarName));
                    // Executing after the copy commits any pending width or content change
                    // together with its undo entry.
                    this.Execute();
                }
                // Select Similar Things     
                else if (e.KeyCode == System.Windows.Forms.Keys.Space)
                {
                    // SelectSimilar's result is merged with the current text into selectedEntities
                    // and passed to a Select command. When it returns nothing, the key falls
                    // through to the base handler.
                    Entity[] similar = this.designer.EntManager.SelectSimilar(this.selectedText);
                    if (similar.Length > 0)
                    {
                        Cancel();
                        Select select = new Select(this.OGdesigner);
                        select.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        foreach (Entity sim in similar)
                        {
                            this.selectedEntities.Add(sim);
                        }
                        this.selectedEntities.Add(this.selectedText);
                        select.QuickSelect(this.selectedEntities);
                        return true;
                    }
                }
            }


            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Two cases take over the move. If the selected text no longer matches its preview, the
        /// preview is rebuilt. If a grip drag is in progress, the width is resized. Any other move
        /// goes to the base handler.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // PreviewTextDoesntMatch returns false when any compared property differs, so this
            // branch runs when the preview is stale.
            if (!this.PreviewTextDoesntMatch())
            {
                this.DrawPreviewPoints();
                return true;
            }
            else if (cpStartFound)
            {
                IXRARIX.BaseDesigner.Drawing.Vector3 ptMouse = this.OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                // Keep the mouse point on the text's own plane so only X and Y drive the width.
                ptMouse.Z = selectedText.Basepoint.Z;

                // Example: if 'M' is 2.0 units wide, any dragged width below 2.02 is raised to
                // 2.02.
                if (MinWidth == 0)
                {
                    MinWidth = 1.01 * Project.Project.Instance.TextBoundsHelper.GetCharWidth(this.selectedText.Font, 'M');
                }
                // The same width goes into previewText and the live entity. Width is not among the
                // properties PreviewTextDoesntMatch compares, so the preview copy is reused and
                // only its outline and grips are redrawn.
                this.previewText.Width = Math.Max(MinWidth, this.DetermineWidth(ptMouse));
                this.selectedText.Width = this.previewText.Width;
                somethingMoved = true;


                lastLocation = ptMouse;
                this.DrawPreviewPoints();
                return true;
            }
            return base.HandleMouseMove(e);
        }

        /// <summary>
        /// Left up with no text picked runs the normal selection and then QuickEdit. Left up with a
        /// text picked either ends a grip drag or, if the first picked entity is a different
        /// Spline, switches to a Select command holding both. Right up executes. The result is
        /// false except on that switch.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (selectedText == null)
                {
                    // Raised before the base handling so that any Execute reached while the click
                    // is still being resolved does nothing; QuickEdit lowers it once it finds a
                    // text.
                    stillSelecting = true;
                    base.HandleMouseUp(e);
                    this.QuickEdit();
                }
                else
                {
                    this.stillSelecting = false;
                    if (this.cpStartFound)
                    {
                        this.cpStartFound = false;
                    }
                    else
                    {
                        List<uint> findings = this.OGdesigner.PickGetEntityIds(e.X, e.Y);
                        // Only the first picked id is examined, and an id of 0 counts as no hit.
                        if (findings.Count > 0 && findings[0] > 0)
                        {
                            Spline sp = this.OGdesigner.EntManager.GetEntity((int)findings[0]) as Spline;
                            if (sp != null && (sp.ID != selectedText.ID))
                            {
                                // Highlights and preview are cleared so the text draws normally
                                // before the selection passes to Select.
                                this.OGdesigner.SelectedClear();
                                this.OGdesigner.HiLiteClear();
                                this.OGdesigner.PreviewEnd();
                                this.OGdesigner.Draw();
                                Select select = new Select(this.OGdesigner);
                                select.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                this.selectedEntities.Add(sp);
                                this.selectedEntities.Add(selectedText);
                                select.QuickSelect(this.selectedEntities);
                                return true;
                            }
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.Execute();
            }
            return false;
        }

        /// <summary>
        /// A left press with a text picked first looks for a grip within tolerance, and a hit arms
        /// the drag. Otherwise the picked ids decide the outcome. Another Text switches to a Select
        /// command with both texts, but only before any drag. The picked text itself opens the
        /// content editor. Anything else, including empty space, executes the command.
        /// </summary>
        public override bool HandleMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.selectedText != null)
                {
                    Vector3 ptMouse = this.OGdesigner.PickGetLocationOnly(e.X, e.Y);
                    // Z is taken from the first corner so the distance test is not skewed by the
                    // picked depth.
                    ptMouse = new Vector3(ptMouse.X, ptMouse.Y, Corners[0].Z);

                    // Tolerance scales with the view extents: with lastExtents 1000 it starts at
                    // 13 units. It then shrinks to each hit's distance, so between grips 10 and 5
                    // units away, the one at 5 wins.
                    double tol = this.OGdesigner.lastExtents * 0.013;
                    for(int i = 0; i < Corners.Length - 1; i++)
                    {
                        // Same skip rule as DrawPreviewPoints, so only drawn grips can be hit.
                        // Left alignment drops corners 0 and 3, right alignment drops 1 and 2, and
                        // the last vertex is never tested.
                        if(previewText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Left)
                        { 
                            if(i == 0 || i == 3)
                            {
                                continue;
                            }
                        }
                        if(previewText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Right)
                        {
                            if(i == 1 || i == 2)
                            {
                                continue;
                            }
                        }
                        double dist = Vector3.Distance(ptMouse, Corners[i]);
                        if (dist < tol)
                        {
                            tol = dist;
                            selectedCorner = i;
                            cpStartFound = true;
                            lastLocation = ptMouse;
                        }
                    }
                    if(!cpStartFound)
                    {
                        List<uint> findings = this.OGdesigner.PickGetEntityIds(e.X, e.Y);
                        if (findings.Count > 0)
                        {
                            foreach (uint id in findings)
                            {
                                if (id != selectedText.ID && !somethingMoved)
                                {
                                    Entity ent = this.OGdesigner.EntManager.FilterEntSelection((int)findings[0]);
                                    if (ent is IXRARIX.BaseDesigner.Drawing.Text)
                                    {
                                        Select selection = new Select(this.OGdesigner);
                                        this.OGdesigner.SelectedClear();
                                        this.OGdesigner.PreviewEnd();
                                        this.OGdesigner.SceneRemove((int)selectedText.ID);
                                        this.OGdesigner.SceneAdd(new Entity[] { selectedText });
                                        this.OGdesigner.Draw();
                                        selection.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                                        selection.QuickSelect(new List<Entity>() { selectedText, ent });
                                        this.OGdesigner.SetCurrentCommand(selection);
                                        return false;
                                    }
                                }
                                else if (id == this.selectedText.ID)
                                {
                                    // A press on the text body rather than a grip opens the
                                    // content editor at the screen cursor position.
                                    EditText(this.selectedText, System.Windows.Forms.Cursor.Position);
                                    return true;
                                }
                            }

                        }
                        // A press on empty space, or on an entity that leads to neither case
                        // above, commits the edit.
                        this.Execute();
                    }
                }
            }
            return base.HandleMouseDown(e);
        }

        /// <summary>
        /// Returns false as soon as alignment, wipeout, content, font height, bold or italic differ
        /// between the live text and its preview. It returns true otherwise, including when either
        /// text is null. Width, basepoint and orientation are not compared, so changing only those
        /// never triggers a preview rebuild.
        /// </summary>
        private bool PreviewTextDoesntMatch()
        {
            if (selectedText != null && previewText != null)
            {
                if (selectedText.HorizontalAlignment != previewText.HorizontalAlignment)
                {
                    return false;
                }
                if (selectedText.VerticalAlignment != previewText.VerticalAlignment)
                {
                    return false;
                }
                if (selectedText.HasWipeout != previewText.HasWipeout)
                {
                    return false;
                }
                if (selectedText.Content != previewText.Content)
                {
                    return false;
                }
                if (selectedText.Font.Height != previewText.Font.Height)
                {
                    return false;
                }
                if (selectedText.Font.Bold != previewText.Font.Bold)
                {
                    return false;
                }
                if (selectedText.Font.Italic != previewText.Font.Italic)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares each public property of originalText's runtime type on the snapshot and on the
        /// live entity with object.Equals, and returns true at the first difference. A property
        /// whose type lacks value equality compares by reference. Returns false when either text is
        /// missing.
        /// </summary>
        private bool TextWasModified()
        {
            if(selectedText == null || originalText == null)
            {
                return false;
            }
            System.Reflection.PropertyInfo[] txtProps = originalText.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo txtProp in txtProps)
            {
                object val1 = txtProp.GetValue(originalText, null);
                object val2 = txtProp.GetValue(selectedText, null);
                if (!Equals(val1, val2))
                { 
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the dragged grip position into a new width by projecting the offset from the
        /// basepoint onto the text direction. oriendeg is the drag direction, flipped by 180
        /// degrees for corners 0 and 3. An axis whose offset points against that direction
        /// contributes nothing. Centred text grows on both sides, so the result is doubled.
        /// </summary>
        private double DetermineWidth(Vector3 location)
        {
            double cosOrien = Math.Cos((Math.PI * selectedText.Orientation) / 180);
            double sinOrien = Math.Sin((Math.PI * selectedText.Orientation) / 180);
            double oriendeg = selectedText.Orientation;
            // Example: orientation 0, grip 1, left aligned, basepoint (0,0). A mouse at (5,2)
            // gives cos 1, sin 0 and width 5, or 10 if centred. A mouse at (-3,2) zeroes cos and
            // gives 0, which HandleMouseMove raises to MinWidth.
            if(selectedCorner == 0 || selectedCorner == 3)
            {
                oriendeg += 180;
            }
            // Normalise into the range 0 to 360 inclusive before choosing which axes count.
            while (oriendeg < 0)
            {
                oriendeg += 360;
            }
            while(oriendeg > 360)
            {
                oriendeg -= 360;
            }
            // Each test keeps an axis only when the mouse lies on the side the direction points
            // to. At exactly 90, 180 or 270 degrees, two overlapping bands both apply.
            if (oriendeg <= 90 || oriendeg >= 270)
            {
                if(location.X < selectedText.Basepoint.X)
                {
                    cosOrien = 0;
                }
            }
            if (oriendeg >= 90 && oriendeg <= 270)
            {
                if (location.X > selectedText.Basepoint.X)
                {
                    cosOrien = 0;
                }
            }
            if (oriendeg <= 180)
            {
                if(location.Y < selectedText.Basepoint.Y)
                {
                    sinOrien = 0;
                }
            }
            if (oriendeg >= 180)
            {
                if (location.Y > selectedText.Basepoint.Y)
                {
                    sinOrien = 0;
                }
            }
            cosOrien *= selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center ? 2 : 1;
            sinOrien *= selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center ? 2 : 1;

            // Math.Abs drops the signs, so the result is the sum of the surviving axis offsets
            // weighted by |cos| and |sin|.
            return Math.Abs(cosOrien * (selectedText.Basepoint.X - location.X)) + Math.Abs(sinOrien * (selectedText.Basepoint.Y - location.Y));
        }

        private Vector3 DetermineBasepoint(Vector3 location)
        {
            double x = selectedText.Basepoint.X;
            double y = selectedText.Basepoint.Y;

            switch(selectedCorner)
            {
                case 0:
                    if(selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Left)
                    {
                        x = location.X;
                        if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center)
                        {
                            y = ((this.OriginalCorners[3].Y - location.Y) / 2) + location.Y;
                        }
                        else if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Bottom)
                        {
                            y = location.Y;
                        }
                    }
                    else if(selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center)
                    {
                        x = ((this.OriginalCorners[1].X - location.X) / 2) + location.X;
                        if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center)
                        {
                            y = ((this.OriginalCorners[2].Y - location.Y) / 2) + location.Y;
                        }
                        else if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Bottom)
                        {
                            y = location.Y;
                        }
                    }
                    break;
                case 1:
                    if (selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Right)
                    {
                        x = location.X;
                        if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center)
                        {
                            y = ((this.OriginalCorners[2].Y - location.Y) / 2) + location.Y;
                        }
                        else if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Bottom)
                        {
                            y = location.Y;
                        }
                    }
                    else if (selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center)
                    {
                        x = ((this.OriginalCorners[0].X - location.X) / 2) + location.X;
                        if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center)
                        {
                            y = ((this.OriginalCorners[2].Y - location.Y) / 2) + location.Y;
                        }
                        else if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Bottom)
                        {
                            y = location.Y;
                        }
                    }
                    break;
                case 2:
                    if (selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Right)
                    {
                        x = location.X;
                        if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center)
                        {
                            y = ((this.OriginalCorners[3].Y - location.Y) / 2) + location.Y;
                        }
                        else if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Top)
                        {
                            y = location.Y;
                        }
                    }
                    else if (selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center)
                    {
                        x = ((this.OriginalCorners[1].X - location.X) / 2) + location.X;
                        if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center)
                        {
                            y = ((this.OriginalCorners[3].Y - location.Y) / 2) + location.Y;
                        }
                        else if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Top)
                        {
                            y = location.Y;
                        }
                    }
                    break;
                case 3:
                    if (selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Left)
                    {
                        x = location.X;
                        if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center)
                        {
                            y = ((this.OriginalCorners[3].Y - location.Y) / 2) + location.Y;
                        }
                        else if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Top)
                        {
                            y = location.Y;
                        }
                    }
                    else if (selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center)
                    {
                        x = ((this.OriginalCorners[1].X - location.X) / 2) + location.X;
                        if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center)
                        {
                            y = ((this.OriginalCorners[2].Y - location.Y) / 2) + location.Y;
                        }
                        else if (selectedText.VerticalAlignment == IXRARIX.BaseDesigner.Drawing.Text.VAlign.Top)
                        {
                            y = location.Y;
                        }
                    }
                    break;
            }

            return new Vector3(x, y, this.selectedText.Basepoint.Z);
        }

        /// <summary>
        /// Opens a modal editor on the text's content and font. On OK with a non-blank value it
        /// writes both back, notifies linked labels and any product group using this text, redraws
        /// the entity, and replaces this command with a fresh TextEdit on the same text.
        /// </summary>
        protected virtual void EditText(IXRARIX.BaseDesigner.Drawing.Text txt, System.Drawing.Point location)
        {
            if (txt != null)
            {
                using (TextEditor txtEditor = new TextEditor())
                {
                    txtEditor.Value = txt.Content;
                    txtEditor.Font = txt.Font;
                    // The dialog is fixed at 250 pixels wide and centred horizontally on the given
                    // point. If its bottom would pass the designer's height, it opens above the
                    // point instead.
                    int txtEditWidth = 250;
                    txtEditor.OverrideSize = new Size(txtEditWidth, 0);
                    if (location.Y + txtEditor.Height > this.designer.Height)
                    {
                        location.Y = location.Y - txtEditor.Height;
                    }
                    txtEditor.OverrideLocation = new System.Drawing.Point((location.X - (txtEditWidth / 2)), location.Y);

                    // Cancel or a blank value leaves the text untouched.
                    if (txtEditor.ShowDialog(this.designer) == DialogResult.OK && !string.IsNullOrWhiteSpace(txtEditor.Value))
                    {
                        txt.Content = txtEditor.Value;
                        txt.Font = txtEditor.Font;
                        Project.Project.Instance.ZoneManager.CheckForLabelUpdates(txt);
                        if (this.designer.EntManager.RoomLabels != null)
                        {
                            this.designer.EntManager.RoomLabels.CheckForLabelUpdates(txt);
                        }
                        // A product-group boundary in this designer that uses this text entity as
                        // its label takes the new content. It becomes the override text when the
                        // group already has one; otherwise it becomes the catalog, and the lookup
                        // is flagged for refresh.
                        GroupBoundary found = Project.Project.Instance.ProdGroupManager.Boundaries.FirstOrDefault(x => x.DrawID == designer.DesignerID && x.TextEntID == txt.ID);

                        if (found != null)
                        {
                            ProductGroup pg = Project.Project.Instance.ProdGroupManager.GetGroup(found.GroupID);
                            if (pg != null && !string.IsNullOrWhiteSpace(pg.OverrideText))
                            {
                                pg.OverrideText = txt.Content;
                            }   
                            else
                            {
                                Project.Project.Instance.ProdGroupManager.UpdatedCatalog(found.GroupID, txt.Content);
                                Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
                                found.Catalog = txt.Content;
                            }                               
                            
                        }
                        // Re-adding the entity to the scene redraws it with the new content.
                        this.OGdesigner.SceneRemove((int)txt.ID);
                        this.OGdesigner.SceneAdd(new Entity[] { txt });
                        this.OGdesigner.SelectedClear();
                        this.OGdesigner.PreviewEnd();
                        this.OGdesigner.Draw();
                        // The edit ends by swapping in a fresh TextEdit that keeps the same live
                        // text and the pre-edit snapshot. Its later Execute therefore still sees
                        // the content change against originalText and records undo.
                        TextEdit select = new TextEdit(this.OGdesigner);
                        this.OGdesigner.SelectedClear();
                        select.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                        select.selectedEntities.Add(selectedEntities.FirstOrDefault());
                        if(selectedText != null)
                        {
                            select.selectedText = selectedText;
                            select.originalText = originalText;
                            select.DrawPreviewPoints();
                            select.stillSelecting = false;
                        }
                        this.OGdesigner.SetCurrentCommand(select);
                        this.OGdesigner.PropertyPanel.UpdateProperties(BaseProperty.PropertyTypes.CommandProperties);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the preview layer for the picked text: a dashed outline around its bounds and
        /// an X-cross grip at each draggable corner. The preview copy is recreated when it is
        /// missing or no longer matches the live text. Otherwise it is reused, and only its bounds
        /// are recomputed from its current Width.
        /// </summary>
        private void DrawPreviewPoints()
        {
            if (this.selectedText != null)
            {
                this.OGdesigner.HiLiteClear();
                this.OGdesigner.PreviewStart();

                // A stale preview is discarded and the preview layer flushed before the new copy
                // is built.
                if(!PreviewTextDoesntMatch())
                {                    
                    previewText = null;
                    this.OGdesigner.PreviewEnd();
                    this.OGdesigner.Draw();
                    this.OGdesigner.PreviewStart();
                    zPlane = (int)selectedText.Basepoint.Z + 1;
                }

                if (previewText == null)
                {
                    this.previewText = new IXRARIX.BaseDesigner.Drawing.Text(this.OGdesigner.PreviewId(), selectedText.Content);
                    previewTextID = previewText.ID;
                    previewText.Color = previewColor;
                    previewText.Basepoint = selectedText.Basepoint;
                    previewText.Font = selectedText.Font;
                    previewText.Orientation = selectedText.Orientation;
                    previewText.Width = selectedText.Width;
                    previewText.Length = selectedText.Length;
                    previewText.HasWipeout = selectedText.HasWipeout;
                    previewText.VerticalAlignment = selectedText.VerticalAlignment;
                    previewText.HorizontalAlignment = selectedText.HorizontalAlignment;
                    // Bounds are stretched about the basepoint along X only when Width exceeds the
                    // natural bounds. For example, bounds 4 wide with Width 6 are scaled by 1.5 in
                    // X.
                    IXRARIX.BaseDesigner.Drawing.Rectangle temp = previewText.GetBounds();
                    if(previewText.Width > temp.Width)
                    {
                        temp.Scale(previewText.Basepoint, previewText.Width / temp.Width, 1);
                    }
                    OriginalCorners = temp.GetVertices();
                }

                IXRARIX.BaseDesigner.Drawing.Rectangle bounds = previewText.GetBounds();
                if(previewText.Width > bounds.Width)
                {
                    bounds.Scale(previewText.Basepoint, previewText.Width / bounds.Width, 1);
                }
                Corners = bounds.GetVertices();

                Polyline boundary = new Polyline(this.OGdesigner.PreviewId(), Corners, true);
                boundary.Style = new LineStyle(1, LineStyle.openGLStyles.DASHED);
                boundary.Color = previewColor;
                Polyline temp2 = boundary;
                // The outline is lifted one Z unit and rotated about the basepoint by the text's
                // orientation.
                temp2.Move(new Vector3(0, 0, 1));
                if (previewText.Orientation != 0)
                {
                    temp2.Rotate(previewText.Basepoint, previewText.Orientation);
                }

                this.OGdesigner.PreviewAdd(temp2);

                previewText.Color = previewColor;
                this.OGdesigner.PreviewAdd(previewText);


                // Grips follow the same skip rule as the hit test in HandleMouseDown. For centred
                // text, each corner except the last vertex gets one.
                for (int i = 0; i < Corners.Length -1; i++)
                {
                    if (selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Left)
                    {
                        if (i == 0 || i == 3)
                        {
                            continue;
                        }
                    }
                    if (selectedText.HorizontalAlignment == IXRARIX.BaseDesigner.Drawing.Text.HAlign.Right)
                    {
                        if (i == 1 || i == 2)
                        {
                            continue;
                        }
                    }
                    
                    IXRARIX.BaseDesigner.Drawing.Point point = new IXRARIX.BaseDesigner.Drawing.Point(new Vector3(Corners[i].X, Corners[i].Y, zPlane), this.OGdesigner.PreviewId());
                    point.Color = previewColor;
                    point.Style = IXRARIX.BaseDesigner.Drawing.Point.PointStyle.XCROSS;
                    this.OGdesigner.PreviewAdd(point);
                }
                this.OGdesigner.Draw();
            }
        }

        /// <summary>
        /// Starting runs Cancel, which clears selection and preview and raises a Cancel status
        /// before any text is picked.
        /// </summary>
        public override void Start()
        {
            this.Cancel();
        }

        /// <summary>
        /// Clears selection, highlight and preview, then re-adds the picked text to the scene so it
        /// draws normally. It does not restore originalText, so a width already written to the live
        /// text during a drag stays.
        /// </summary>
        public override void Cancel()
        {
            this.OGdesigner.SelectedClear();
            this.OGdesigner.HiLiteClear();
            this.OGdesigner.PreviewEnd();

            if (selectedText != null)
            {
                this.OGdesigner.SceneRemove((int)selectedText.ID);
                this.OGdesigner.SceneAdd(new Entity[] { selectedText });
                this.OGdesigner.Draw();
            }

            this.OGdesigner.PropertyPanel.SetEntityProperties(null);
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.Cancel, string.Format("{0} - Command Canceled", StatusBarName));
            
        }

        /// <summary>
        /// Does nothing while a selection is still being resolved. Otherwise, a change found by
        /// TextWasModified or a completed drag is recorded as undo (the snapshot) and redo (the
        /// live text), with an ObjectsEdited status. No change falls back to Cancel. In both cases
        /// the text is re-added to the scene, and the result is always true.
        /// </summary>
        public override bool Execute()
        {
            if (!this.stillSelecting)
            {
                if (this.TextWasModified() || somethingMoved)
                {
                    this.OGdesigner.SelectedClear();
                    this.OGdesigner.HiLiteClear();
                    this.OGdesigner.PreviewEnd();
                    this.undoRedo.CreateUndo(new Entity[] { originalText });
                    this.undoRedo.CreateRedo(new Entity[] { selectedText });
                    this.CreateUndoItem();
                    this.OGdesigner.PropertyPanel.SetEntityProperties(null);
                    Project.Project.Instance.ZoneManager.CheckForLabelUpdates(selectedText);
                    this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.ObjectsEdited, string.Format("{1} - Edited {0} objects", this.selectionCount, this.StatusBarName));
                }
                else
                {
                    this.Cancel();
                }
                if (selectedText != null)
                {
                    this.OGdesigner.SceneRemove((int)selectedText.ID);
                    this.OGdesigner.SceneAdd(new Entity[] { selectedText });
                    this.OGdesigner.Draw();
                }
            }
            return true; 
        }

        /// <summary>
        /// Takes a fresh deep copy of the live text as the baseline, so later edits are compared
        /// against, and undone to, its current state.
        /// </summary>
        public void ResetOriginalText()
        {
            if (this.selectedText != null)
            {
                originalText = this.selectedText.DeepCopy() as IXRARIX.BaseDesigner.Drawing.Text;
            }
        }
    }
}
