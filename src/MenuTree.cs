/*
 * Builds a three-level menu from text resources bundled with the application. The top level holds
 * categories, the second holds sections, and the third holds leaf entries that each carry a puzzle
 * record. The constructor reads one menu file, which adds at most one category and section pair
 * and records the section's file name. A section's entries are parsed from that file only when a
 * caller asks for a section that has no children yet. AddEntry links each new record to the
 * previous one through NextLevel, and FindTarget turns a found record into a PegBoardGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Resources;

namespace App
{
    public sealed class MenuTree
    {
        /// <summary>
        /// Top-level category nodes, kept in insertion order. GetOrAddNode adds a name only if no
        /// node already has it, so lookups by name return a single category.
        /// </summary>
        private List<MenuNode> nodes;

        public MenuTree()
        {
            this.nodes = new List<MenuNode>();
            // Loads the menu file before Initialize runs, so any work in Initialize sees a
            // populated tree.
            this.LoadMenuFile(StringPool.ReadPackedString(3294));
            this.Initialize();
        }

        /// <summary>
        /// Returns one tile per category, with kind 0, no record, and the node's Path as the last
        /// argument.
        /// </summary>
        public List<MenuTile> GetAllItems()
        {
            List<MenuTile> list = new List<MenuTile>();
            using (IEnumerator<MenuNode> enumerator = nodes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MenuNode path = enumerator.Current;
                    list.Add(new MenuTile(path.Name, 0, null, path.Path));
                }
            }
            return list;
        }

        /// <summary>
        /// Returns one kind-0 tile per section of the named category, or an empty list when no
        /// category has that name.
        /// </summary>
        public List<MenuTile> GetChildItems(string category)
        {
            List<MenuTile> list = new List<MenuTile>();
            MenuNode path = this.FindNode(category);
            if (path != null)
            {
                using (IEnumerator<MenuNode> enumerator = path.Children.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        MenuNode child = enumerator.Current;
                        list.Add(new MenuTile(child.Name, 0, null, child.Path));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns kind-1 tiles for the leaf entries of one section. When a record is null its tile
        /// gets an empty label.
        /// </summary>
        public List<MenuTile> LoadChildItems(string category, string subtitle)
        {
            List<MenuTile> list = new List<MenuTile>();
            MenuNode path = this.FindChildNode(category, subtitle);
            if (path != null)
            {
                // Parses the section's file only when it has no entries yet, so later calls reuse
                // the nodes already built.
                if (path.Children == null || (path.Children != null && path.Children.Count == 0))
                {
                    this.LoadMenuEntries(path.FileName);
                    path = this.FindChildNode(category, subtitle);
                }
                for (int i = 0; i < path.Children.Count; i++)
                {
                    list.Add(new MenuTile(path.Children[i].Name, 1, path.Children[i].Record, path.Children[i].Record == null ? "" : path.Children[i].Record.Label));
                }
            }
            return list;
        }

        /// <summary>
        /// If a category with this name already exists it is returned unchanged, and the path
        /// passed in is ignored.
        /// </summary>
        public MenuNode GetOrAddNode(string name, string path)
        {
            MenuNode node = this.FindNode(name);
            if (node == null)
            {
                node = new MenuNode(name);
                node.Path = path;
                this.nodes.Add(node);
            }
            return node;
        }

        /// <summary>
        /// When both the category and the section are missing, the same path is given to the new
        /// category and the new section.
        /// </summary>
        public MenuNode GetOrAddChildNode(string name, string childName, string path)
        {
            MenuNode node = this.FindChildNode(name, childName);
            if (node == null)
            {
                MenuNode parent = this.GetOrAddNode(name, path);
                node = new MenuNode(childName);
                node.Path = path;
                parent.Children.Add(node);
            }
            return node;
        }

        /// <summary>
        /// Like GetOrAddChildNode, but it also stores the file name that LoadMenuEntries later
        /// parses for this section's entries.
        /// </summary>
        public MenuNode GetOrAddLeafNode(string name, string childName, string path, string fileName)
        {
            MenuNode node = this.FindChildNode(name, childName);
            if (node == null)
            {
                MenuNode parent = this.GetOrAddNode(name, path);
                node = new MenuNode(childName);
                node.Path = path;
                node.FileName = fileName;
                parent.Children.Add(node);
            }
            return node;
        }

        /// <summary>
        /// Entries are matched by record name within their section, so a second record with the
        /// same name is dropped. AddEntry passes record.Label as the path, which is used only if it
        /// has to create the category or section.
        /// </summary>
        public void AddEntry(string key, string childName, PuzzleRecordBase record)
        {
            if (this.FindLeafNode(key, childName, record.GetName()) == null)
            {
                MenuNode parent = this.GetOrAddChildNode(key, childName, record.Label);
                int count = parent.Children.Count;
                // Chains records in load order. For example, adding A, then B, then C sets
                // A.NextLevel to B and B.NextLevel to C, while C keeps whatever NextLevel it had.
                if (count > 0)
                {
                    parent.Children[count - 1].Record.NextLevel = record.GetName();
                }
                parent.Children.Add(new MenuNode(record.GetName(), record, null));
            }
        }

        /// <summary>
        /// Linear search that returns the first category whose Name equals name, or null when none
        /// does.
        /// </summary>
        public MenuNode FindNode(string name)
        {
            MenuNode result = null;
            IEnumerable<MenuNode> matches = from node in nodes where node.Name == name select node;
            if (matches.Count() > 0)
            {
                result = matches.ElementAt(0);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the category is missing or none of its sections has the given name.
        /// </summary>
        public MenuNode FindChildNode(string name, string key)
        {
            MenuNode path = this.FindNode(name);
            MenuNode result = null;
            if (path != null)
            {
                IEnumerable<MenuNode> matches = from node in path.Children where node.Name == key select node;
                if (matches.Count() > 0)
                {
                    result = matches.ElementAt(0);
                }
            }
            return result;
        }

        /// <summary>
        /// Walks down category, then section, then entry name, and returns null as soon as any
        /// level is missing.
        /// </summary>
        public MenuNode FindLeafNode(string key, string childName, string value)
        {
            MenuNode path = this.FindChildNode(key, childName);
            MenuNode result = null;
            if (path != null)
            {
                IEnumerable<MenuNode> matches = from node in path.Children where node.Name == value select node;
                if (matches.Count() > 0)
                {
                    result = matches.ElementAt(0);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads only the header lines of a menu file and registers a single section for it.
        /// Entries are not parsed here.
        /// </summary>
        public int LoadMenuFile(string fileName)
        {
            int count = 0;
            StringBuilder builder = new StringBuilder();
            // Builds a relative resource URI from a format string and the file name. A missing
            // resource returns before any node is created.
            builder.AppendFormat(StringPool.ReadPackedString(3218), fileName);
            StreamResourceInfo resourceStream = Application.GetResourceStream(new Uri(builder.ToString(), UriKind.Relative));
            if (resourceStream == null)
            {
                return count;
            }
            StreamReader reader = new StreamReader(resourceStream.Stream);
            string title = "";
            string subtitle = "";
            string label = "";
            string line = reader.ReadLine();
            while (line != null)
            {
                string value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(3239), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                // The tag lookups run in a fixed order, and each line is claimed by the first tag
                // that yields a usable value. A single-character value from the first tag, or a
                // value longer than one character from the second, is skipped here.
                if (value.Length != 1)
                {
                    value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(3253), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                    if (value.Length <= 1)
                    {
                        value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(3264), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                        if (value.Length > 1)
                        {
                            label = value;
                        }
                        else
                        {
                            value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(3275), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                            if (value.Length > 1)
                            {
                                title = value;
                            }
                            else
                            {
                                value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(1232), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                                if (value.Length > 1)
                                {
                                    subtitle = value;
                                }
                                else
                                {
                                    value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(1202), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                                    // Reaching the first record marker stops reading, so only
                                    // header lines before it can set title, subtitle, or label.
                                    if (value.Length > 1)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                line = reader.ReadLine();
            }
            // A section is added only when both title and subtitle were found. The label becomes
            // its Path, and the file name is stored for lazy loading.
            if ((title.Length > 0) && (subtitle.Length > 0))
            {
                this.GetOrAddLeafNode(title, subtitle, label, fileName);
            }
            reader.Close();
            resourceStream.Stream.Close();
            return count;
        }

        /// <summary>
        /// Parses every record in a section file and adds each record that builds to the tree. It
        /// returns how many records were added.
        /// </summary>
        public int LoadMenuEntries(string fileName)
        {
            int count = 0;
            int rank = 0;
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(StringPool.ReadPackedString(3218), fileName);
            StreamResourceInfo resourceStream = Application.GetResourceStream(new Uri(builder.ToString(), UriKind.Relative));
            if (resourceStream == null)
            {
                return count;
            }
            StreamReader reader = new StreamReader(resourceStream.Stream);
            string text = reader.ReadToEnd();
            reader.Close();
            resourceStream.Stream.Close();
            // Text shorter than ten characters is treated as having no entries.
            if (text.Length < 10)
            {
                return count;
            }
            StringReader textReader = new StringReader(text);
            PuzzleRecordBase record = null;
            string title = "";
            string subtitle = "";
            string type = "";
            string label = "";
            string line = textReader.ReadLine();
            while (line != null)
            {
                if (line.Length > 0)
                {
                    string value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(3239), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                    // A single-character value sets the rank applied to every record completed
                    // after it. The rank is 0 when the value matches the pooled string and 1
                    // otherwise.
                    if (value.Length == 1)
                    {
                        if (value == StringPool.ReadPackedString(3250))
                        {
                            rank = 0;
                        }
                        else
                        {
                            rank = 1;
                        }
                    }
                    else
                    {
                        value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(3253), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                        if (value.Length > 1)
                        {
                            type = value;
                        }
                        else
                        {
                            value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(3264), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                            if (value.Length > 1)
                            {
                                label = value;
                            }
                            else
                            {
                                value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(1202), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                                // A record marker first completes the pending record, then may
                                // start a new one. Title, subtitle, and Load still run on the
                                // marker line itself.
                                if (value.Length > 1)
                                {
                                    // A record is added only if BuildGrid returns a positive
                                    // number. Otherwise the pending record is kept and no new
                                    // record starts on this line.
                                    if ((record != null) && (record.BuildGrid() > 0))
                                    {
                                        record.SetTitle(title);
                                        record.SetSubtitle(subtitle);
                                        // The level is the count of records added so far. With
                                        // three blocks that all build, the records get levels 0, 1
                                        // and 2, and the method returns 3.
                                        record.SetLevel(count);
                                        record.Label = label;
                                        if (rank == 1)
                                        {
                                            record.SetRank(1);
                                        }
                                        this.AddEntry(title, subtitle, record);
                                        count++;
                                        record = null;
                                    }
                                    // A new record starts only when the most recent type value
                                    // equals this pooled string. FindTarget compares a record's
                                    // category with the same string.
                                    if ((record == null) && (type != null) && (type == StringPool.ReadPackedString(1996)))
                                    {
                                        record = new DefaultPuzzleRecord();
                                        record.AddName(line);
                                    }
                                }
                                value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(3275), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                                if (value.Length > 1)
                                {
                                    title = value;
                                }
                                value = TextHelper.GetTagValue(line, StringPool.ReadPackedString(1232), StringPool.ReadPackedString(1196), StringPool.ReadPackedString(1199));
                                if (value.Length > 1)
                                {
                                    subtitle = value;
                                }
                                if (record != null)
                                {
                                    record.Load(line);
                                }
                            }
                        }
                    }
                }
                line = textReader.ReadLine();
            }
            // The last record has no following marker, so it is completed here under the same
            // rules as inside the loop.
            if ((record != null) && (record.BuildGrid() > 0))
            {
                record.SetTitle(title);
                record.SetSubtitle(subtitle);
                record.SetLevel(count);
                record.Label = label;
                if (rank == 1)
                {
                    record.SetRank(1);
                }
                this.AddEntry(title, subtitle, record);
                count++;
            }
            textReader.Close();
            return count;
        }

        /// <summary>
        /// Resolves a menu selection to a game. It returns null when no entry is found or when the
        /// record's category does not match.
        /// </summary>
        public LevelResult FindTarget(string category, string subtitle, string name)
        {
            MenuNode path = null;
            // An empty name, or the RANDOM resource text, selects the first entry of the
            // category's first section. That section's file is loaded first if it has no entries.
            if (((name == null) || (name.Length == 0)) || (name == AppResources.RANDOM))
            {
                MenuNode path2 = this.FindNode(category);
                if (path2 != null)
                {
                    if (path2.Children != null)
                    {
                        path2 = path2.Children[0];
                        if ((path2 != null) && (path2.Children != null))
                        {
                            if (path2.Children.Count == 0)
                            {
                                this.LoadMenuEntries(path2.FileName);
                            }
                            if (path2.Children.Count > 0)
                            {
                                path = path2.Children[0];
                            }
                        }
                    }
                }
            }
            else
            {
                path = this.FindLeafNode(category, subtitle, name);
                // When the entry is missing and its section has never been filled, the section
                // file is parsed and the lookup is repeated once.
                if (path == null)
                {
                    MenuNode section = this.FindChildNode(category, subtitle);
                    if (section != null && section.Children.Count == 0)
                    {
                        this.LoadMenuEntries(section.FileName);
                        path = this.FindLeafNode(category, subtitle, name);
                    }
                }
            }
            if ((path != null) && (path.Record != null))
            {
                string recordCategory = path.Record.GetCategory();
                if ((recordCategory != null) && (recordCategory == StringPool.ReadPackedString(1996)))
                {
                    return new PegBoardGame(path.Record);
                }
            }
            return null;
        }

        /// <summary>
        /// Has no body, so the constructor's call to it after LoadMenuFile does nothing.
        /// </summary>
        public void Initialize()
        {
        }
    }
}
