using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text.RegularExpressions;

namespace IXRARIX.Common
{
    /// <summary>
    /// Evaluates and processes string functions
    /// </summary>
    public static class StringHelper
    {
        public static string RemoveLineBreaks(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            else
            {
                return s.Replace("\n", "").Replace("\r", "");
            }
        }

        /// <summary>
        /// Removes every whitespace character, including those between words, not only leading and
        /// trailing ones.
        /// </summary>
        public static string TrimWhitespace(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            else
            {
                string rtn = "";
                for (int i = 0; i < s.Length; i++)
                {
                    if (!char.IsWhiteSpace(s[i]))
                    {
                        rtn += s[i];
                    }
                }
                return rtn;
            }
        }

        /// <summary>
        /// Bijective base-26 column letters, e.g. 28 -&gt; "AB" and 53 -&gt; "BA". Zero returns "A"
        /// and negatives throw.
        /// </summary>
        public static string ConvertInttoAlpha(double value)
        {
            if (value < 1)
            {
                if (value == 0)
                {
                    return "A";
                }
                throw new ArgumentOutOfRangeException("Value should not be less than 0");
            }
            string res = string.Empty;
            while ((value = value - 1) >= 0)
            {
                // The char cast truncates any fraction left over from the division below, so only
                // the whole part picks the letter.
                res = ((char)(65 + (value % 26))) + res;
                value = value / 26;
            }
            return res;
        }

        /// <summary>
        /// Inverse of ConvertInttoAlpha, e.g. "AB" -&gt; 1*26 + 2 = 28. Returns -1 for blank input
        /// or any non-letter.
        /// </summary>
        public static int ConvertFromAlpha(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return -1;
            if (!value.All(char.IsLetter)) return -1;
            int res = 0;
            int mul = 1;
            value = value.ToUpperInvariant();
            for (var index = value.Length - 1; index >= 0; index--)
            {
                res += (value[index] - 'A' + 1) * mul;
                mul *= 26;
            }

            return res;
        }

        /// <summary>
        /// dist is in feet when imperial. Example: 5.53125 -&gt; 5 feet, remainder 6.375 inches, 6
        /// inches, 0.375*16 = 6 sixteenths -&gt; 5' 6-3/8".
        /// </summary>
        public static string ToArchitectural(double dist, bool includeFractions = true, bool imperial = true)
        {
            if (imperial)
            {
                int feet = (int)dist;
                double remainder = (dist - feet) * 12;
                int inches = (int)remainder;
                // Sixteenths are truncated, not rounded, so the text never exceeds the actual
                // distance.
                int fraction = (int)((remainder - (int)remainder) * 16);
                if (!includeFractions)
                {
                    // Without fractions the inches are rounded instead, e.g. 11.6 becomes 12,
                    // which the carry below turns into the next foot.
                    inches = (int)Math.Round(remainder, 0, MidpointRounding.AwayFromZero);
                    fraction = 0;
                }
                if ((inches == 12))
                {
                    feet += 1;
                    inches = 0;
                }
                if ((inches == 0 & fraction == 0))
                {
                    return string.Format("{0}'", feet);
                }
                else if ((fraction == 0))
                {
                    return string.Format("{0}' {1}\"", feet, inches);
                }
                else if ((fraction % 8 == 0))
                {
                    return string.Format("{0}' {1}-{2}/2\"", feet, inches, fraction / 8);
                }
                else if ((fraction % 4 == 0))
                {
                    return string.Format("{0}' {1}-{2}/4\"", feet, inches, fraction / 4);
                }
                else if ((fraction % 2 == 0))
                {
                    return string.Format("{0}' {1}-{2}/8\"", feet, inches, fraction / 2);
                }
                else
                {
                    return string.Format("{0}' {1}-{2}/16\"", feet, inches, fraction);
                }
            }
            else
            {
                // N2 uses the current culture's decimal and group separators.
                return string.Format("{0:N2}m", dist);
            }
        }
        /// <summary>
        /// Digits are joined regardless of position, e.g. "Rm 12-B3" -&gt; 123. Returns -1 when the
        /// input is empty or has no digits.
        /// </summary>
        public static int IntFromDirtyString(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return -1;
            }

