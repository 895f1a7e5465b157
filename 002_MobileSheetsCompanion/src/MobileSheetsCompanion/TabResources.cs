/*
 * Describes one kind of tab: the names of its index and visibility keys, its tag, label and data
 * manager, and whether it shows in the editor and is visible by default. All values come from the
 * constructor, and only Label can change afterwards.
 */
namespace MobileSheetsCompanion
{
    public class TabResources
    {
        private string indexKeyName;
        private string visibleKeyName;
        private string tagName;
        private string labelName;
        private GroupDataManager dataManager;

        /// <summary>
        /// The constructor always assigns both flags, so these initial values are never observed.
        /// </summary>
        private bool showInEditor = false;
        private bool loadedByDefault = true;

        public TabResources(string index, string visible, string tag, string label, GroupDataManager dataManager, bool showInEditor, bool visibleByDefault)
        {
            this.indexKeyName = index;
            this.visibleKeyName = visible;
            this.tagName = tag;
            this.labelName = label;
            this.dataManager = dataManager;
            this.showInEditor = showInEditor;
            this.loadedByDefault = visibleByDefault;
        }

        public string IndexKey
        {
            get { return indexKeyName; }
        }
        public string VisibleKey
        {
            get { return visibleKeyName; }
        }
        public string Tag
        {
            get { return tagName; }
        }
        /// <summary>
        /// TabInfo copies this string into BaseName and DisplayName when it is built, so a later
        /// change here does not reach existing TabInfo objects.
        /// </summary>
        public string Label
        {
            get { return labelName; }
            set
            {
                labelName = value;
            }
        }

        public GroupDataManager DataManager
        {
            get
            {
                return dataManager;
            }
        }

        public bool ShowInEditor
        {
            get
            {
                return showInEditor;
            }
        }

        public bool VisibleByDefault
        {
            get
            {
                return loadedByDefault;
            }
        }
    }
}
