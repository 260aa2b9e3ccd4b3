/*
 * Checks spelling against words loaded from a standard file and a user file into one static list
 * shared by every instance. Lookups first reduce a word to lowercase letters through
 * CleanupString. Until a list is loaded, SpelledCorrect calls every word correct and
 * CorrectionOptions returns null. AddWord writes to the user file but leaves the in-memory list
 * unchanged, then raises DictionaryUpdated so listeners can refresh. ReplaceMisspelling rewrites
 * text on its own while keeping capitalization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;

namespace IXRARIX.Common
{
    public class SpellCheck
    {
        /// <summary>
        /// Being static, it fires for updates from any instance; NotifyDictionaryUpdated invokes it
        /// synchronously and does nothing without subscribers.
        /// </summary>
        public static event Action DictionaryUpdated;

        public static void NotifyDictionaryUpdated()
        {
            DictionaryUpdated?.Invoke();
        }

        /// <summary>
        /// Edits use only these 26 lowercase letters, so suggestions never introduce other
        /// characters.
        /// </summary>
        private string alphabet = "abcdefghijklmnopqrstuvwxyz";
        private static List<string> wordList;

        /// <summary>
        /// Lines are kept exactly as read, and duplicates across the two files stay. A missing file
        /// is skipped, so two missing files give an empty list rather than null. The shared list is
        /// replaced only after both files are read.
        /// </summary>
        public void LoadWordList(string standard_dictionary_path, string usr_dictionary_path)
        {
            var loaded = new List<string>();
            if (File.Exists(standard_dictionary_path))
            {
                using (var fs = File.OpenRead(standard_dictionary_path))
                using (var sr = new StreamReader(fs, Encoding.UTF8, true, 512))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        loaded.Add(line);
                    }
                }
            }
            if (File.Exists(usr_dictionary_path))
            {
                using (var fs = File.OpenRead(usr_dictionary_path))
                using (var sr = new StreamReader(fs, Encoding.UTF8, true, 512))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        loaded.Add(line);
                    }
                }
            }
            wordList = loaded;
        }

        /// <summary>
        /// Being async void, it cannot be awaited and swallows load errors; the previous list, or
        /// null, stays in use until the load finishes.
        /// </summary>
        public async void LoadWordsAsync(string standard_dictionary_path, string usr_dictionary_path)
        {
            try
            {
                await Task.Run(() => 
                { 
                    LoadWordList(standard_dictionary_path, usr_dictionary_path); 
                });
            }
            catch
            {
                // eat it
            }
        }

        /// <summary>
        /// Returns the exception instead of throwing, or null on success.
        /// </summary>
        public Exception AddWord(string word, string path)
        {
            try
            {
                word = word.Trim().ToLower();

                // Comparison uses trimmed, lowercased lines, so "Word " already in the file blocks
                // adding "word".
                var allWords = File.Exists(path)
                    ? File.ReadAllLines(path).Select(w => w.Trim().ToLower()).ToList()
                    : new List<string>();

                if (!allWords.Contains(word))
                {
                    using (var sw = new StreamWriter(path, append: true))
                    {
                        sw.WriteLine(word);
                    }
                }

                // Adding a word also removes it from the deleted-words file at this fixed path;
                // that file is rewritten in normalized form only when it held the word.
                string deletedPath = Path.Combine(@"C:\ProgramData\Visual Controls\1.14\", "deleted_words.txt");
                if (File.Exists(deletedPath))
                {
                    var deletedLines = File.ReadAllLines(deletedPath).Select(w => w.Trim().ToLower()).ToList();
                    if (deletedLines.Contains(word))
                    {
                        deletedLines.Remove(word);
                        File.WriteAllLines(deletedPath, deletedLines);
                    }
                }

                NotifyDictionaryUpdated();
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }
        
        /// <summary>
        /// The caller's list object itself becomes the shared list, so later changes the caller
        /// makes to it show up in lookups.
        /// </summary>
        public Exception ReloadUserDictionary(List<string> mergedWords)
        {
            try
            {
                wordList = mergedWords;
                return null;
            }
            catch (Exception error)
            {
                return error;
            }
        }

        /// <summary>
        /// Returns every distinct string one edit away: each letter inserted at each position, plus
        /// single deletions and adjacent swaps for words longer than one letter, plus each letter
        /// replaced. For "ab" that gives 78 inserts, "b", "a", "ba" and 52 replacements including
        /// "ab" itself.
        /// </summary>
        private string[] editDistance1(string word)
        {
            char[] alpha = alphabet.ToCharArray();
            HashSet<string> wordSet = new HashSet<string>();

            // inserts
            for (int i = 0; i <= word.Length; i++)
            {
                for (int j = 0; j < alpha.Length; j++)
                {
                    string s = word.Insert(i, alpha[j].ToString());
                    wordSet.Add(s);
                }
            }
            // deletes
            if (word.Length > 1)
            {
                for (int i = 0; i < word.Length; i++)
                {
                    wordSet.Add(word.Remove(i, 1));
                }
            }
            // swaps
            if (word.Length > 1)
            {
                for (int i = 0; i < word.Length - 1; i++)
                {                
                    char[] charArray = word.ToCharArray();
                    char tmp = charArray[i];
                    char tmp1 = charArray[i + 1];
                    charArray[i + 1] = tmp;
                    charArray[i] = tmp1;
                    string temp = new string(charArray);
                    wordSet.Add(temp);
                }
            }
            // alters
            for (int j = 0; j < word.Length; j++)
            {
                for (int k = 0; k < alpha.Length; k++)
                {
                    var chArr = word.ToCharArray();
                    chArr[j] = alpha[k];
                    wordSet.Add(new string(chArr));              
                }
            }

            return (wordSet.ToArray());
        }

        public string[] CorrectionOptions(string word)
        {
            if (wordList == null)
                return null;

            if (word != null)
            {
                word = CleanupString(word);
                if (word != null)
                {
                    if (wordList.Contains(word))
                        return null;

                    // Keys are each candidate's first position in the shared list, so earlier
                    // entries rank higher and only the five lowest positions are returned; for
                    // "teh", "the" at 3 comes before "ten" at 10. No candidates gives an empty
                    // array.
                    Dictionary<int, string> matchIndices = new Dictionary<int, string>();
                    string[] e1 = editDistance1(word);

                    foreach (string b in e1)
                    {
                        int idx = wordList.IndexOf(b);
                        if (idx >= 0)
                        {
                            matchIndices[idx] = b;
                        }
                    }

                    List<string> matches = new List<string>();
                    List<int> ss = matchIndices.Keys.ToList();
                    ss.Sort();
                    for (int i = 0; i < Math.Min(5, ss.Count()); i++)
                    {
                        matches.Add(matchIndices[ss[i]]);
                    }

                    return (matches.ToArray());
                }
            }
            return (null);
        }

        /// <summary>
        /// A null list, a null word, or a word with no letters after cleanup all count as correct.
        /// </summary>
        public bool SpelledCorrect(string word)
        {
            if (wordList == null)
                return true;
            if (word != null)
            {
                word = CleanupString(word);
                if (word != null)
                {
                    if (wordList.Contains(word))
                        return true;
                    else
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike SpelledCorrect, it skips CleanupString and returns false when no list is loaded.
        /// </summary>
        public bool InDictionary(string word)
        {
            if (wordList == null || string.IsNullOrEmpty(word))
                return false;
            if (wordList.Contains(word.ToLower()))
                return true;
            return false;
        }

        private string CleanupString(string word)
        {
            if (word != null)
            {
                word = StringHelper.LettersFromDirtyString(word);
                if (!string.IsNullOrEmpty(word))
                {
                    word = word.Trim();
                    word = word.ToLower();
                    return word;
                }
            }
            return null;
        }

        /// <summary>
        /// Suggests words within two edits: distance-one matches come first, then matches among the
        /// edits of each distance-one string, and the same word can appear more than once.
        /// </summary>
        private bool SpelledOK(string word, out string[] options)
        {
            if (word != null)
            {
                word = CleanupString(word);
                if (word != null)
                {
                    if (wordList.Contains(word))
                    {
                        options = null;
                        return true;
                    }

                    List<string> match = new List<string>();
                    string[] e1 = editDistance1(word);

                    List<string> list = new List<string>();
                    for (int i = 0; i < e1.Length; i++)
                    {
                        list.AddRange(editDistance1(e1[i]));
                    }

                    for (int i = 0; i < e1.Length; i++)
                    {
                        if (wordList.Contains(e1[i]))
                            match.Add(e1[i]);
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (wordList.Contains(list[i]))
                            match.Add(list[i]);
                    }

                    options = match.ToArray();
                    return false;
                }
            }
            options = null;
            return false;
        }

        /// <summary>
        /// Replaces each letter run from startPosition on that equals misspelled, ignoring case. An
        /// all-uppercase misspelled gives an uppercase correction; otherwise, an uppercase first
        /// letter in the found run capitalizes the correction. Example: "Teh cat teh" with "teh"
        /// and "the" gives "The cat the".
        /// </summary>
        public static string ReplaceMisspelling(string text, string misspelled, string correction, int startPosition = 0)
        {
            char[] array = text.ToCharArray();
            bool isAllUpper = true;
            var ze = misspelled;
            for (int a = 0; a < ze.Length; a++)
            {
                if (!char.IsUpper(ze[a]))
                {
                    isAllUpper = false;
                    break;
                }
            }

            if (array != null && array.Length > 0)
            {
                // i1 marks where a letter run starts, and i2 marks the first non-letter after it,
                // or the text length at the end; both reset after a run that does not match.
                int i1 = -1, i2 = -1;
                for (int i = startPosition; i < array.Length; i++)
                {
                    if (i1 < 0 && System.Char.IsLetter(array[i]))
                        i1 = i;
                    else
                    {
                        if (i1 > -1 && !System.Char.IsLetter(array[i]))
                            i2 = i;
                        else if (i1 > -1 && i2 < 0 && i == array.Length - 1)
                            i2 = array.Length;
                    }

                    if (i1 > -1 && i2 > -1)
                    {
                        string current = new String(array, i1, i2 - i1);
                        if (current.ToLower() == misspelled.ToLower())
                        {
                            string replacement = correction;
                            if (isAllUpper)
                                replacement = replacement.ToUpper();
                            else
                            {
                                if (System.Char.IsUpper(array[i1]))
                                    replacement = Char.ToUpper(correction[0]) + correction.Substring(1);
                            }
                            var text2 = new String(array, 0, i1) + replacement + new String(array, i2, array.Length - i2);
                            // Resuming at i1 plus the replacement length keeps the scan from
                            // re-examining the inserted correction.
                            return ReplaceMisspelling(text2, misspelled, correction, i1 + replacement.Length);
                        }
                        else
                        {
                            i1 = -1; i2 = -1;
                        }
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Removes only the first occurrence and only from memory, so a word listed in both files
        /// stays once, and no file changes.
        /// </summary>
        public static void RemoveWordFromEngine(string word)
        {
            word = word.Trim().ToLower();

            if (wordList != null && wordList.Contains(word))
            {
                wordList.Remove(word);
            }
        }

        /// <summary>
        /// Lowercases with ToLowerInvariant and returns false for blank input or when no list is
        /// loaded.
        /// </summary>
        public static bool IsKnownWord(string word)
        {
            if (string.IsNullOrWhiteSpace(word))
                return false;

            word = word.Trim().ToLowerInvariant();
            return wordList != null && wordList.Contains(word);
        }
    }
}
