using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    /// <summary>
    /// Slide-down strip that shows one notification at a time and keeps a stack of earlier ones.
    /// The most recently stacked notification comes back when the current one is closed. Requests
    /// made while a slide is running are deferred through a buffer or the
    /// Close*WhenAnimationFinished flags.
    /// </summary>
    public class NotificationBar : UserControl
    {
        #region Class Members
        private int _IconSize = 20;
        private int _AnimationDelay = 100;
        bool _isDisplayed = false;
        bool _isAnimating = false;
        public bool AllowDuplicateNotifications = false;
        bool CloseOneWhenAnimationFinished = false;
        bool CloseAllWhenAnimationFinished = false;
        /// <summary>
        /// This is not assigned anywhere else in this class. With it true, a notification with a
        /// positive AutoTimeout is never pushed onto the stack or into the animation buffer, so it
        /// is lost once replaced.
        /// </summary>
        bool DontStoreNotesWithTimeouts = true;
        public bool AnimateDisplay = true;
        public bool AnimateHide = true;
        public bool HideCloseAllButtonAutomatically = true;
        /// <summary>
        /// Blank is the "nothing shown" state. It is restored by FinishHidingNotificationBar and is
        /// never pushed onto the stack.
        /// </summary>
        private Notification _CurrentNotification = Notification.Blank;
        List<Notification> _PreviousNotifications;
        List<Notification> AddNotificationBuffer;
        System.Windows.Forms.Timer AutoCloseTimer;
        /// <summary>
        /// Default Info Notification Icon.
        /// </summary>
        public Image InfoNotification_Icon;
        /// <summary>
        /// Default Warning Notification Icon.
        /// </summary>
        public Image WarningNotification_Icon;
        /// <summary>
        /// Default Error Notification Icon.
        /// </summary>
        public Image ErrorNotification_Icon;

        /// <summary>
        /// Default Info Notification Background.
        /// </summary>
        public Color InfoNotification_BackgroundColor = Color.FromArgb(0, 170, 255);
        /// <summary>
        /// Default Warning Notification Background.
        /// </summary>
        public Color WarningNotification_BackgroundColor = Color.FromArgb(252, 180, 20);
        /// <summary>
        /// Default Error Notification Background.
        /// </summary>
        public Color ErrorNotification_BackgroundColor = Color.FromArgb(238, 49, 35);

        /// <summary>
        /// Default Info Notification Border.
        /// </summary>
        public Color InfoNotification_BorderColor = Color.FromArgb(0, 170, 255);
        /// <summary>
        /// Default Warning Notification Border.
        /// </summary>
        public Color WarningNotification_BorderColor = Color.FromArgb(252, 180, 20);
        /// <summary>
        /// Default Error Notification Border.
        /// </summary>
        public Color ErrorNotification_BorderColor = Color.FromArgb(238, 49, 35);

        /// <summary>
        /// Default Info Notification Font Color.
        /// </summary>
        public Color InfoNotification_FontColor = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// Default Warning Notification Font Color.
        /// </summary>
        public Color WarningNotification_FontColor = Color.FromArgb(0, 0, 0);
        /// <summary>
        /// Default Error Notification Font Color.
        /// </summary>
        public Color ErrorNotification_FontColor = Color.FromArgb(255, 255, 255);

        string _TextFontFamilyName = "Segoe UI";
        /// <summary>
        /// Left unassigned, this is FontStyle.Regular.
        /// </summary>
        FontStyle _TextFontStyle;
        float _TextFontSize = 9;

        #endregion
        #region Constructors, Properties
        public NotificationBar()
        {
            //Turn visibility off so the control is initially hidden
            this.Visible = false;

            //Windows Form Designer generated code
            this.InitializeComponent();

            //Create Notification Queue
            _PreviousNotifications = new List<Notification>();

            //Create buffer for Notifications
            AddNotificationBuffer = new List<Notification>();

            //Create auto close timer
            components = new System.ComponentModel.Container();
            // The timer belongs to components, so Dispose stops and releases it with the
            // container.
            AutoCloseTimer = new Timer(components);
            AutoCloseTimer.Tick += AutoCloseTimer_Tick;

            // This must come after InitializeComponent, since it writes to tblMain and both close
            // labels.
            UpdateSizeFromIconSize(); 
            
            //Do not call this.Show or this.Hide. Use built in visibility property like this.Visible = false;
            //If this is not done, the animation will not run properly when the notification bar has not yet been 
            //displayed on the window before.

            //controls will not available and cannot be set to render. This happens when this or any parent Form window is
            //hidden in Visual Studio or when the application first initalizes.

            UpdateCloseButtonVisibility();
            UpdateTextFont();
        }

        /// <summary>
        /// Gets if the Notification bar is visible or is attempting to be visible.
        /// </summary>
        public bool isDisplayed
        {
            get
            {
                return _isDisplayed;
            }
        }

        public int IconSize
        {
            get
            {
                return _IconSize;
            }
            set
            {
                // Sizes below 8 are ignored. Setting the current value again does not reload the
                // icons.
                if ((value >= 8) && (_IconSize != value))
                {
                    _IconSize = value;
                    UpdateSizeFromIconSize();
                }
            }
        }

        /// <summary>
        /// Check to see if the animation of the notification bar is currently running
        /// </summary>
        public bool isAnimating
        {
            get
            {
                return _isAnimating;
            }
        }

        /// <summary>
        /// Gets or sets the duration and delay of the show/hide animations in miliseconds.
        /// This is the total time of the animation and not the time a single animation frame is displayed.
        /// All other calculations are setup to run so that the animation lasts this duration.
        /// Negative values are ignored.
        /// </summary>
        public int AnimationDelay
        {
            get
            {
                return _AnimationDelay;
            }
            set
            {
                // Zero is ignored as well as negative values. The value is the whole slide
                // duration passed to AnimateWindow, so the default is 100 ms.
                if (value > 0)
                {
                    _AnimationDelay = value;
                }
            }
        }
        /// <summary>
        /// Gets the current active notification.
        /// </summary>
        public Notification CurrentNotification
        {
            get
            { return _CurrentNotification; }
        }

        /// <summary>
        /// Gets the list of previous notifications, if stored.
        /// </summary>
        public List<Notification> PreviousNotifications
        {
            // This returns a copy. Changes made to the returned list do not affect the stored
            // stack.
            get
            { return new List<Notification>(_PreviousNotifications); }
        }

        /// <summary>
        /// This is the FontFamily name from .Font.FontFamily.Name.
        /// This is the text that is defined for the Notification message and the Close Nofitication message.
        /// If you set this property after calling Dispose() on the notification bar this will do nothing and you will need 
        /// to set all the Text Styles again.
        /// </summary>
        public string TextFontFamilyName
        {
            get
            {
                return _TextFontFamilyName;
            }
            set
            {
                _TextFontFamilyName = value;
                UpdateTextFont();
            }
        }

        /// <summary>
        /// This is the FontStyle from .Font.Style.
        /// This is the text that is defined for the Notification message and the close notification message.
        /// If you set this property after calling Dispose() on the notification bar this will do nothing and you will need 
        /// to set all the Text Styles again.
        /// </summary>
        public FontStyle TextFontStyle
        {
            get
            {
                return _TextFontStyle;
            }
            set
            {
                _TextFontStyle = value;
                UpdateTextFont();
            }
        }

        /// <summary>
        /// This is the text that is defined for the Notification message and the close notification message.
        /// If you set this property after calling Dispose() on the notification bar this will do nothing and you will need 
        /// to set all the Text Styles again.
        /// </summary>
        public float TextFontSize
        {
            get
            {
                return _TextFontSize;
            }
            set
            {
                _TextFontSize = value;
                UpdateTextFont();
            }
        }

        #endregion
        #region User Events
        private void AutoCloseTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so each timeout fires at most once. If a close label has
            // mouse capture, the note is kept and the timer is not re-armed, so it will not
            // auto-close afterwards.
            AutoCloseTimer.Enabled = false;
            //If the mouse is hovering over 'close' don't close it.
            if ((isDisplayed == true) && (lblCloseOne.Capture == false) && (lblCloseAll.Capture == false))
            {
                CloseCurrentNotification();
            }
        }

        private void lblCloseOne_MouseDown(object sender, MouseEventArgs e)
        {
            // Hover and press feedback is ignored while sliding or hidden. ShowNotificationBar and
            // HideNotificationBar reset both labels to Transparent.
            if (isAnimating == true || isDisplayed == false)
            {
                return;
            }
            lblCloseOne.BackColor = GetMouseDownButtonBackColor();
        }
        private void lblCloseAll_MouseDown(object sender, MouseEventArgs e)
        {
            if (isAnimating == true || isDisplayed == false)
            {
                return;
            }
            lblCloseAll.BackColor = GetMouseDownButtonBackColor();
        }
        private void lblCloseOne_MouseUp(object sender, MouseEventArgs e)
        {
            if (isAnimating == true || isDisplayed == false)
            {
                return;
            }
            CloseCurrentNotification();
            // The hover shade is restored only if the label still shows the pressed shade computed
            // from the current tblMain colour. CloseCurrentNotification may just have changed that
            // colour.
            if (lblCloseOne.BackColor == GetMouseDownButtonBackColor())
            {
                lblCloseOne.BackColor = GetMouseOverButtonBackColor();
            }
        }
        private void lblCloseAll_MouseUp(object sender, MouseEventArgs e)
        {
            if (isAnimating == true || isDisplayed == false)
            {
                return;
            }
            CloseAllNotifications();
            if (lblCloseAll.BackColor == GetMouseDownButtonBackColor())
            {
                lblCloseAll.BackColor = GetMouseOverButtonBackColor();
            }
        }

        private void lblCloseOne_MouseEnter(object sender, EventArgs e)
        {
            if (isAnimating == true || isDisplayed == false)
            {
                return;
            }
            lblCloseOne.BackColor = GetMouseOverButtonBackColor();
        }
        private void lblCloseAll_MouseEnter(object sender, EventArgs e)
        {
            if (isAnimating == true || isDisplayed == false)
            {
                return;
            }
            lblCloseAll.BackColor = GetMouseOverButtonBackColor();
        }
        private void lblCloseOne_MouseLeave(object sender, EventArgs e)
        {
            if (isAnimating == true || isDisplayed == false)
            {
                return;
            }
            lblCloseOne.BackColor = Color.Transparent;
        }
        private void lblCloseAll_MouseLeave(object sender, EventArgs e)
        {
            if (isAnimating == true || isDisplayed == false)
            {
                return;
            }
            lblCloseAll.BackColor = Color.Transparent;
        }
        #endregion
        #region Notification Creation and Display
        /// <summary>
        /// Create and show a new information notification.
        /// If there is already a notification active this notification will be stored and shown If another notification
        /// is not created using this method, AddCustomNotification(), or when CloseCurrentNotification() is called before
        /// it is automatically closed.
        /// </summary>
        /// <param name="text">Text to show in this notification. This can be changed later.</param>
        /// <param name="timeout">Time in milliseconds to wait before automatically closing this notification. Ignored if negative.</param>
        /// <param name="showCloseButtons">Determines if the extra close buttons will appear in the corners of the notification bar.</param>
        public void AddInfoNotification(string text, int timeout = 0, bool showCloseButtons = true)
        {
            AddCustomNotification(new Notification(text, InfoNotification_Icon, timeout, InfoNotification_BackgroundColor, InfoNotification_BorderColor, InfoNotification_FontColor, showCloseButtons));
        }
        /// <summary>
        /// Create and show a new warning notification.
        /// If there is already a notification active this notification will be stored and shown If another notification
        /// is not created using this method, AddCustomNotification(), or when CloseCurrentNotification() is called before
        /// it is automatically closed.
        /// </summary>
        /// <param name="text">Text to show in this notification. This can be changed later.</param>
        /// <param name="timeout">Time in milliseconds to wait before automatically closing this notification. Ignored if negative.</param>
        /// <param name="showCloseButtons">Determines if the extra close buttons will appear in the corners of the notification bar.</param>
        public void AddWarningNotification(string text, int timeout = 0, bool showCloseButtons = true)
        {
            AddCustomNotification(new Notification(text, WarningNotification_Icon, timeout, WarningNotification_BackgroundColor, WarningNotification_BorderColor, WarningNotification_FontColor, showCloseButtons));
        }
        /// <summary>
        /// Create and show a new error notification.
        /// If there is already a notification active this notification will be stored and shown If another notification
        /// is not created using this method, AddCustomNotification(), or when CloseCurrentNotification() is called before
        /// it is automatically closed.
        /// </summary>
        /// <param name="text">Text to show in this notification. This can be changed later.</param>
        /// <param name="timeout">Time in milliseconds to wait before automatically closing this notification. Ignored if negative.</param>
        /// <param name="showCloseButtons">Determines if the extra close buttons will appear in the corners of the notification bar.</param>
        public void AddErrorNotification(string text, int timeout = 0, bool showCloseButtons = true)
        {
            AddCustomNotification(new Notification(text, ErrorNotification_Icon, timeout, ErrorNotification_BackgroundColor, ErrorNotification_BorderColor, ErrorNotification_FontColor, showCloseButtons));
        }

        /// <summary>
        /// Add a custom notification to the queue. The background color of the notification bar and text and the icon
        /// are all customizable. If this control is in animation mode the notification will be stored in a buffer until the animation
        /// is finished and then added to the queue.
        /// </summary>
        /// <param name="note">This is the notification to add to the queue.</param>
        public void AddCustomNotification(Notification note)
        {
            if (isAnimating == true)
            {
                //Store timeout is false or there is no timeout for this notificatoin
                if (DontStoreNotesWithTimeouts == false || note.AutoTimeout <= 0)
                {
                    AddNotificationBuffer.Add(note);
                }
                return;
            }

            //Disable the AutoClose if it had one previously.
            if (AutoCloseTimer.Enabled == true)
            {
                AutoCloseTimer.Enabled = false;
            }

            if (isDisplayed == true)
            {
                //Check if the notification is already set for the current notificatoin
                Notification current = CurrentNotification;

                // The outgoing notification is stacked only if it is real, not Blank, and has no
                // timeout. Timed notes are simply replaced.
                if (CurrentNotification.isBlank == false)
                {
                    //Store timeout is false or there is no timeout for this notificatoin
                    if (DontStoreNotesWithTimeouts == false || CurrentNotification.AutoTimeout <= 0)
                    {
                        _PreviousNotifications.Add(CurrentNotification);
                    }
                }
            }

            // The new note must be current before RemoveDuplicateNotifications, which compares
            // against CurrentNotification. It must also be current before
            // CurrentNotificationUpdated and ShowNotificationBar, so that the slide-in already
            // shows the new content.
            _CurrentNotification = note;

            if (AllowDuplicateNotifications == false)
            {
                //Remove any duplicates
                RemoveDuplicateNotifications();
            }
            //Update the display
            CurrentNotificationUpdated();

            ShowNotificationBar();

            //Check if the notification has an auto timeout to close this notification.
            //Set the timer to close the notification automatically.
            if (note.AutoTimeout > 0)
            {
                AutoCloseTimer.Interval = note.AutoTimeout;
                AutoCloseTimer.Enabled = true;
            }
        }
        /// <summary>
        /// Closes the current notification bar. If there are previous notifications the next previous will be displayed.
        /// If animation is set the notification bar will be closed at the end of the animation.
        /// </summary>
        public void CloseCurrentNotification()
        {
            if (isAnimating == true)
            {
                // The request is only recorded here. AnimatedShow applies it once its slide
                // completes.
                CloseOneWhenAnimationFinished = true;
                return;
            }
            if (isDisplayed == true)
            {
                CloseOneWhenAnimationFinished = false;
                // This is last-in-first-out: the most recently stacked notification is restored.
                // Each read of PreviousNotifications builds a fresh copy, but the counts match
                // _PreviousNotifications, so the indices agree.
                if (PreviousNotifications.Count > 0)
                {
                    AutoCloseTimer.Enabled = false;
                    _CurrentNotification = PreviousNotifications[PreviousNotifications.Count - 1];
                    _PreviousNotifications.RemoveAt(PreviousNotifications.Count - 1);

                    CurrentNotificationUpdated();

                    //Check if we need to automatically close the notification.
                    if (CurrentNotification.AutoTimeout > 0)
                    {
                        AutoCloseTimer.Interval = CurrentNotification.AutoTimeout;
                        AutoCloseTimer.Enabled = true;
                    }
                }
                else
                {
                    // With nothing stacked, closing the last note hides the whole bar, animated if
                    // AnimateHide is set.
                    HideNotificationBar();
                }
            }
        }
        
        /// <summary>
        /// Close all the notifications in the text. If animation is enabled the notification bar will be closed at the end of the animation.
        /// </summary>
        public void CloseAllNotifications()
        {
            if (isAnimating == true)
            {
                // The request is recorded and applied after the running slide, taking priority
                // over a pending close-one.
                CloseAllWhenAnimationFinished = true;
                return;
            }
            if (isDisplayed == true)
            {
                // Hiding discards the whole stack, so no earlier notification is shown afterwards.
                HideNotificationBar();
            }
        }

        #endregion
        #region Notification Display Actions
        void ShowNotificationBar()
        {
            //Already showing notication, nothing to do here
            if (isDisplayed == true)
            {
                return;
            }

            // The flag is set before the slide starts, so isDisplayed is already true during the
            // animation. A second call on a visible bar only updates its content.
            _isDisplayed = true;

            if (AnimateDisplay == true)
            {
                // Hover colours left over from an earlier display are cleared before the bar
                // appears again.
                lblCloseAll.BackColor = Color.Transparent;
                lblCloseOne.BackColor = Color.Transparent;
                AnimatedShow();
            }
            else
            {
                lblCloseOne.BackColor = Color.Transparent;
                lblCloseAll.BackColor = Color.Transparent;
                this.Visible = true;
            }
        }
        void HideNotificationBar()
        {
            // An animated hide is started only from a displayed, idle bar. In every other case the
            // state is reset immediately.
            if (AnimateHide == true && isDisplayed == true && isAnimating == false)
            {
                lblCloseAll.BackColor = Color.Transparent;
                lblCloseOne.BackColor = Color.Transparent;
                AnimatedHide();
            }
            else
            {
                FinishHidingNotificationBar();
            }
        }
        /// <summary>
        /// Internal method that is called when the animation is finished or the AnimationEnabled property is set to false.
        /// This will clear the internal variables, stop the puasing timer control, and close all the notifications without
        /// running it through the close animation. The computer won't get bogged down when close all is called the program
        /// attempts to run through the end of the animation.
        /// </summary>
        void FinishHidingNotificationBar()
        {
            // This is the single reset point. Visibility, current note, stack, buffer, pending
            // close flags, the displayed flag and the animating flag all return to their initial
            // state.
            AutoCloseTimer.Enabled = false;
            this.Visible = false;
            _CurrentNotification = Notification.Blank;
            // This assigns a new list instead of calling Clear. AnimatedHide keeps a reference to
            // the old buffer across this call and replays its notes afterwards, and Clear would
            // empty that list too.
            _PreviousNotifications = new List<Notification>();
            AddNotificationBuffer = new List<Notification>();
            CloseAllWhenAnimationFinished = false;
            CloseOneWhenAnimationFinished = false;
            _isDisplayed = false;
            _isAnimating = false;
        }

        /// <summary>
        /// This hides immediately without animation, discarding the stack and buffer. A slide that
        /// is running sees _isAnimating cleared and treats itself as aborted.
        /// </summary>
        public void ForceHideNotificationBar()
        {
            FinishHidingNotificationBar();
        }

        /// <summary>
        /// Internal method that removes all similar Notifications except one.
        /// </summary>
        void RemoveDuplicateNotifications()
        {
            //If either is null the skip this method, there is no current notification to compare or there are no notificaitons stored.
            if (PreviousNotifications == null || CurrentNotification == null)
            {
                return;
            }
            // Matching is by Text only, so an entry with the same text but a different colour or
            // icon is also removed. i-- re-checks the element that shifted into the removed slot.
            for (int i = 0; i < PreviousNotifications.Count; i++)
            {
                if (PreviousNotifications[i].Text == CurrentNotification.Text)
                {
                    _PreviousNotifications.RemoveAt(i);
                    i--;
                    continue;
                }
            }
        }
        /// <summary>
        /// Internal method called when the CurrentNotification field has been changed.
        /// This updates all the display controls to display the new notification.
        /// </summary>
        void CurrentNotificationUpdated()
        {
            Notification current = CurrentNotification;

            //This is called when the add or close notifications are not visible.
            //Do not do anything furthur.
            if (lblNotification == null || lblNotificationIcon == null || tblMain == null)
            {
                return;
            }

            // A null Text is shown as an empty string.
            if (CurrentNotification.Text == null)
            {
                lblNotification.Text = "";
            }
            else
            {
                lblNotification.Text = CurrentNotification.Text;
            }
            // Color.Empty falls back to black text, a white background and a light gray border.
            // The border colour is this control's BackColor showing around tblMain.
            if (CurrentNotification.FontColor == Color.Empty)
            {
                lblNotification.ForeColor = Color.Black;
                lblCloseAll.ForeColor = Color.Black;

            }
            else
            {
                lblNotification.ForeColor = CurrentNotification.FontColor;
                lblCloseAll.ForeColor = CurrentNotification.FontColor;
            }

            //This will previously cloned images so the garbage collection doesn't need to collect 100+ images.
            //This would really bog down everything with a large enough stack.
            if (lblNotificationIcon.Image != null)
            {
                lblNotificationIcon.Image.Dispose();
            }
            if (CurrentNotification.Icon == null)
            {
                lblNotificationIcon.Image = null;
            }
            else
            {
                lblNotificationIcon.Image = (Image)CurrentNotification.Icon.Clone();
            }
            if (CurrentNotification.BackgroundColor == Color.Empty)
            {
                tblMain.BackColor = Color.White;
            }
            else
            {
                tblMain.BackColor = CurrentNotification.BackgroundColor;
            }

            if (CurrentNotification.BorderColor == Color.Empty)
            {
                this.BackColor = Color.LightGray;
            }
            else
            {
                this.BackColor = CurrentNotification.BorderColor;
            }

            // Visibility depends on the new note's ShowCloseBtns and the stack size, so it is
            // recomputed after every change of the current notification.
            UpdateCloseButtonVisibility();
        }
        /// <summary>
        /// Get mouse over close button color that is 20 units brigher or darker from 
        /// the tblMain's backcolor.
        /// Returns Empty if the tblMain's backcolor is itself Empty.
        /// </summary>
        public Color GetMouseOverButtonBackColor()
        {
            if (tblMain == null)
            {
                return Color.Empty;
            }
            if (tblMain.BackColor == Color.Empty)
            {
                return Color.Empty;
            }
            // A channel at 64 or below is raised by 20 and a channel above 64 is lowered by 20, so
            // the result stays in 0..255. Info background (0,170,255) gives (20,150,235).
            int red = tblMain.BackColor.R;
            int green = tblMain.BackColor.G;
            int blue = tblMain.BackColor.B;
            if (red <= 64)
            {
                red += 20;
            }
            else
            {
                red -= 20;
            }

            if (green <= 64)
            {
                green += 20;
            }
            else
            {
                green -= 20;
            }

            if (blue <= 64)
            {
                blue += 20;
            }
            else
            {
                blue -= 20;
            }

            return Color.FromArgb(tblMain.BackColor.A, red, green, blue);
        }
        /// <summary>
        /// Get mouse hover close button color that is 40 units brigher or darker from 
        /// the tblMain's backcolor.
        /// Returns Empty if the tblMain's backcolor is itself Empty.
        /// </summary>
        public Color GetMouseDownButtonBackColor()
        {
            if (tblMain == null)
            {
                return Color.Empty;
            }
            if (tblMain.BackColor == Color.Empty)
            {
                return Color.Empty;
            }
            // The same rule with 40 keeps every channel between 25 and 104 or above, so FromArgb
            // cannot throw. Info background (0,170,255) gives (40,130,215).
            int red = tblMain.BackColor.R;
            int green = tblMain.BackColor.G;
            int blue = tblMain.BackColor.B;
            if (red <= 64)
            {
                red += 40;
            }
            else
            {
                red -= 40;
            }

            if (green <= 64)
            {
                green += 40;
            }
            else
            {
                green -= 40;
            }

            if (blue <= 64)
            {
                blue += 40;
            }
            else
            {
                blue -= 40;
            }

            return Color.FromArgb(tblMain.BackColor.A, red, green, blue);
        }

        void UpdateTextFont()
        {
            // A new Font is built for each label from the three stored text settings, so changing
            // any one of them rebuilds both.
            lblNotification.Font = new Font(TextFontFamilyName, TextFontSize, TextFontStyle);
            lblCloseAll.Font = new Font(TextFontFamilyName, TextFontSize, TextFontStyle);
        }
        #endregion
        #region Main Components Drawing
        /// <summary>
        /// Slides down this notification bar.
        /// </summary>
        void AnimatedShow()
        {
            //cannot run two animation at once
            if (this.IsDisposed == true || _isAnimating == true || this.Visible == true)
            {
                // This is skipped when the control is disposed, when another slide is running, or
                // when the control is already visible. AnimateWindow needs a hidden window in
                // order to show it.
                return;
            }

            _isAnimating = true;

            //AnimateWindow method is being used here, more info on this method can be found at 
            //http:;msdn.microsoft.com/en-us/library/dd145115.aspx the parameter value also comes from the above link

            //Defines the animation flags used in the API call
            int Flags = 0;
            //speed is represented in milliseconds (half a second = 500)

            //The rotation amount. This is expected by the AnimateWindow method which expects
            //a constant to be compared. There are 8 directions through 360 degrees so eight directions and
            //each index into the dirmap is the value to increment Flags by.
            int rotation = 90; //Top to bottom
            // (90 % 360) / 45 = 2, so Flags becomes dirmap[2] = AW_VER_POSITIVE and the bar slides
            // from top to bottom.
            Flags |= dirmap[((rotation % 360) / 45)];

            //start the animation by sending it to the window
            bool success = AnimateWindow(this.Handle, AnimationDelay, Flags);

            //If the animation was aborted we don't want to run through any of this.
            if (isAnimating == false)
            {
                this.Visible = false;
                return;
            }

            this.Visible = true;
            // This must be cleared before the buffer and close flags are handled.
            // HideNotificationBar and CloseCurrentNotification both do nothing useful while
            // _isAnimating is still true.
            _isAnimating = false;
            //Check if there any new notifications in the storage
            if (AddNotificationBuffer.Count > 0)
            {
                if (CurrentNotification.isBlank == false && (DontStoreNotesWithTimeouts == false || CurrentNotification.AutoTimeout <= 0))
                {
                    _PreviousNotifications.Add(CurrentNotification);
                }
                // The buffer is drained in arrival order. Every note becomes current in turn so
                // duplicates of its text are stripped from the stack. All but the last are pushed
                // onto the stack, subject to the timeout rule, and only the last one is rendered.
                // No auto-close timer is started here.
                while (AddNotificationBuffer.Count > 0)
                {
                    _CurrentNotification = AddNotificationBuffer[0];
                    if (AllowDuplicateNotifications == false)
                    {
                        //Remove any duplicates
                        RemoveDuplicateNotifications();
                    }
                    //We have to store this in the queue to later display, skippping this check reduces lag
                    if (AddNotificationBuffer.Count > 1)
                    {
                        if (DontStoreNotesWithTimeouts == false || AddNotificationBuffer[0].AutoTimeout <= 0)
                        {
                            _PreviousNotifications.Add(AddNotificationBuffer[0]);
                        }
                    }
                    else
                    {
                        CurrentNotificationUpdated();
                    }
                    AddNotificationBuffer.RemoveAt(0);
                }
            }

            // Close-all wins over close-one and clears both flags. A close-one requested during
            // the slide is applied only after the buffer has been merged, so it closes the newest
            // buffered note.
            if (CloseAllWhenAnimationFinished == true)
            {
                CloseAllWhenAnimationFinished = false;
                CloseOneWhenAnimationFinished = false;
                HideNotificationBar();
            }
            else if (CloseOneWhenAnimationFinished == true)
            {
                CloseOneWhenAnimationFinished = false;
                CloseCurrentNotification();
            }
        }

        void UpdateSizeFromIconSize()
        {
            // Height is IconSize plus 6. For the default IconSize of 20 that is 26.
            this.Size = new Size(this.Size.Width, this.IconSize + 2 + 2 + 2);
            tblMain.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, this.IconSize);
            UpdateCloseButtonVisibility();

            // This regenerates the three default icons at the new size. It overwrites anything
            // assigned to the public *_Icon fields before IconSize was changed.
            InfoNotification_Icon = RibbonXMLReader.IconHelper("NotificationInformation", this.IconSize);
            WarningNotification_Icon = RibbonXMLReader.IconHelper("NotificationWarning", this.IconSize);
            ErrorNotification_Icon = RibbonXMLReader.IconHelper("NotificationError", this.IconSize);

            lblCloseOne.Image = RibbonXMLReader.IconHelper("NotificationClose", this.IconSize);
            lblCloseAll.Image = RibbonXMLReader.IconHelper("CloseAll", this.IconSize);
        }

        void UpdateCloseButtonVisibility()
        {
            //Check if the notification shouldn't show the extra close buttons
            bool HideCloseAllButton = false;
            bool HideCloseOneButton = false;
            Notification cn = CurrentNotification;

            // Column 2 holds close-one, column 3 is an 8-pixel gap, and column 4 holds close-all.
            // Widths of 0 hide a button. The gap collapses whenever either button is hidden.
            if (cn.ShowCloseBtns == false)
            {
                HideCloseAllButton = true;
                HideCloseOneButton = true;
            }
            //Check if we should hide the close all button
            //this will only work if only one notification is stored
            else if (HideCloseAllButtonAutomatically == true)
            {
                // With automatic hiding on, close-all is shown only while at least one earlier
                // notification is stacked.
                HideCloseAllButton = (PreviousNotifications.Count <= 0);
            }

            // Show or hide the Close All and Close One Buttons
            if (HideCloseAllButton == true)
            {
                // The close-all button is hidden by shrinking its column to zero instead of
                // removing the control.
                tblMain.ColumnStyles[4] = new ColumnStyle(SizeType.Absolute, 0);
            }
            else
            {
                tblMain.ColumnStyles[4] = new ColumnStyle(SizeType.Absolute, this.IconSize);
            }

            if (HideCloseOneButton == true)
            {
                tblMain.ColumnStyles[2] = new ColumnStyle(SizeType.Absolute, 0);
            }
            else
            {
                tblMain.ColumnStyles[2] = new ColumnStyle(SizeType.Absolute, this.IconSize);
            }

            //Removing the gap between Close One and Two buttons
            //This is all conditional so I didn't hide the 3rd cell
            //there is some problems with doing that.
            if ((HideCloseAllButton == true) || (HideCloseOneButton == true))
            {
                tblMain.ColumnStyles[3] = new ColumnStyle(SizeType.Absolute, 0);
            }
            else
            {
                tblMain.ColumnStyles[3] = new ColumnStyle(SizeType.Absolute, 8);
            }

        }

        /// <summary>
        /// Slides up this notification bar to close it.
        /// </summary>
        void AnimatedHide()
        {
            //cannot run two animation at once
            if (_isAnimating == true || this.Visible == false)
            {
                return;
            }

            _isAnimating = true;

            //AnimateWindow method is being used here, more info on this method can be found at 
            //http:;msdn.microsoft.com/en-us/library/dd145115.aspx the parameter value also comes from the above link

            // Hide Windows
            int Flags = 0;
            //This flag means to hide the window
            Flags |= AW_HIDE;
            //speed is represented in milliseconds (half a second = 500)

            //The rotation amount. This is expected by the AnimateWindow method which expects
            //a constant to be compared. There are 8 directions through 360 degrees so eight directions and
            //each index into the dirmap is the value to increment Flags by.
            int rotation = 270; //Bottom to top
            // (270 % 360) / 45 = 6, so dirmap[6] = AW_VER_NEGATIVE is added. With AW_HIDE that
            // gives 0x00010008, a hide that slides from bottom to top.
            Flags |= dirmap[((rotation % 360) / 45)];

            //start the animation by sending it to the window
            bool success = AnimateWindow(this.Handle, AnimationDelay, Flags);

            //If the animation was aborted we don't want to run through any of this.
            if (isAnimating == false)
            {
                return;
            }

            // This runs only when no close was requested during the slide-up. Buffered notes are
            // then re-added, which shows the bar again. If a close-one or close-all was requested,
            // the buffered notes are dropped.
            if ((CloseAllWhenAnimationFinished == false) && (CloseOneWhenAnimationFinished == false))
            {
                // Check to see if there are any Notifications in the add buffer so they aren't lost with the clear.
                List<Notification> buffer = AddNotificationBuffer;

                FinishHidingNotificationBar();

                //Add notifications back and the show occurs which will trigger the storing of all of them.
                foreach (Notification note in buffer)
                {
                    // The bar is hidden at this point, so the first re-added note shows it again
                    // and later ones are buffered or stacked as usual.
                    AddCustomNotification(note);
                }
            }
            else
            {
                FinishHidingNotificationBar();
            }
            //Do not mess with setting 'isAnimating' here, it is already being handled.
        }

        #endregion
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.lblCloseAll = new DevComponents.DotNetBar.LabelX();
            this.lblNotificationIcon = new DevComponents.DotNetBar.LabelX();
            this.lblNotification = new DevComponents.DotNetBar.LabelX();
            this.lblCloseOne = new DevComponents.DotNetBar.LabelX();
            this.tblMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tblMain
            // 
            this.tblMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tblMain.BackColor = System.Drawing.SystemColors.Control;
            this.tblMain.ColumnCount = 5;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tblMain.Controls.Add(this.lblCloseAll, 4, 0);
            this.tblMain.Controls.Add(this.lblNotificationIcon, 0, 0);
            this.tblMain.Controls.Add(this.lblNotification, 1, 0);
            this.tblMain.Controls.Add(this.lblCloseOne, 2, 0);
            this.tblMain.Location = new System.Drawing.Point(1, 1);
            this.tblMain.Margin = new System.Windows.Forms.Padding(0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 1;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Size = new System.Drawing.Size(598, 34);
            this.tblMain.TabIndex = 0;
            // 
            // lblCloseAll
            // 
            this.lblCloseAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCloseAll.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCloseAll.ImageTextSpacing = 0;
            this.lblCloseAll.Location = new System.Drawing.Point(566, 0);
            this.lblCloseAll.Margin = new System.Windows.Forms.Padding(0);
            this.lblCloseAll.Name = "lblCloseAll";
            this.lblCloseAll.Size = new System.Drawing.Size(32, 32);
            this.lblCloseAll.TabIndex = 4;
            this.lblCloseAll.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblCloseAll_MouseDown);
            this.lblCloseAll.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblCloseAll_MouseUp);
            this.lblCloseAll.MouseEnter += new System.EventHandler(this.lblCloseAll_MouseEnter);
            this.lblCloseAll.MouseLeave += new System.EventHandler(this.lblCloseAll_MouseLeave);
            // 
            // lblNotificationIcon
            // 
            this.lblNotificationIcon.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNotificationIcon.ImageTextSpacing = 0;
            this.lblNotificationIcon.Location = new System.Drawing.Point(0, 0);
            this.lblNotificationIcon.Margin = new System.Windows.Forms.Padding(0);
            this.lblNotificationIcon.Name = "lblNotificationIcon";
            this.lblNotificationIcon.Size = new System.Drawing.Size(32, 32);
            this.lblNotificationIcon.TabIndex = 3;
            // 
            // lblNotification
            // 
            this.lblNotification.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNotification.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblNotification.Location = new System.Drawing.Point(32, 0);
            this.lblNotification.Margin = new System.Windows.Forms.Padding(0);
            this.lblNotification.Name = "lblNotification";
            this.lblNotification.Size = new System.Drawing.Size(494, 32);
            this.lblNotification.TabIndex = 1;
            this.lblNotification.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblCloseOne
            // 
            this.lblCloseOne.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCloseOne.ImageTextSpacing = 0;
            this.lblCloseOne.Location = new System.Drawing.Point(526, 0);
            this.lblCloseOne.Margin = new System.Windows.Forms.Padding(0);
            this.lblCloseOne.Name = "lblCloseOne";
            this.lblCloseOne.Size = new System.Drawing.Size(32, 32);
            this.lblCloseOne.TabIndex = 2;
            this.lblCloseOne.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblCloseOne_MouseDown);
            this.lblCloseOne.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblCloseOne_MouseUp);
            this.lblCloseOne.MouseEnter += new System.EventHandler(this.lblCloseOne_MouseEnter);
            this.lblCloseOne.MouseLeave += new System.EventHandler(this.lblCloseOne_MouseLeave);
            // 
            // NotificationBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.tblMain);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "NotificationBar";
            this.Size = new System.Drawing.Size(600, 36);
            this.tblMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Constant used in the AnimateWindow method FLAGS parameter to slide left to right.
        /// </summary>
        const int AW_HOR_POSITIVE = 0x00000001;
        /// <summary>
        /// Constant used in the AnimateWindow method FLAGS parameter to slide right to left.
        /// </summary>
        const int AW_HOR_NEGATIVE = 0x00000002;
        /// <summary>
        /// Constant used in the AnimateWindow method FLAGS parameter for opening dialog.
        /// Window needs to have same dimensions to use this constant.
        /// </summary>
        const int AW_VER_POSITIVE = 0x00000004;
        /// <summary>
        /// Constant used in the AnimateWindow method FLAGS parameter for closing dialog.
        /// Window needs to have same dimensions to use this constant.
        /// </summary>
        const int AW_VER_NEGATIVE = 0x00000008;
        /// <summary>
        /// Used by the AnimateWindow call.
        /// </summary>
        const int AW_HIDE = 0x00010000;

        /// <summary>
        /// Shows the window, or hides it with AW_HIDE, at once: the Windows slide call is not
        /// there under Mono.
        /// </summary>
        /// <param name="handle">handle to window that is being animated</param>
        /// <param name="msec">length of time to run the animation in milliseconds</param>
        /// <param name="flags">the animation direction flags, optionally combined with AW_HIDE</param>
        /// <returns>true if the window was found</returns>
        static bool AnimateWindow(System.IntPtr handle, int msec, int flags)
        {
            Control c = Control.FromHandle(handle);
            if (c == null)
                return false;
            c.Visible = (flags & AW_HIDE) == 0;
            return true;
        }

        /// <summary>
        /// direction flags for each slide direction - based upon mapping of 0..7:
        /// 0 = E
        /// 1 = SE
        /// 2 = S
        /// 3 = SW
        /// 4 = W
        /// 5 = NW
        /// 6 = N
        /// 7 = NE
        /// </summary>
        static int[] dirmap = new int[] {
				AW_HOR_POSITIVE,
				AW_HOR_POSITIVE | AW_VER_POSITIVE,
				AW_VER_POSITIVE,
				AW_VER_POSITIVE | AW_HOR_NEGATIVE,
				AW_HOR_NEGATIVE,
				AW_HOR_NEGATIVE | AW_VER_NEGATIVE,
				AW_VER_NEGATIVE,
				AW_VER_NEGATIVE | AW_HOR_POSITIVE,
			};
        private DevComponents.DotNetBar.LabelX lblCloseAll;
        private DevComponents.DotNetBar.LabelX lblNotificationIcon;
        private DevComponents.DotNetBar.LabelX lblNotification;
        private DevComponents.DotNetBar.LabelX lblCloseOne;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
