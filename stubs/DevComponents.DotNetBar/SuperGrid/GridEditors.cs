// Stand-in for the DotNetBar SuperGrid library: the cell editors, each a plain WinForms control.
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.SuperGrid
{
    /// <summary>How the grid edits a cell: through a hosted control, or by acting on a click.</summary>
    public interface IGridCellEditControl
    {
        object EditorValue { get; set; }
        GridCell EditorCell { get; set; }
        event EventHandler EditorValueChanged;
    }

    /// <summary>Editors that change the value when the cell is clicked instead of showing a control.</summary>
    internal interface IClickEditor
    {
        void ClickEdit(GridCell cell);
    }

    /// <summary>Editors that only show the value.</summary>
    internal interface IReadOnlyEditor { }

    public class GridTextBoxXEditControl : TextBox, IGridCellEditControl
    {
        public GridTextBoxXEditControl() { BorderStyle = BorderStyle.FixedSingle; }
        public object EditorValue { get => Text; set => Text = value?.ToString() ?? ""; }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged;
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); EditorValueChanged?.Invoke(this, e); }
    }

    public class GridLabelXEditControl : Label, IGridCellEditControl, IReadOnlyEditor
    {
        public object EditorValue { get => Text; set => Text = value?.ToString() ?? ""; }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged { add { } remove { } }
    }

    public class GridLabelEditControl : GridLabelXEditControl { }

    public class GridImageEditControl : PictureBox, IGridCellEditControl, IReadOnlyEditor
    {
        public object EditorValue { get => Image; set => Image = value as Image; }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged { add { } remove { } }
    }

    public class GridCheckBoxXEditControl : CheckBox, IGridCellEditControl, IClickEditor
    {
        public object EditorValue { get => Checked; set => Checked = value is bool b ? b : value is string s && bool.TryParse(s, out bool p) && p; }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged;
        protected override void OnCheckedChanged(EventArgs e) { base.OnCheckedChanged(e); EditorValueChanged?.Invoke(this, e); }

        void IClickEditor.ClickEdit(GridCell cell)
        {
            EditorCell = cell;
            EditorValue = cell.Value;
            Checked = !Checked;
            cell.Value = Checked;
        }
    }

    public class GridIntegerInputEditControl : NumericUpDown, IGridCellEditControl
    {
        public GridIntegerInputEditControl() { Minimum = int.MinValue; Maximum = int.MaxValue; DecimalPlaces = 0; }
        public object EditorValue
        {
            get => (int)Value;
            set { try { Value = Convert.ToDecimal(value ?? 0, CultureInfo.CurrentCulture); } catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentOutOfRangeException) { Value = 0; } }
        }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged;
        protected override void OnValueChanged(EventArgs e) { base.OnValueChanged(e); EditorValueChanged?.Invoke(this, e); }
    }

    public class GridDoubleInputEditControl : NumericUpDown, IGridCellEditControl
    {
        public GridDoubleInputEditControl() { Minimum = decimal.MinValue; Maximum = decimal.MaxValue; DecimalPlaces = 3; }
        public object EditorValue
        {
            get => (double)Value;
            set { try { Value = Convert.ToDecimal(value ?? 0, CultureInfo.CurrentCulture); } catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentOutOfRangeException) { Value = 0; } }
        }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged;
        protected override void OnValueChanged(EventArgs e) { base.OnValueChanged(e); EditorValueChanged?.Invoke(this, e); }
    }

    public class GridComboBoxExEditControl : ComboBox, IGridCellEditControl
    {
        public GridComboBoxExEditControl() { }
        public GridComboBoxExEditControl(IEnumerable dataSource) { DataSource = dataSource; }

        /// <summary>The chosen item, or the typed text when no item is chosen.</summary>
        public object EditorValue
        {
            get => SelectedIndex >= 0 ? SelectedItem : Text;
            set
            {
                int i = value == null ? -1 : Items.IndexOf(value);
                if (i < 0 && value != null)
                    for (int k = 0; k < Items.Count && i < 0; k++)
                        if (GetItemText(Items[k]) == value.ToString()) i = k;
                if (i >= 0) SelectedIndex = i;
                else if (DropDownStyle != ComboBoxStyle.DropDownList) Text = value?.ToString() ?? "";
                else SelectedIndex = -1;
            }
        }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged;
        protected override void OnSelectedIndexChanged(EventArgs e) { base.OnSelectedIndexChanged(e); EditorValueChanged?.Invoke(this, e); }
        protected override void OnTextUpdate(EventArgs e) { base.OnTextUpdate(e); EditorValueChanged?.Invoke(this, e); }
    }

    public class GridButtonXEditControl : Button, IGridCellEditControl, IClickEditor
    {
        private readonly ToolTip tip = new ToolTip();
        private string tooltip;

        public string Tooltip { get => tooltip; set { tooltip = value; tip.SetToolTip(this, value); } }
        public object EditorValue { get => Text; set => Text = value?.ToString() ?? ""; }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged { add { } remove { } }

        void IClickEditor.ClickEdit(GridCell cell)
        {
            EditorCell = cell;
            OnClick(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing) { if (disposing) tip.Dispose(); base.Dispose(disposing); }
    }

    public class GridColorPickerEditControl : Button, IGridCellEditControl, IClickEditor
    {
        private Color color = Color.Empty;
        public object EditorValue { get => color; set => color = value is Color c ? c : Color.Empty; }
        public GridCell EditorCell { get; set; }
        public event EventHandler EditorValueChanged;

        /// <summary>Lets the user pick a colour for the cell.</summary>
        void IClickEditor.ClickEdit(GridCell cell)
        {
            EditorCell = cell;
            EditorValue = cell.Value;
            // This stub opens the standard WinForms ColorDialog modally. DotNetBar's editor is
            // instead a colour picker button with its own drop-down palette.
            using (var dlg = new ColorDialog { Color = color, FullOpen = true })
            {
                if (dlg.ShowDialog(cell.SuperGrid?.FindForm()) != DialogResult.OK) return;
                color = dlg.Color;
            }
            EditorValueChanged?.Invoke(this, EventArgs.Empty);
            cell.Value = color;
        }
    }
}
