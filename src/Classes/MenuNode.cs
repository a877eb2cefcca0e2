/*
 * Holds one node of a tree of named entries, each optionally tied to a puzzle record whose Label
 * becomes the node's Path, with child nodes kept in a list.
 */
using System.Collections.Generic;
using System.Text;

namespace App {
    public sealed class MenuNode
    {
        public string Name;
        public string Path;
        public PuzzleRecordBase Record;
        public List<MenuNode> Children;
        public string FileName;

        public MenuNode(string name)
        {
            Name = name;
            Path = "";
            Children = new List<MenuNode>();
            FileName = "";
        }

        /// <summary>
        /// Keeps the caller's child list reference as given, whereas the name-only constructor
        /// starts with a new empty list.
        /// </summary>
        public MenuNode(string name, PuzzleRecordBase record, List<MenuNode> children)
        {
            Name = name;
            // A null record leaves Path as an empty string rather than null.
            Path = record == null ? "" : record.Label;
            Children = children;
            Record = record;
            FileName = "";
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Formats the name together with a flag that is true when no record is attached.
            sb.AppendFormat(StringPool.ReadPackedString(2152), Name, Record == null);
            return sb.ToString();
        }
    }
}
