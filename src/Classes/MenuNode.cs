using System.Collections.Generic;
using System.Text;

namespace App {
    public sealed class MenuNode
    {
        public string Name;
        public string Path;
        public PuzzleRecordBase Parent;
        public List<MenuNode> Children;
        public string Description;

        public MenuNode(string contentName)
        {
            Name = contentName;
            Path = "";
            Children = new List<MenuNode>();
            Description = "";
        }

        public MenuNode(string contentName, PuzzleRecordBase pm, List<MenuNode> hi)
        {
            Name = contentName;
            Path = pm == null ? "" : pm.Label;
            Children = hi;
            Parent = pm;
            Description = "";
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(StringPool.ReadPackedString(2152), Name, Parent == null);
            return sb.ToString();
        }
    }
}
