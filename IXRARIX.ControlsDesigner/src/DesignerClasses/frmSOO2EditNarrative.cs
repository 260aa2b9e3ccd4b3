/*
 * Shows a configuration's narrative for viewing or customizing, with live spell checking. On load
 * the box shows either the stored narrative as editable text or a generated narrative as read-only
 * gray text, and the edit button switches between the two. Each text change restarts a 500 ms
 * timer whose tick rescans the whole text and colors misspelled letter runs red. Right-clicking a
 * word opens a suggestions menu whose items replace the word or add it to a user dictionary. OK
 * puts the text in Value, or an empty string while the generated text is shown.
 */
using IXRARIX.BaseDesigner.PropertyPanel;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
	public class frmSOO2EditNarrative : DevComponents.DotNetBar.Metro.MetroForm
	{
		#region Constructor and Accessors
		protected TextHelper textHelper1;
		private IXRARIX.Project.SOO2Configuration configuration;
		/// <summary>
		/// Word under the last right-click, with its character offset in editStart. Both are set
		/// only when the spell checker returns a suggestion list, and the menu item handlers read
		/// them.
		/// </summary>
		private String editWord;
		private int editStart;
		/// <summary>
		/// Color captured in Load before DefaultText can turn the text gray, so EditText can
		/// restore it.
		/// </summary>
		private System.Drawing.Color defaultTextColor;
		/// <summary>
		/// Debounce timer. Its Tick handler is attached only in Shown and is detached on close or
		/// when checking cannot run, so a Start before then produces no check.
		/// </summary>
		private Timer spellCheckTimer;

		public string Value { get; set; }

		public frmSOO2EditNarrative(IXRARIX.Project.SOO2Configuration config)
		{
			InitializeComponent();

			spellCheckTimer = new Timer { Interval = 500 };
			configuration = config;

		}

		private void TextEditor_Load(object sender, EventArgs e)
		{
			defaultTextColor = textBoxX1.ForeColor;

			if (string.IsNullOrEmpty(configuration.configurationNarrative))
			{
				DefaultText();
			}
			else
			{
				textBoxX1.Text = configuration.configurationNarrative;
				EditText();
			}

			// Stretches the box down to 5 px above the OK button; at the designer positions this
			// is 410 - 9 - 5 = 396.
			var maxHeightCalc = bOK.Location.Y - textBoxX1.Location.Y - 5;
			textBoxX1.Size = new System.Drawing.Size(textBoxX1.Width, maxHeightCalc);
			// Handlers are attached after the initial text is set, so filling the box here does
			// not start the timer.
			textBoxX1.KeyDown += TextBoxX1_KeyDown;
			textBoxX1.TextChanged += TextBoxX1_TextChanged;
		}

		private void TextBoxX1_TextChanged(object sender, EventArgs e)
		{
			// Stop then Start restarts the countdown, so a check runs only after typing pauses for
			// 500 ms.
			spellCheckTimer.Stop();
			spellCheckTimer.Start();
		}

		private void SpellCheckTimer_Tick(object sender, EventArgs e)
		{
			DoSpellCheckByChar();
			// Stopping after the check makes the timer fire once per burst of changes.
			spellCheckTimer.Stop();
		}

		private void bCancel_Click(object sender, EventArgs e)
		{
			// Detaching Tick first keeps a pending tick from running against the closing form.
			spellCheckTimer.Tick -= SpellCheckTimer_Tick;
			spellCheckTimer.Stop();
			DialogResult = DialogResult.Cancel;
			Close();
		}

		#endregion Constructor and Accessors

		private void bOK_Click(object sender, EventArgs e)
		{
			// Read-only means the generated default is showing, and that state is returned as an
			// empty string rather than as its text.
			if (!textBoxX1.ReadOnly)
			{
				Value = textBoxX1.Text;
			}
			else
			{
				Value = "";
			}
			spellCheckTimer.Tick -= SpellCheckTimer_Tick;
			spellCheckTimer.Stop();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void TextEditor_Shown(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(textBoxX1.Text))
			{
				// The placeholder is matched case-insensitively and selected whole so typing
				// replaces it; any other text gets the caret at its end.
				if (textBoxX1.Text.ToLower() == "enter text")
				{
					textBoxX1.SelectAll();
					textBoxX1.Focus();
				}
				else
				{
					textBoxX1.SelectionStart = textBoxX1.Text.Length;
					textBoxX1.SelectionLength = 0;
					textBoxX1.Focus();
				}
				DoSpellCheckByChar();
			}
			else
			{
				textBoxX1.Focus();
				textBoxX1.SelectAll();
			}
			spellCheckTimer.Tick += SpellCheckTimer_Tick;
		}

		private void TextBoxX1_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+Enter acts as OK; the null sender and args are not read by bOK_Click.
			if (e.Control && e.KeyCode == Keys.Enter)
			{
				bOK_Click(null, null);
			}
		}

		/// <summary>
		/// Clears all coloring, then marks every maximal run of letters that the spell checker
		/// rejects. Digits, apostrophes and other non-letters end a word, so "don't" is checked as
		/// "don" and "t".
		/// </summary>
		private void DoSpellCheckByChar()
		{
			if (textBoxX1 != null && IXRARIX.Project.Project.Instance.SpellChecker != null)
			{
				if (textBoxX1.Text != null && !textBoxX1.IsDisposed && !textBoxX1.Disposing)
				{
					int origStart = textBoxX1.SelectionStart;
					int origLength = textBoxX1.SelectionLength;

					textBoxX1.Suspend();
					ResetColor();
					char[] Data = textBoxX1.Text.ToCharArray();
					if (Data != null && Data.Length > 0)
					{
						// Despite the names, length is the index where the current word begins and
						// start is one past its end; -1 means not yet found.
						int length = -1;
						int start = -1;
						for (int i = 0; i < Data.Length; i++)
						{
							if (length < 0 && Char.IsLetter(Data[i]))
							{
								length = i;
							}
							else if (length > -1 && !Char.IsLetter(Data[i]))
							{
								start = i;
							}
							else if (length > -1 && start < 0 && i == Data.Length - 1)
							{
								start = Data.Length;
							}
							// For "Teh cat", 'T' sets length 0 and the space sets start 3, so
							// "Teh" is checked. Then 'c' sets length 4 and the final 't' sets
							// start 7, so "cat" is checked.
							if (length > -1 && start > -1 && start > length)
							{
								string w = new string(Data, length, start - length);
								if (!IXRARIX.Project.Project.Instance.SpellChecker.SpelledCorrect(w))
								{
									ColorWord(length, start - length);
								}
								length = -1;
								start = -1;
							}
						}
					}

					// Restores the user's selection and resets the typing color so new text is not
					// entered in red.
					textBoxX1.SelectionStart = origStart;
					textBoxX1.SelectionLength = origLength;
					textBoxX1.SelectionColor = textBoxX1.ForeColor;
					textBoxX1.Resume();
					return;
				}
				else
				{
					// With no usable box or spell checker the timer is shut down instead of
					// retrying on every change.
					spellCheckTimer.Tick -= SpellCheckTimer_Tick;
					spellCheckTimer.Stop();
				}
			}
			else
			{
				spellCheckTimer.Tick -= SpellCheckTimer_Tick;
				spellCheckTimer.Stop();
			}
		}

		/// <summary>
		/// Select takes the second argument as a length, not an end index. The selection is
		/// collapsed afterward so the red applies only to that text.
		/// </summary>
		private void ColorWord(int start, int end)
		{
			if (textBoxX1 != null && textBoxX1.Text != null)
			{
				var editorBox = textBoxX1;
				editorBox.Select(start, end);
				editorBox.SelectionColor = System.Drawing.Color.Red;
				editorBox.SelectionLength = 0;
			}
		}

		private void ResetColor()
		{
			if (textBoxX1 != null && textBoxX1.Text != null)
			{
				var editorBox = textBoxX1;
				editorBox.Select(0, textBoxX1.Text.Length);
				editorBox.SelectionColor = editorBox.ForeColor;
				editorBox.SelectionLength = 0;
			}
		}

		private void DefaultText()
		{
			// The generated text is read-only and gray, and bOK_Click treats this read-only state
			// as having no custom narrative.
			textBoxX1.Text = IXRARIX.Project.Project.Instance.SOO2Manager.GenerateNarrative(configuration);
			textBoxX1.ReadOnly = true;
			textBoxX1.ForeColor = System.Drawing.Color.Gray;
			btnEdit.Text = "Customize";
		}

		private void EditText()
		{
			textBoxX1.ReadOnly = false;
			btnEdit.Text = "Restore Default";
			textBoxX1.ForeColor = defaultTextColor;
		}

		private void textBoxX1_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				editWord = null;
				// Expands from the clicked character to the surrounding letter run. In "the quikc
				// fox", a click at index 6 walks start back to 4 and end forward to 9, giving
				// "quikc". If the clicked character is not a letter, start equals end and the word
				// is empty.
				var charIndex = textBoxX1.GetCharIndexFromPosition(e.Location);
				var start = charIndex;
				var end = charIndex;
				var Data = textBoxX1.Text.ToCharArray();
				if (Data.Length > 0 && charIndex > -1 && start > -1)
				{
					// Walks back over letters only, so the word starts after any leading
					// punctuation or whitespace.
					while (Char.IsLetter(Data[start]))
					{
						if (start > 0)
						{
							start--;
							if (!Char.IsLetter(Data[start]))
							{
								start++;
								break;
							}
						}
						else
						{
							break;
						}
					}
					while (Char.IsLetter(Data[end]))
					{
						end++;
						if (end == Data.Length)
						{
							break;
						}
					}
					string word = textBoxX1.Text.Substring(start, end - start).Trim();
					var spellingList = IXRARIX.Project.Project.Instance.SpellChecker.CorrectionOptions(word);
					// The menu is rebuilt on each right-click: suggestions, a placeholder when
					// there are none, then Add to dictionary. Without a list no menu appears and
					// editWord stays null.
					if (spellingList != null)
					{
						btnSpelling.SubItems.Clear();
						editWord = word;
						editStart = start;
						foreach (string item in spellingList)
						{
							var iButton = new DevComponents.DotNetBar.ButtonItem();
							{
								iButton.Text = item;
							}
							btnSpelling.SubItems.Add(iButton);
							iButton.AutoCollapseOnClick = true;
							iButton.Click += Btn_Click;
						}
						if (btnSpelling.SubItems.Count == 0)
						{
							var iButton = new DevComponents.DotNetBar.ButtonItem();
							{
								iButton.Text = "No suggestion";
							}
							btnSpelling.SubItems.Add(iButton);
							iButton.AutoCollapseOnClick = true;
						}
						var add = new DevComponents.DotNetBar.ButtonItem();
						{
							add.Text = "Add to dictionary";
						}
						btnSpelling.SubItems.Add(add);
						add.AutoCollapseOnClick = true;
						add.Click += Add_Btn_Click;
						btnSpelling.Popup(textBoxX1.PointToScreen(e.Location));
					}
				}
			}
		}

		private void Btn_Click(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(editWord))
			{
				var btn = sender as DevComponents.DotNetBar.ButtonItem;
				// Value is also set here. Setting Text fires TextChanged, so the timer restarts in
				// addition to the immediate rescan below.
				this.Value = IXRARIX.Common.SpellCheck.ReplaceMisspelling(textBoxX1.Text, editWord, btn.Text, 0);
				btnSpelling.ClosePopup();
				textBoxX1.Text = this.Value;
				DoSpellCheckByChar();
				// The caret returns to where the replaced word began.
				textBoxX1.SelectionStart = editStart;
				textBoxX1.SelectionLength = 0;
			}
		}

		private void Add_Btn_Click(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(editWord))
			{
				btnSpelling.ClosePopup();
				// AddWord reports failure by returning an exception instead of throwing. On
				// success the rescan clears the red mark from the added word.
				var ex = IXRARIX.Project.Project.Instance.SpellChecker.AddWord(editWord, System.IO.Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath, "usr_words.txt"));
				if (ex == null)
				{
					DoSpellCheckByChar();
				}
				else
				{
					IXRARIX.Project.Project.Instance.UI.HandleError("Unable to add word to dictionary", ex, "Text Editor");
				}
			}
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			// The read-only flag serves as the mode. Leaving edit mode regenerates the default and
			// discards any typed text.
			if (textBoxX1.ReadOnly)
			{
				EditText();
			}
			else
			{
				DefaultText();
			}
		}



		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private DevComponents.DotNetBar.ButtonX bOK;
		private DevComponents.DotNetBar.ButtonX bCancel;
		private System.Windows.Forms.RichTextBox textBoxX1;
		private DevComponents.DotNetBar.ContextMenuBar contextMenuBar1;
		private DevComponents.DotNetBar.ButtonItem btnSpelling;
		private DevComponents.DotNetBar.ButtonX btnEdit;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			bOK = new DevComponents.DotNetBar.ButtonX();
			bCancel = new DevComponents.DotNetBar.ButtonX();
			textBoxX1 = new System.Windows.Forms.RichTextBox();
			contextMenuBar1 = new DevComponents.DotNetBar.ContextMenuBar();
			btnSpelling = new DevComponents.DotNetBar.ButtonItem();
			btnEdit = new DevComponents.DotNetBar.ButtonX();
			((System.ComponentModel.ISupportInitialize)(contextMenuBar1)).BeginInit();
			SuspendLayout();
			// 
			// bOK
			// 
			bOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			bOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			bOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			bOK.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			bOK.Location = new System.Drawing.Point(556, 410);
			bOK.Name = "bOK";
			bOK.Size = new System.Drawing.Size(65, 23);
			bOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			bOK.TabIndex = 21;
			bOK.Text = "&OK";
			bOK.Click += bOK_Click;
			// 
			// bCancel
			// 
			bCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			bCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			bCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bCancel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			bCancel.Location = new System.Drawing.Point(627, 410);
			bCancel.Name = "bCancel";
			bCancel.Size = new System.Drawing.Size(65, 23);
			bCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			bCancel.TabIndex = 20;
			bCancel.Text = "&Cancel";
			bCancel.Click += bCancel_Click;
			// 
			// textBoxX1
			// 
			textBoxX1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			textBoxX1.BackColor = System.Drawing.Color.White;
			textBoxX1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			textBoxX1.ForeColor = System.Drawing.Color.Black;
			textBoxX1.Location = new System.Drawing.Point(0, 9);
			textBoxX1.Name = "textBoxX1";
			textBoxX1.Size = new System.Drawing.Size(691, 397);
			textBoxX1.TabIndex = 22;
			textBoxX1.Text = "";
			textBoxX1.MouseUp += textBoxX1_MouseUp;
			// 
			// contextMenuBar1
			// 
			contextMenuBar1.AntiAlias = true;
			contextMenuBar1.Font = new System.Drawing.Font("Segoe UI", 9F);
			contextMenuBar1.IsMaximized = false;
			contextMenuBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] { btnSpelling });
			contextMenuBar1.Location = new System.Drawing.Point(295, 411);
			contextMenuBar1.Margin = new System.Windows.Forms.Padding(2);
			contextMenuBar1.Name = "contextMenuBar1";
			contextMenuBar1.Size = new System.Drawing.Size(158, 25);
			contextMenuBar1.Stretch = true;
			contextMenuBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			contextMenuBar1.TabIndex = 23;
			contextMenuBar1.TabStop = false;
			contextMenuBar1.Text = "contextMenuBar1";
			contextMenuBar1.WrapItemsDock = true;
			// 
			// btnSpelling
			// 
			btnSpelling.AutoExpandOnClick = true;
			btnSpelling.Name = "btnSpelling";
			btnSpelling.Text = "Suggestions...";
			// 
			// btnEdit
			// 
			btnEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			btnEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			btnEdit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			btnEdit.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			btnEdit.Location = new System.Drawing.Point(0, 410);
			btnEdit.Name = "btnEdit";
			btnEdit.Size = new System.Drawing.Size(85, 23);
			btnEdit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			btnEdit.TabIndex = 21;
			btnEdit.Text = "Edit";
			btnEdit.Click += btnEdit_Click;
			// 
			// frmSOO2EditNarrative
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			CancelButton = bCancel;
			ClientSize = new System.Drawing.Size(692, 433);
			ControlBox = false;
			Controls.Add(textBoxX1);
			Controls.Add(bOK);
			Controls.Add(bCancel);
			Controls.Add(contextMenuBar1);
			Controls.Add(btnEdit);
			DoubleBuffered = true;
			Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmSOO2EditNarrative";
			RenderFormIcon = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Edit Narrative";
			Load += TextEditor_Load;
			Shown += TextEditor_Shown;
			((System.ComponentModel.ISupportInitialize)(contextMenuBar1)).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
