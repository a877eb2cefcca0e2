/*
 * Defines a puzzle record that is filled from text, checked, and then read cell by cell, plus a
 * concrete subtype that only sets its category. Each call to Load reads one chunk of data. It
 * fills numeric settings and appends at most one grid row, one alternate row, one culture line and
 * one clue. After the last Load, BuildGrid checks that the two row layers agree and then sets
 * RowCount and ColumnCount. Until BuildGrid succeeds, the cell getters and size getters have no
 * grid to report. ToString builds the key under which per-record values are kept in application
 * settings, and IsValid and SavedMoves both look up that key.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Threading;
using System.IO.IsolatedStorage;
using System.Text;

namespace App
{
    /// <summary>
    /// Sorting with CompareTo puts records in descending Level order, and the settings key comes
    /// from Title, Subtitle and Level.
    /// </summary>
    public abstract class PuzzleRecordBase : IComparable
    {
        /// <summary>
        /// Static, so a single counter is shared by every record; AddName uses it to number
        /// replacement names in the order they are added.
        /// </summary>
        public static int NameCounter;
        public List<string> GridRows;
        public List<string> AlternateGridRows;
        /// <summary>
        /// ClueRows, ClueColumns and ClueDigits are parallel: Load appends to all three together,
        /// so one index names one clue in each list.
        /// </summary>
        public List<int> ClueRows;
        public List<int> ClueColumns;
        public List<int> ClueDigits;
        public int IndexBase;
        public int MinimumStep;
        public int StartOffset;
        public int PreviousIndex;
        public int StepSize;
        public int SeedValue;
        public int Multiplier;
        public int Divisor;
        public int ExtraCount;
        public int HeightLimit;
        public int RowCount;
        public int ColumnCount;
        public bool IsEnabled;
        public string NextLevel;
        public int Level;
        public int PrimaryCode;
        public int SecondaryCode;
        public int TertiaryCode;
        public int QuaternaryCode;
        public int QuinaryCode;
        public int SenaryCode;
        public List<string> Names;
        public List<string> CultureLines;
        public string Title;
        public string Subtitle;
        public string Category;
        public int Rank;
        public string Label;
        public int PersistedValue;

        public PuzzleRecordBase()
        {
            // start init values, these can be overwritten by Load:
            RowCount = 0;// set num cols and rows to 0
            ColumnCount = 0;
            HeightLimit = 0;
            // Read once per instance from isolated storage settings, with 1 as the default when
            // the key is absent.
            PersistedValue = IsolatedStorageExtensions.GetValue(IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(1983), 1);
            NextLevel = "";
            IndexBase = 0;
            MinimumStep = 1;
            StartOffset = 0;
            StepSize = 1;
            SeedValue = -1;
            Multiplier = 1;
            Divisor = 1;
            IsEnabled = false;
            PreviousIndex = -1;
            // Each code stays -1 unless Load finds a non-empty value for its key.
            PrimaryCode = SecondaryCode = TertiaryCode = QuaternaryCode = QuinaryCode = SenaryCode = -1;
            Label = "";
            // end init values

            Title = "";
            Subtitle = "";
            Level = 0;
            GridRows = new List<string>();
            AlternateGridRows = new List<string>();
            Names = new List<string>();
            CultureLines = new List<string>();
            ClueRows = new List<int>();
            ClueColumns = new List<int>();
            ClueDigits = new List<int>();
        }

        /// <summary>
        /// The other record's level is compared against this one, so the order is descending. For
        /// example, this Level 3 against another Level 5 gives 5.CompareTo(3) &gt; 0, which places
        /// this record after it.
        /// </summary>
        public virtual int CompareTo(object o)
        {
            if (o is PuzzleRecordBase)
            {
                PuzzleRecordBase o1 = (PuzzleRecordBase)o;
                string otherText = o1.GetLevelText();
                string ownText = GetLevelText();
                // Convert.ToInt32 throws FormatException if an override of GetLevelText returns
                // non-numeric text.
                return Convert.ToInt32(otherText).CompareTo(Convert.ToInt32(ownText));
            }
            else
            {
                // Objects that are not records compare as equal rather than throwing.
                return 0;
            }
        }
        public virtual void SetRank(int rank)
        {
            Rank = rank;
        }
        public virtual void SetLevel(int level)
        {
            Level = level;
        }
        public virtual string GetCategory()
        {
            return Category;
        }
        public virtual void SetTitle(string value)
        {
            Title = value;
        }
        public virtual void SetSubtitle(string value)
        {
            Subtitle = value;
        }
        public virtual void AddName(string value)
        {
            // An empty extraction adds nothing to Names, so a chunk without this key leaves the
            // list unchanged.
            value = TextHelper.ExtractString(value, StringPool.ReadPackedString(1202), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
            {
                if (value != StringPool.ReadPackedString(1580))
                {
                    Names.Add(value);
                }
                else
                {
                    // A value that matches the pooled marker is replaced by a generated name. With
                    // NameCounter at 0, the first such name is formatted with 0, the next with 1,
                    // and so on across all records.
                    Names.Add(string.Format(StringPool.ReadPackedString(1585), NameCounter++));
                }
            }
        }
        public virtual bool IsValid
        {
            get
            {
                // A saved state with Level above 16 is valid no matter what Rank is or what is
                // stored.
                if (AppState.IsSaved && Level > 16)
                {
                    return true;
                }

                // A positive Rank or Level 0 is never valid outside the case above.
                if (Rank > 0 || Level == 0)
                {
                    return false;
                }
                // Otherwise the record is valid only while nothing is stored under its ToString
                // key; the lookup default of -1 means nothing is stored.
                return AppSettings.GetValue(ToString(), -1) == -1;
            }
        }
        public virtual int SavedMoves
        {
            get
            {
                // Returns -1 when no value is stored under this record's key. Changing Title,
                // Subtitle or Level changes the key and hides the earlier value.
                return AppSettings.GetValue(ToString(), -1);
            }
        }
        public virtual int GetLevel()
        {
            return Level;
        }
        public override string ToString()
        {
            StringBuilder value = new StringBuilder();
            // The result serves as the settings key used by IsValid and SavedMoves, so the format
            // must stay stable for stored values to be found.
            value.AppendFormat(StringPool.ReadPackedString(1594),
              Title,
              Subtitle,
              Level
            );
            return value.ToString();
        }

        public virtual int GetRowCount()
        {
            return RowCount;
        }
        public virtual int GetColumnCount()
        {
            return ColumnCount;
        }
        public virtual int GetGridDigit(int row, int column)
        {
            // Subtracting '0' turns a digit character into its number; for example '7' gives 7.
            // Non-digit characters give values outside 0–9 without any check, and row or column
            // out of range throws.
            char digit = GridRows[row][column];
            return digit - '0';
        }
        public virtual int GetAlternateGridDigit(int row, int column)
        {
            char digit = AlternateGridRows[row][column];
            return digit - '0';
        }
        public virtual string GetName()
        {
            // Throws if Names is empty; AddName is the only place that fills it.
            return Names[0];
        }
        public virtual string GetCultureLine()
        {
            // For example, "en-US" when the thread culture is United States English.
            var here = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
            if (here.Length > 0)
            {
                foreach (string n in CultureLines)
                {
                    // This is a substring match, so the first line that contains the culture name
                    // anywhere wins.
                    if (n.Contains(here))
                    {
                        // Strips the culture-name prefix and separator that Load placed in front
                        // of the text, leaving only the text.
                        return n.Replace(here + StringPool.ReadPackedString(1617), "");
                    }
                }
            }

            if (CultureLines.Count > 0)
            {
                // The fallback returns the first line as stored, including any culture prefix it
                // carries.
                return CultureLines[0];
            }
            else
            {
                return "";
            }
        }
        public virtual string GetTitle()
        {
            return Title;
        }
        public virtual string GetSubtitle()
        {
            return Subtitle;
        }
        public virtual string GetLevelText()
        {
            return Level.ToString();
        }
        public virtual int Load(string data)
        {
            // Null input returns 0, and no fields change.
            if (data == null)
                return 0;
            // Every key below follows one rule: an empty extraction leaves the field at its
            // current value. Non-numeric text makes Convert.ToInt32 throw, so an earlier field may
            // already be set when a later one fails.
            string value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1624), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                Rank = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1635), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                IndexBase = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1654), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                ExtraCount = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1673), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                HeightLimit = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1696), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                MinimumStep = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1711), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                StartOffset = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1724), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                SeedValue = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1745), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                StepSize = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1766), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                Multiplier = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1797), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                IsEnabled = Convert.ToInt32(value) != 0;
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1806), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                PreviousIndex = Convert.ToInt32(value);

            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1819), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                PrimaryCode = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1826), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                SecondaryCode = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1833), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                TertiaryCode = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1840), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                QuaternaryCode = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1847), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                QuinaryCode = Convert.ToInt32(value);
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1854), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
                SenaryCode = Convert.ToInt32(value);

            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1861), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
            {
                Divisor = Convert.ToInt32(value);
            }

            // add the rows
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1894), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
            {
                // Each Load call appends at most one row, so a grid with several rows needs one
                // Load call per row, in row order.
                GridRows.Add(value);
            }
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1907), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
            {
                AlternateGridRows.Add(value);
            }
            // add the name
            value = TextHelper.ExtractString(data, StringPool.ReadPackedString(1916), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
            if (value.Length > 0)
            {
                // The same key is read a second time with different delimiters to get an optional
                // prefix. When the prefix is present, it is joined to the text with the same
                // separator that GetCultureLine removes.
                var here = TextHelper.ExtractString(data, StringPool.ReadPackedString(1916), StringPool.ReadPackedString(1941), StringPool.ReadPackedString(1196));
                if (here.Length > 0)
                {
                    value = here + StringPool.ReadPackedString(1617) + value;
                }
                CultureLines.Add(value);
            }

            // A clue is read only when its first coordinate is non-zero, and it is stored only
            // when the second is non-zero too, so 0 cannot be used as a clue coordinate.
            int x = TextHelper.ExtractInt(data, StringPool.ReadPackedString(1944), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), 0, 0);
            if (x != 0)
            {
                int y = TextHelper.ExtractInt(data, StringPool.ReadPackedString(1955), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), 0, 0);
                int dir = TextHelper.ExtractInt(data, StringPool.ReadPackedString(1970), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199), 49, 0);
                if (y != 0)
                {
                    // The three clue lists are appended together so that their indexes stay
                    // aligned.
                    ClueRows.Add(y);
                    ClueColumns.Add(x);
                    ClueDigits.Add(dir);
                }
            }

            // Returns 1 for any non-null input, even if no key matched.
            return 1;
        }
        /// <summary>
        /// Returns 1 and sets the grid size only when both layers have the same number of rows, all
        /// rows share one length, and that length is at least 1. Otherwise it returns 0 and leaves
        /// RowCount and ColumnCount unchanged.
        /// </summary>
        public virtual int BuildGrid()
        {
            int length = -1;
            // If no alternate rows were loaded, one all-zero row is made per grid row. For
            // example, grid rows "123" and "456" give alternate rows "000" and "000", and then
            // RowCount 2 and ColumnCount 3.
            if (GridRows.Count != 0 && AlternateGridRows.Count == 0)
            {
                // create levelmap
                StringBuilder zeros = new StringBuilder();
                zeros.Append('0', GridRows[0].Length);
                // fill the levelmap
                for (int i = 0; i < GridRows.Count; i++)
                {
                    AlternateGridRows.Add(zeros.ToString());
                }
            }
            // Alternate rows that were loaded are never padded, so a partial alternate layer fails
            // here.
            if (GridRows.Count != AlternateGridRows.Count)
            {
                return 0; // layers are not the same size
            }
            foreach (string row in GridRows)
            {
                if (length == -1)
                {
                    length = row.Length; // take the first row size
                }
                else
                {
                    if (length != row.Length)
                    {
                        return 0; // row sizes don't match
                    }
                }
            }
            foreach (string row in AlternateGridRows)
            {
                if (length != row.Length)
                {
                    return 0; // row sizes don't match
                }
            }
            // Catches the case where there are no rows at all (length stays -1), and also rows
            // that are empty strings.
            if (length < 1)
            {
                return 0; // wrong row size
            }
            RowCount = GridRows.Count;
            ColumnCount = length;
            return 1;
        }
    }

    public sealed class DefaultPuzzleRecord : PuzzleRecordBase
    {
        public DefaultPuzzleRecord()
        {
            // Sets only the category, so every other value comes from the base constructor and
            // Load.
            Category = StringPool.ReadPackedString(1996);
        }
    }
}
