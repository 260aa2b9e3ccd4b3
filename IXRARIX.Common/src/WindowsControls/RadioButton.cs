/*
 * Makes an orange button act as a radio button: a click toggles the pressed state, the picture
 * switches between the open and filled images, and buttons in the Group list take the opposite
 * state.
 */
using DevComponents.DotNetBar;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace IXRARIX.Common.WindowsControls
{
    public class RadioButton: DevComponents.DotNetBar.ButtonX
    {
        public RadioButton()
        {
            base.ColorTable = DevComponents.DotNetBar.eButtonColor.Orange;
            Click += RadioButton_Click;
        }

        private Image _filled;
        private Image _open;
        /// <summary>
        /// May be null, in which case changing Pressed touches no other button.
        /// </summary>
        public List<RadioButton> Group;

        private void RadioButton_Click(object sender, EventArgs e)
        {
            Pressed = !Pressed;
        }

        private bool _pressed = false;
        public bool Pressed
        {
            get { return _pressed; }
            set 
            {
                // Once pressed, assignments are ignored, so a click cannot release it; only
                // SetState, called from a button whose Group holds this one, can.
                if (!_pressed)
                {
                    _pressed = value;
                    Image = (_pressed) ? _filled : _open;
                    if (Group != null)
                    {
                        foreach (var item in Group)
                        {
                            item.SetState((!_pressed));
                        }
                    }
                }
            }
        }

        public Image RadioOpen
        {
            set 
            {
                _open = value;
                if (!Pressed) Image = _open;
            }
        }

        public Image RadioFilled
        {
            set
            {
                _filled = value;
                if (Pressed) Image = _filled;
            }
        }

        /// <summary>
        /// Skips the guard and the Group loop, so updating peers never recurses back into Pressed.
        /// </summary>
        private void SetState(bool press)
        {
            _pressed = press;
            Image = (_pressed) ? _filled : _open;
        }
    }
}
