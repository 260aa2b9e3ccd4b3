/*
 * Adds behavior to a TextBox. Its text is selected in full on entry and on the first click. In
 * numeric mode, keys other than digits, sign, decimal point, editing and navigation are blocked,
 * and the value is clamped to MinValue and MaxValue when focus leaves. KeyDown decides whether a
 * key is blocked and stores that in nonNumberEntered, which the following KeyPress reads to stop
 * the character.
 */
using System;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    public class TextHelper
    {
        private TextBox textBox;
        private bool _focused;
        private bool isNumeric;
        private bool nonNumberEntered;
        /// <summary>
        /// -1 means no bound, so -1 itself cannot serve as a limit.
        /// </summary>
        public float MinValue { get; set; } = -1;
        public float MaxValue { get; set; } = -1;

        public TextHelper(TextBox textBox, bool isNumeric)
        {
            this.textBox = textBox;
            this.isNumeric = isNumeric;

            this.textBox.Enter += new EventHandler(this.OnEnter);
            this.textBox.Leave += new EventHandler(this.OnLeave);
            this.textBox.MouseUp += new MouseEventHandler(this.OnMouseUp);
            this.textBox.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.textBox.KeyPress += new KeyPressEventHandler(OnKeyPress);
        }

        protected void OnEnter(object sender, EventArgs e)
        {
            this.textBox.SelectAll();
        }

        protected void OnLeave(object sender, EventArgs e)
        {
            if (isNumeric)
            {
                float value = 0;
                // Text that does not parse is left as it is. For example, bounds 0 and 10 turn 15
                // into 10 and -3 into 0.
                if (float.TryParse(textBox.Text, out value))
                {
                    if(MinValue != -1 && value < MinValue)
                    {
                        textBox.Text = MinValue.ToString();
                    }
                    if (MaxValue != -1 && value > MaxValue)
                    {
                        textBox.Text = MaxValue.ToString();
                    }
                }
            }
            this._focused = false;
        }

        /// <summary>
        /// Only the first mouse-up after entering acts. A click that focused the box and set the
        /// caret is turned back into select-all, but a dragged selection is kept; later clicks act
        /// normally until the box is left.
        /// </summary>
        protected void OnMouseUp(object sender, MouseEventArgs mevent)
        {
            if (!this._focused)
            {
                if (this.textBox.SelectionLength == 0)
                {
                    this.textBox.SelectAll();
                }

                this._focused = true;
            }
        }
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (!isNumeric)
            {
                return;
            }
            nonNumberEntered = false;
            if ((e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9) && (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9) && e.KeyCode != Keys.Back)
            {
                nonNumberEntered = true;
            }
            if (Control.ModifierKeys == Keys.Shift)
            {
                nonNumberEntered = true;
            }
            // Later checks override earlier ones, so period and minus keys pass even with Shift
            // held.
            if (e.KeyCode == Keys.OemPeriod || e.KeyCode == Keys.OemMinus || e.KeyCode == Keys.Decimal || e.KeyCode == Keys.Subtract)
            {
                nonNumberEntered = false;
            }
            // Editing, caret movement and clipboard shortcuts are always allowed.
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down
                || e.KeyCode == Keys.Home || e.KeyCode == Keys.End || e.KeyCode == Keys.Insert || e.Control)
            {
                nonNumberEntered = false;
            }
            if (nonNumberEntered)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Setting Handled in KeyDown does not stop the TextBox from inserting the character, so
        /// KeyPress uses the flag to block it.
        /// </summary>
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (nonNumberEntered)
            {
                e.Handled = true;
            }
        }
    }
}
