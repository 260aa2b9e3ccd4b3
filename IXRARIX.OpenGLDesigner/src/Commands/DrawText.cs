/*
 * Runs an interactive command that places text in the OpenGL designer. The user clicks two
 * opposite corners of a box, then types or edits the text, and the command adds a Text entity to
 * the scene. Mouse moves draw a rubber-band rectangle, and StepCompleted builds the bounds and
 * opens a modal editor once both corners exist. Every property setter refreshes the preview built
 * by UpdatePreview, and GetBasePoint picks the anchor corner from the alignment. Execute records
 * undo/redo, creates the entity and hands it to a TextEdit command; the last font used is kept in
 * a static field shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class DrawText : baseOpenGLCommand
    {
        /// <summary>
        /// Each step holds its corner in world space (Location) and screen space (ScreenLocation);
        /// their Complete flags drive almost every branch below.
        /// </summary>
        protected BasepointStep start;
        protected BasepointStep end;
        /// <summary>
        /// Refreshed on every mouse move; a left-click before both corners are set appends it to
        /// pickPointDatas, which is passed back into each pick call and redrawn in the preview.
        /// </summary>
        protected OpenGLDesigner.PickPointData currentPickPoint;        
        protected List<OpenGLDesigner.PickPointData> pickPointDatas = new List<OpenGLDesigner.PickPointData>();
        /// <summary>
        /// Stays false until the first typed key or backspace replaces the placeholder prompt held
        /// in message.
        /// </summary>
        private bool userEntered = false;
        /// <summary>
        /// Static, so every DrawText instance shares it: Start seeds font from it and Execute
        /// stores the final font back, so the next text command starts with that font.
        /// </summary>
        private static System.Drawing.Font lastFont = null;
        /// <summary>
        /// Null until both corners are picked; its Width, Length and Orientation are then copied
        /// onto both the preview and the created entity.
        /// </summary>
        public IXRARIX.BaseDesigner.Drawing.Rectangle bounds = null;
        private string message;
        private Text.HAlign horizontal = Text.HAlign.Left;
        private Text.VAlign vertical = Text.VAlign.Top;
        protected System.Drawing.Font font;
        private bool screenLocked = false;
        private Color color = Color.Black;

        public DrawText(OpenGLDesigner designer) : base(designer)
        {
            _id = 17;
            _name = "Text";
            _shortcutKey = "t";
            StatusBarName = "TEXT";
            
            // Must run before any handler, since all of them dereference start and end.
            DefineSteps();

            // Placeholder text that is shown until the user types; the first key or backspace
            // clears it.
            message = "Enter Text";
        }

        [Browsable(true)]
        [DisplayName("Content")]
        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                // Each setter here calls UpdatePreview so property-panel edits show at once, but
                // UpdatePreview does nothing until the start corner is picked.
                UpdatePreview();
            }
        }

        [Browsable(true)]
        [DisplayName("Horizontal Align")]
        public Text.HAlign Horizontal
        {
            get { return horizontal; }
            set
            {
                horizontal = value;
                UpdatePreview();
            }
        }

        [Browsable(true)]
        [DisplayName("Vertical Align")]
        public Text.VAlign Vertical
        {
            get { return vertical; }
            set
            {
                vertical = value;
                UpdatePreview();
            }
        }

        [Browsable(true)]
        [DisplayName("Font")]
        public System.Drawing.Font Font
        {
            get { return font; }
            set
            {
                // A font with a size of zero or less is ignored and the previous font stays.
                if (value.Size > 0)
                {
                    font = value;
                    UpdatePreview();
                }
            }
        }

        [Browsable(false)]
        [DisplayName("Height")]
        public double TextHeight
        {
            get
            {
                // The height is the font size, or 0 before Start has assigned a font.
                return font == null ? 0 : font.Size;
            }
            set
            {
                if (value > 0)
                {
                    // Builds a new font with the same family and style and only the size changed;
                    // heights of zero or less are ignored.
                    font = new System.Drawing.Font(font.FontFamily, (float)value, font.Style);
                    UpdatePreview();
                }
            }
        }

        [Browsable(false)]
        [DisplayName("Locked")]
        public bool ScreenLocked
        {
            get { return screenLocked; }
            set
            {
                screenLocked = value;
                UpdatePreview();
            }
        }

        [Browsable(true)]
        [DisplayName("Color")]
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                UpdatePreview();
            }
        }

        /// <summary>
        /// Creates command specific steps
        /// </summary>
        protected void DefineSteps()
        {
            // The steps run in list order: first corner, second corner, then text input; Start
            // begins steps[stepID].
            start = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click top-left corner", StatusBarName), "GetBasepoint");
            end = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click bottom-right corner", StatusBarName), "GetBasepoint");

            InputStep text = new InputStep(this, StatusTypes.Prompt, string.Format("{0} - Enter Text", StatusBarName), "Input");

            steps = new List<OperationStep>() { start, end, text };
        }
        
        /// <summary>
        /// Handle a step being completed.
        /// </summary>
        protected override void StepCompleted()
        {
            // Once both corners exist, bounds is centred between them with the horizontal span as
            // its width. Example: start (0,10) and end (20,0) give direction (20,-10), Width 20
            // and Basepoint (10,5).
            if (start.Complete && end.Complete)
            {
                Vector3 direction = end.Location - start.Location;
                bounds = new IXRARIX.BaseDesigner.Drawing.Rectangle(0)
                {
                    Width = Math.Abs(end.Location.X - start.Location.X),
                    Basepoint = start.Location + direction / 2,
                };

                UpdatePreview();
                // EditText shows a modal dialog, so the command has already executed or cancelled
                // before base.StepCompleted runs.
                EditText();
            }
            else if (start.Complete)
            {
                // With only the first corner set, its location becomes a reference point for the
                // second-corner step.
                end.ReferencePoints.Add(start.Location);
            }

            base.StepCompleted();
        }

        /// <summary>
        /// Handles when the user presses a key.
        /// </summary>
        /// <param name="e">Key event info.</param>
        public override bool HandleKeyPress(KeyPressEventArgs e)
        {

            // Typed characters only count after both corners are set; the method returns true
            // either way, so the key is always consumed.
            if (end.Complete)
            {
                // from https://msdn.microsoft.com/en-us/library/system.char.isletterordigit(v=vs.110).aspx
                if (Char.IsLetterOrDigit(e.KeyChar) || Char.IsPunctuation(e.KeyChar) || Char.IsWhiteSpace(e.KeyChar))
                {
                    // The first accepted character replaces the placeholder rather than appending
                    // to it.
                    if (!userEntered)
                    {
                        message = "";                        
                        userEntered = true;
                    }

                    char character = e.KeyChar;
                    if (character.ToString() != @"/r" ||
                        character.ToString() != @"/r/n" ||
                        character.ToString() != @"/n" )
                        message += character;

                    UpdatePreview();

                    // Stop the computer from making the beep sound by handling the event.
                    return true;
                }
            }
            return true;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (end.Complete)
            {
                // Backspace before any typing clears the whole placeholder; after that it removes
                // one trailing character, and on an empty message it changes nothing.
                if (e.KeyCode == Keys.Back)
                {
                    if (message.Length > 0)
                    {
                        if (!userEntered)
                        {
                            message = "";
                            userEntered = true;
                        }
                        else
                        {
                            message = message.Remove(message.Length - 1, 1);
                        }

                        UpdatePreview();
                    }
                    return true;
                }
                else if (e.KeyCode == Keys.Return)
                {                    
                    // Return appends Environment.NewLine to the message and consumes the key.
                    message += Environment.NewLine;
                    return true;
                }
                return base.HandleKeyDown(e);
            }
            return base.HandleKeyDown(e);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click finishes the command if at least the first corner exists; otherwise it
            // cancels.
            if (e.Button == MouseButtons.Right) // allow right-click to simulate enter.
            {
                if (start.Complete)
                    Execute();
                else
                    Cancel();
            }
            else if (e.Button == MouseButtons.Left && start.Complete && end.Complete) // When mouse is left clicked, and both points selected, enter the edit mode.
            {
                Execute();
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Falls back to a fresh pick only when no mouse move has produced one yet.
                if (currentPickPoint == null)
                    currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
                pickPointDatas.Add(currentPickPoint);
            }

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Recomputed on every move so that clicks and the preview use the point under the
            // cursor.
            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);

            if (start.Complete == false || end.Complete == false)
            {
                OGdesigner.PreviewStart();
                PickPointDisplay(currentPickPoint);
                OGdesigner.PickPointAdd(pickPointDatas);
                DrawCursorPickPoint(currentPickPoint, e);
                // Between the two corners, a closed rectangle is drawn from start to the cursor.
                // Example: start (0,10) and cursor (20,0) give (0,10), (0,0), (20,0), (20,10),
                // (0,10).
                if (start.Complete && !end.Complete)
                {
                    OGdesigner.PickPointAdd(pickPointDatas);
                    Vector3 currentLocation = currentPickPoint.Point;
                    List<Vector3> points = new List<Vector3>()
                        {
                            start.Location,
                            new Vector3(start.Location.X, currentLocation.Y, 0),
                            currentLocation,
                            new Vector3(currentLocation.X, start.Location.Y, 0),
                            start.Location
                        };

                    Polyline polyline = new Polyline(OGdesigner.PreviewId(), points.ToArray()) { Color = this.previewColor };
                      
                    OGdesigner.PreviewAdd(polyline);
                }
            }
            OGdesigner.Draw();

            return true;
        }

        private void EditText()
        {
            // The dialog works on a cloned font, so the command's font changes only when the
            // dialog is accepted.
            using (TextEditor tc = new TextEditor())
            {
                tc.Value = message;
                tc.Font = font.Clone() as System.Drawing.Font;
                // The editor overlays the picked screen box. Example: screen corners (100,200) and
                // (300,120) give size 200×80 at location (100,120).
                tc.OverrideSize = new Size(Math.Abs(end.ScreenLocation.X - start.ScreenLocation.X), Math.Abs(end.ScreenLocation.Y - start.ScreenLocation.Y));
                tc.OverrideLocation = new System.Drawing.Point(Math.Min(start.ScreenLocation.X, end.ScreenLocation.X), Math.Min(start.ScreenLocation.Y, end.ScreenLocation.Y));
                // Cancelling the dialog cancels the whole command, and nothing is created.
                if (tc.ShowDialog(designer) == DialogResult.Cancel)
                {
                    Cancel();
                    return;
                }

                message = tc.Value;
                font = tc.Font;
                // Accepting takes the edited text and font and creates the entity straight away.
                Execute();
            }
        }

        private void UpdatePreview()
        {
            // Nothing is previewed before the first corner; afterwards the preview is rebuilt from
            // the current message, alignment, lock and font.
            if (start.Complete)
            {
                OGdesigner.PreviewStart();

                // The preview uses previewColor, not the user's color, and a cloned font so it
                // does not share the command's font object.
                Text text = new Text(OGdesigner.PreviewId(), message)
                {
                    Color = previewColor,
                    Basepoint = GetBasePoint(),
                    Font = font.Clone() as System.Drawing.Font,
                    HorizontalAlignment = horizontal,
                    VerticalAlignment = vertical,
                    IsScreenLocked = screenLocked,
                    HasWipeout=true
                };

                if (bounds != null)
                {
                    text.Width = bounds.Width;
                    text.Length = bounds.Length;
                    text.Orientation = bounds.Orientation;
                }

                OGdesigner.PreviewAdd(text);

                // Once both corners exist, the picked box outline is drawn around the text as
                // well.
                if (end.Complete)
                {
                    List<Vector3> points = new List<Vector3>() { start.Location };

                    points.Add(new Vector3(start.Location.X, end.Location.Y, 0));
                    points.Add(end.Location);
                    points.Add(new Vector3(end.Location.X, start.Location.Y, 0));
                    points.Add(start.Location);

                    Polyline polyline = new Polyline(OGdesigner.PreviewId(), points.ToArray()) { Color = this.previewColor };

                    OGdesigner.PreviewAdd(polyline);
                }

                OGdesigner.Draw();
            }
        }

        private Vector3 GetBasePoint()
        {
            // Chooses the corner or edge midpoint that matches the alignment, with the larger Y as
            // top. Example: start (0,10) and end (20,0) give (0,10) for Left/Top, (20,0) for
            // Right/Bottom, and the midpoint (10,5) for Center/Middle.
            if (start.Complete && end.Complete)
            {
                if (horizontal == Text.HAlign.Left)
                {
                    if (vertical == Text.VAlign.Top)
                    {
                        return new Vector3(Math.Min(start.Location.X, end.Location.X), Math.Max(start.Location.Y, end.Location.Y), 0);
                    }
                    else if (vertical == Text.VAlign.Bottom)
                    {
                        return new Vector3(Math.Min(start.Location.X, end.Location.X), Math.Min(start.Location.Y, end.Location.Y), 0);
                    }
                    else
                    {
                        return new Vector3(Math.Min(start.Location.X, end.Location.X), VisualMath.MidPointOfLine(start.Location, end.Location).Y, 0);
                    }
                }
                else if (horizontal == Text.HAlign.Right)
                {
                    if (vertical == Text.VAlign.Top)
                    {
                        return new Vector3(Math.Max(start.Location.X, end.Location.X), Math.Max(start.Location.Y, end.Location.Y), 0);
                    }
                    else if (vertical == Text.VAlign.Bottom)
                    {
                        return new Vector3(Math.Max(start.Location.X, end.Location.X), Math.Min(start.Location.Y, end.Location.Y), 0);
                    }
                    else
                    {
                        return new Vector3(Math.Max(start.Location.X, end.Location.X), VisualMath.MidPointOfLine(start.Location, end.Location).Y, 0);
                    }
                }
                else
                {
                    if (vertical == Text.VAlign.Top)
                    {
                        return new Vector3(VisualMath.MidPointOfLine(start.Location, end.Location).X, Math.Max(start.Location.Y, end.Location.Y), 0);
                    }
                    else if (vertical == Text.VAlign.Bottom)
                    {
                        return new Vector3(VisualMath.MidPointOfLine(start.Location, end.Location).X, Math.Min(start.Location.Y, end.Location.Y), 0);
                    }
                    else
                    {
                        return new Vector3(VisualMath.MidPointOfLine(start.Location, end.Location).X, VisualMath.MidPointOfLine(start.Location, end.Location).Y, 0);
                    }
                }
            }

            // Before both corners exist, the first corner is the anchor.
            return start.Location;
        }

        public override void Start()
        {
            if (lastFont == null)
            {
                // The default font is Arial, with its size set to one foot converted into project
                // units.
                lastFont = new System.Drawing.Font("Arial", (float)Project.Project.Instance.Units.ConvertFeetTo(1, true));
            }

            // The same object as lastFont is assigned, not a copy.
            this.font = lastFont;

            selectedEntities.Clear();
            designer.PropertyPanel.SetEntityProperties(selectedEntities.ToArray());

            RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", StatusBarName));
            // Begins whichever step stepID points at, which is normally the first-corner step.
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override void Cancel()
        {
            // Clears the preview and redraws before the base cancel logic runs.
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            base.Cancel();
        }

        public override bool Execute()
        {
            // The font is remembered even when no text is created.
            lastFont = font;

            // A message that is empty or only whitespace creates nothing; the selection and
            // preview are cleared instead and false is returned.
            if (!String.IsNullOrWhiteSpace(message))
            {
                OGdesigner.PreviewEnd();
                // The undo snapshot is taken before the entity is added, so undoing removes the
                // new text.
                undoRedo.CreateUndo();

                Text addedText = designer.EntManager.CreateText(GetBasePoint(), message);
                // The created entity gets the user's color, while the preview showed previewColor.
                addedText.Color = color;
                addedText.Font = font;
                addedText.HorizontalAlignment = horizontal;
                addedText.VerticalAlignment = vertical;
                addedText.IsScreenLocked = screenLocked;
                addedText.HasWipeout = true;

                if (bounds != null)
                {
                    addedText.Width = bounds.Width;
                    addedText.Length = bounds.Length;
                    addedText.Orientation = bounds.Orientation;
                }

                OGdesigner.SceneAdd(new Entity[] {addedText }, true);

                selectedEntities.Clear();
                selectedEntities.Add(addedText);

                OGdesigner.Draw();

                // The redo is recorded with the new text as the only selected entity.
                undoRedo.CreateRedo(selectedEntities);

                CreateUndoItem();
               
                RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Created Text", StatusBarName));

                OGdesigner.PropertyPanel.SetEntityProperties(new BaseDesigner.Drawing.Entity[]{ addedText});

                // Hands the new text to a TextEdit command in quick-edit mode and makes it the
                // current command, reusing the designer's status handler.
                TextEdit tmpTextEdit = new TextEdit(OGdesigner);
                OGdesigner.SelectedClear();
                tmpTextEdit.OnCommandStatusChanged += new CommandStatusChangedHandler(designer.CurrentCommand_OnCommandStatusChanged);

                tmpTextEdit.selectedEntities.Add(addedText);
                tmpTextEdit.QuickEdit();
                OGdesigner.SetCurrentCommand(tmpTextEdit);

                return base.Execute();
            }
            else
            {
                OGdesigner.SelectedClear();
                OGdesigner.PreviewEnd();
                OGdesigner.Draw();
            }

            return false;
        }


    }
}
