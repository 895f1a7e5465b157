/*
 * Loads the release-notes XML from the app's assets, using the folder for the language saved in
 * the app preferences. Each "note" element becomes a Node with a title, an optional date and
 * optional subnotes, and the results fill the tree. Any failure while reading is swallowed, so the
 * dialog shows whatever notes were built before the error. Once loaded, the dialog focuses the
 * close button and expands up to three of the realized top-level items.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform;
using MobileSheetsCompanion.Core.Managers;
using MobileSheetsPro;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Utility;

namespace MobileSheetsCompanion.Dialogs
{
    public partial class WhatsNewDialog : Window
    {

        /// <summary>
        /// Backing list for the tree; it is assigned as NotesTree.ItemsSource only after parsing
        /// ends.
        /// </summary>
        ObservableCollection<Node> notesCollection = new ObservableCollection<Node>();

        public WhatsNewDialog()
        {
            InitializeComponent();
            Icon = CommonUtils.GetIcon(Material.Icons.MaterialIconKind.Application);

            var doc = new XmlDocument();
            try
            {
                PreferenceDocument prefDoc = new PreferenceDocument(CommonStrings.APP_PREFS);
                prefDoc.Open();
                var langCode = prefDoc.GetString(CommonStrings.PREF_APP_LANGUAGE);
                // An empty code leaves the path at the base resource folder; a code such as "de"
                // becomes the "lang-de/" subfolder.
                if (langCode.Length > 0)
                {
                    langCode = "lang-" + langCode + "/";
                }

                using (var stream = AssetLoader.Open(new Uri(StorageConfig.ResUri + langCode + "Release_Notes_140.xml")))
                {
                    doc.Load(stream);
                }
                // Skips the document's first child node and reads the "note" children of the node
                // after it.
                var nodes = doc.FirstChild.NextSibling.SelectNodes("note");
                foreach (XmlNode node in nodes)
                {
                    var note = new Node();
                    // A missing "title" attribute throws here, ending the loop; notes already
                    // added stay in the list.
                    note.Note = node.Attributes["title"].Value;
                    note.Date = node.Attributes["date"]?.Value ?? "";

                    if (!string.IsNullOrEmpty(note.Date))
                    {
                        note.HasDate = true;
                        var dateExact = new DateTime();
                        // Accepts month/day/year with or without leading zeros; a match is
                        // rewritten in the current culture's short date form, otherwise the raw
                        // text is kept.
                        if (DateTime.TryParseExact(note.Date,
                            new[] { "MM/dd/yyyy", "M/d/yyyy", }, System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out dateExact))
                        {
                            note.Date = dateExact.ToShortDateString();
                        }
                    }

                    var subNodes = node.SelectNodes("subnote");
                    foreach (XmlNode subNode in subNodes)
                    {
                        // SubNodes is created only on the first subnote, so a note without
                        // subnotes keeps it null.
                        if (note.SubNodes == null)
                        {
                            note.SubNodes = new ObservableCollection<Node>();
                        }
                        note.SubNodes.Add(new Node(subNode.InnerText));
                    }
                    notesCollection.Add(note);
                }
            }
            catch (Exception)
            {

            }
            NotesTree.ItemsSource = notesCollection;
            this.Loaded += WhatsNewDialog_Loaded;
        }

        private void WhatsNewDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes the focus and expand steps run only on the first load.
            this.Loaded -= WhatsNewDialog_Loaded;
            CloseButton.Focus();

            try
            {
                    var subControls = NotesTree.GetRealizedTreeContainers().ToList();
                    // With five realized items, the first three are expanded; with two, both are.
                    int numToExpand = Math.Min(3, subControls.Count);
                    for(int i = 0; i < numToExpand; i++)
                    {
                        NotesTree.ExpandSubTree(subControls[i] as TreeViewItem);
                    }
            }
            catch(Exception) 
            {

            }
        }

        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Closes with true as the dialog result.
            Close(true);
        }
    }
}
