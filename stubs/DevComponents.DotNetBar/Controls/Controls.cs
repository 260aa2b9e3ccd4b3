// Stand-in for the DotNetBar UI library: the DotNetBar.Controls controls (check box, combo box, text
// box, slider, line, list view, masked text box, progress bars, data grid, warning box) built on
// their WinForms twins.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    /// <summary>A check box whose value can also be read as CheckValue.</summary>
    public class CheckBoxX : CheckBox
    {
        private CheckState _raised;

        public CheckBoxX()
        {
            CheckStateChanged += (s, e) => RaiseCheckValueChanged();
            CheckedChanged += (s, e) => RaiseCheckValueChanged();
        }

        private void RaiseCheckValueChanged()
        {
            if (_raised == CheckState) return;
            _raised = CheckState;
            CheckValueChanged?.Invoke(this, EventArgs.Empty);
        }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public eCheckBoxPosition CheckBoxPosition
        {
            get => CheckAlign == ContentAlignment.MiddleRight ? eCheckBoxPosition.Right : eCheckBoxPosition.Left;
            set => CheckAlign = value == eCheckBoxPosition.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
        }
        public Color TextColor { get => ForeColor; set => ForeColor = value; }
        public event EventHandler CheckValueChanged;

        /// <summary>The check state as a value: "Y" checked, "N" unchecked, null indeterminate.</summary>
        public object CheckValue
        {
            get => CheckState == CheckState.Checked ? "Y" : CheckState == CheckState.Unchecked ? "N" : null;
            set
            {
                if (Equals(value, "Y") || value is bool b && b) CheckState = CheckState.Checked;
                else if (Equals(value, "N") || value is bool c && !c) CheckState = CheckState.Unchecked;
                else CheckState = ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;
            }
        }
    }

    /// <summary>A combo box with a watermark text.</summary>
    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }
        /// <summary>
        /// WatermarkText and WatermarkColor are only stored and never drawn. DotNetBar's ComboBoxEx
        /// shows the watermark while the box is empty.
        /// </summary>
        public string WatermarkText { get; set; }
        public Color WatermarkColor { get; set; } = SystemColors.GrayText;
        public bool FocusHighlightEnabled { get; set; }
        public bool PreventEnterBeep { get; set; }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    /// <summary>A text box with a styled border and a watermark text.</summary>
    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();
        public bool PreventEnterBeep { get; set; }
        public Color DisabledBackColor { get; set; } = Color.Empty;
        /// <summary>
        /// The watermark and focus highlight properties are only stored. This stub draws no
        /// watermark text and does not recolour the box on focus, as DotNetBar's TextBoxX does.
        /// </summary>
        public string WatermarkText { get; set; }
        public Color WatermarkColor { get; set; } = SystemColors.GrayText;
        public bool FocusHighlightEnabled { get; set; }
        public Color FocusHighlightColor { get; set; }
        public bool AutoSelectAll { get; set; }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (!Enabled && !DisabledBackColor.IsEmpty) BackColor = DisabledBackColor;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (PreventEnterBeep && e.KeyChar == '\r' && !Multiline) e.Handled = true;
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (AutoSelectAll) SelectAll();
        }
    }

    /// <summary>A slider with a caption label.</summary>
    public class Slider : Control
    {
        private readonly TrackBar _bar = new TrackBar { TickStyle = TickStyle.None, AutoSize = false, Dock = DockStyle.Fill };
        private readonly Label _label = new Label { Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft, Width = 38 };
        private eSliderLabelPosition _labelPos;

        public Slider()
        {
            Controls.Add(_bar);
            Controls.Add(_label);
            Size = new Size(150, 23);
            _bar.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ValueChanged;
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public int Value { get => _bar.Value; set => _bar.Value = Math.Max(_bar.Minimum, Math.Min(_bar.Maximum, value)); }
        public int Minimum { get => _bar.Minimum; set => _bar.Minimum = value; }
        public int Maximum { get => _bar.Maximum; set => _bar.Maximum = value; }
        public int Step { get => _bar.SmallChange; set => _bar.SmallChange = value; }
        public int LabelWidth { get => _label.Width; set => _label.Width = value; }
        public bool LabelVisible { get => _label.Visible; set => _label.Visible = value; }
        public override string Text { get => _label.Text; set { base.Text = value; _label.Text = value; } }
        public eSliderLabelPosition LabelPosition
        {
            get => _labelPos;
            set { _labelPos = value; _label.Dock = value == eSliderLabelPosition.Right ? DockStyle.Right : value == eSliderLabelPosition.Top ? DockStyle.Top : value == eSliderLabelPosition.Bottom ? DockStyle.Bottom : DockStyle.Left; }
        }
    }

    /// <summary>A straight line across the control.</summary>
    public class Line : Control
    {
        public Line() { SetStyle(ControlStyles.ResizeRedraw, true); ForeColor = SystemColors.ControlDark; }
        public DashStyle DashStyle { get; set; } = DashStyle.Solid;
        public bool VerticalLine { get; set; }
        public int Thickness { get; set; } = 1;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var p = new Pen(ForeColor, Thickness) { DashStyle = DashStyle })
                if (VerticalLine) e.Graphics.DrawLine(p, Width / 2, 0, Width / 2, Height);
                else e.Graphics.DrawLine(p, 0, Height / 2, Width, Height / 2);
        }
    }

    /// <summary>A list view with a styled border.</summary>
    public class ListViewEx : ListView
    {
        /// <summary>
        /// Border is only stored and is not drawn around the list, unlike DotNetBar's ListViewEx.
        /// </summary>
        public ElementStyle Border { get; } = new ElementStyle();
        public Color DisabledBackColor { get; set; } = Color.Empty;
    }

    /// <summary>A masked text box with a watermark text.</summary>
    public class MaskedTextBoxAdv : MaskedTextBox
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        /// <summary>
        /// The watermark is only stored and never shown in the empty box, unlike DotNetBar's
        /// MaskedTextBoxAdv.
        /// </summary>
        public string WatermarkText { get; set; }
        public Color WatermarkColor { get; set; }
    }

    /// <summary>A progress bar.</summary>
    public class ProgressBarX : ProgressBar
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eProgressItemType ProgressType
        {
            get => Style == ProgressBarStyle.Marquee ? eProgressItemType.Marquee : eProgressItemType.Standard;
            set => Style = value == eProgressItemType.Marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
        }
        public new int Value { get => base.Value; set => base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
    }

    /// <summary>A busy indicator (a marquee progress bar while running).</summary>
    public class CircularProgress : ProgressBar
    {
        public CircularProgress() { base.Style = ProgressBarStyle.Marquee; MarqueeAnimationSpeed = 0; SetStyle(ControlStyles.SupportsTransparentBackColor, true); }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public new eDotNetBarStyle Style { get; set; }
        /// <summary>
        /// ProgressColor and ProgressBarType are only stored. The stub shows a WinForms marquee bar
        /// in its own colour rather than DotNetBar's circular indicator.
        /// </summary>
        public Color ProgressColor { get; set; }
        public eCircularProgressType ProgressBarType { get; set; }
        public bool IsRunning { get => MarqueeAnimationSpeed > 0; set => MarqueeAnimationSpeed = value ? 50 : 0; }
        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;
    }

    /// <summary>A data grid view.</summary>
    public class DataGridViewX : DataGridView
    {
    }

    /// <summary>A bar with a message, an image and a close button.</summary>
    public class WarningBox : Control
    {
        private readonly Label _text = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, ImageAlign = ContentAlignment.MiddleLeft };
        private readonly Button _close = new Button { Dock = DockStyle.Right, Width = 24, Text = "x", FlatStyle = FlatStyle.Flat };
        private readonly Timer _timer = new Timer();

        public WarningBox()
        {
            Controls.Add(_text);
            Controls.Add(_close);
            BackColor = Color.FromArgb(255, 255, 225);
            _close.Click += (s, e) => CloseClick?.Invoke(this, EventArgs.Empty);
            _timer.Tick += (s, e) => { _timer.Stop(); Hide(); };
        }

        public event EventHandler CloseClick;
        public override string Text { get => _text.Text; set { base.Text = value; _text.Text = DevComponents.DotNetBar.Markup.Plain(value); } }
        public Image Image { get => _text.Image; set { _text.Image = value; _text.Padding = new Padding(value != null ? value.Width + 4 : 0, 0, 0, 0); } }
        /// <summary>
        /// ColorScheme is only stored, and the background stays the fixed pale yellow set in the
        /// constructor. DotNetBar's WarningBox recolours itself by the chosen scheme.
        /// </summary>
        public eWarningBoxColorScheme ColorScheme { get; set; }
        /// <summary>
        /// No options button exists in this stub, so this value changes nothing. DotNetBar's
        /// WarningBox shows an Options button when it is true.
        /// </summary>
        public bool OptionsButtonVisible { get; set; }
        public bool CloseButtonVisible { get => _close.Visible; set => _close.Visible = value; }

        /// <summary>Seconds after which the box hides itself once shown; 0 keeps it.</summary>
        public int AutoCloseTimeout { get; set; }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            _timer.Stop();
            if (Visible && AutoCloseTimeout > 0) { _timer.Interval = AutoCloseTimeout * 1000; _timer.Start(); }
        }
    }

    /// <summary>Arguments of a scroll value change.</summary>
    public class ScrollValueChangedEventArgs : EventArgs
    {
        public ScrollValueChangedEventArgs(int oldValue, int newValue) { OldValue = oldValue; NewValue = newValue; }
        public int OldValue { get; }
        public int NewValue { get; }
    }
}