            // FIRST: build a string of characters that are the digits of the string
            string digits = string.Join("", s.ToCharArray().Where(char.IsDigit));
            if (string.IsNullOrEmpty(digits))
            {
                return -1;
            }

            int rtn = -1;
            // On overflow TryParse leaves 0 in rtn, so a digit run too long for int yields 0, not
            // -1.
            int.TryParse(digits, out rtn);
            return rtn;
        }

        /// <summary>
        /// Keeps digits, periods and commas only, e.g. "12.5 ft" -&gt; 12.5. Parsing uses the
        /// current culture, and a failed parse yields 0.
        /// </summary>
        public static double DoubleFromDirtyString(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return -1;
            }

            // FIRST: build a string of characters that are the digits of the string
            string digits = string.Join("", s.ToCharArray().Where(x => char.IsDigit(x) || x == '.' || x == ','));
            if (string.IsNullOrEmpty(digits))
            {
                return -1;
            }

            double rtn = -1;
            double.TryParse(digits, out rtn);
            return rtn;
        }

        public static string LettersFromDirtyString(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            // FIRST: build a string of characters that are the letters of the string
            string letters = string.Join(string.Empty, s.ToCharArray().Where(char.IsLetter));
            return letters.Length > 0 ? letters : string.Empty;
        }

        public static string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Removes special characters from a string.  Leave periods and underscores (system commands/names).
        /// PLEASE: use lowercase to be consistent!
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            // The output never exceeds the input length, so a buffer of the input size suffices
            // and numOut gives the true length.
            char[] arr = new char[str.Length];
            int numOut = 0;
            bool wasprevspace = false;
            foreach (char c in str)
            {
                // Only ASCII letters and digits are kept, so accented letters are dropped;
                // RemoveAccentCharacters can be applied first to keep their base letters.
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_')
                {
                    arr[numOut++] = c;
                    wasprevspace = false;
                }
                else if (char.IsWhiteSpace(c))
                {
                    // Collapses each run of whitespace into one space, e.g. "a \t b!" -> "a b".
                    // Leading and trailing spaces are not trimmed.
                    if (!wasprevspace)
                    {
                        arr[numOut++] = ' ';
                        wasprevspace = true;
                    }
                }
            }
            return new string(arr, 0, numOut);
        }

        /// <summary>
        /// Same as RemoveSpecialChars, but leave spaces where they were.  This does not remove any double spaces.
        /// </summary>
        public static string RemoveSpecialCharactersLeaveSpace(string str)
        {
            char[] arr = new char[str.Length];
            int numOut = 0;
            foreach (char c in str)
            {
                // Whitespace is kept as is, so tabs and newlines survive unchanged.
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_' || char.IsWhiteSpace(c))
                {
                    arr[numOut++] = c;
                }
            }
            return new string(arr, 0, numOut);
        }

        public static string RemoveAccentCharacters(this string text)
        {
            StringBuilder sb = new StringBuilder();
            // FormD splits a letter such as e-acute into a base letter plus a combining mark.
            // Dropping the marks leaves the base letter.
            foreach (char c in text.Normalize(NormalizationForm.FormD).ToCharArray())
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(c);
                }
            }
            return (sb.ToString());
        }

        /// <summary>
        /// Given a sentence, create an acronym with all the initial words
        /// </summary>
        public static string Abbreviate(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            // Splits on single spaces only. Empty parts from double spaces are skipped below, e.g.
            // "light  fixture type" -> "LFT".
            string[] parts = str.Split(' ');
            if (parts.Length <= 1)
            {
                // A single word comes back unchanged and is not uppercased.
                return str;
            }
            string res = "";
            foreach (string part in parts)
            {
                if (part.Length > 0)
                {
                    res += part.Substring(0, 1).ToUpperInvariant();
                }
            }
            return res;
        }

        /// <summary>
        /// Returns a trimmed list of comma delimited strings
        /// </summary>
        /// <param name="str">The comma delimited string</param>
        public static List<string> CommaDelimitedToList(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // replace commas in case they are duplicated
                List<string> rtn = new List<string>();
                foreach (string s in str.Split(','))
                {
                    // Empty segments from ",," are skipped before trimming. A segment of only
                    // spaces is added as an empty string.
                    if (!string.IsNullOrEmpty(s))
                    {
                        rtn.Add(s.Replace(',', ' ').Trim());
                    }
                }
                return rtn;
            }
            return new List<string>();
        }

        /// <summary>
        /// Remove invalid characters from a Windows filename string
        /// Examples of illegal characters are \ / : * ? “ < > |
        /// </summary>
        public static string SanitizeFileNameString(this string origFileName)
        {
            // LOAD invalid filename chars
            char[] invalidFilenameChars = Path.GetInvalidFileNameChars();

            // JOIN back together any non-empty strings in the split that aren't one of the invalid characters
            return string.Join("_", origFileName.Split(invalidFilenameChars, StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');
        }

        /// <summary>
        /// Removes or replaces illegal characters in a string to make it usable in CSV export
        /// Specifically, this provides escaping commas and quotation marks.
        /// </summary>
        /// <param name="cell">The individual cell to clean up</param>
        /// <returns>A text string safe to use in a CSV</returns>
        public static string SanitizeCellForCSVExport(string cell)
        {
            //replace blank with empty string, so it doesn't get wrapped in quotes
            if (string.IsNullOrEmpty(cell)) { return ""; }

            //strings that contain commas need to be wrapped in quotation marks.
            bool wrap = cell.Contains(',') || cell.Contains('\n') || cell.Contains('\r');

            //strings with quotation marks need to escape them with a second quotation mark and wrap the string
            if (!wrap) {wrap = cell.Contains('"');}
            if (wrap)
            {
                // Quotes are doubled inside a wrapped cell, e.g. a"b -> "a""b".
                cell = cell.Replace("\"", "\"\"");
                return "\"" + cell + "\"";
            }
            return cell;
        }

        /// <summary>
        /// Returns the scale factor, or -1 when the text cannot be read. imperial is set for any
        /// non-empty input. fract, num and denom change only on the fraction path, and
        /// one_or_greater only when set to true.
        /// </summary>
        public static double GetCustomScale(string CustomScale, ref bool imperial, ref bool fract, ref bool one_or_greater, ref double num, ref double denom)
        {
            if (!string.IsNullOrEmpty(CustomScale))
            {
                // Only a leading 'I' selects imperial. Any other first character is read as
                // metric, and non-numeric characters are stripped later.
                imperial = CustomScale.FirstOrDefault() == 'I';

                // NO NEGATIVES!
                if (CustomScale.Contains("-"))
                {
                    return -1;
                }

                if (imperial)
                {
                    // "4/8"
                    if (!CustomScale.StartsWith("/") && !CustomScale.EndsWith("/"))
                    {
                        if (CustomScale.Contains("/") && CustomScale.Length >= 3)
                        {
                            string[] parts = CustomScale.Split('/');
                            if (parts.Length == 2)
                            {
                                fract = true;
                                double.TryParse(NumbersOnly(parts[0], true), out num);
                                double.TryParse(NumbersOnly(parts[1], true), out denom);
                                if (num > 0 && denom > 0)
                                {
                                    // A fraction is inches per foot, e.g. "I1/4" -> 12 * 4 / 1 =
                                    // 48.
                                    double fullScale = 12 * denom / num;
                                    if (fullScale > 0)
                                    {
                                        return fullScale;
                                    }
                                }
                            }
                        }
                        else if (!CustomScale.Contains("/"))
                        {
                            double feet = 0;
                            double.TryParse(NumbersOnly(CustomScale, true), out feet);
                            // A failed parse leaves 0, which falls through to -1.
                            if (feet != 0)
                            {
                                if (feet >= 1)
                                {
                                    one_or_greater = true;

                                    return feet;
                                }
                                else
                                {
                                    // A value below one foot is inverted against 12 inches, e.g.
                                    // 0.25 -> 48.
                                    feet = 12 / feet;
                                    if (feet > 0)
                                    {
                                        return feet;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // "4:8"
                    if (!CustomScale.StartsWith(":") && !CustomScale.EndsWith(":"))
                    {
                        if (CustomScale.Contains(":") && CustomScale.Length >= 3)
                        {
                            string[] parts = CustomScale.Split(':');
                            if (parts.Length == 2)
                            {
                                fract = true;
                                double.TryParse(NumbersOnly(parts[0], true), out num);
                                double.TryParse(NumbersOnly(parts[1], true), out denom);
                                if (num > 0 && denom > 0)
                                {
                                    // Ratio form, e.g. "1:50" -> 50 / 1 = 50.
                                    double fullScale = denom / num;
                                    if (fullScale > 0)
                                    {
                                        return fullScale;
                                    }
                                }
                            }
                        }
                        else if (!CustomScale.Contains(":"))
                        {
                            double meters = 0;
                            double.TryParse(NumbersOnly(CustomScale, true), out meters);
                            if (meters > 0)
                            {
                                if (meters >= 1)
                                {
                                    one_or_greater = true;
                                    return meters;
                                }
                                else
                                {
                                    // A value below one is inverted, e.g. 0.02 -> 50.
                                    return 1 / meters;
                                }
                            }
                        }
                    }
                }
            }
            return -1;
        }

        public static string NumbersOnly(this string str, bool include_periods = false)
        {
            if (!string.IsNullOrEmpty(str))
            {
                if (include_periods)
                {
                    // Spaces are kept together with digits and periods, so a value such as "1 12"
                    // no longer parses as one number.
                    return Regex.Replace(str, "[^0-9 .]", "");
                }
                else
                {
                    return Regex.Replace(str, "[^0-9]", "");
                }
            }
            return "";
        }

        /// <summary>
        /// Strips room numbers from both ends, e.g. "101 - Office B2" -&gt; "Office". With
        /// includeParens, "(3)" anywhere is removed first.
        /// </summary>
        public static string TrimRoomNumbers(string str, bool includeParens = false)
        {
            if (!string.IsNullOrEmpty(str))
            {
                string tmp = str;

                //removes number enclosed in parentheses, used in some fixtures
                if (includeParens)
                {
                    tmp = Regex.Replace(tmp, @"\(\d+\)", "").Trim();
                }

                do
                {
                    str = tmp;
                    // Removes a leading or trailing word that contains a digit. Both ends go in
                    // one pass because Replace replaces every match.
                    tmp = Regex.Replace(tmp, @"^\w*\d|\w*\d$", "").Trim();
                    tmp = Regex.Replace(tmp, @"^[-/\\\s\.]*|[-/\\\s\.]*$", "");
                } while (str != tmp);
                return tmp;
            }
            return "";
        }

        /// <summary>
        /// Appends an "S" to the given singular string.
        /// </summary>
        public static string Pluralize(string singular)
        {
            if (!string.IsNullOrEmpty(singular))
            {
                // The case of the suffix follows the last character. A non-letter counts as
                // lowercase, e.g. "LENS" -> "LENSES", "Lens" -> "Lenses", "A1" -> "A1s".
                if (singular.Last() == singular.ToLower().Last())
                {
                    if (singular.Last() == 's')
                    {
                        return singular + "es";
                    }
                    return singular + "s";
                }
                else
                {
                    if (singular.Last() == 'S')
                    {
                        return singular + "ES";
                    }
                    return singular + "S";
                }
            }
            return singular;
        }

        /// <summary>
        /// Extension method to truncate a string with ellipses, if original string is too long
        /// NOTE: still less than max len overall
        /// </summary>
        public static string TruncateLongString(this string str, int maxLength)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            if (str.Length > maxLength)
            {
                // A truncated result is exactly maxLength long, e.g. 15 chars with max 10 -> 7
                // chars + "...". maxLength must be at least 3 whenever truncation happens, or
                // Substring throws.
                return str.Substring(0, Math.Min(str.Length, maxLength - 3)) + "...";
            }
            return str;
        }

        /// <summary>
        /// Returns a list of objects, sorted by a specific property (in T1 object)
        /// NOTE: Be sure and cast the objects when you return them from the list
        /// </summary>
        public static List<T1> sortCollectionByProperty<T1>(this ICollection<T1> unsorted, string propName, bool sortDescending = false, bool convertStringsToInts = false)
        {
            // Null items are dropped, except when the property is not found, in which case the
            // input comes back in its original order.
            List<T1> rtn = new List<T1>();

            if (unsorted == null)
            {
                return rtn;
            }
            else if (unsorted.Count <= 0)
            {
                rtn.AddRange(unsorted);
                return rtn;
            }
            else if (unsorted.Count == 1)
            {
                if (unsorted.FirstOrDefault() != null)
                {
                    rtn.AddRange(unsorted);
                    return rtn;
                }
                return rtn;
            }

            //get the sortable object
            var properties = typeof(T1).GetProperties();
            PropertyInfo prop = null;
            foreach (PropertyInfo item in properties)
            {
                if (item.CanRead && item.Name == propName)
                {
                    prop = item;
                    break;
                }
            }

            if (prop == null)
            {
                rtn.AddRange(unsorted);
                return rtn;
            }

            // SECOND pass: try to sort the objects
            Dictionary<string, List<T1>> allGroups = new Dictionary<string, List<T1>>();
            // Items are grouped by the string form of the property, so equal strings keep their
            // input order within a group.
            foreach (T1 key in unsorted)
            {
                if (key != null)
                {
                    string holdStr = "";
                    object obj = prop.GetValue(key);
                    if (obj != null)
                    {
                        holdStr = obj.ToString();
                        if (holdStr == null)
                        {
                            holdStr = "";
                        }
                    }

                    if (convertStringsToInts)
                    {
                        bool numbers = false, letters = false, others = false;
                        foreach (char ch in holdStr)
                        {
                            if (Char.IsDigit(ch))
                            {
                                numbers = true;
                            }
                            else if (Char.IsLetter(ch))
                            {
                                letters = true;
                            }
                            else
                            {
                                others = true;
                            }
                        }

                        // Letters only become "~" plus their column number, e.g. "B" -> "~2" and
                        // "AA" -> "~27", so "AA" sorts by value rather than by text.
                        if (letters && !numbers && !others)
                        {
                            // Letters only string - transpose to tilde, put intAlpha return value after, so single-letter don't match double
                            holdStr = "~" + ConvertFromAlpha(holdStr);
                        }
                        else if (letters && numbers && !others)
                        {
                            if (holdStr.Length > 0 && Char.IsDigit(holdStr[0]))
                            {
                                // starts with a number - keep the numbers ahead of the letters
                                holdStr = NumbersOnly(holdStr) + LettersFromDirtyString(holdStr);
                            }
                            else
                            {
                                // NEW, no numbers at beginning - "AA123" should go after "AA99"
                                holdStr = "~" + LettersFromDirtyString(holdStr) + NumbersOnly(holdStr);
                            }
                        }
                    }

                    // Add the indiviual key to the dictionary based off its string
                    if (!allGroups.ContainsKey(holdStr))
                    {
                        allGroups.Add(holdStr, new List<T1>());
                    }
                    allGroups[holdStr].Add(key);
                }
            }

            //Sorting a compound string, so a "21d" will come after a "1e"
            List<string> temp = allGroups.Keys.OrderBy(x => x, new CompoundStringCompare()).ToList();
            // Descending reverses the group order only. Items inside a group keep their input
            // order.
            if (sortDescending) { temp.Reverse(); }
            foreach (var key in temp)
            {
                rtn.AddRange(allGroups[key]);
            }
            return rtn;
        }
        /// <summary>
        /// Groups by the raw member value, compared with that value's own equality. A readable
        /// public property wins over a public field of the same name. Null items are skipped, a null
        /// value is grouped under DBNull.Value, and an unknown name gives an empty dictionary.
        /// </summary>
        public static Dictionary<object, List<T1>> groupCollectionByProperty<T1>(this ICollection<T1> ungrouped, string propName)
        {
            Dictionary<object, List<T1>> rtn = new Dictionary<object, List<T1>>();

            if (ungrouped == null) {return rtn;}

            //get the grouping object
            Type generated_t = typeof(T1);
            PropertyInfo[] properties = generated_t.GetProperties();
            PropertyInfo prop = null;
            foreach (PropertyInfo item in properties)
            {
                if (item.CanRead && item.Name == propName)
                {
                    prop = item;
                    break;
                }
            }

            if (prop != null)
            {
                foreach (T1 item in ungrouped)
                {
                    if (item != null)
                    {
                        var holdKey = prop.GetValue(item) ?? DBNull.Value;
                        if (!rtn.ContainsKey(holdKey))
                        {
                            rtn.Add(holdKey, new List<T1>());
                        }
                        rtn[holdKey].Add(item);
                    }
                }
                return rtn;
            }

            // ELSE maybe field, not property
            var fields = generated_t.GetFields();
            FieldInfo field = null;
            foreach (var item in fields)
            {
                if (item.Name == propName)
                {
                    field = item;
                    break;
                }
            }
            if (field == null)
            {
                return rtn;
            }

            foreach (T1 item in ungrouped)
            {
                if (item != null)
                {
                    var holdKey = field.GetValue(item) ?? DBNull.Value;
                    if (!rtn.ContainsKey(holdKey))
                    {
                        rtn.Add(holdKey, new List<T1>());
                    }
                    rtn[holdKey].Add(item);
                }
            }
            return rtn;
        }
        /// <summary>
        /// Like piping in a script; sort by grp1, then sort within grp1 by grp2, then by grp3, etc.
        /// </summary>
        public static List<T> sortCollectionByProperties<T>(this ICollection<T> ungrouped, List<string> propNames)
        {
            // With no names the input order is kept and nulls are included. Otherwise each level
            // groups by one name and orders the groups by the string form of their keys.
            List<T> rtn = new List<T>();
            sortCollectionByPropertiesWalk(ungrouped, ref rtn, propNames);
            return rtn;
        }
        private static void sortCollectionByPropertiesWalk<T>(ICollection<T> grp, ref List<T> sorted, List<string> remainingProps)
        {
            if (remainingProps.Count <= 0)
            {
                // ALL SORTED - Keep this order
                sorted.AddRange(grp);
            }
            else
            {
                // NOT ALL SORTED - Group the items and recurse - maintaining group order

                // FIRST: group by the next in the list - these are dictionary keys - but random order
                Dictionary<object, List<T>> grps1 = groupCollectionByProperty(grp, remainingProps[0]);

                // SECOND: convert the dictionary into a sorted list - and walk through in order
                var rem2 = new List<string>();
                rem2.AddRange(remainingProps);
                // A copy is made, so every sibling group recurses with the same remaining names.
                rem2.RemoveAt(0);
                var hashSorted = new HashSet<string>();
                foreach (var key in grps1.Keys)
                {
                    if (key == null)
                    {
                        hashSorted.Add("");
                    }
                    else
                    {
                        hashSorted.Add(key.ToString());
                    }
                }
                foreach (string str in hashSorted.OrderBy(x => x, new CompoundStringCompare()))
                {
                    foreach (var keyObj in grps1.Keys.Where(k => (k == null ? "" : k.ToString()) == str).ToList())
                    {
                        sortCollectionByPropertiesWalk<T>(grps1[keyObj], ref sorted, rem2);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates key presses on a textbox and returns whether to suppress the keypress event
        /// </summary>
        public static bool SuppressTextboxKeyPressCheck(string txt, char keychar, int selectionStart, int selectionLength, char numberDecimalSep = '.', char negativeSign = '-', bool allowNegatives = true, bool allowDecimals = true)
        {
            // NO WORK to compare
            if (txt == null)
            {
                return true;
            }
            // CHECK for bad call. Should not happen, but good safeguard
            if (selectionStart < 0 || selectionLength < 0 || selectionStart > txt.Length || (selectionStart + selectionLength) > txt.Length)
            {
                return true;
            }

            // NEGATIVES - only one negative at beginning of the string, unless it is selected out/deleted
            if (keychar == negativeSign)
            {
                if (allowNegatives)
                {
                    // A negative sign is accepted only at the caret start, and only if the text
                    // has none left outside the selection.
                    if (selectionStart == 0)
                    {
                        // See if a negative remains outside the selected text
                        bool negativeOutsideSelection = false;
                        int startfrom = 0;
                        do
                        {
                            startfrom = txt.IndexOf(negativeSign, startfrom);
                            if (startfrom >= 0)
                            {
                                // A sign counts as outside unless the selection covers it, e.g.
                                // "-5" with selection (0,1) allows a new sign, while (0,0)
                                // suppresses it.
                                negativeOutsideSelection = selectionStart > startfrom || (selectionStart + selectionLength) <= startfrom;
                                startfrom++;
                            }
                        } while ((startfrom >= 0) && (!negativeOutsideSelection && startfrom < txt.Length));

                        return negativeOutsideSelection;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            // NUMBERS - unless they are deleting via backspace (8) or forward delete (127)
            if (!char.IsNumber(keychar) && keychar != '\x007F' && keychar != '\b')
            {
                // OK to process decimals, but only one!
                if (keychar == numberDecimalSep && allowDecimals)
                {
                    // See if a decimal remains outside the selected text
                    bool decimalOutsideSelection = false;
                    int startfrom = 0;
                    do
                    {
                        startfrom = txt.IndexOf(numberDecimalSep, startfrom);
                        if (startfrom >= 0)
                        {
                            // Same rule as the negative sign, but the decimal may go anywhere. It
                            // is refused only while another one stays outside the selection.
                            decimalOutsideSelection = selectionStart > startfrom || (selectionStart + selectionLength) <= startfrom;
                            startfrom++;
                        }
                    } while ((startfrom >= 0) && (!decimalOutsideSelection && startfrom < txt.Length));

                    return decimalOutsideSelection;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        // ACCENTS
        private static string RemoveAccents(string accented)
        {
            // will only convert accented letters into unaccented letters
            Encoding srcEncod = Encoding.GetEncoding("ISO-8859-8");
            byte[] temp = srcEncod.GetBytes(accented);
            Encoding destEncod = Encoding.UTF8;
            return destEncod.GetString(temp);
        }

        /// <summary>
        /// Gets a uniqie name string in relation to another list of strings
        /// </summary>
        public static string GetUniqueName(string name, IEnumerable<string> othernames, string space = " ")
        {
            // The comparison ignores case. A number is always appended, starting at 1, even when
            // name itself is unused, e.g. "Level" with "LEVEL 1" taken -> "Level 2".
            othernames = othernames.Select(x => x.ToUpper());
            string test = name.ToUpper();
            int count = 0;
            do
            {
                count++;
            } while (othernames.Contains(test + space + count.ToString()));
            return string.Format("{0}{1}{2}", name, space, count);
        }

        /// <summary>
        /// Returns character index of number at end of string (if any)
        /// IE: "Level 07" would return 6, as the last 07 start at character index 6 (0, 1, 2, 3, 4, 5, then 6)
        /// </summary>
        public static int GetEndingNumberStartsAt(string str)
        {
            if (str == null)
            {
                return -1;
            }
            if (str.Length <= 0)
            {
                return -1;
            }

            // ANY NUMBER AT END?
            if (!char.IsDigit(str[str.Length - 1]))
            {
                return -1;
            }

            // From end - walk backwards to find first not a number
            // NOTE: i has to be greater than 0, since you also check index 1
            int i = str.Length - 1;
            // A string made only of digits runs down to i = 0, so "123" returns 0.
            for (; i > 0; i--)
            {
                // SPECIAL: Don't let it go as negative, so we always return at least str.length - 1 (0 index based)
                // NOTE: awkward, since the loop goes through the indexes in the array
                //       in order to keep i as >= 0, we have to check (i-1)
                //       this makes this method return the index one greater than the loop, so -1 it for the
                //       a) zero based index of a character array &
                //       b) when checking for -1 (so we don't check (-1-1)
                if (!char.IsDigit(str[i - 1]))
                {
                    // FOUND a non number, so return the index of
                    // plus one to compensate for the func checking (i - 1)
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// Returns the number at the end of a string (otherwise -1)
        /// </summary>
        public static int GetEndingNumber(string str)
        {
            int index = StringHelper.GetEndingNumberStartsAt(str);
            if (index >= 0)
            {
                int num = -1;
                // A run too long for int leaves num at 0.
                int.TryParse(str.Substring(index), out num);
                return num;
            }
            return -1;
        }

        /// <summary>
        /// Returns the string with the ending number removed (if any)
        /// </summary>
        public static string GetWithoutEndingNumber(string str)
        {
            // SPECIAL: Use Substring to remove the number (char array doesn't allow null inserts)
            int index = StringHelper.GetEndingNumberStartsAt(str);
            if (index >= 0)
            {
                // Any text before the number is kept as is, e.g. "Level 07" -> "Level " with its
                // trailing space.
                return str.Substring(0, index);
            }
            return str;
        }

    }

}
