/*
 * Holds the state for one tab: its place in the display order, its visibility, its resource
 * description, and the group control and Avalonia TabItem once they are assigned. The tab has two
 * orderings. The generic CompareTo sorts by display index, while the non-generic CompareTo sorts
 * by display name text. BaseName and DisplayName both start from the resource label and can then
 * be changed separately.
 */
using Avalonia.Controls;
using System;

namespace MobileSheetsCompanion
{
    public class TabInfo : IComparable<TabInfo>, IComparable
    {
        /// <summary>
        /// Starts at -1, but the constructor always replaces it with the caller's index.
        /// </summary>
        private int displayIndex = -1;
        private bool visible = false;
        private TabResources resInfo = null;
        private string baseName;
        private string nameToDisplay;
        /// <summary>
        /// Tab and tabItem stay null until set through their properties; nothing in this class
        /// creates them.
        /// </summary>
        private GroupControl tab = null;
        private TabItem tabItem = null;

        /// <summary>
        /// resourceInfo must not be null, because its Label seeds both BaseName and DisplayName.
        /// </summary>
        public TabInfo(int index, bool visible, TabResources resourceInfo)
        {
            this.displayIndex = index;
            this.visible = visible;
            this.resInfo = resourceInfo;
            this.baseName = this.resInfo.Label;
            this.nameToDisplay = this.baseName;
        }

        /// <summary>
        /// Sorts in ascending display index: indexes 2 and 5 give -1, so the tab at 2 comes first,
        /// and equal indexes give 0.
        /// </summary>
        public int CompareTo(TabInfo another)
        {
            if (this.displayIndex > another.displayIndex)
            {
                return 1;
            }
            else if (this.displayIndex < another.displayIndex)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        public int DisplayIndex
        {
            get
            {
                return displayIndex;
            }
            set
            {
                displayIndex = value;
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }

        public TabResources ResInfo
        {
            get
            {
                return resInfo;
            }
            set
            {
                resInfo = value;
            }
        }

        public string BaseName
        {
            get
            {
                return baseName;
            }
            set
            {
                baseName = value;
            }
        }

        /// <summary>
        /// Used by ToString and by the non-generic CompareTo.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return nameToDisplay;
            }
            set
            {
                nameToDisplay = value;
            }
        }

        public GroupControl Tab
        {
            get
            {
                return tab;
            }
            set
            {
                tab = value;
            }
        }

        public TabItem TabItem
        {
            get
            {
                return tabItem;
            }
            set
            {
                tabItem = value;
            }
        }

        public override string ToString()
        {
            return nameToDisplay;
        }

        /// <summary>
        /// Orders by display name rather than by index, so sorting through IComparable and
        /// IComparable&lt;TabInfo&gt; can give different orders. Null returns -1, which puts this
        /// tab first. Other objects are compared by their ToString, which for a TabInfo is its
        /// DisplayName.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return -1;
            }

            return nameToDisplay.CompareTo(obj.ToString());
        }
    }
}
