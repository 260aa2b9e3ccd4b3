/*
 * These classes model the toolbox: named groups of tools, each tool optionally tied to a product,
 * and a manager that holds the groups with the panel that shows them. A group assigns its own name
 * as the category of every tool it receives. Search within a group matches query words as prefixes
 * of words in each tool's name and description. Groups and tools serialize to XML, and each tool
 * nests its product's XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Linq;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.SidePanels;

namespace IXRARIX.BaseDesigner.SidePanels
{
    public class ToolGroup
    {
        //the tool group generally correlates to a tab within the toolbar pane
        public string Name;
        public List<ToolItem> Tools;
        //position of the drop-down group
        public int Position;
        //whether these tools can be shifted around within group
        public bool CanSort = true;
        //whether these tools can be removed
        public bool CanRemoveItems = true;  


        /// <summary>
        /// With null Tools the group starts with an empty list. Otherwise the given list itself
        /// becomes the group's list.
        /// </summary>
        public ToolGroup(string groupName, List<ToolItem> Tools, IXRARIX.Project.ApplicationSettings settings, bool sortable)
        {
            Name = groupName;
            this.Tools = new List<ToolItem>();
            if (Tools != null)
            {
                SetTools(Tools);
            }
        }

        /// <summary>
        /// The passed list replaces the current one, and each item's Category is overwritten with
        /// the group name.
        /// </summary>
        public void SetTools(List<ToolItem> Tools)
        {
            this.Tools = Tools;
            foreach (ToolItem item in this.Tools)
            {
                item.Category = Name;
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive against ToolItem.Name.
        /// </summary>
        public bool HasTool(string name)
        {
            foreach (ToolItem item in Tools)
            {
                if (name == item.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Blank or one-character queries return null rather than an empty list. The length test
        /// runs before trimming.
        /// </summary>
        public List<ToolItem> GetSearchResults(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            if (s.Length < 2) return null;

            // Splitting on single spaces means repeated spaces produce empty words, and every word
            // starts with an empty string.
            string[] searchItems = s.Trim().ToLower().Split(' ');

            List<ToolItem> toolItems = new List<ToolItem>();

            foreach(var tool in Tools)
            {
                var searchAgainst = (tool.Name.ToLower() + " " + tool.Description.ToLower());
                var searchAgainstSplit = searchAgainst.Split(' ');
                int numFound = 0;
                // Each word of the tool text counts at most once, when it starts with any query
                // word. For the query "wall sw" and the tool text "wall switch", "wall" and
                // "switch" give 2, which reaches the 2 query words.
                foreach(var sq in searchAgainstSplit)
                {
                    foreach(var word in searchItems)
                    {
                        if(sq.StartsWith(word))
                        {
                            numFound++;
                            break;
                        }
                    }
                }
                if (numFound >= searchItems.Length) toolItems.Add(tool);
            }

            // Matches are ordered with shorter tool names first.
            return toolItems.OrderBy(x => x.Name.Length).ToList();
        }

        public XElement CreateXML()
        {
            // These two groups produce no element at all.
            if (Name == "Project" || Name == "Luminaires")
                return null;

            XElement toolGroupEl =
                new XElement("Group", 
                    new XAttribute("Name", Name),
                    new XElement("Tools",
                        from p in Tools
                        select p.CreateXML()
                        )
                    );
            return toolGroupEl;
        }
    }

    public class ToolItem
    {
        public int ID;
        public string Name = "";
        public string Description = "";
        public string Category = "";
        public string LongDescription = "";
        public string Tag;
        public bool Visible;
        public int Quantity;
        public bool CanRemove;
        public Image Image16x16;
        public Image Image32x32;
        public DateTime Created;
        public Product Product;

        public ToolItem(string name, string desc, string desc2, Image image16, Image image32) 
        {
            Name = name;
            Description = desc;
            LongDescription = desc2;
            Visible = true;
            Image16x16 = image16;
            Image32x32 = image32;
        }

        public ToolItem()
        {

        }

        /// <summary>
        /// Null description fields are written as empty strings. Created uses ToString, so its text
        /// follows the current culture.
        /// </summary>
        public XElement CreateXML()
        {
            XElement toolEl =
                new XElement("Tool",
                    new XAttribute("ID", ID),
                    new XAttribute("Name", Name),
                    new XAttribute("Description", Description ?? string.Empty),
                    new XAttribute("LongDescription", LongDescription ?? string.Empty),
                    new XAttribute("Category", Category ?? string.Empty),
                    new XAttribute("Created", Created.ToString()),
                    Product.CreateXML()
                );
            return toolEl;
        }
    }

    /// <summary>
    /// Holds the toolbox panel and the list of groups shown in it, which starts empty.
    /// </summary>
    public class ToolManager
    {
        public BaseToolBoxPanel ToolBoxPanel;
        public List<ToolGroup> ToolGroups = new List<ToolGroup>();

        public ToolManager(BaseToolBoxPanel panel)
        {
            this.ToolBoxPanel = panel;
        }
    }
}
