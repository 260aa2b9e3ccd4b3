using System;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevComponents.DotNetBar.Controls;

using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;


namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
	/// <summary>
	/// This user control is used to edit the relay zone information (line, feed, dimming type, poles and
	/// emergency) of the selected objects.
	/// </summary>
	public partial class RelayZoneProperty : BaseProperty
	{
		#region Public Variables

		/// <summary>
		/// This is the relay zone information that was originally set from the current selection object.
		/// </summary>
		public RelayZoneInfo InitialValue;

		/// <summary>
		/// This is the relay zone information that was set by the user input but has 
		/// not been set to the selected object.
		/// </summary>
		public RelayZoneInfo CurrentValue;

		#endregion

		#region Private Variables

		/// <summary>
		/// This timer is used to stop the user from firing a property change event 
		/// every time they alter the input box.
		/// </summary>
		private Timer inputTimer;

		/// <summary>
		/// This flag is used to determine if the controls can raise events or not.
		/// </summary>
		private bool _EnableEvents;

		#endregion

		#region Constructors

		/// <summary>
		/// This is the empty constructor for this form.  This function initializes all the child controls.
		/// </summary>
		public RelayZoneProperty()
		{
			// Initialize all the child controls
			InitializeComponent();
		}

		/// <summary>
		/// This is the constructor for the RelayZoneProperty control.
		/// </summary>
		/// <param name="designer">A reference to the base designer.</param>
		/// <param name="propDesc">A reference to the property description object.</param>
		/// <param name="obj">The currently selected object.</param>
		/// <param name="forceReadOnly">This flag determines if this control is to be forced readonly.</param>
		public RelayZoneProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
		{
			// Initialize all the child controls
			InitializeComponent();

			// Add the values for the dimming and poles combo boxes
			FillDimmingAndPoles();
			// Event handlers are not attached yet, because EnableEvents starts false, so choosing
			// the default entries here does not count as a user edit.
			cmboDimming.SelectedIndex = 0;
			cmboPoles.SelectedIndex = 0;

			// Set up the look and feel
			ApplySettings();

			// Set up the input timer
			inputTimer = new Timer();
			// Each keystroke restarts this timer, so line and feed text is saved only after typing
			// pauses for the interval.
			inputTimer.Interval = TimerInterval;
			inputTimer.Tick += new System.EventHandler(this.InputTimer_Tick);
		}

		/// <summary>
		/// Fills the dimming combo box with the dimming types and the poles combo box with 1 to 3.
		/// </summary>
		private void FillDimmingAndPoles()
		{
			cmboDimming.Items.Clear();
			cmboDimming.Items.AddRange(RelayZoneInfo.DimmingTypes);
			cmboPoles.Items.Clear();
			for (int i = 1; i <= 3; i++)
			{
				// The poles entries must stay the strings "1" to "3". RenderPropertyValue finds
				// the entry by info.Poles.ToString(), and the poles handler parses the text back
				// to a number.
				cmboPoles.Items.Add(i.ToString());
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// This flag is used to determine if the controls can raise events or not.
		/// </summary>
		public bool EnableEvents
		{
			get
			{
				return this._EnableEvents;
			}
			set
			{
				// The guard stops the handlers from being attached twice. A second += would run
				// each handler twice per change.
				if ((value == true) && (_EnableEvents == false))
				{
					_EnableEvents = true;

					// Enable the register events
					chkRelayZone.CheckValueChanged				+= chkRelayZone_CheckValueChanged;
					txtLine.TextChanged							+= txt_TextChanged;
					txtFeed.TextChanged							+= txt_TextChanged;
					chkEmergency.CheckValueChanged				+= chkEmergency_CheckValueChanged;
					cmboDimming.SelectedValueChanged			+= cmboDimming_SelectedValueChanged;
					cmboPoles.SelectedValueChanged				+= cmboPoles_SelectedValueChanged;
				}
				else if ((value == false) && (_EnableEvents == true))
				{
					_EnableEvents = false;

					// Disable the register events
					chkRelayZone.CheckValueChanged				-= chkRelayZone_CheckValueChanged;
					txtLine.TextChanged							-= txt_TextChanged;
					txtFeed.TextChanged							-= txt_TextChanged;
					chkEmergency.CheckValueChanged				-= chkEmergency_CheckValueChanged;
					cmboDimming.SelectedValueChanged			-= cmboDimming_SelectedValueChanged;
					cmboPoles.SelectedValueChanged				-= cmboPoles_SelectedValueChanged;
				}
			}
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// This function is used to apply the current settings to this form.
		/// </summary>
		private void ApplySettings()
		{
			// Apply the settings to the panel
			foreach (var item in pnlMain.Controls)
			{
				Control ctrl = item as Control;
				if (ctrl != null)
					Project.Project.Instance.settings.ThemeAllControls(ctrl);
			}

			// This runs after theming so these back colours are the ones that stay.
			lblDimming.BackColor			= Color.Transparent;
			lblFeed.BackColor				= Color.Transparent;
			lblLabel.BackColor				= Color.Transparent;
			lblLine.BackColor				= Color.Transparent;
			lblPoles.BackColor				= Color.Transparent;
			chkRelayZone.BackColor			= Color.Transparent;
			chkEmergency.BackColor			= Color.Transparent;
		}

		#endregion

		#region Overrides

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
		public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
		{
			// Call the base class
			base.RenderPropertyValue(value, allSelectionsTheSame);

			// If they are not all the same, then we can't change anything
			if (!allSelectionsTheSame)
			{
				// With a mixed selection, each control shows a placeholder and then ends disabled,
				// including chkRelayZone. EnableEvents is not turned on by this path.
				foreach (var item in pnlMain.Controls)
				{
					Control ctrl = item as Control;
					if (ctrl != null)
					{
						TextBoxX txtBox = ctrl as TextBoxX;
						if (txtBox != null)
						{
							txtBox.Enabled = true;
							txtBox.Text = "[...]";
						}
						else
						{
							CheckBoxX chkBox = ctrl as CheckBoxX;
							if (chkBox != null)
							{
								chkBox.Enabled = true;
								chkBox.Checked = false;
							}
							else
							{
								ComboBoxEx cmb = ctrl as ComboBoxEx;
								if (cmb != null)
								{
									cmb.Enabled = true;
									cmb.Items.Clear();
									cmb.Items.Add("[...]");
									cmb.SelectedIndex = 0;
								}
							}
						}
						ctrl.Enabled = false;
					}
				}

				return;
			}

			// Restore the dimming and poles lists and re-enable the controls if a mixed selection
			// replaced and disabled them. Events are off while the lists are refilled, so the stale
			// value is not saved; they are turned on again at the end.
			if (cmboDimming.Items.Contains("[...]") || cmboPoles.Items.Contains("[...]"))
			{
				EnableEvents = false;
				FillDimmingAndPoles();
				foreach (Control ctrl in pnlMain.Controls)
					ctrl.Enabled = true;
			}

			// Any value that is not a RelayZoneInfo, including null, is shown as "not a relay
			// zone".
			RelayZoneInfo info = value as RelayZoneInfo;

			if (info != null)
			{
				// Each side gets its own DeepCopy so that HasPropertyChanges can compare the
				// edited value against the last saved one.
				InitialValue			= info.DeepCopy();
				CurrentValue			= info.DeepCopy();

				// Set the relay zone flag
				chkRelayZone.Checked		= true;

				// Set the line
				txtLine.Text				= info.Line;

				// Set the feed
				txtFeed.Text				= info.Feed;

				// Set the emergency
				chkEmergency.Checked		= info.Emergency;

				// Set the dimming index
				int index					= cmboDimming.Items.IndexOf(info.Dimming);
				// A dimming value not in the list shows the first entry. CurrentValue still holds
				// the original Dimming string until the user picks a dimming type.
				if (index >= 0)
				{
					cmboDimming.SelectedIndex = index;
				}
				else
				{
					cmboDimming.SelectedIndex = 0;
				}

				// Set the index of poles
				index						= cmboPoles.Items.IndexOf(info.Poles.ToString());
				// Poles outside 1 to 3 display as "1". For example, a stored 5 stays 5 in
				// CurrentValue until the poles combo changes.
				if (index >= 0)
				{
					cmboPoles.SelectedIndex = index;
				}
				else
				{
					cmboPoles.SelectedIndex = 0;
				}
			}
			else
			{
				// This is the original and current value.
				InitialValue			= null;
				CurrentValue			= null;

				// Clear the relay zone flag
				chkRelayZone.Checked		= false;

				// Force the code to reload the enable / disabled properties
				UpdatedRelayZoneCheckbox();
			}

			// This is turned on last, so filling the controls above while events are off does not
			// write anything back.
			EnableEvents = true;
		}

		#endregion

		#region Events

		/// <summary>
		/// This event fires when the user checks or un-checks this box
		/// </summary>
		/// <param name="sender">A reference to the object that sent this event.</param>
		/// <param name="e">A reference to the event that called this function.</param>
		private void chkRelayZone_CheckValueChanged(object sender, EventArgs e)
		{
			// Stop the timer just in case it is running
			inputTimer.Stop();

			// If the user has unchecked this box then we need to set the current value to null
			if (chkRelayZone.Checked)
			{
				// Create a new default set up
				CurrentValue						= new RelayZoneInfo();
			}
			else
			{
				// Set the current value to null
				CurrentValue						= null;
			}

			// Handle the UI
			UpdatedRelayZoneCheckbox();

			// Force the system to change so it displays the correct value
			this.ValueChanged = true;
			// ValueChanged must be set first, because HasPropertyChanges saves only when this flag
			// is set and the values differ.
			this.HasPropertyChanges();
		}

		/// <summary>
		/// This function is used to update the UI based on the check box events.
		/// </summary>
		private void UpdatedRelayZoneCheckbox()
		{
			// Store
			bool storeValue = EnableEvents;
			// Events are suspended so that clearing the inputs below does not run the handlers and
			// overwrite CurrentValue. The previous state is restored at the end rather than forced
			// on, because RenderPropertyValue calls this before it enables events.
			EnableEvents = false;

			// If this is not a relay zone, clear and disable the inputs
			if (!chkRelayZone.Checked)
			{
				foreach (var item in pnlMain.Controls)
				{
					Control ctrl = item as Control;
					if ((ctrl != null) && (ctrl != chkRelayZone))
					{
						TextBoxX txtBox = ctrl as TextBoxX;
						if (txtBox != null)
						{
							txtBox.Enabled = true;
							txtBox.Text = "";			// Don't want [...] here as no value is set
						}
						else
						{
							CheckBoxX chkBox = ctrl as CheckBoxX;
							if (chkBox != null)
							{
								chkBox.Enabled = true;
								chkBox.Checked = false;
							}
							else
							{
								ComboBoxEx cmb = ctrl as ComboBoxEx;
								if (cmb != null)
								{
									cmb.Enabled = true;
									cmb.SelectedIndex = 0;		// Don't want [...] here as no value is set
								}
							}
						}
						ctrl.Enabled = false;
					}
				}
			}
			else
			{
				foreach (var item in pnlMain.Controls)
				{
					Control ctrl = item as Control;
					if ((ctrl != null) && (ctrl != chkRelayZone))
					{
						ctrl.Enabled = true;
					}
				}
			}

			EnableEvents = storeValue;
		}

		/// <summary>
		/// This function is used to fire when the user updates the emergency check box.
		/// </summary>
		/// <param name="sender">A reference to the object that sent this event.</param>
		/// <param name="e">A reference to the event that called this function.</param>
		private void chkEmergency_CheckValueChanged(object sender, EventArgs e)
		{
			// Changes are ignored while the item is not a relay zone. Line and feed are taken now
			// and the timer is stopped, so pending typed text is saved with this change instead of
			// waiting for the pause.
			if (CurrentValue != null)
			{
				inputTimer.Stop();
				CurrentValue.Emergency		= chkEmergency.Checked;
				CurrentValue.Line			= txtLine.Text;
				CurrentValue.Feed			= txtFeed.Text;
				this.ValueChanged			= true;
				this.HasPropertyChanges();
			}
		}

		/// <summary>
		/// This function is used to fire when the user updates the dimming combo box.
		/// </summary>
		/// <param name="sender">A reference to the object that sent this event.</param>
		/// <param name="e">A reference to the event that called this function.</param>
		private void cmboDimming_SelectedValueChanged(object sender, EventArgs e)
		{
			if (CurrentValue != null)
			{
				inputTimer.Stop();
				CurrentValue.Dimming		= cmboDimming.Text;
				CurrentValue.Line			= txtLine.Text;
				CurrentValue.Feed			= txtFeed.Text;
				this.ValueChanged			= true;
				this.HasPropertyChanges();
			}
		}

		private void cmboPoles_SelectedValueChanged(object sender, EventArgs e)
		{
			if (CurrentValue != null)
			{
				inputTimer.Stop();
				int num = 1;
				int.TryParse(cmboPoles.Text, out num);
				CurrentValue.Poles		= num;
				CurrentValue.Line			= txtLine.Text;
				CurrentValue.Feed			= txtFeed.Text;
				this.ValueChanged			= true;
				this.HasPropertyChanges();
			}
		}

		/// <summary>
		/// This event fires whenever the user updates the text within the textbox.  It starts
		/// a timer to then update the datapoint value.
		/// </summary>
		/// <param name="sender">A reference to the object that sent this event.</param>
		/// <param name="e">A reference to the event that called this function.</param>
		private void txt_TextChanged(object sender, System.EventArgs e)
		{
			// Stopping before starting restarts the countdown from zero. Continuous typing
			// therefore never reaches a tick.
			inputTimer.Stop();
			inputTimer.Start();
		}

		/// <summary>
		/// This event fires after the timer has run for a certain amount of time.  At this point
		/// we update the datapoint value.
		/// </summary>
		/// <param name="sender">A reference to the object that sent this event.</param>
		/// <param name="e">A reference to the event that called this function.</param>
		private void InputTimer_Tick(object sender, System.EventArgs e)
		{
			if (CurrentValue != null)
			{
				// Stopping here makes one pause produce one save.
				inputTimer.Stop();

				if ((CurrentValue.Line != txtLine.Text) || (CurrentValue.Feed != txtFeed.Text))
				{
					CurrentValue.Line			= txtLine.Text;
					CurrentValue.Feed			= txtFeed.Text;
				}

				// The flag is set even when the text is unchanged. HasPropertyChanges still saves
				// nothing unless CurrentValue differs from InitialValue.
				this.ValueChanged = true;
				this.HasPropertyChanges();
			}
		}

		#endregion

		#region Functions

		/// <summary>
		/// This function is used to determine if the property value has been changed.
		/// </summary>
		public override bool HasPropertyChanges()
		{
			// A save needs both a real difference and a user edit. Setting the controls alone does
			// not save.
			if ((!RelayZoneInfo.Matches(this.InitialValue, this.CurrentValue)) && (this.ValueChanged == true))
			{
				this.SaveToSelectedObjects(this.CurrentValue);

				if (CurrentValue != null)
				{
					// InitialValue moves to the saved value, so repeated calls do not save the
					// same change again.
					InitialValue = CurrentValue.DeepCopy();
				}
				else
				{
					InitialValue = null;
				}

				this.ValueChanged = false;
				return true;
			}

			return false;
		}

		/// <summary>
		/// This function is used to put the control back in its correct state so that it can be
		/// used next time after exiting.
		/// </summary>
		public override void Clear()
		{
			// Events are turned off first so the flush below cannot be followed by further handler
			// calls during teardown.
			this.EnableEvents = false;

			{
				// If a typing pause is still pending, it is flushed now so the last typed line and
				// feed are saved rather than lost. InputTimer_Tick does not use its arguments.
				if (inputTimer.Enabled)
				{
					inputTimer.Stop();
					InputTimer_Tick(null, null);
				}
			}
		}

		#endregion
	}
}
