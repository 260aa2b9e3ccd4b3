using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IXRARIX.Project;


namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
	/// <summary>
	/// This is the GUID Property
	/// </summary>
	public partial class GuidProperty : BaseProperty
	{
		#region Private Variables

		/// <summary>
		/// This is the last recorded length of the
		/// text box
		/// </summary>
		int lastLength;
		/// <summary>
		/// This holds the identifier that a click copies. It can differ from what txtValue shows.
		/// </summary>
		string initialValue = "";
		#endregion

		#region Constructors

		/// <summary>
		/// This is the default constructor.
		/// </summary>
		public GuidProperty()
		{
			// Initialize the child controls
			InitializeComponent();
		}

		/// <summary>
		/// This is the constructor for the GuidProperty control.
		/// </summary>
		/// <param name="designer">A reference to the base designer.</param>
		/// <param name="propDesc">A reference to the property description object.</param>
		/// <param name="obj">The currently selected object.</param>
		/// <param name="forceReadOnly">This flag determines if this control is forced readonly.</param>
		public GuidProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
		{
			// Initialize the child controls
			InitializeComponent();

			// Apply the look and feel
			Project.Project.Instance.settings.ThemeControl(txtValue);

			// Set the area for the label
			ApplyLabel(MyProperty.Name);

			// Set the tool tip
			toolTip1.SetToolTip(this.txtValue, MyProperty.ToolTip);

			// Determine if this PropertyDescriptor is readonly
			txtValue.Enabled = !MyProperty.ReadOnly;
			// Each tick only records the current text length.
			tmrResize.Enabled = true;
			// The click handler is attached to this control and its label, not to txtValue.
			this.MouseDown += TxtValue_MouseDown;
			lblLabel.MouseDown += TxtValue_MouseDown;
		}

		private void TxtValue_MouseDown(object sender, MouseEventArgs e)
		{
			// This copies the identifier last rendered, not the text in txtValue.
			if (!string.IsNullOrEmpty(initialValue))
				Clipboard.SetText(initialValue);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// This function will set the Label Width of this control to match the rest of the controls in the PropertyPanel.
		/// </summary>
		/// <param name="lblWidth">The preferred label width.</param>
		public override void SetLabelWidth(int lblWidth)
		{
			// Call the base class
			base.SetLabelWidth(lblWidth);

			// Set the position and size of the panel based on the label width
			panel1.Location = new Point(lblWidth, panel1.Location.Y);
			// For example, with Width 452 and a label width of 192, the panel gets 260 minus
			// rightPadding.
			panel1.Width = Width - lblWidth - rightPadding;
		}

		/// <summary>
		/// This function is used to put the decisions on how the value is to be displayed to this class
		/// instead of the propertygrid PropertyDescriptor.  This can better control how the PropertyDescriptor
		/// looks instead of using Editors and Converters.
		/// </summary>
		/// <param name="value">The object that the user has set to this property.</param>
		/// <param name="allSelectionsTheSame">
		/// This flag determines if all the selections are the same type and value or not.  If they aren't then
		/// the user can not edit the value of the property, neither can we get the current value of the object.
		/// </param>
		public override void RenderPropertyValue(Object value, bool allSelectionsTheSame)
		{
			// Call the base class
			base.RenderPropertyValue(value, allSelectionsTheSame);

			initialValue = MyProperty.Value.ToString();
			// The shown identifier comes from the first selected object's defaultValue, not from
			// the value argument.
			if (allSelectionsTheSame)
			{
				//default value is an Id object
				initialValue = MyProperty.PropertyObjects[0].defaultValue.ToString();
				// Set the initial values
				txtValue.Text = initialValue;
			}
			else
			{
				initialValue = "";
				// Set the text
				txtValue.Text = "[...]";
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// This function is used to size the contents of the form.
		/// </summary>
		/// <param name="sender">A reference to the object that sent the event.</param>
		/// <param name="e">A reference to the event that called this function.</param>
		private void StringProperty_Resize(object sender, System.EventArgs e)
		{
			// txtValue takes the panel's width before the panel is resized, so the text box uses
			// the width from the previous layout. For example, with Width 452 and panel Left 192,
			// the panel becomes 452 - 195 = 257 wide.
			int border = 3;

			// Position
			txtValue.Left = 0;
			txtValue.Width = panel1.Width;
			panel1.Width = this.Width - (panel1.Left + border);
		}

		/// <summary>
		/// This function is used to record the current length of the text.
		/// </summary>
		/// <param name="sender">A reference to the object that sent the event.</param>
		/// <param name="e">A reference to the event that called this function.</param>
		private void tmrResize_Tick(object sender, System.EventArgs e)
		{
			if (txtValue.Text.Length != lastLength)
			{
				lastLength = txtValue.Text.Length;
			}
		}

		#endregion
	}
}
