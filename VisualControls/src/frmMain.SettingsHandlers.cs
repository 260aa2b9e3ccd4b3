/*
 * Runs the settings backstage: each setting control carries a PropInfo in its Tag, and its handler
 * writes the edited value into settings.User by reflection. It then reads the value back and
 * pushes it into the control if the stored value differs from what was entered. The Enable* flags
 * guard these handlers: while a flag is false, the handler returns early or is detached, so
 * refilling the controls does not write back into settings. Label highlighting is shared through
 * settingsSelectedPropLbl and settingsMousedOverPropLbl. The shortcut list keeps the key and
 * modifier combos in step with currentShortcutItem, setting isShortcutUpdating while the combos
 * are changed.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.Editors;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Audits;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using IXRARIX.Common;
using IXRARIX.Project;
using LANVATIA.Cloud;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace VisualControls
{
	public partial class frmMain : RibbonForm
	{
		#region BackstageSettings
        /// <summary>
        /// Attaches or detaches the smart room grid and button handlers only on a real change of
        /// state, so setting true twice leaves a single subscription and setting false twice does
        /// not try a second removal. The null checks let the flag be set before the controls exist.
        /// </summary>
        public bool EnableSmartRoomEvents
        {
            get => _EnableSmartRoomEvents;
            set
            {
                if (value && !_EnableSmartRoomEvents)
                {
                    _EnableSmartRoomEvents = true;

                    if (gridSmartRoom != null)
                    {
                        gridSmartRoom.CellValueChanged += gridSmartRoom_CellValueChanged;
                        gridSmartRoom.CellClick += gridSmartRoom_CellClick;
                    }

                    if (btnSRDeleteRowMenuItem != null) btnSRDeleteRowMenuItem.MouseUp += btnSRDeleteRowMenuItem_MouseUp;

                    if (btnSRImport != null) btnSRImport.Click += btnSRImport_Click;

                    if (btnSRExport != null) btnSRExport.Click += btnSRExport_Click;

                    if (btnSRClear != null) btnSRClear.Click += btnSRClear_Click;
                }
                else if (!value && _EnableSmartRoomEvents)
                {
                    _EnableSmartRoomEvents = false;

                    if (gridSmartRoom != null)
                    {
                        gridSmartRoom.CellValueChanged -= gridSmartRoom_CellValueChanged;
                        gridSmartRoom.CellClick -= gridSmartRoom_CellClick;
                    }

                    if (btnSRDeleteRowMenuItem != null) btnSRDeleteRowMenuItem.MouseUp -= btnSRDeleteRowMenuItem_MouseUp;

                    if (btnSRImport != null) btnSRImport.Click -= btnSRImport_Click;

                    if (btnSRExport != null) btnSRExport.Click -= btnSRExport_Click;

                    if (btnSRClear != null) btnSRClear.Click -= btnSRClear_Click;
                }
            }
        }

        /// <summary>
        /// Same pattern as EnableSmartRoomEvents: only a change of state adds or removes the
        /// CellValueChanged handler, so it is never subscribed twice.
        /// </summary>
        public bool EnableAuditEvents
        {
            get => _EnableAuditEvents;
            set
            {
                if (value && !_EnableAuditEvents)
                {
                    _EnableAuditEvents = true;

                    if (gridAudits != null)
                    {
                        gridAudits.CellValueChanged += gridAudits_CellValueChanged;
                    }
                }
                else if (!value && _EnableAuditEvents)
                {
                    _EnableAuditEvents = false;

                    if (gridAudits != null)
                    {
                        gridAudits.CellValueChanged -= gridAudits_CellValueChanged;
                    }
                }
            }
        }

		/// <summary>
		/// Only the checkbox in column 0 matters, and the row's Tag must hold the audit name. A
		/// checked box means enabled, so unchecking adds the name to DisabledAudits and checking
		/// removes it.
		/// </summary>
		private void gridAudits_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            if (e.GridCell.ColumnIndex == 0)
            {
                string _auditName = e.GridCell.GridRow.Tag as string;

                if (_auditName != null)
                {
                    // Scope down
                    bool _enabled;
                    object o = e.GridCell.Value;
                    // A cell value that is not a bool, such as null, leaves the list unchanged.
                    if (o is bool)
					{
                        _enabled = (bool)o;
                    }
                    else
                    {
                        return;
                    }

                    // The current flag is saved and events are switched off while the list is
                    // edited, then the saved value is restored, so the handler never turns events
                    // on if they were off before.
                    bool _enableAuditEvents = EnableAuditEvents;
                    EnableAuditEvents = false;

                    bool _willDisableAudit = !_enabled;

                    // The list is created on first use, so a null list from loaded settings is
                    // handled here.
                    if (IXRARIX.Project.Project.Instance.settings.User.DisabledAudits == null)
                    {
                        IXRARIX.Project.Project.Instance.settings.User.DisabledAudits = new List<string>();
                    }

                    // The Contains checks keep the list free of duplicates: unchecking the same
                    // audit twice adds its name only once.
                    if (_willDisableAudit && !IXRARIX.Project.Project.Instance.settings.User.DisabledAudits.Contains(_auditName))
                    {
                        IXRARIX.Project.Project.Instance.settings.User.DisabledAudits.Add(_auditName);
                    }
                    else if (!_willDisableAudit && IXRARIX.Project.Project.Instance.settings.User.DisabledAudits.Contains(_auditName))
                    {
                        IXRARIX.Project.Project.Instance.settings.User.DisabledAudits.Remove(_auditName);
                    }

                    EnableAuditEvents = _enableAuditEvents;
                }
            }
        }

        /// <summary>
        /// Rebuilds settings.User from defaults and empties the user smart room and smart connect
        /// lists on file. It then refills every backstage control and re-enables the handlers.
        /// </summary>
        private void btnSettingsRestoreDefaults_Click(object sender, EventArgs e)
		{
			// Any answer other than Yes leaves everything untouched.
			if (UI.ShowMessageBox("Restore Defaults?", "Are you sure you want to restore all settings to default values?\r\nThis will remove any shortcuts, custom smart connect and smart rooms you have saved as well.", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes) { return; }

			// The theme is read before settings.User is replaced, because afterwards it would
			// reflect the defaults. SetUITheme is called below only when the previous theme was
			// not Light.
			bool _useLightTheme = settings.User.Theme == ApplicationSettings.UserSettingsSection.Themes.Light;

			// All four handler groups are switched off before the controls are refilled, so the
			// refill does not write the new values back into settings or lists.
			EnableSettingBackstageEvents = false;
            EnableSmartConnectEvents = false;
            EnableSmartRoomEvents = false;
            EnableAuditEvents = false;

			// VisualUserID is the one user field carried across the reset.
			int _visualUserID = settings.User.VisualUserID;

			settings.User = new ApplicationSettings.UserSettingsSection();
            settings.SetUserDefaults();
            settings.User.VisualUserID = _visualUserID;

            // Shortcuts are replaced with a new controller; LoadShortCuts below fills the list
            // from it.
            settings.ShortCuts = new BaseShortcutController();

            // Clear out the user rule lists for smart rooms and smart connect
            currentSmartRoomData = IXRARIX.Project.Project.Instance.JsonRuleLookup.smartRoomUserTypes = new List<SmartRoomData>();
            currentSmartConnectRules = IXRARIX.Project.Project.Instance.JsonRuleLookup.smartConnectUserDefaultRules = new List<SmartConnectRow>();

            // Write it to file as empty
            SaveCurrentSmartConnectRules();
            // Both empty lists are written out, so the cleared rules persist past a restart.
            SaveCurrentSmartRoomData();

            if (!_useLightTheme)
            {
                SetUITheme();
            }

            // The property controls are rebuilt from the fresh settings.User while the backstage
            // events are still off.
            FillProperties();

            LoadShortCuts();

            // Copy the prop rules over
            FillSmartConnectGrid(true);
            // The grids are refilled from the lists that were just emptied.
            FillSmarRoomGrid(true);

            // The handlers are switched back on only after every control has been filled.
            EnableSettingBackstageEvents = true;
            EnableSmartConnectEvents = true;
            EnableSmartRoomEvents = true;
            EnableAuditEvents = true;

            // The disabled list is reset to empty before the audit instances are regenerated from
            // settings and the audit grid is refilled.
            settings.User.DisabledAudits = new List<string>();
            AuditManager.GenerateAuditInstances(settings);
            FillAuditGrid();
        }

		/// <summary>
		/// Toggles a bool setting. The negation of the cached PropInfo.value is written, and the
		/// result is read back because the setter may store something else. The image is then
		/// chosen from the stored value, not from the requested one.
		/// </summary>
		private void boolLbl_MouseDown(object sender, MouseEventArgs e)
		{
			DevComponents.DotNetBar.LabelX _lblSender = sender as DevComponents.DotNetBar.LabelX;
			if (_lblSender != null && EnableSettingBackstageEvents)
			{
                PropInfo _propInfo = _lblSender.Tag as PropInfo;
                if (_propInfo != null)
                {
                    // Scope down
                    bool _currentValue;
                    object o = _propInfo.value;
                    // A cached value that is not a bool ends the handler without any change.
                    if (o is bool)
                    {
                        _currentValue = (bool)o;
                    }
                    else
                    {
                        return;
                    }

                    _propInfo.property.SetValue(settings.User, !_currentValue);
                    bool _newValue = (bool)_propInfo.property.GetValue(settings.User);
                    _propInfo.value = _newValue;

                    _lblSender.Image = _newValue ? ToggleOnImg : ToggleOffImg;
                }
			}
		}

		/// <summary>
		/// Selects the clicked label. The previous selection returns to transparent, and the title
		/// and description boxes switch to this setting only when the selection really changes.
		/// </summary>
		private void propLbl_MouseDown(object sender, MouseEventArgs e)
		{
			DevComponents.DotNetBar.LabelX _lblSender = sender as DevComponents.DotNetBar.LabelX;
			if (_lblSender != null)
			{
				PropInfo _propInfo = _lblSender.Tag as PropInfo;
				if (_propInfo != null)
				{
					// Capture keeps mouse input on this label while the button is held.
					_lblSender.Capture = true;

					_lblSender.BackColor = settings.SOO2GridColumnHeaderSelectedMouseOverColor;

					if (settingsSelectedPropLbl != _lblSender)
					{
						if (settingsSelectedPropLbl != null)
						{
							settingsSelectedPropLbl.BackColor = System.Drawing.Color.Transparent;
						}
						settingsSelectedPropLbl = _lblSender;

						lblSelectedSettingTitle.Text = _propInfo.displayName;
						lblSelectedSettingDesc.Text = _propInfo.description;
					}
				}
			}
		}

		/// <summary>
		/// Picks one of four colours: selected and hovered, selected only, hovered only, or neither
		/// (transparent).
		/// </summary>
		private void propLbl_MouseUp(object sender, MouseEventArgs e)
		{
			DevComponents.DotNetBar.LabelX _lblSender = sender as DevComponents.DotNetBar.LabelX;
			if (_lblSender != null)
			{
				if (settingsSelectedPropLbl == _lblSender)
				{
					if (settingsMousedOverPropLbl == _lblSender)
					{
						_lblSender.BackColor = settings.SOO2GridColumnHeaderSelectedMouseOverColor;
					}
					else
					{
						_lblSender.BackColor = settings.SOO2GridColumnHeaderSelectedColor;
					}
				}
				else
				{
					if (settingsMousedOverPropLbl == _lblSender)
					{
						_lblSender.BackColor = settings.SOO2GridColumnHeaderMouseOverColor;
					}
					else
					{
						_lblSender.BackColor = System.Drawing.Color.Transparent;
					}
				}
			}
		}

		/// <summary>
		/// Restores the resting colour, and clears hover tracking only if this label was the one
		/// being tracked.
		/// </summary>
		private void propLbl_MouseLeave(object sender, EventArgs e)
		{
			DevComponents.DotNetBar.LabelX _lblSender = sender as DevComponents.DotNetBar.LabelX;
			if (_lblSender != null)
			{
				if (settingsSelectedPropLbl == _lblSender)
				{
					_lblSender.BackColor = settings.SOO2GridColumnHeaderSelectedColor;
				}
				else
				{
					_lblSender.BackColor = System.Drawing.Color.Transparent;
				}

				if (settingsMousedOverPropLbl == _lblSender)
				{
					settingsMousedOverPropLbl = null;
				}
			}
		}

		/// <summary>
		/// Only one label is tracked as hovered at a time. Entering while another label is still
		/// tracked changes neither its colour nor the tracking.
		/// </summary>
		private void propLbl_MouseEnter(object sender, EventArgs e)
		{
			DevComponents.DotNetBar.LabelX _lblSender = sender as DevComponents.DotNetBar.LabelX;
			if (_lblSender != null && settingsMousedOverPropLbl == null)
			{
				if (settingsSelectedPropLbl == _lblSender)
				{
					_lblSender.BackColor = settings.SOO2GridColumnHeaderSelectedMouseOverColor;
				}
				else
				{
					_lblSender.BackColor = settings.SOO2GridColumnHeaderMouseOverColor;
				}

				settingsMousedOverPropLbl = _lblSender;
			}
		}

		/// <summary>
		/// Writes an int setting when focus leaves the box. Text that does not parse restores the
		/// cached value. A parsed value equal to the cache does nothing. Otherwise the value is set
		/// and read back: typing 500 and getting 100 back makes the box show 100, and 100 is
		/// cached.
		/// </summary>
		private void intTxt_LostFocus(object sender, EventArgs e)
		{
			if (EnableSettingBackstageEvents)
			{
				DevComponents.DotNetBar.Controls.TextBoxX _txtSender = sender as DevComponents.DotNetBar.Controls.TextBoxX;
				if (_txtSender != null)
				{
                    PropInfo _propInfo = _txtSender.Tag as PropInfo;
                    if (_propInfo != null)
                    {
                        int _result = 0;
                        if (int.TryParse(_txtSender.Text, out _result))
                        {
                            // Unboxing requires PropInfo.value to hold a boxed int; any other type
                            // throws InvalidCastException here.
                            if (_result != (int)_propInfo.value)
                            {
                                _propInfo.property.SetValue(settings.User, _result);
                                int _value = (int)_propInfo.property.GetValue(settings.User);
                                if (_value != _result) _txtSender.Text = _value.ToString();
                                _propInfo.value = _value;
                            }
                        }
                        else
                        {
                            _txtSender.Text = _propInfo.value.ToString();
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Rejects keystrokes using the helper, with the first character of the culture's decimal
		/// separator and negative sign. The final argument is false here, and true in the double
		/// and float handlers.
		/// </summary>
		private void intTxt_KeyPress(object sender, KeyPressEventArgs e)
		{
			DevComponents.DotNetBar.Controls.TextBoxX _txtSender = sender as DevComponents.DotNetBar.Controls.TextBoxX;
			if (_txtSender != null)
			{
				// Indexing with [0] requires both culture strings to be non-empty.
				char _decimalSeperator = IXRARIX.Project.Project.Instance.CultureNumberDecimalSeprator[0];
				char _negative = IXRARIX.Project.Project.Instance.CultureNegativeSign[0];

				if (StringHelper.SuppressTextboxKeyPressCheck(_txtSender.Text ?? "", e.KeyChar, _txtSender.SelectionStart, _txtSender.SelectionLength, _decimalSeperator, _negative, true, false))
				{
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Double version of intTxt_LostFocus, with the same revert, skip and read-back steps.
		/// PropInfo.value must hold a boxed double.
		/// </summary>
		private void dblTxt_LostFocus(object sender, EventArgs e)
		{
			if (EnableSettingBackstageEvents)
			{
				DevComponents.DotNetBar.Controls.TextBoxX _txtSender = sender as DevComponents.DotNetBar.Controls.TextBoxX;
				if (_txtSender != null)
				{
                    PropInfo _propInfo = _txtSender.Tag as PropInfo;
                    if (_propInfo != null)
                    {
                        double _result = 0.0;
                        if (double.TryParse(_txtSender.Text, out _result))
                        {
                            // The comparison is exact, so any difference in the parsed double,
                            // however small, counts as an edit.
                            if (_result != (double)_propInfo.value)
                            {
                                _propInfo.property.SetValue(settings.User, _result);
                                double _value = (double)_propInfo.property.GetValue(settings.User);
                                if (_value != _result) _txtSender.Text = _value.ToString();
                                _propInfo.value = _value;
                            }
                        }
                        else
                        {
                            _txtSender.Text = _propInfo.value.ToString();
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Same check as intTxt_KeyPress, but with true as the final argument.
		/// </summary>
		private void dblTxt_KeyPress(object sender, KeyPressEventArgs e)
		{
			DevComponents.DotNetBar.Controls.TextBoxX _txtSender = sender as DevComponents.DotNetBar.Controls.TextBoxX;
			if (_txtSender != null)
			{
				char _decimalSeperator = IXRARIX.Project.Project.Instance.CultureNumberDecimalSeprator[0];
				char _negative = IXRARIX.Project.Project.Instance.CultureNegativeSign[0];

				if (StringHelper.SuppressTextboxKeyPressCheck(_txtSender.Text ?? "", e.KeyChar, _txtSender.SelectionStart, _txtSender.SelectionLength, _decimalSeperator, _negative, true, true))
				{
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Float version of the same flow. PropInfo.value must hold a boxed float, and parsing goes
		/// through float.TryParse.
		/// </summary>
		private void fltTxt_LostFocus(object sender, EventArgs e)
		{
			if (EnableSettingBackstageEvents)
			{
				DevComponents.DotNetBar.Controls.TextBoxX _txtSender = sender as DevComponents.DotNetBar.Controls.TextBoxX;
				if (_txtSender != null)
				{
                    PropInfo _propInfo = _txtSender.Tag as PropInfo;
                    if (_propInfo != null)
                    {
                        float _result = 0.0f;
                        if (float.TryParse(_txtSender.Text, out _result))
                        {
                            if (_result != (float)_propInfo.value)
                            {
                                _propInfo.property.SetValue(settings.User, _result);
                                float _value = (float)_propInfo.property.GetValue(settings.User);
                                if (_value != _result) _txtSender.Text = _value.ToString();
                                _propInfo.value = _value;
                            }
                        }
                        else
                        {
                            _txtSender.Text = _propInfo.value.ToString();
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Identical to dblTxt_KeyPress, including the final true argument.
		/// </summary>
		private void fltTxt_KeyPress(object sender, KeyPressEventArgs e)
		{
			DevComponents.DotNetBar.Controls.TextBoxX _txtSender = sender as DevComponents.DotNetBar.Controls.TextBoxX;
			if (_txtSender != null)
			{
				char _decimalSeperator = IXRARIX.Project.Project.Instance.CultureNumberDecimalSeprator[0];
				char _negative = IXRARIX.Project.Project.Instance.CultureNegativeSign[0];

				if (StringHelper.SuppressTextboxKeyPressCheck(_txtSender.Text ?? "", e.KeyChar, _txtSender.SelectionStart, _txtSender.SelectionLength, _decimalSeperator, _negative, true, true))
				{
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Writes the picked colour and reads it back. If the stored colour differs by ARGB, the
		/// handler detaches itself before pushing that colour into the picker, so the assignment
		/// does not re-enter it.
		/// </summary>
		private void clrBtn_SelectedColorChanged(object sender, EventArgs e)
		{
			if (EnableSettingBackstageEvents)
			{
				DevComponents.DotNetBar.ColorPickerButton _colorBtnSender = sender as DevComponents.DotNetBar.ColorPickerButton;
				if (_colorBtnSender != null)
				{
                    PropInfo _propInfo = _colorBtnSender.Tag as PropInfo;
                    if (_propInfo != null)
                    {
                        // Try to set the color
                        _propInfo.property.SetValue(settings.User, _colorBtnSender.SelectedColor);

                        // Re-get the color
                        Color _newVal = (Color)_propInfo.property.GetValue(settings.User);
                        // ToArgb compares only the colour components; Color equality would also
                        // compare names and treat a named colour as different from the same
                        // unnamed one.
                        if (_newVal.ToArgb() != _colorBtnSender.SelectedColor.ToArgb())
                        {
                            _colorBtnSender.SelectedColorChanged -= clrBtn_SelectedColorChanged;
                            _colorBtnSender.SelectedColor = _newVal;
                            _colorBtnSender.SelectedColorChanged += clrBtn_SelectedColorChanged;
                        }
                        else
                        {
                            // The caption is refreshed only when the picked colour was stored
                            // unchanged.
                            _colorBtnSender.Text = ColorHelper.GetColorName(_colorBtnSender.SelectedColor);
                        }

                        _propInfo.value = _newVal;
                    }
				}
			}
		}

		/// <summary>
		/// Writes the text as-is and shows the stored string if the setter changed it. There is no
		/// parse step, so every value reaches the setter.
		/// </summary>
		private void strTxt_LostFocus(object sender, EventArgs e)
		{
			if (EnableSettingBackstageEvents)
			{
				DevComponents.DotNetBar.Controls.TextBoxX _txtSender = sender as DevComponents.DotNetBar.Controls.TextBoxX;
				if (_txtSender != null)
				{
                    PropInfo _propInfo = _txtSender.Tag as PropInfo;
                    if (_propInfo != null)
                    {
                        _propInfo.property.SetValue(settings.User, _txtSender.Text);
                        string _value = (string)_propInfo.property.GetValue(settings.User);
                        if (_value != _txtSender.Text) _txtSender.Text = _value;
                        _propInfo.value = _value;
                    }
				}
			}
		}

		/// <summary>
		/// Parses the selected item name into the property's enum type, stores it and reads it
		/// back. If the setter stored another member, the combo is moved to that item with this
		/// handler detached. A Theme change reapplies the UI theme. Any exception is swallowed by
		/// the empty catch.
		/// </summary>
		private void eCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (EnableSettingBackstageEvents)
			{
				DevComponents.DotNetBar.Controls.ComboBoxEx _cbSender = sender as DevComponents.DotNetBar.Controls.ComboBoxEx;
				if (_cbSender != null)
				{
                    PropInfo _propInfo = _cbSender.Tag as PropInfo;
                    if (_propInfo != null)
                    {
                        try
                        {
                            object _newVal = Enum.Parse(_propInfo.propType, (string)_cbSender.SelectedItem);
                            _propInfo.property.SetValue(settings.User, _newVal);
                            object _enumVal = _propInfo.property.GetValue(settings.User);

                            if (_enumVal.ToString() != _newVal.ToString())
                            {
                                _cbSender.SelectedIndexChanged -= eCombo_SelectedIndexChanged;

                                // The items are searched by string against the stored enum name;
                                // if none matches, the selection stays as it was.
                                for (int i = 0; i < _cbSender.Items.Count; i++)
                                {
                                    if ((_cbSender.Items[i] as string) == _enumVal.ToString())
                                    {
                                        _cbSender.SelectedIndex = i;
                                        break;
                                    }
                                }

                                _cbSender.SelectedIndexChanged += eCombo_SelectedIndexChanged;
                            }

                            _propInfo.value = _enumVal;

                            // The Theme setting is recognised by its property name, and only it
                            // triggers the theme refresh, label reset and news refill.
                            if (_propInfo.property.Name == "Theme")
                            {
                                SetUITheme();
                                ClearLabelBackgrounds(pnlApplication);
                                newsController.FillInNews(settings.FontColor);
                            }
                        }
                        catch { }
                    }
				}
			}
		}

		/// <summary>
		/// Stores the selected string and reads it back. Unlike the enum handler, this one stays
		/// attached while the combo is moved to the stored value. Setting SelectedIndex therefore
		/// raises it again, and the second call writes the same value.
		/// </summary>
		private void tCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (EnableSettingBackstageEvents)
			{
				DevComponents.DotNetBar.Controls.ComboBoxEx _cbSender = sender as DevComponents.DotNetBar.Controls.ComboBoxEx;
				if (_cbSender != null)
				{
                    PropInfo _propInfo = _cbSender.Tag as PropInfo;
                    if (_propInfo != null)
                    {
                        _propInfo.property.SetValue(settings.User, (string)_cbSender.SelectedItem);
                        string _newVal = (string)_propInfo.property.GetValue(settings.User);

                        if (_newVal != (string)_cbSender.SelectedItem)
                        {
                            for (int i = 0; i < _cbSender.Items.Count; i++)
                            {
                                if ((_cbSender.Items[i] as string) == _newVal.ToString())
                                {
                                    _cbSender.SelectedIndex = i;
                                    break;
                                }
                            }
                        }

                        _propInfo.value = _newVal;
                    }
				}
			}
		}

		/// <summary>
		/// The key and modifier combos both only run the duplicate-key warning.
		/// </summary>
		private void cmbShortuctKey_SelectedIndexChanged(object sender, EventArgs e)
		{
			WarnDuplicateKey();
		}

		private void cmbShortuctModifier_SelectedIndexChanged(object sender, EventArgs e)
		{
			WarnDuplicateKey();
		}

		/// <summary>
		/// On a new shortcut selection, runs the duplicate warning and SaveKeyToListview while
		/// currentShortcutItem still points at the previous item. It then loads the new item's key,
		/// modifier and editability into the editor. Errors go to HandleError.
		/// </summary>
		private void listViewEx1_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				WarnDuplicateKey();
				SaveKeyToListview();

				ListViewItem _newFocusedComponent = listShortcuts.FocusedItem;

				// Reselecting the same item returns before isShortcutUpdating is set, so skipping
				// the final reset is harmless.
				if (_newFocusedComponent == currentShortcutItem)
				{
					// No update needed
					return;
				}

				isShortcutUpdating = true;

				var _newScut = (IXRARIX.BaseDesigner.Commands.Shortcut)_newFocusedComponent.Tag;

				labelX3.Text = _newFocusedComponent.Text;

				bool _newEditable = false;
				// An item without a Shortcut tag is looked up by name only for its Editable flag,
				// and both combos are cleared.
				if (_newScut == null)
				{
					var _newShortCut = IXRARIX.Project.Project.Instance.settings.ShortCuts.GetShortcutByName(_newFocusedComponent.Text);
					if (_newShortCut != null)
					{
						_newEditable = _newShortCut.Editable;
					}

					cmbShortcutKey.SelectedIndex = -1;
					cmbShortcutModifier.SelectedIndex = -1;
				}
				else
				{
					_newEditable = _newScut.Editable;

					// Select Key
					int _index = 0;
					// selInd stays -1 when no item matches the shortcut key, which leaves the
					// combo with no selection.
					int selInd = -1;
					foreach (var item in cmbShortcutKey.Items)
					{
						if (item.ToString() == _newScut.Key)
						{
							selInd = _index;
							break;
						}
						_index++;
					}
					cmbShortcutKey.SelectedIndex = selInd;

					// Select Key Modifier
					_index = 0;
					selInd = -1;
					foreach (var item in cmbShortcutModifier.Items)
					{
						// Modifiers are matched by their ToString text against the combo items.
						if (item.ToString() == _newScut.KeyModifier.ToString())
						{
							selInd = _index;
							break;
						}
						_index++;
					}
					cmbShortcutModifier.SelectedIndex = selInd;
				}

				EnableKeyEditer(_newEditable);

				if (!_newEditable)
				{
					// A non-editable binding gets a suffix on its title after the editor state is
					// set.
					labelX3.Text = string.Format("{0} (Cannot change this key binding)", _newFocusedComponent.Text);
				}

				// The new item is recorded only after the combos are loaded; an exception leaves
				// the previous item as current.
				currentShortcutItem = _newFocusedComponent;
			}
			catch(Exception ex)
			{
                IXRARIX.Project.Project.Instance.UI.HandleError("Key selection error.", ex, "");
			}

			// The reset sits after the try/catch, so it also runs when an error was handled.
			isShortcutUpdating = false;
		}
        #endregion
    }
}
