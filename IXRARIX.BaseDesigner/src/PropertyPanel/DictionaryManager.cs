/*
 * Shows a dialog for viewing and editing the spell-check word list, built from three text files in
 * the common application folder: words.txt, usr_words.txt and deleted_words.txt. LoadWords merges
 * the first two, removes every word listed in the third, and stores the sorted result in allWords,
 * which the search box, letter buttons, owner-drawn list, count label and export all read from.
 * Add, delete and reset change the files on disk and then call LoadWords, so allWords is always
 * rebuilt from disk rather than edited in place. The exception is import, which appends to
 * allWords and writes the whole list to usr_words.txt. Changes are announced through
 * SpellCheck.NotifyDictionaryUpdated and, for delete, import and reset, through the static
 * DictionaryUpdated event.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using IXRARIX.Common;
using IXRARIX.Project;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ToastNotification = DevComponents.DotNetBar.ToastNotification;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    public partial class DictionaryManager : MetroForm
    {
        /// <summary>
        /// Set only by btnInsertWord_Click, just before the form closes with DialogResult.OK, so a
        /// caller should read it only after that result.
        /// </summary>
        public string SelectedWord { get; private set; }

        private bool IsDarkTheme => Project.Project.Instance.settings.User.Theme == ApplicationSettings.UserSettingsSection.Themes.Dark;

        /// <summary>
        /// Sits next to dictionaryPath. BackupDictionary copies usr_words.txt here and overwrites
        /// any earlier backup.
        /// </summary>
        private string backupPath =>
                Path.Combine(Path.GetDirectoryName(dictionaryPath), "words_backup.txt");
        /// <summary>
        /// Points at the same usr_words.txt that LoadWords reads as the user list. Import writes
        /// the full merged list here, so afterwards this file also holds any words that came from
        /// words.txt.
        /// </summary>
        private readonly string dictionaryPath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "usr_words.txt");

        /// <summary>
        /// Lowercased, trimmed, distinct and sorted after each LoadWords. Import may add words with
        /// their original casing until the next reload.
        /// </summary>
        private List<string> allWords = new List<string>();

        private List<string> systemWords = new List<string>();

        private List<string> userWords = new List<string>();

        private readonly string systemDictionaryPath = @"C:\ProgramData\Visual Controls\1.14\words.txt";

        private readonly string userDictionaryPath = Path.Combine(
            Project.Project.Instance.Properties.CommonApplicationPath, "usr_words.txt");

        private readonly string deletedWordsPath = Path.Combine(
            Project.Project.Instance.Properties.CommonApplicationPath, "deleted_words.txt");

        List<string> deletedWords = new List<string>();
      
        /// <summary>
        /// Static, so a subscriber hears changes from any instance of the dialog. Raised through
        /// NotifyDictionaryChange after delete, import and reset.
        /// </summary>
        public static event Action DictionaryUpdated;

        /// <summary>
        /// Read by ApplyFilters, where "All" or an empty value means no first-letter restriction.
        /// </summary>
        private string currentLetterFilter = "All";

        /// <summary>
        /// The null-conditional call makes raising the event harmless when nobody has subscribed.
        /// </summary>
        private void NotifyDictionaryChange() => DictionaryUpdated?.Invoke();

        public DictionaryManager()
        {
            InitializeComponent();

            // These run after InitializeComponent, so they take precedence over the designer's
            // values. ResizeRedraw repaints the whole client area on resize, which keeps the
            // owner-drawn list rows from smearing.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.DoubleBuffered = true;
            this.EnableGlass = false;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Chooses the dialog type from the global DotNetBar style: a TaskDialog for the two dark
        /// styles, and a standard MessageBox otherwise.
        /// </summary>
        DialogResult ShowDarkMessage(string message, string title,
        MessageBoxButtons buttons = MessageBoxButtons.OK,
        MessageBoxIcon icon = MessageBoxIcon.None)
        {
            if (DevComponents.DotNetBar.StyleManager.Style == DevComponents.DotNetBar.eStyle.VisualStudio2012Dark ||
                          DevComponents.DotNetBar.StyleManager.Style == DevComponents.DotNetBar.eStyle.Office2010Black)
            {

                               // Any button set other than OKCancel or YesNo falls back to a
                               // single Ok button. In this branch the icon argument is ignored and
                               // the Information icon is always used.
                               DevComponents.DotNetBar.eTaskDialogButton taskButtons = DevComponents.DotNetBar.eTaskDialogButton.Ok;
                if (buttons == MessageBoxButtons.OKCancel)
                    taskButtons = DevComponents.DotNetBar.eTaskDialogButton.Ok | DevComponents.DotNetBar.eTaskDialogButton.Cancel;
                else if (buttons == MessageBoxButtons.YesNo)
                    taskButtons = DevComponents.DotNetBar.eTaskDialogButton.Yes | DevComponents.DotNetBar.eTaskDialogButton.No;

                DevComponents.DotNetBar.eTaskDialogResult result = DevComponents.DotNetBar.TaskDialog.Show(new TaskDialogInfo(
                    title,
                    eTaskDialogIcon.Information,
                    title,
                    message,
                    taskButtons
                ));

                // Converts the TaskDialog result back to a DialogResult so callers can treat both
                // paths the same. Any result other than Yes, No or Cancel becomes OK.
                switch (result)
                {
                    case DevComponents.DotNetBar.eTaskDialogResult.Yes: return DialogResult.Yes;
                    case DevComponents.DotNetBar.eTaskDialogResult.No: return DialogResult.No;
                    case DevComponents.DotNetBar.eTaskDialogResult.Cancel: return DialogResult.Cancel;
                    default: return DialogResult.OK;
                }
            }

            return MessageBox.Show(message, title, buttons, icon);
        }

        private void DictionaryManager_Load(object sender, EventArgs e)
        {
            try
            {
                // The binding is removed before Items.Clear, because a ListBox does not allow its
                // Items to be changed while a DataSource is set.
                lstWords.DataSource = null;
                lstWords.Items.Clear();
                // LoadWords must run before RefreshWordList, since RefreshWordList builds the list
                // from allWords, which is still empty at this point.
                LoadWords();
                ApplyTheme();
                CreateAlphabetFilter();
                RefreshWordList();
                btnClearSearch.BringToFront();
            }
            catch (Exception ex)
            {
                ShowDarkMessage("Error loading dictionaries:\n" + ex.Message,
                        "Dictionary Reset", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Each file is trimmed, lowercased and stripped of blank lines, and a missing file counts
        /// as empty rather than as an error. Example: words.txt holds "Apple" and "cat",
        /// usr_words.txt holds "apple" and "dog", and deleted_words.txt holds "cat". The result is
        /// ["apple", "dog"] and the label reads "Total words: 2".
        /// </summary>
        private void LoadWords()
        {
            try
            {
                // Unbinding first keeps the list from showing an old list while the files are
                // read.
                lstWords.DataSource = null;

                string systemPath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "words.txt");

                string userPath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "usr_words.txt");
                      string deletedPath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "deleted_words.txt");

                List<string> systemWords = File.Exists(systemPath)
                    ? File.ReadAllLines(systemPath).Select(w => w.Trim().ToLowerInvariant()).Where(w => !string.IsNullOrEmpty(w)).ToList()
                    : new List<string>();

                List<string> userWords = File.Exists(userPath)
                    ? File.ReadAllLines(userPath).Select(w => w.Trim().ToLowerInvariant()).Where(w => !string.IsNullOrEmpty(w)).ToList()
                    : new List<string>();

                // Uses a HashSet so that checking every combined word against the deleted list is
                // a constant-time lookup.
                HashSet<string> deletedWords = File.Exists(deletedPath)
                    ? File.ReadAllLines(deletedPath).Select(w => w.Trim().ToLowerInvariant()).Where(w => !string.IsNullOrEmpty(w)).ToHashSet()
                    : new HashSet<string>();

                // Deleted words are removed after the concatenation, so a deleted word stays
                // hidden whether it comes from the system file or the user file. Distinct then
                // merges words that appear in both files.
                List<string> combinedWords = systemWords.Concat(userWords)
                    .Where(w => !deletedWords.Contains(w))
                    .Distinct()
                    .OrderBy(w => w)
                    .ToList();

                lstWords.DataSource = new BindingSource(combinedWords, null);
                ApplyTheme();

                lblCount.Text = $"Total words: {combinedWords.Count}";

                // allWords is replaced only after the list has been bound successfully. If any
                // read fails, the catch leaves the previous allWords untouched.
                allWords = combinedWords;

                // Every caller that changes the files relies on this call to tell the spell
                // checker to reload.
                SpellCheck.NotifyDictionaryUpdated();
            }
            catch (Exception ex)
            {
                // Errors are caught here and not rethrown, so callers such as btnRefresh_Click
                // never see a failed load in their own catch blocks.
                ShowDarkMessage("Error loading dictionary:\n" + ex.Message,
                         "Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CreateAlphabetFilter()
        {
            // Clearing the panel first means calling this again rebuilds the buttons instead of
            // adding a second set.
            pnlAlphabetFilter.Controls.Clear();

            // Layout: "All" is 40 wide at x=10, and each letter button is 28 wide with 5 pixels of
            // spacing. So A starts at 55, B at 88, and Z at 55 + 25×33 = 880.
            int xPos = 10;
            int yPos = 5;
            int buttonWidth = 28;
            int buttonHeight = 28;
            int spacing = 5;
            bool isDarkMode = Project.Project.Instance.settings.User.Theme == IXRARIX.Project.ApplicationSettings.UserSettingsSection.Themes.Dark;

            pnlAlphabetFilter.BackColor = isDarkMode ? Color.FromArgb(40, 40, 45) : Color.White;

            // Both gradient colours are set to the same value, which gives a flat background in
            // place of the designer's gradient.
            pnlAlphabetFilter.Style.BackColor1.Color = pnlAlphabetFilter.BackColor;
            pnlAlphabetFilter.Style.BackColor2.Color = pnlAlphabetFilter.BackColor;
            pnlAlphabetFilter.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            pnlAlphabetFilter.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            pnlAlphabetFilter.Style.BorderWidth = 1;
            pnlAlphabetFilter.Style.BorderColor.Color = isDarkMode ?
                Color.FromArgb(70, 70, 75) : Color.FromArgb(180, 180, 180);

            // All button
            DevComponents.DotNetBar.ButtonX btnAll = new DevComponents.DotNetBar.ButtonX()
            {
                Text = "All",
                Name = "btnAll",
                Size = new Size(40, buttonHeight),
                Location = new Point(xPos, yPos),
                Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled,
                ColorTable = eButtonColor.Office2007WithBackground,
                Font = new Font("Segoe UI", 8.5f, FontStyle.Bold),
                Tag = "All"
            };
            // The Tag value, not the button text, is what AlphabetButton_Click reads to decide the
            // filter.
            btnAll.Click += AlphabetButton_Click;
            pnlAlphabetFilter.Controls.Add(btnAll);
            xPos += 45;

            // Letter buttons
            for (char letter = 'A'; letter <= 'Z'; letter++)
            {
                DevComponents.DotNetBar.ButtonX btnLetter = new DevComponents.DotNetBar.ButtonX()
                {
                    Text = letter.ToString(),
                    Name = $"btn{letter}",
                    Size = new Size(buttonWidth, buttonHeight),
                    Location = new Point(xPos, yPos),
                    Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled,
                    ColorTable = eButtonColor.Office2007WithBackground,
                    Font = new Font("Segoe UI", 8.5f, FontStyle.Bold),
                    Tag = letter.ToString()
                };

                btnLetter.Click += AlphabetButton_Click;
                pnlAlphabetFilter.Controls.Add(btnLetter);
                xPos += buttonWidth + spacing;
            }

            pnlAlphabetFilter.Refresh();
        }

        /// <summary>
        /// Filters allWords by first letter, ignoring case. The search box text is not applied
        /// here, and currentLetterFilter is not changed.
        /// </summary>
        private void AlphabetButton_Click(object sender, EventArgs e)
        {
            ButtonX clickedButton = sender as ButtonX;
            string selectedLetter = clickedButton.Tag.ToString();

            if (selectedLetter == "All")
            {
                // Binds allWords directly rather than a copy, so the list shows the live field
                // until it is bound to something else.
                lstWords.DataSource = allWords;
                lblCount.Text = $"Total words: {allWords.Count}";
                return;
            }

            var filteredWords = allWords.Where(w => w.StartsWith(selectedLetter, StringComparison.OrdinalIgnoreCase)).ToList();
            lstWords.DataSource = filteredWords;
            lblCount.Text = $"Total words: {filteredWords.Count}";
        }

        /// <summary>
        /// If usr_words.txt does not exist, no backup is made. A copy failure shows a warning but
        /// is swallowed, so the import that called this still goes on.
        /// </summary>
        private void BackupDictionary()
        {
            try
            {
                if (File.Exists(dictionaryPath))
                {
                    File.Copy(dictionaryPath, backupPath, true);
                }
            }
            catch (Exception ex)
            {
                ShowDarkMessage("Error creating backup: " + ex.Message, "Backup Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The list is disabled while it shows the "no matching words" placeholder, so the
            // placeholder text can never be taken as a word to delete.
            if (lstWords.SelectedItem == null || !lstWords.Enabled)
            {
                ShowDarkMessage("Please select a word to delete.", "No Selection",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string wordToDelete = lstWords.SelectedItem.ToString().Trim().ToLower();
            if (string.IsNullOrWhiteSpace(wordToDelete)) return;

            // Nothing on disk changes unless the user answers Yes.
            if (ShowDarkMessage($"Are you sure you want to delete '{wordToDelete}'?", "Confirm Delete",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;

            // Paths
            string userDictionaryPath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "usr_words.txt");
            string deletedFilePath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "deleted_words.txt");

            // 1. Remove from user dictionary file
            List<string> userWords = File.Exists(userDictionaryPath)
                ? File.ReadAllLines(userDictionaryPath).Select(w => w.Trim().ToLower()).ToList()
                : new List<string>();

            // List.Remove drops only the first matching line. Any remaining copies stay hidden
            // anyway, because the word is also written to deleted_words.txt below.
            if (userWords.Contains(wordToDelete))
            {
                userWords.Remove(wordToDelete);
                File.WriteAllLines(userDictionaryPath, userWords);
            }

            // 2. Add to deleted_words.txt to track deletions
            var deletedWords = File.Exists(deletedFilePath)
                ? File.ReadAllLines(deletedFilePath).Select(w => w.Trim().ToLower())
                : Array.Empty<string>();

            // The word is appended only when it is not already listed, so repeated deletes do not
            // add duplicate lines.
            var deletedSet = new HashSet<string>(deletedWords);
            if (!deletedSet.Contains(wordToDelete))
            {
                File.AppendAllLines(deletedFilePath, new[] { wordToDelete });
            }

            // 3. Remove from the spell check engine
            IXRARIX.Common.SpellCheck.RemoveWordFromEngine(wordToDelete);

            // 4. Notify others to update
            SpellCheck.NotifyDictionaryUpdated();

            // 5. Refresh UI
            LoadWords();
            // LoadWords rereads all three files, so the deleted word disappears from allWords even
            // if it came only from words.txt.
            NotifyDictionaryChange();

            ShowDarkMessage($"'{wordToDelete}' has been removed from the dictionary.", "Deleted",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void lstWords_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnDelete.Enabled = lstWords.SelectedItem != null;
        }

        private void btnInsertWord_Click(object sender, EventArgs e)
        {
            // Requiring Enabled prevents the placeholder row from being returned as SelectedWord.
            if (lstWords.SelectedItem != null && lstWords.Enabled)
            {
                SelectedWord = lstWords.SelectedItem.ToString();
                // Setting DialogResult before Close is what lets a modal caller know that
                // SelectedWord holds a word.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                ShowDarkMessage("Please select a word from the list.", "No Selection",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Matches the search text anywhere in each word, ignoring case. An empty search shows
        /// allWords unchanged.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            string searchTerm = txtSearch.Text.Trim().ToLower();

            // Show/hide clear search button
            btnClearSearch.Visible = !string.IsNullOrWhiteSpace(txtSearch.Text);

            // Filter words
            List<string> filtered = string.IsNullOrEmpty(searchTerm)
                ? allWords
                : allWords
                    .Where(w => w.IndexOf(searchTerm, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderBy(w => w)
                    .ToList();

            // Handle empty result
            bool isDarkMode = Project.Project.Instance.settings.User.Theme == IXRARIX.Project.ApplicationSettings.UserSettingsSection.Themes.Dark;
            // Example: searching "zzz" finds nothing. The list then shows the single placeholder
            // line, grey and disabled, and the count below reads 0 instead of 1.
            if (filtered.Count == 0)
            {
                filtered = new List<string> { "-- No matching words found --" };
                lstWords.ForeColor = Color.Gray;
                lstWords.Enabled = false;
            }
            else
            {
                lstWords.ForeColor = isDarkMode ? Color.White : Color.Black;

                lstWords.Enabled = true;
            }

            // Update UI
            lstWords.DataSource = new BindingSource(filtered, null);
            // A disabled list holding one item means that item is the placeholder, so the count is
            // shown as 0.
            lblCount.Text = $"Total words: {(filtered.Count == 1 && !lstWords.Enabled ? 0 : filtered.Count)}";
        }

        /// <summary>
        /// The designer sets OwnerDrawFixed, so this handler paints every row and highlights the
        /// first occurrence of the search text.
        /// </summary>
        private void lstWords_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            string item = lstWords.Items[e.Index].ToString();
            e.DrawBackground();
            bool isDarkMode = Project.Project.Instance.settings.User.Theme == ApplicationSettings.UserSettingsSection.Themes.Dark;
            string searchTerm = txtSearch.Text.Trim().ToLower();
            // An empty search term would give index 0 here, so the IsNullOrEmpty check below is
            // what sends such rows to plain drawing.
            int index = item.ToLower().IndexOf(searchTerm);


            Color defaultColor = isDarkMode ? Color.White : Color.Black;
            Color highlightColor = Color.DodgerBlue;
            Color highlightTextColor = Color.Black;

            using (SolidBrush defaultBrush = new SolidBrush(defaultColor))
            using (SolidBrush highlightBrush = new SolidBrush(highlightColor))
            using (SolidBrush highlightTextBrush = new SolidBrush(highlightTextColor))
            {
                if (index >= 0 && !string.IsNullOrEmpty(searchTerm))
                {
                    // Example: item "spelling" with search "ell" gives index 2, so before is "sp",
                    // match is "ell" and after is "ing".
                    string before = item.Substring(0, index);
                    string match = item.Substring(index, searchTerm.Length);
                    string after = item.Substring(index + searchTerm.Length);

                    // The highlight rectangle starts at the measured width of the text before the
                    // match and is as wide as the match itself.
                    SizeF beforeSize = e.Graphics.MeasureString(before, e.Font);
                    SizeF matchSize = e.Graphics.MeasureString(match, e.Font);

                    e.Graphics.DrawString(before, e.Font, defaultBrush, e.Bounds.Left, e.Bounds.Top);
                    e.Graphics.FillRectangle(highlightBrush, e.Bounds.Left + beforeSize.Width, e.Bounds.Top, matchSize.Width, e.Bounds.Height);
                    // The matched text is drawn after the rectangle is filled, so the text appears
                    // on top of the highlight.
                    e.Graphics.DrawString(match, e.Font, highlightTextBrush, e.Bounds.Left + beforeSize.Width, e.Bounds.Top);
                    e.Graphics.DrawString(after, e.Font, defaultBrush, e.Bounds.Left + beforeSize.Width + matchSize.Width, e.Bounds.Top);
                }
                else
                {
                    e.Graphics.DrawString(item, e.Font, defaultBrush, e.Bounds.Left, e.Bounds.Top);
                }
            }

            e.DrawFocusRectangle();
        }

        private void btnAddWord_Click(object sender, EventArgs e)
        {
            // InputBox returns an empty string when the user cancels, so cancelling falls into the
            // "valid word" warning below.
            string input = Interaction.InputBox("Enter a new word to add to your dictionary:", "Add Word", "");
            input = input.Trim();

            if (string.IsNullOrWhiteSpace(input))
            {
                ShowDarkMessage("Please enter a valid word.", "Invalid Input",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            input = input.ToLowerInvariant();

            string userDictionaryPath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "usr_words.txt");
            string deletedPath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "deleted_words.txt");

            List<string> words = File.Exists(userDictionaryPath)
                ? File.ReadAllLines(userDictionaryPath).Select(w => w.Trim().ToLowerInvariant()).Where(w => !string.IsNullOrEmpty(w)).Distinct().OrderBy(w => w).ToList()
                : new List<string>();

            // A word counts as a duplicate if it is already in the user file or if the spell
            // checker already knows it, for example from words.txt.
            if (words.Contains(input) || SpellCheck.IsKnownWord(input))
            {
                ShowDarkMessage($"The word '{input}' already exists in your dictionary.", "Duplicate Word",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            // Add to user dictionary
            words.Add(input);
            // Each add rewrites the whole user file, sorted and without duplicates.
            words = words.Distinct().OrderBy(w => w).ToList();
            File.WriteAllLines(userDictionaryPath, words);

            // Remove from deleted_words.txt if it was previously deleted
            if (File.Exists(deletedPath))
            {
                List<string> deletedWords = File.ReadAllLines(deletedPath)
                    .Select(w => w.Trim().ToLower()).ToList();

                // A word that was deleted before must also be taken off deleted_words.txt.
                // Otherwise LoadWords would still hide it after the add.
                if (deletedWords.Contains(input))
                {
                    deletedWords.Remove(input);
                    File.WriteAllLines(deletedPath, deletedWords);
                }
            }

            // Also add to memory for immediate SpellCheck
            Project.Project.Instance.SpellChecker.AddWord(input, userDictionaryPath);

            SpellCheck.NotifyDictionaryUpdated();

            // LoadWords calls SpellCheck.NotifyDictionaryUpdated again as part of its own work.
            LoadWords();

            ShowDarkMessage($"'{input}' has been added successfully!", "Word Added",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        /// <summary>
        /// Rebuilds the list from allWords using only the search text, with the same substring
        /// matching as the search box but without the placeholder handling.
        /// </summary>
        private void RefreshWordList()
        {
            try
            {
                string searchTerm = txtSearch.Text.Trim().ToLower();

                lstWords.DataSource = null;

                List<string> filteredWords;
                if (string.IsNullOrEmpty(searchTerm))
                {
                    filteredWords = allWords.OrderBy(w => w).ToList();
                }
                else
                {
                    filteredWords = allWords
                        .Where(w => w.ToLower().Contains(searchTerm))
                        .OrderBy(w => w)
                        .ToList();
                }

                lstWords.DataSource = new BindingSource(filteredWords, null);

                // Called during Load, so the null check guards the label before it is used.
                if (lblCount != null)
                {
                    lblCount.Text = $"Total words: {filteredWords.Count}";
                }
            }
            catch (Exception ex)
            {
                ShowDarkMessage("Error refreshing word list:\n" + ex.Message,
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "Text files (*.txt)|*.txt";
                ofd.Title = "Import Dictionary Words";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Distinct ignoring case collapses duplicates inside the file, and the
                        // first spelling seen is kept. Example: lines "Dog", "apple", "Cat", "cat"
                        // give ["Dog", "apple", "Cat"].
                        var importedWords = File.ReadAllLines(ofd.FileName)
                            .Select(w => w.Trim())
                            .Where(w => !string.IsNullOrWhiteSpace(w))
                            .Distinct(StringComparer.OrdinalIgnoreCase)
                            .ToList();

                        int newCount = 0;
                        foreach (var word in importedWords)
                        {
                            // Words already in allWords are skipped, ignoring case. With allWords
                            // ["apple", "dog"], the example above adds only "Cat", so newCount is
                            // 1.
                            if (!allWords.Contains(word, StringComparer.OrdinalIgnoreCase))
                            {
                                allWords.Add(word);
                                newCount++;
                            }
                        }

                        // The backup copies usr_words.txt as it was before the merged list below
                        // overwrites it.
                        BackupDictionary();
                        allWords = allWords.OrderBy(w => w).ToList();
                        // Writes every word in allWords, including those loaded from words.txt, to
                        // usr_words.txt. Imported words keep their casing until LoadWords
                        // lowercases them on the next load.
                        File.WriteAllLines(dictionaryPath, allWords);
                        RefreshWordList();
                        SpellCheck.NotifyDictionaryUpdated();
                        NotifyDictionaryChange();

                        ShowDarkMessage($"{newCount} new words imported successfully.", "Import Complete",
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        ShowDarkMessage($"Import failed: {ex.Message}", "Error",
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "Text files (*.txt)|*.txt";
                sfd.Title = "Export Dictionary Words";
                sfd.FileName = "UserDictionaryExport.txt";

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Exports the whole loaded list, sorted, and not the current search or
                        // letter view.
                        File.WriteAllLines(sfd.FileName, allWords.OrderBy(w => w));
                        ShowDarkMessage("Dictionary exported successfully!", "Export Complete",
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        ShowDarkMessage($"Export failed: {ex.Message}", "Error",
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the text makes txtSearch_TextChanged hide this button. ApplyFilters then
        /// rebuilds the list with the letter filter.
        /// </summary>
        private void btnClearSearch_Click(object sender, EventArgs e)
        {
            txtSearch.Text = string.Empty;
            txtSearch.Focus();
            ApplyFilters();
        }

        /// <summary>
        /// A word is kept only if it passes both the first-letter filter and the case-insensitive
        /// substring search. An empty value for either one lets every word through that test.
        /// </summary>
        private void ApplyFilters()
        {
            string searchText = (txtSearch.Text ?? string.Empty).Trim();

            var filtered = allWords
                .Where(w =>
                       (string.IsNullOrEmpty(currentLetterFilter) || currentLetterFilter.Equals("All", StringComparison.OrdinalIgnoreCase)
                   || w.StartsWith(currentLetterFilter, StringComparison.OrdinalIgnoreCase)) &&
                       (string.IsNullOrEmpty(searchText) || w.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
                      )
                .OrderBy(w => w)
                .ToList();

            // BeginUpdate and EndUpdate stop the list from redrawing while it is unbound and
            // rebound.
            lstWords.BeginUpdate();
            lstWords.DataSource = null;
            lstWords.DataSource = new BindingSource(filtered, null);
            lstWords.EndUpdate();

            if (lblCount != null)
                lblCount.Text = $"Total words: {filtered.Count}";
        }

        private void ApplyTheme()
        {
            // The shared theming runs first, and the explicit colours below then override what it
            // set for these controls.
            Project.Project.Instance.settings.ThemeAllControls(this);

            bool isDarkMode = Project.Project.Instance.settings.User.Theme == IXRARIX.Project.ApplicationSettings.UserSettingsSection.Themes.Dark;

            txtSearch.BackColor = isDarkMode ? Color.FromArgb(35, 35, 40) : Color.White;
            txtSearch.ForeColor = isDarkMode ? Color.White : Color.Black;
            txtSearch.BackgroundStyle.BackColor = txtSearch.BackColor;
            txtSearch.BackgroundStyle.BackColor2 = txtSearch.BackColor;
            txtSearch.BackgroundStyle.BorderColor = isDarkMode ? Color.FromArgb(90, 90, 95) : Color.Gray;
            txtSearch.BackgroundStyle.BorderColor2 = txtSearch.BackgroundStyle.BorderColor;
            txtSearch.Refresh();


            lblCount.BackColor = Color.Transparent;
            lblSearch.BackColor = Color.Transparent;

            // Only light mode replaces these buttons' backgrounds. In dark mode they keep the
            // designer's dark colours.
            if (!isDarkMode)
            {
                btnRefresh.BackColor = Color.White;
                btnClearSearch.BackColor = Color.White;
            }

            // Apply the same colors to form
            this.BackColor = isDarkMode ? Color.FromArgb(35, 35, 35) : Color.White;
            this.ForeColor = isDarkMode ? Color.White : Color.Black;
            // Keeps the list text colour in line with the form, which lstWords_DrawItem does not
            // read; it picks its own colour from the theme setting.
            lstWords.ForeColor = this.ForeColor;


        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // LoadWords handles its own errors, so the catch below sees only failures from the
                // label or the toast. The toast can therefore appear even after LoadWords has
                // shown an error.
                LoadWords();
                lblCount.Text = $"Total words: {allWords.Count}";
                DevComponents.DotNetBar.ToastNotification.Show(this, "Dictionaries refreshed successfully!", DevComponents.DotNetBar.eToastPosition.BottomCenter);
            }
            catch (Exception ex)
            {
                DevComponents.DotNetBar.ToastNotification.Show(this, "Failed to refresh dictionaries:\n" + ex.Message, DevComponents.DotNetBar.eToastPosition.BottomCenter);
            }
        }

        /// <summary>
        /// Reset only deletes deleted_words.txt and leaves usr_words.txt as it is. Words that
        /// Delete already removed from the user file therefore do not come back, while hidden words
        /// from words.txt do.
        /// </summary>
        private void btnRestoreDefaults_Click_1(object sender, EventArgs e)
        {
            try
            {
                string deletedFilePath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, "deleted_words.txt");

                DialogResult confirm = ShowDarkMessage(
                    "Are you sure you want to restore the default dictionary? This will re-enable all deleted system words.",
                    "Restore Defaults",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (confirm != DialogResult.Yes)
                    return;

                // 1. Delete deleted_words.txt to re-enable all system words
                if (File.Exists(deletedFilePath))
                {
                    // With the file gone, LoadWords treats the deleted list as empty and shows
                    // every word from both files again.
                    File.Delete(deletedFilePath);
                }



                // 2. Reload dictionary to apply changes
                LoadWords();
                NotifyDictionaryChange();

                ShowDarkMessage("The dictionary has been restored to default.", "Restore Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ShowDarkMessage("Error while restoring defaults:\n" + ex.Message,
                            "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
