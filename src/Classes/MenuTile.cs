/*
 * A menu tile for one numbered entry that sets its icon, title, progress caption and opacity from
 * an optional puzzle record when it is constructed. Index 0 is treated specially: it is never
 * locked, is always available and shows no progress text. Tiles order by their name string through
 * CompareTo.
 */
using System;

namespace App {
    public sealed class MenuTile : MenuTileBase, IComparable {
        private string _name;
        private string _imagePath;
        private PuzzleRecordBase _meta;
        public int Index;
        public MenuTile(string name, int index, PuzzleRecordBase meta, string imagePath) {
            Index = index;
            _name = name;
            _meta = meta;
            _imagePath = imagePath;
            // The visual state is computed here from the properties below.
            Image.Source = Icon;
            Title.Text = name;
            PercentSolved.Text = ProgressText;
            // Unavailable tiles are drawn at half opacity, and TileMenu also ignores taps on them.
            if (!IsAvailable) {
                Opacity = .5;
            } else {
                Opacity = 1;
            }
        }
        public bool IsLocked {
            get {
                if (Index == 0) {
                    return false;
                }
                // For any other index, a tile counts as locked only when a record exists and
                // reports IsValid; a missing record means unlocked.
                return _meta != null && _meta.IsValid;
            }
        }
        public string ProgressText {
            get {
                if (Index == 0) {
                    return "";
                }
                // Zero or negative saved moves give an empty caption; otherwise the count fills
                // the SOLVED resource format.
                if (_meta.SavedMoves <= 0) {
                    return "";
                }
                var s = new System.Text.StringBuilder();
                s.AppendFormat(AppResources.SOLVED, _meta.SavedMoves);
                return s.ToString();
            }
        }
        public bool IsAvailable {
            get {
                if (Index == 0) {
                    return true;
                }
                // While AppState.IsSaved is set, records above level 16 are unavailable; for
                // example, level 17 gives false and level 16 gives true.
                if (AppState.IsSaved && _meta.Level > 16) {
                    return false;
                }
                return true;
            }
        }
        public System.Windows.Media.ImageSource Icon {
            get {
                if (IsLocked) {
                    return App2.Images.LoadImage(StringPool.ReadPackedString(3168));
                } else {
                    return App2.Images.LoadImage(StringPool.ReadPackedString(2088));
                }
            }
        }
        public string Label {
            get {
                return _name;
            }
        }
        public override string ToString() {
            if (Label != null) {
                return Label;
            }
            return StringPool.ReadPackedString(3199);
        }
        /// <summary>
        /// Uses a culture-sensitive comparison of Label against a string or another tile's
        /// ToString; any other object compares as equal.
        /// </summary>
        public int CompareTo(object o) {
            if (o is string) {
                return Label.CompareTo(o as string);
            }
            if (o is MenuTile) {
                return Label.CompareTo((o as MenuTile).ToString());
            }
            return 0;
        }
    }
}
