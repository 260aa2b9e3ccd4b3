/*
 * A modal dialog for editing one string with live spell-check highlighting and, optionally, a font
 * picker for size, family, bold and italic. The caller sets Value, Font and IncludeFont before
 * showing it: Load copies them into the controls, and Shown focuses the box, runs the first check
 * and attaches the timer's Tick handler. From then on each edit restarts a 500 ms timer whose tick
 * colours unknown words red through the project-wide SpellChecker. Right-clicking a word opens a
 * suggestion popup whose items replace the word or add it to the user word file; the shared
 * DictionaryUpdated event rebuilds the dictionary from the word files and rechecks. OK copies the
 * box text into Value and closes with DialogResult.OK, while the font controls rebuild Font
 * whenever they change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common;
using IXRARIX.Common.Extensions;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Provides functionality for editing text value.
    /// </summary>
    public class TextEditor : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TextEditor()
        {
            InitializeComponent();
            // The timer has no Tick handler yet; TextEditor_Shown attaches it, so edits made
            // before the form is shown never trigger a delayed check.
            spellCheckTimer = new Timer();
            spellCheckTimer.Interval = 500;
            // TextHelper wraps the size box with configured bounds of 0.001 to 100. Leaving that
            // box rebuilds Font through UpdateFont, so a typed size takes effect on focus loss
            // rather than per keystroke.
            textHelper1 = new TextHelper(txtSize, true);
            textHelper1.MinValue = 0.001f;
            textHelper1.MaxValue = 100f;
            txtSize.LostFocus += TxtSize_LostFocus1;

            // Dictionary changes raised anywhere in the application reach this form and
            // rehighlight its text.
            IXRARIX.Common.SpellCheck.DictionaryUpdated += OnDictionaryUpdated;
        }

        /// <summary>
        /// Gets or sets the new value string.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets font.
        /// </summary>
        public Font Font { get; set; }

        /// <summary>
        /// Gets or sets flag indicating that Font edtior should be included.
        /// </summary>
        public bool IncludeFont { get; set; } = true;

        /// <summary>
        /// Gets or sets the location to display editor on screen.
        /// </summary>
        public Point OverrideLocation
        {
            // Setting a location also switches StartPosition to Manual; without that, the
            // designer's CenterScreen would move the form again when it is shown.
            set
            {
                this.Location = value;
                this.StartPosition = FormStartPosition.Manual;
            }
        }

        /// <summary>
        /// Sets size of the editor.
        /// </summary>
        public Size OverrideSize { set { this.Width = Math.Max(value.Width, this.IncludeFont ? 515 : 250); this.Height = Math.Max(Math.Abs(value.Height), 150); } }

        /// <summary>
        /// Gets or sets the maximum number of characters. '0' means unlimited.
        /// </summary>
        public int MaxNumberOfCharacters
        {
            // The getter maps the box's "unlimited" value back to 0. For example, setting -5
            // stores int.MaxValue, and reading it then returns 0.
            get
            {
                if (this.textBoxX1 == null)
                {
                    return 0;
                }

                if (this.textBoxX1.MaxLength == int.MaxValue)
                {
                    return 0;
                }

                return this.textBoxX1.MaxLength;
            }
            set
            {
                if (this.textBoxX1 != null)
                {
                    // Zero and negative values both mean unlimited and are stored as int.MaxValue.
                    if (value <= 0)
                    {
                        this.textBoxX1.MaxLength = int.MaxValue;
                    }
                    else
                    {
                        this.textBoxX1.MaxLength = value;
                    }
                }
            }
        }

        #region Private members

        /// <summary>
        /// IXRARIX TextHelper class
        /// </summary>
        protected TextHelper textHelper1;

        /// <summary>
        /// Delay to organize spell-check when text is changed
        /// </summary>
        private Timer spellCheckTimer;

        /// <summary>
        /// temp location to keep misspelled word
        /// </summary>
        private String editWord = null;

        /// <summary>
        /// Character index where the right-clicked word starts; Btn_Click puts the caret back there
        /// after replacing the word.
        /// </summary>
        private int editStart = 0;

        private void TxtSize_LostFocus1(object sender, EventArgs e)
        {
            this.UpdateFont();
        }

        private void CmbFamily_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateFont();
        }

        private void BtnItalic_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateFont();
        }

        private void BtnBold_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateFont();
        }

        /// <summary>
        /// All four font controls funnel here, and Font is rebuilt from scratch each time. Bold
        /// sets the style, italic is ORed onto it, and the family comes from the combo text.
        /// </summary>
        private void UpdateFont()
        {
            FontStyle style = FontStyle.Regular;
            if (this.btnBold.Checked)
            {
                style = FontStyle.Bold;
            }

            if (this.btnItalic.Checked)
            {
                style |= FontStyle.Italic;
            }

            float size = 1;
            // TryParse sets size to 0 when parsing fails, so text such as "abc" lands in the else
            // branch just like "-3" or "0".
            float.TryParse(this.txtSize.Text, out size);
            if (size > 0)
            {
                this.Font = new Font(this.cmbFamily.Text, size, style);
            }
            else
            {
                // A size that cannot be used falls back to 1, and the box is rewritten to "1" so
                // it matches the font actually built.
                this.Font = new Font(this.cmbFamily.Text, 1, style);
                this.txtSize.Text = "1";
            }
        }
        #endregion

        /// <summary>
        /// Load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditor_Load(object sender, EventArgs e)
        {
            // The dialog always opens at a fixed 1000x300 when loaded.
            this.Size = new Size(1000, 300);

            this.textBoxX1.Text = this.Value;

            if (this.IncludeFont)
            {
                // When IncludeFont is true, the caller must have set Font; its size, style and
                // family name are read here.
                this.txtSize.Text = (this.Font).Size.ToString();
                this.btnBold.Image = RibbonXMLReader.IconHelper("Bold", 16);
                this.btnItalic.Image = RibbonXMLReader.IconHelper("Italic", 16);
                this.btnBold.Checked = this.Font.Bold;
                this.btnItalic.Checked = this.Font.Italic;
                // The change handlers are attached only after the checked states and family are
                // set from Font. That way this initial setup does not fire UpdateFont and rebuild
                // Font from partly filled controls.
                this.btnBold.CheckedChanged += this.BtnBold_CheckedChanged;
                this.btnItalic.CheckedChanged += this.BtnItalic_CheckedChanged;
                foreach (FontFamily family in FontFamily.Families)
                {
                    this.cmbFamily.Items.Add(family.Name);
                }

                this.cmbFamily.Text = this.Font.FontFamily.Name;
                this.cmbFamily.SelectedIndexChanged += this.CmbFamily_SelectedIndexChanged;
            }
            else
            {
                // Without the font editor, every font control and its label is hidden and Font is
                // never rebuilt.
                this.txtSize.Visible = false;
                this.label1.Visible = false;
                this.cmbFamily.Visible = false;
                this.btnBold.Visible = false;
                this.btnItalic.Visible = false;

            }

            const int nMargin = 5; // margin for layout

            // The text box height becomes the vertical distance from its top to the OK button's
            // top, minus the 5-pixel margin.
            var sizeOfDownButtons = this.bOK.Location.Y - this.textBoxX1.Location.Y - nMargin;
            this.textBoxX1.Size = new Size(this.textBoxX1.Width, sizeOfDownButtons);
            this.textBoxX1.KeyDown += this.TextBoxX1_KeyDown;
            // Key and text-change handlers are attached here rather than in the designer code, so
            // the Text assignment above does not start the timer.
            this.textBoxX1.TextChanged += this.TextBoxX1_TextChanged;

            IXRARIX.Common.SpellCheck.DictionaryUpdated += OnDictionaryUpdated;
        }

        /// <summary>
        /// Handle dictionary being updated.
        /// </summary>
        private void OnDictionaryUpdated()
        {
            try
            {
                // The dictionary is rebuilt from three files in the common application folder: a
                // base list, a user list and a list of deleted words. A missing file counts as
                // empty.
                var tmpDir = IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath;
                var usr = System.IO.Path.Combine(tmpDir, "words.txt");
                var usr2 = System.IO.Path.Combine(tmpDir, "usr_words.txt");
                var deleted = System.IO.Path.Combine(tmpDir, "deleted_words.txt");

                List<string> existing = null;
                if (System.IO.File.Exists(usr))
                {
                    existing = System.IO.File.ReadAllLines(usr).Select(w => w.Trim().ToLower()).ToList();
                }
                else
                {
                    existing = new List<string>();
                }

                List<string> userDictionary = System.IO.File.Exists(usr2) ? System.IO.File.ReadAllLines(usr2).Select(w => w.Trim().ToLower()).ToList() : new List<string>();
                List<string> deletedWords = System.IO.File.Exists(deleted) ? System.IO.File.ReadAllLines(deleted).Select(w => w.Trim().ToLower()).ToList() : new List<string>();

                // Entries are trimmed and lowercased before merging, so removal and de-duplication
                // ignore case and surrounding spaces. For example, base "Color", user "colour "
                // and deleted "color" give ["colour"].
                var result = existing.Concat(userDictionary).Where(w => deletedWords.Contains(w) == false).Distinct().ToList();

                // ReloadUserDictionary reports failure by returning an exception rather than
                // throwing. Only on success is the text rechecked; otherwise the error is
                // reported.
                var ex = Project.Project.Instance.SpellChecker.ReloadUserDictionary(result);
                if (ex == null)
                {
                    this.DoSpellCheckByChar();
                }
                else
                {
                    Project.Project.Instance.UI.HandleError("Failed to reload full dictionary", ex, "Text Editor");
                }
            }
            catch (Exception ex)
            {
                Project.Project.Instance.UI.HandleError("Failed to refresh dictionary", ex, "Text Editor");
            }
        }

        /// <summary>
        /// Stopping and then starting restarts the 500 ms countdown, so a check runs only after the
        /// user pauses typing.
        /// </summary>
        private void TextBoxX1_TextChanged(object sender, EventArgs e)
        {
            this.spellCheckTimer.Stop();
            this.spellCheckTimer.Start();
        }

        private void SpellCheckTimer_Tick(object sender, EventArgs e)
        {
            // Stopping after the check makes each tick one-shot; the next text change restarts it.
            this.DoSpellCheckByChar();
            this.spellCheckTimer.Stop();
        }

        /// <summary>
        /// Cancel button handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bCancel_Click(object sender, EventArgs e)
        {
            // The Tick handler is detached and the timer stopped before closing, so no delayed
            // check runs against a closing form.
            this.spellCheckTimer.Tick -= this.SpellCheckTimer_Tick;
            this.spellCheckTimer.Stop();

            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// OK button handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bOK_Click(object sender, EventArgs e)
        {
            // OK copies the box text into Value, where the caller reads the result.
            this.Value = this.textBoxX1.Text;

            this.spellCheckTimer.Tick -= this.SpellCheckTimer_Tick;
            this.spellCheckTimer.Stop();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// shows text box when form is shown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditor_Shown(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.textBoxX1.Text))
            {
                // Placeholder text, matched case-insensitively here, is fully selected so the
                // first keystroke replaces it. Any other text gets the caret at its end.
                if (this.textBoxX1.Text.ToLower() == "enter text")
                {
                    this.textBoxX1.SelectAll();
                    this.textBoxX1.Focus();
                }
                else
                {
                    this.textBoxX1.SelectionStart = this.textBoxX1.Text.Length;
                    this.textBoxX1.SelectionLength = 0;
                    this.textBoxX1.Focus();
                }

                // Existing text is checked immediately instead of waiting for the timer, which has
                // no Tick handler yet at this point.
                this.DoSpellCheckByChar();
            }
            else
            {
                this.textBoxX1.Focus();
                this.textBoxX1.SelectAll();
            }

            // Attaching Tick here makes the debounced check active for every later edit until OK,
            // Cancel or a failed precondition detaches it.
            this.spellCheckTimer.Tick += this.SpellCheckTimer_Tick;
        }

        /// <summary>
        /// Handle KeyDown events of text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxX1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter confirms like the OK button; bOK_Click does not use its arguments, so
            // nulls are passed.
            if (e.Control && (e.KeyCode == Keys.Return))
            {
                this.bOK_Click(null, null);
            }
        }

        /// <summary>
        /// Do spell check for each character. This execution runs with race condition (conditional on change of text).
        /// </summary>
        private void DoSpellCheckByChar()
        {
            // With no text box or no spell checker, the timer is detached for good, and later
            // edits restart it with nothing to run.
            if (this.textBoxX1 == null || Project.Project.Instance.SpellChecker == null)
            {
                this.spellCheckTimer.Tick -= this.SpellCheckTimer_Tick;
                this.spellCheckTimer.Stop();

                return;
            }

            if (this.textBoxX1.Text == null || this.textBoxX1.IsDisposed || this.textBoxX1.Disposing)
            {
                this.spellCheckTimer.Tick -= this.SpellCheckTimer_Tick;
                this.spellCheckTimer.Stop();

                return;
            }

            // The user's selection is saved because colouring works by moving the selection, and
            // it is restored once every word has been coloured.
            var pos = this.textBoxX1.SelectionStart;
            var len = this.textBoxX1.SelectionLength;
            // Every return path after this call also calls Resume.
            this.textBoxX1.Suspend();
            // All colour is cleared first, so words fixed since the last pass lose their red.
            this.ResetColor();

            var chars = this.textBoxX1.Text.ToCharArray();
            if (chars == null || chars.Length == 0)
            {
                this.textBoxX1.SelectionStart = pos;
                this.textBoxX1.SelectionLength = len;
                this.textBoxX1.SelectionColor = this.textBoxX1.ForeColor;
                this.textBoxX1.Resume();
                return;
            }

            // Words are runs of letters, so digits, punctuation and spaces split them. For "hi
            // yo", the space at index 2 closes "hi" (start 0, length 2), and reaching the last
            // index closes "yo" (start 3, length 2).
            var wordStart = -1;
            var wordEnd = -1;
            for (var i = 0; i < chars.Length; i++)
            {
                if (wordStart < 0 && char.IsLetter(chars[i]))
                {
                    wordStart = i;
                }
                else if (wordStart > -1 && char.IsLetter(chars[i]) == false)
                {
                    wordEnd = i;
                }
                else if (wordStart > -1 && wordEnd < 0 && i == chars.Length - 1)
                {
                    wordEnd = chars.Length;
                }

                if (wordStart > -1 && wordEnd > -1 && wordEnd > wordStart)
                {
                    // Each finished word is checked on its own, and the markers are reset so the
                    // scan can start the next word.
                    var word = new String(chars, wordStart, wordEnd - wordStart);
                    if (Project.Project.Instance.SpellChecker.SpelledCorrect(word) == false)
                    {
                        // The second argument passed here is the word's length, which ColorWord
                        // hands to Select as the length.
                        this.ColorWord(wordStart, wordEnd - wordStart);
                    }

                    wordStart = -1;
                    wordEnd = -1;
                }
            }

            this.textBoxX1.SelectionStart = pos;
            this.textBoxX1.SelectionLength = len;
            // Restoring the default colour on the caret selection keeps newly typed text from
            // inheriting red.
            this.textBoxX1.SelectionColor = this.textBoxX1.ForeColor;
            this.textBoxX1.Resume();
        }

        /// <summary>
        /// Color each miss-spelled word
        /// </summary>
        /// <param name="color"></param>
        /// <param name="text"></param>
        private void ColorWord(Color color, string text)
        {
            if (this.textBoxX1 == null || this.textBoxX1.Text == null)
            {
                return;
            }

            RichTextBox box = this.textBoxX1;
            var spaces = this.GetPositions(box.Text, text);
            foreach (var s in spaces)
            {
                box.Select(s, text.Length);
                box.SelectionColor = color;
                box.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Color each miss-spelled word
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private void ColorWord(int start, int end)
        {
            if (this.textBoxX1 == null || this.textBoxX1.Text == null)
            {
                return;
            }

            RichTextBox box = this.textBoxX1;
            // Select takes a start and a length; the second parameter receives the word length
            // from DoSpellCheckByChar.
            box.Select(start, end);
            box.SelectionColor = Color.Red;
            // Collapsing the selection after colouring leaves the caret at the start, ready for
            // the next word or for the caller's restore.
            box.SelectionLength = 0;
        }

        /// <summary>
        /// find all occurrence of near-by text
        /// </summary>
        /// <param name="source"></param>
        /// <param name="searchString"></param>
        /// <returns></returns>
        public List<int> GetPositions(string source, string searchString)
        {
            // Finds matches without overlap by restarting each search just after the previous
            // match. For "abab" and "ab", searches start at 0, 2 and 4 and return [0, 2].
            List<int> indexes = new List<int>();
            int searchStringLength = searchString.Length;
            int searchOccurenceIndex = -searchStringLength;

            while (true)
            {
                searchOccurenceIndex = source.IndexOf(searchString, searchOccurenceIndex + searchStringLength);

                if (searchOccurenceIndex == -1)
                {
                    break;
                }
                else
                {
                    indexes.Add(searchOccurenceIndex);
                }
            }
            return indexes;
        }

        /// <summary>
        /// reset color back to normal
        /// </summary>
        private void ResetColor()
        {
            if (this.textBoxX1 == null || this.textBoxX1.Text == null)
            {
                return;
            }

            RichTextBox box = this.textBoxX1;

            // The whole text is selected and set to the box's ForeColor, which undoes every red
            // range.
            box.Select(0, this.textBoxX1.Text.Length);
            box.SelectionColor = box.ForeColor;
            box.SelectionLength = 0;
        }

        /// <summary>
        /// Auto correct words
        /// </summary>
        private void DoAutoCorrect()
        {
            this.bOK.Tooltip = "";
            string[] words = this.textBoxX1.Text.Split(null);
            if (words != null && words.Length > 0)
            {
                foreach (var w in words)
                {
                    string[] corrections = Project.Project.Instance.SpellChecker.CorrectionOptions(w);
                    if (corrections != null)
                    {
                        string msg = "[" + w + "] ";
                        foreach (var i in corrections)
                        {
                            msg += i + ",";
                        }
                        this.bOK.Tooltip += msg + Environment.NewLine;
                    }
                }
            }
        }

        /// <summary>
        /// handle spell on mouse right click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxX1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // editWord is cleared first, so items left over from an earlier popup do nothing
                // unless this click finds a word.
                this.editWord = null;

                // The word around the click is found by scanning back and forward over letters.
                // For example, clicking inside "(helo," selects "helo".
                var charStart = this.textBoxX1.GetCharIndexFromPosition(e.Location);
                // GetCharIndexFromPosition gives the character nearest the click. If it is not a
                // letter, neither scan moves and the word is empty.
                var charEnd = charStart;
                var chars = this.textBoxX1.Text.ToCharArray();
                if (chars.Length > 0 && charStart > -1 && charEnd > -1)
                {
                    // This scans back while letters continue and steps forward one place when it
                    // hits a non-letter. In "(helo,", clicking index 3 ends at index 1.
                    while (char.IsLetter(chars[charStart]))
                    {
                        if (charStart <= 0)
                        {
                            break;
                        }

                        charStart -= 1;
                        if (char.IsLetter(chars[charStart]) == false)
                        {
                            charStart += 1;
                            break;
                        }
                    }

                    // This scans forward to the first non-letter or to the end of the text, so
                    // charEnd is exclusive. In "(helo," it stops at index 5, the comma.
                    while (char.IsLetter(chars[charEnd]))
                    {
                        charEnd += 1;
                        if (charEnd == chars.Length)
                        {
                            break;
                        }
                    }

                    var word = this.textBoxX1.Text.Substring(charStart, charEnd - charStart).Trim();
                    var corrections = Project.Project.Instance.SpellChecker.CorrectionOptions(word);
                    // A popup appears only when CorrectionOptions returns a list. The menu is
                    // rebuilt on every right-click.
                    if (corrections != null)
                    {
                        this.btnSpelling.SubItems.Clear();
                        this.editWord = word;
                        this.editStart = charStart;
                        foreach (var i in corrections)
                        {
                            var btn = new ButtonItem();
                            btn.Text = i;
                            this.btnSpelling.SubItems.Add(btn);
                            btn.AutoCollapseOnClick = true;
                            btn.Click += this.Btn_Click;
                        }

                        // An empty suggestion list gets an inert "No suggestion" item, and "Add to
                        // dictionary" is always the last item.
                        if (this.btnSpelling.SubItems.Count == 0)
                        {
                            var btn = new ButtonItem();
                            btn.Text = "No suggestion";
                            this.btnSpelling.SubItems.Add(btn);
                            btn.AutoCollapseOnClick = true;
                        }

                        var btn1 = new ButtonItem();
                        btn1.Text = "Add to dictionary";
                        this.btnSpelling.SubItems.Add(btn1);
                        btn1.AutoCollapseOnClick = true;
                        btn1.Click += this.Add_Btn_Click;
                        this.btnSpelling.Popup(this.textBoxX1.PointToScreen(e.Location));
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Click handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.editWord) == false)
            {
                var btn = sender as ButtonItem;

                // The box text, the recorded word, the clicked suggestion and 0 go to
                // ReplaceMisspelling. The result becomes both Value and the new box text.
                this.Value = SpellCheck.ReplaceMisspelling(this.textBoxX1.Text, this.editWord, btn.Text, 0);
                this.btnSpelling.ClosePopup();
                this.textBoxX1.Text = this.Value;

                // The text is rechecked at once, and the caret goes back to where the replaced
                // word started.
                this.DoSpellCheckByChar();
                this.textBoxX1.SelectionStart = this.editStart;
                this.textBoxX1.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Handles add new word to spell checker.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_Btn_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.editWord) == false)
            {
                this.btnSpelling.ClosePopup();

                // The word goes into usr_words.txt, the same user file that OnDictionaryUpdated
                // merges. On success the text is rechecked so the word loses its red.
                System.Exception ex = Project.Project.Instance.SpellChecker.AddWord(this.editWord, System.IO.Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "usr_words.txt"));
                if (ex == null)
                {
                    this.DoSpellCheckByChar();
                    return;
                }

                Project.Project.Instance.UI.HandleError("Unable to add word to dictionary", ex, "Text Editor");
            }
        }

        /// <summary>
        /// Opens dictionary manged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnManageDictionary_Click(object sender, EventArgs e)
        {
            try
            {
                // The manager is shown modally over this form, and its chosen word is used only
                // when it closes with OK and a non-empty SelectedWord.
                using (DictionaryManager dm = new DictionaryManager())
                {
                    dm.StartPosition = FormStartPosition.CenterParent;
                    if (dm.ShowDialog(this) == DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty(dm.SelectedWord))
                        {
                            // Placeholder text, matched after trimming and ignoring case, is
                            // replaced outright by the word plus a space.
                            if (this.textBoxX1.Text.Trim().Equals("Enter Text", StringComparison.OrdinalIgnoreCase))
                            {
                                this.textBoxX1.Text = dm.SelectedWord + " ";
                            }
                            else
                            {
                                int cursorPos = this.textBoxX1.SelectionStart;
                                // Otherwise the word and a space are inserted at the caret without
                                // replacing any selection, and the caret moves past the space. For
                                // example, text "ab" with the caret at 1 and word "x" gives "ax b"
                                // with the caret at 3.
                                this.textBoxX1.Text = this.textBoxX1.Text.Insert(cursorPos, dm.SelectedWord + " ");
                                this.textBoxX1.SelectionStart = cursorPos + dm.SelectedWord.Length + 1;
                            }

                            this.textBoxX1.Focus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are shown in a message box rather than through the project error
                // handler.
                MessageBox.Show("Unable to open Dictionary Manager.\n" + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void textBoxX1_Enter(object sender, EventArgs e)
        {
            // This match is case-sensitive, unlike the checks in TextEditor_Shown and
            // btnManageDictionary_Click, so only the exact text "Enter Text" is cleared when the
            // box gains focus.
            if (this.textBoxX1.Text == "Enter Text")
            {
                this.textBoxX1.Clear();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.ContextMenuBar contextMenuBar1;
        private DevComponents.DotNetBar.ButtonItem btnSpelling;
        private System.Windows.Forms.Label label1;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSize;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbFamily;
        private DevComponents.DotNetBar.PanelEx panelEditor;
        private DevComponents.DotNetBar.PanelEx footerPanel;
        private DevComponents.DotNetBar.ButtonX btnItalic;
        private DevComponents.DotNetBar.ButtonX btnBold;
        private DevComponents.DotNetBar.ButtonX bOK;
        private DevComponents.DotNetBar.ButtonX bCancel;
        private DevComponents.DotNetBar.ButtonX btnManageDictionary;
        /// <summary>
        /// The editing surface is a RichTextBox; per-word colouring relies on its Select and
        /// SelectionColor members.
        /// </summary>
        private System.Windows.Forms.RichTextBox textBoxX1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextEditor));
            this.contextMenuBar1 = new DevComponents.DotNetBar.ContextMenuBar();
            this.btnSpelling = new DevComponents.DotNetBar.ButtonItem();
            this.label1 = new System.Windows.Forms.Label();
            this.txtSize = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.cmbFamily = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.panelEditor = new DevComponents.DotNetBar.PanelEx();
            this.textBoxX1 = new System.Windows.Forms.RichTextBox();
            this.footerPanel = new DevComponents.DotNetBar.PanelEx();
            this.btnBold = new DevComponents.DotNetBar.ButtonX();
            this.btnItalic = new DevComponents.DotNetBar.ButtonX();
            this.btnManageDictionary = new DevComponents.DotNetBar.ButtonX();
            this.bOK = new DevComponents.DotNetBar.ButtonX();
            this.bCancel = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).BeginInit();
            this.panelEditor.SuspendLayout();
            this.footerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuBar1
            // 
            this.contextMenuBar1.AntiAlias = true;
            this.contextMenuBar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.contextMenuBar1.IsMaximized = false;
            this.contextMenuBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnSpelling});
            this.contextMenuBar1.Location = new System.Drawing.Point(442, 616);
            this.contextMenuBar1.Name = "contextMenuBar1";
            this.contextMenuBar1.Size = new System.Drawing.Size(237, 33);
            this.contextMenuBar1.Stretch = true;
            this.contextMenuBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.contextMenuBar1.TabIndex = 23;
            this.contextMenuBar1.TabStop = false;
            this.contextMenuBar1.Text = "contextMenuBar1";
            this.contextMenuBar1.WrapItemsDock = true;
            // 
            // btnSpelling
            // 
            this.btnSpelling.AutoExpandOnClick = true;
            this.btnSpelling.Name = "btnSpelling";
            this.btnSpelling.Text = "Suggestions...";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 379);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 25);
            this.label1.TabIndex = 24;
            this.label1.Text = "Text Size";
            // 
            // txtSize
            // 
            this.txtSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtSize.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtSize.Border.Class = "TextBoxBorder";
            this.txtSize.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSize.DisabledBackColor = System.Drawing.Color.White;
            this.txtSize.ForeColor = System.Drawing.Color.Black;
            this.txtSize.Location = new System.Drawing.Point(90, 10);
            this.txtSize.Margin = new System.Windows.Forms.Padding(4);
            this.txtSize.Name = "txtSize";
            this.txtSize.PreventEnterBeep = true;
            this.txtSize.Size = new System.Drawing.Size(94, 31);
            this.txtSize.TabIndex = 25;
            // 
            // cmbFamily
            // 
            this.cmbFamily.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbFamily.DisplayMember = "Text";
            this.cmbFamily.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbFamily.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbFamily.ForeColor = System.Drawing.Color.Black;
            this.cmbFamily.FormattingEnabled = true;
            this.cmbFamily.ItemHeight = 26;
            this.cmbFamily.Location = new System.Drawing.Point(200, 10);
            this.cmbFamily.Margin = new System.Windows.Forms.Padding(4);
            this.cmbFamily.Name = "cmbFamily";
            this.cmbFamily.Size = new System.Drawing.Size(210, 32);
            this.cmbFamily.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbFamily.TabIndex = 26;
            // 
            // panelEditor
            // 
            this.panelEditor.Controls.Add(this.textBoxX1);
            this.panelEditor.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEditor.Location = new System.Drawing.Point(0, 0);
            this.panelEditor.Name = "panelEditor";
            this.panelEditor.Size = new System.Drawing.Size(1000, 250);
            this.panelEditor.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEditor.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEditor.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEditor.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEditor.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEditor.Style.GradientAngle = 90;
            this.panelEditor.TabIndex = 100;
            // 
            // textBoxX1
            // 
            this.textBoxX1.BackColor = System.Drawing.Color.White;
            this.textBoxX1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxX1.ForeColor = System.Drawing.Color.Black;
            this.textBoxX1.Location = new System.Drawing.Point(0, 0);
            this.textBoxX1.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.Size = new System.Drawing.Size(1000, 250);
            this.textBoxX1.TabIndex = 22;
            this.textBoxX1.Text = "";
            this.textBoxX1.Enter += new System.EventHandler(this.textBoxX1_Enter);
            this.textBoxX1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.textBoxX1_MouseUp);
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.btnBold);
            this.footerPanel.Controls.Add(this.btnItalic);
            this.footerPanel.Controls.Add(this.btnManageDictionary);
            this.footerPanel.Controls.Add(this.bOK);
            this.footerPanel.Controls.Add(this.bCancel);
            this.footerPanel.Controls.Add(this.cmbFamily);
            this.footerPanel.Controls.Add(this.txtSize);
            this.footerPanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footerPanel.Location = new System.Drawing.Point(0, 250);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Size = new System.Drawing.Size(1000, 50);
            this.footerPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.footerPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.footerPanel.Style.BorderColor.Color = System.Drawing.Color.Gray;
            this.footerPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.footerPanel.Style.GradientAngle = 90;
            this.footerPanel.TabIndex = 101;
            // 
            // btnBold
            // 
            this.btnBold.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBold.AutoCheckOnClick = true;
            this.btnBold.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBold.Image = ((System.Drawing.Image)(resources.GetObject("btnBold.Image")));
            this.btnBold.Location = new System.Drawing.Point(420, 10);
            this.btnBold.Margin = new System.Windows.Forms.Padding(4);
            this.btnBold.Name = "btnBold";
            this.btnBold.Size = new System.Drawing.Size(57, 30);
            this.btnBold.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBold.TabIndex = 27;
            // 
            // btnItalic
            // 
            this.btnItalic.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnItalic.AutoCheckOnClick = true;
            this.btnItalic.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnItalic.Image = ((System.Drawing.Image)(resources.GetObject("btnItalic.Image")));
            this.btnItalic.Location = new System.Drawing.Point(470, 10);
            this.btnItalic.Margin = new System.Windows.Forms.Padding(4);
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.Size = new System.Drawing.Size(57, 30);
            this.btnItalic.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnItalic.TabIndex = 28;
            // 
            // btnManageDictionary
            // 
            this.btnManageDictionary.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnManageDictionary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnManageDictionary.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnManageDictionary.Location = new System.Drawing.Point(490, 10);
            this.btnManageDictionary.Name = "btnManageDictionary";
            this.btnManageDictionary.Size = new System.Drawing.Size(200, 38);
            this.btnManageDictionary.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnManageDictionary.TabIndex = 21;
            this.btnManageDictionary.Text = "&Manage Dictionary";
            this.btnManageDictionary.Click += new System.EventHandler(this.btnManageDictionary_Click);
            // 
            // bOK
            // 
            this.bOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bOK.Location = new System.Drawing.Point(700, 10);
            this.bOK.Margin = new System.Windows.Forms.Padding(4);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(98, 38);
            this.bOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bOK.TabIndex = 21;
            this.bOK.Text = "&OK";
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bCancel.Location = new System.Drawing.Point(800, 10);
            this.bCancel.Margin = new System.Windows.Forms.Padding(4);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(98, 38);
            this.bCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bCancel.TabIndex = 20;
            this.bCancel.Text = "&Cancel";
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // TextEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 300);
            this.Controls.Add(this.contextMenuBar1);
            this.Controls.Add(this.panelEditor);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.footerPanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimizeBox = false;
            this.Name = "TextEditor";
            this.RenderFormIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Text Editor";
            this.Load += new System.EventHandler(this.TextEditor_Load);
            this.Shown += new System.EventHandler(this.TextEditor_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).EndInit();
            this.panelEditor.ResumeLayout(false);
            this.footerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
