/*
 * Links eleven song-group input boxes (artists, composers, albums, genres, source types, keys,
 * signatures, custom groups, setlists, collections and years) to the library data manager held by
 * the shared app instance. SetupGroupViews fills each box with every known group name plus the
 * names in its matching list, and hooks text changes to the owner's callbacks. GenerateItems turns
 * the box values back into group lists. Cleanup unhooks the handlers and empties everything again.
 * Deleting a group passes from a box or its filter dialog through OnDeleteGroup, an optional pause
 * for outside confirmation, ExecuteOnDeleteGroup and HandleGroupDelete to a confirmation dialog,
 * and then to a step that updates the library and refreshes the box.
 */
using Avalonia.Controls;
using MobileSheetsCompanion.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;


namespace MobileSheetsPro
{
    /// <summary>
    /// Holds both the UI side (MultiInputBox per group kind) and the data side (typed group lists)
    /// for one song being edited, so each kind appears three times below: a box, a list and a
    /// library source list read from app.Ldm.
    /// </summary>
    public class GroupListManager
    {
        /// <summary>
        /// A weak reference, so this manager does not keep the owner window alive. Every path that
        /// shows a dialog calls TryGetTarget first and does nothing further once the window is
        /// gone.
        /// </summary>
        private System.WeakReference<Avalonia.Controls.Window> DialogParentRef;

        /// <summary>
        /// The boxes are assigned from outside after construction. SetupGroupViews returns early
        /// while the source types box is still null, and Cleanup and GenerateItems use every box
        /// without null checks.
        /// </summary>
        public MultiInputBox InputBoxArtists
        {
            get { return inputBoxArtists; }
            set { inputBoxArtists = value; }
        }
        
        public MultiInputBox InputBoxComposers
        {
            get { return inputBoxComposers; }
            set { inputBoxComposers = value; }
        }

        public MultiInputBox InputBoxAlbums
        {
            get { return inputBoxAlbums; }
            set { inputBoxAlbums = value; }
        }

        public MultiInputBox InputBoxGenres
        {
            get { return inputBoxGenres; }
            set { inputBoxGenres = value; }
        }

        public MultiInputBox InputBoxSourceTypes
        {
            get { return inputBoxSourceTypes; }
            set { inputBoxSourceTypes = value; }
        }

        public MultiInputBox InputBoxKeys
        {
            get { return inputBoxKeys; }
            set { inputBoxKeys = value; }
        }

        public MultiInputBox InputBoxSignatures
        {
            get { return inputBoxSignatures; }
            set { inputBoxSignatures = value; }
        }

        public MultiInputBox InputBoxCustomGroups
        {
            get { return inputBoxCustomGroups; }
            set { inputBoxCustomGroups = value; }
        }

        public MultiInputBox InputBoxSetlists
        {
            get { return inputBoxSetlists; }
            set { inputBoxSetlists = value; }
        }

        public MultiInputBox InputBoxCollections
        {
            get { return inputBoxCollections; }
            set { inputBoxCollections = value; }
        }

        public MultiInputBox InputBoxYears
        {
            get { return inputBoxYears; }
            set { inputBoxYears = value; }
        }

        // INPUTS FOR GROUP VALUES
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxArtists;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxComposers;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxAlbums;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxGenres;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxSourceTypes;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxKeys;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxSignatures;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxCustomGroups;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxSetlists;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxCollections;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private MultiInputBox inputBoxYears;


        /// <summary>
        /// Invoked with the first deleted group after a removable-item deletion finishes.
        /// </summary>
        private Action<SongGroup> sendCachedCommands;

        /// <summary>
        /// Raised whenever text changes in any box except collections, and when a new group is
        /// created from one of those boxes.
        /// </summary>
        private Action onSomethingChanged;

        /// <summary>
        /// Collections get their own callback for both text changes and newly created groups, so
        /// the owner can react to them separately.
        /// </summary>
        private Action onCollectionsChanged;
        /// <summary>
        /// The lists hold the groups currently assigned to the song. SetupGroupViews shows their
        /// names as the selected values, and GenerateItems replaces them with the box contents.
        /// </summary>
        public List<SourceType> SourceTypes
        {
            get { return sourceTypes; }
            set { sourceTypes = value; }
        }
        public List<Key> Keys
        {
            get { return keys; }
            set { keys = value; }
        }

        public List<Artist> Artists
        {
            get { return artists; }
            set { artists = value; }
        }

        public List<Album> Albums
        {
            get { return albums; }
            set { albums = value; }
        }

        public List<Genre> Genres
        {
            get { return genres; }
            set { genres = value; }
        }

        public List<Composer> Composers
        {
            get { return composers; }
            set { composers = value; }
        }

        public List<Signature> Signatures
        {
            get { return signatures; }
            set { signatures = value; }
        }

        public List<Setlist> Setlists
        {
            get { return setlists; }
            set { setlists = value; }
        }

        public List<Collection> Collections
        {
            get { return collections; }
            set { collections = value; }
        }

        public List<CustomGroup> CustomGroups
        {
            get { return customGroups; }
            set { customGroups = value; }
        }

        public List<Year> Years
        {
            get { return years; }
            set { years = value; }
        }

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<SourceType> sourceTypes = new List<SourceType>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Key> keys = new List<Key>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Artist> artists = new List<Artist>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Album> albums = new List<Album>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Genre> genres = new List<Genre>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Composer> composers = new List<Composer>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Signature> signatures = new List<Signature>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Setlist> setlists = new List<Setlist>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Collection> collections = new List<Collection>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<CustomGroup> customGroups = new List<CustomGroup>();

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private List<Year> years = new List<Year>();

        /// <summary>
        /// Captured once when the manager is built. Every library lookup, deletion and source list
        /// below goes through app.Ldm.
        /// </summary>
        MobileSheetsCommonApp app = MobileSheetsCommonApp.Instance;


        // Delete checking item
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public Action OnGroupBeingDeleted { get; set; }
        /// <summary>
        /// Pending deletion from a box item. OnDeleteGroup sets this field or deleteItemString,
        /// never both, and ResumeDeletion checks this one first to pick the branch.
        /// </summary>
        private AutoCompleteRemovableItem deleteRemovableItem;
        /// <summary>
        /// Pending deletion from a filter dialog row, given only as the displayed name.
        /// </summary>
        private string deleteItemString;
        /// <summary>
        /// Group id stored with the pending deletion so that ResumeDeletion can dispatch it later.
        /// </summary>
        private int deleteGroupType;
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public Action OnDeleteComplete { get; set; }
        /// <summary>
        /// Set only by a full Cleanup. After that, both Cleanup and SetupGroupViews return at once.
        /// </summary>
        private bool isCleanedUp = false;
        /// <summary>
        /// Weak so that a pending confirmation does not keep the filter dialog alive.
        /// ResumeDeletion may therefore find no target and pass null on.
        /// </summary>
        private WeakReference<MultiChoiceDialog> deletingDialogRef = null;
        
        /// <summary>
        /// Only stores the callbacks and the owner. No box is touched here, because the boxes are
        /// assigned later through the properties.
        /// </summary>
        public GroupListManager(Action<SongGroup> sendCachedCommands, 
                                Action onSomethingChanged,
                                Action onCollectionsChanged,
                                Avalonia.Controls.Window owner)
        {
            this.sendCachedCommands = sendCachedCommands;
            this.onSomethingChanged = onSomethingChanged;
            this.onCollectionsChanged = onCollectionsChanged;
            // The owner later serves as the parent of both the confirmation and filter dialogs.
            DialogParentRef = new System.WeakReference<Avalonia.Controls.Window>(owner);
        }

        /// <summary>
        /// True until the first SetupGroupViews call has installed the filter dialogs, handlers and
        /// visibilities. Later calls only refill items and rehook events.
        /// </summary>
        private bool _newGroup = true;

        // Unhooks the change events and flushes out lists and resources
        public void Cleanup(bool fullCleanup)
        {
            // A second call after a full cleanup would find the boxes null, so it returns here.
            if (isCleanedUp) return;

            // The catch below swallows any exception. If one box is null, for example, the
            // remaining unhooking and clearing steps are skipped without a report.
            try
            {
                InputBoxArtists.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxSourceTypes.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxKeys.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxAlbums.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxGenres.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxComposers.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxSignatures.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxSetlists.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxCustomGroups.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                InputBoxYears.InputBox.TextBoxInput.TextChanged -= SomethingChanged;
                // Collections were hooked to a different handler, so they must be unhooked from
                // that same one. Removing SomethingChanged would leave the subscription in place.
                InputBoxCollections.InputBox.TextBoxInput.TextChanged -= SomethingCollectionChanged;

                // The typed lists are emptied in both modes, so a later SetupGroupViews shows no
                // selections until the lists are refilled.
                SourceTypes.Clear();
                Artists.Clear();
                Albums.Clear();
                Genres.Clear();
                Composers.Clear();
                Keys.Clear();
                Signatures.Clear();
                Setlists.Clear();
                Collections.Clear();
                CustomGroups.Clear();
                Years.Clear();

                // A full cleanup releases the boxes and ends this manager for good. A partial one
                // keeps the boxes and their installed handlers, so the same manager can be set up
                // again for another song.
                if (fullCleanup)
                {
                    InputBoxArtists.Cleanup();
                    InputBoxComposers.Cleanup();
                    InputBoxAlbums.Cleanup();
                    InputBoxGenres.Cleanup();
                    InputBoxSourceTypes.Cleanup();
                    InputBoxKeys.Cleanup();
                    InputBoxSignatures.Cleanup();
                    InputBoxCustomGroups.Cleanup();
                    InputBoxSetlists.Cleanup();
                    InputBoxCollections.Cleanup();
                    InputBoxYears.Cleanup();

                    InputBoxArtists = null;
                    InputBoxComposers = null;
                    InputBoxAlbums = null;
                    InputBoxGenres = null;
                    InputBoxSourceTypes = null;
                    InputBoxKeys = null;
                    InputBoxSignatures = null;
                    InputBoxCustomGroups = null;
                    InputBoxSetlists = null;
                    InputBoxCollections = null;
                    InputBoxYears = null;
                    // _newGroup is reset together with isCleanedUp, but SetupGroupViews returns
                    // early once isCleanedUp is true, so the dialogs are not rebuilt on this
                    // instance.
                    isCleanedUp = true;
                    _newGroup = true;
                }
                else
                {
                    // The boxes are kept but their text is cleared. _newGroup stays false, so the
                    // next SetupGroupViews skips SetupGroupDialogs and RefreshFieldVisibilities.
                    InputBoxArtists.InputBox.Clear();
                    InputBoxComposers.InputBox.Clear();
                    InputBoxAlbums.InputBox.Clear();
                    InputBoxGenres.InputBox.Clear();
                    InputBoxSourceTypes.InputBox.Clear();
                    InputBoxKeys.InputBox.Clear();
                    InputBoxSignatures.InputBox.Clear();
                    InputBoxCustomGroups.InputBox.Clear();
                    InputBoxSetlists.InputBox.Clear();
                    InputBoxCollections.InputBox.Clear();
                    InputBoxYears.InputBox.Clear();
                }
                
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Each call adds a fresh TextChanged subscription to every box. Pair it with Cleanup so
        /// that each box keeps a single handler. Calling it twice in a row would raise each change
        /// callback twice.
        /// </summary>
        public void SetupGroupViews()
        {
            // Only needed to show/hide boxes
            FieldConfig.ReadFields();

            // FieldConfig is read before this check, so field settings are refreshed even when no
            // boxes are attached yet. Only the source types box is tested as the sign that the
            // boxes are present.
            if (isCleanedUp || InputBoxSourceTypes == null)
            {
                return;
            }

            // Build all dialogs and filters
            if (_newGroup)
            {
                // Dialogs and handlers must exist before SetItems runs, so the first call installs
                // them before filling the boxes.
                SetupGroupDialogs();
            }

            // Each box receives two name lists built by CreateList: every group of that kind in
            // the library as the choices, and this song's groups as the selected values.
            InputBoxArtists.SetItems(GroupListManager.CreateList<Artist>(app.Ldm.Artists), GroupListManager.CreateList<Artist>(Artists));
            InputBoxComposers.SetItems(GroupListManager.CreateList<Composer>(app.Ldm.Composers), GroupListManager.CreateList<Composer>(Composers));
            InputBoxAlbums.SetItems(GroupListManager.CreateList<Album>(app.Ldm.Albums), GroupListManager.CreateList<Album>(Albums));
            InputBoxGenres.SetItems(GroupListManager.CreateList<Genre>(app.Ldm.Genres), GroupListManager.CreateList<Genre>(Genres));
            InputBoxSourceTypes.SetItems(GroupListManager.CreateList<SourceType>(app.Ldm.SourceTypes), GroupListManager.CreateList<SourceType>(SourceTypes));
            InputBoxKeys.SetItems(GroupListManager.CreateList<Key>(app.Ldm.Keys), GroupListManager.CreateList<Key>(Keys));
            InputBoxSignatures.SetItems(GroupListManager.CreateList<Signature>(app.Ldm.Signatures), GroupListManager.CreateList<Signature>(Signatures));
            InputBoxCustomGroups.SetItems(GroupListManager.CreateList<CustomGroup>(app.Ldm.CustomGroups), GroupListManager.CreateList<CustomGroup>(CustomGroups));
            InputBoxSetlists.SetItems(GroupListManager.CreateList<Setlist>(app.Ldm.Setlists), GroupListManager.CreateList<Setlist>(Setlists));
            InputBoxCollections.SetItems(GroupListManager.CreateList<Collection>(app.Ldm.Collections), GroupListManager.CreateList<Collection>(Collections));
            InputBoxYears.SetItems(GroupListManager.CreateList<Year>(app.Ldm.Years), GroupListManager.CreateList<Year>(Years));

            if (_newGroup)
            {
                // Visibility is applied once per new setup. Later calls rely on the owner calling
                // RefreshFieldVisibilities when settings change.
                RefreshFieldVisibilities();
                _newGroup = false;
            }

            // Check for unsaved changes
            InputBoxArtists.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxSourceTypes.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxKeys.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxAlbums.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxGenres.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxComposers.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxSignatures.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxSetlists.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxCustomGroups.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            InputBoxYears.InputBox.TextBoxInput.TextChanged += SomethingChanged;
            // Hooking happens after SetItems, so filling the boxes above does not itself raise the
            // change callbacks.
            InputBoxCollections.InputBox.TextBoxInput.TextChanged += SomethingCollectionChanged;

        }
        /// <summary>
        /// Installs three hooks per box: a filter dialog, a permanent-delete callback for items in
        /// the box, and a new-group handler plus a delete handler for rows in the filter dialog.
        /// </summary>
        private void SetupGroupDialogs()
        {
            // Turning on the filter dialog makes the DeleteItemHandler set below reachable from
            // the dialog rows.
            InputBoxSourceTypes.SetUseFilterDialog(true);
            InputBoxKeys.SetUseFilterDialog(true);
            InputBoxArtists.SetUseFilterDialog(true);
            InputBoxAlbums.SetUseFilterDialog(true);
            InputBoxGenres.SetUseFilterDialog(true);
            InputBoxComposers.SetUseFilterDialog(true);
            InputBoxSignatures.SetUseFilterDialog(true);
            InputBoxSetlists.SetUseFilterDialog(true);
            InputBoxCollections.SetUseFilterDialog(true);
            InputBoxCustomGroups.SetUseFilterDialog(true);
            InputBoxYears.SetUseFilterDialog(true);

            // These callbacks pass bare numbers as the group type, while the dialog handlers below
            // pass SongGroup constants. ExecuteOnDeleteGroup compares the value against those
            // constants, so a number that matches none of them deletes nothing.
            InputBoxSourceTypes.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(6, removedItem);
            InputBoxKeys.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(5, removedItem);
            InputBoxArtists.InputBox.OnItemPermanentlyDeleted = async removedItem =>  await OnDeleteGroup(2, removedItem);
            InputBoxAlbums.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(3, removedItem);
            InputBoxGenres.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(4, removedItem);
            InputBoxComposers.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(8, removedItem);
            InputBoxSignatures.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(9, removedItem);
            InputBoxSetlists.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(0, removedItem);
            InputBoxCollections.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(1, removedItem);
            InputBoxCustomGroups.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(7, removedItem);
            InputBoxYears.InputBox.OnItemPermanentlyDeleted = async removedItem => await OnDeleteGroup(10, removedItem);

            // The wrappers read the callback fields each time they run, with null-conditional
            // invokes, so a null callback is simply skipped.
            Action OnCreated = () => onSomethingChanged?.Invoke();
            Action OnCreatedCollection = () => onCollectionsChanged?.Invoke();
            LibraryDataManager ldm = MobileSheetsCommonApp.Instance.Ldm;
            // Each handler gets the matching group type's _dbList, its group id and the shared
            // library manager, so a group created from the box lands in the correct library list.
            InputBoxArtists.NewButtonHandler = new NewGroupHandler<Artist>(Artist._dbList, SongGroup.GROUP_ID_ARTIST, ldm, OnCreated);
            InputBoxComposers.NewButtonHandler = new NewGroupHandler<Composer>(Composer._dbList, SongGroup.GROUP_ID_COMPOSER, ldm, OnCreated);
            InputBoxAlbums.NewButtonHandler = new NewGroupHandler<Album>(Album._dbList, SongGroup.GROUP_ID_ALBUM, ldm, OnCreated);
            InputBoxGenres.NewButtonHandler = new NewGroupHandler<Genre>(Genre._dbList, SongGroup.GROUP_ID_GENRE, ldm, OnCreated);
            InputBoxSourceTypes.NewButtonHandler = new NewGroupHandler<SourceType>(SourceType._dbList, SongGroup.GROUP_ID_SRC_TYPE, ldm, OnCreated);
            InputBoxKeys.NewButtonHandler = new NewGroupHandler<Key>(Key._dbList, SongGroup.GROUP_ID_KEY, ldm, OnCreated);
            InputBoxSignatures.NewButtonHandler = new NewGroupHandler<Signature>(Signature._dbList, SongGroup.GROUP_ID_SIGNATURE, ldm, OnCreated);
            InputBoxCustomGroups.NewButtonHandler = new NewGroupHandler<CustomGroup>(CustomGroup._dbList, SongGroup.GROUP_ID_CUSTOM_GROUP, ldm, OnCreated);
            InputBoxYears.NewButtonHandler = new NewGroupHandler<Year>(Year._dbList, SongGroup.GROUP_ID_YEAR, ldm, OnCreated);
            InputBoxSetlists.NewButtonHandler = new NewGroupHandler<Setlist>(Setlist._dbList, SongGroup.GROUP_ID_SETLIST, ldm, OnCreated);
            // Only collections report creation through onCollectionsChanged, matching how their
            // text changes are routed.
            InputBoxCollections.NewButtonHandler = new NewGroupHandler<Collection>(Collection._dbList, SongGroup.GROUP_ID_COLLECTION, ldm, OnCreatedCollection);

            // The dialog gives the row index, and the handler resolves it to the row text with
            // GetItem before deleting. The dialog itself is passed along so that it can be
            // refreshed and reopened afterwards.
            InputBoxSourceTypes.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_SRC_TYPE, dlg.GetItem(index), dlg);
            InputBoxKeys.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_KEY, dlg.GetItem(index), dlg);
            InputBoxArtists.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_ARTIST, dlg.GetItem(index), dlg);
            InputBoxAlbums.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_ALBUM, dlg.GetItem(index), dlg);
            InputBoxGenres.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_GENRE, dlg.GetItem(index), dlg);
            InputBoxComposers.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_COMPOSER, dlg.GetItem(index), dlg);
            InputBoxSignatures.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_SIGNATURE, dlg.GetItem(index), dlg);
            InputBoxSetlists.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_SETLIST, dlg.GetItem(index), dlg);
            InputBoxCollections.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_COLLECTION, dlg.GetItem(index), dlg);
            InputBoxCustomGroups.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_CUSTOM_GROUP, dlg.GetItem(index), dlg);
            InputBoxYears.DeleteItemHandler = async (box, dlg, index) => await OnDeleteGroup(SongGroup.GROUP_ID_YEAR, dlg.GetItem(index), dlg);
        }

        /// <summary>
        /// Entry point for deleting an item straight from a box.
        /// </summary>
        public async Task OnDeleteGroup(int groupType, AutoCompleteRemovableItem item)
        {
            // When the owner has set OnGroupBeingDeleted, nothing is deleted yet. The request is
            // stored, the owner is notified, and the work waits until the owner calls
            // ResumeDeletion. deleteItemString is cleared so that ResumeDeletion takes the
            // removable-item branch.
            if (OnGroupBeingDeleted != null)
            {
                deleteItemString = null;
                deleteRemovableItem = item;
                deleteGroupType = groupType;
                OnGroupBeingDeleted();
                return;
            }

            // With no confirmation hook set, the deletion runs at once.
            await ExecuteOnDeleteGroup(groupType, item);
        }
        /// <summary>
        /// Entry point for deleting a row from a filter dialog. The row comes in as its display
        /// string.
        /// </summary>
        public async Task OnDeleteGroup(int groupType, string item, MobileSheetsCompanion.Dialogs.MultiChoiceDialog dlg)
        {
            // The dialog reference is saved before the branch, so both the deferred and the
            // immediate path can reach the dialog later.
            deletingDialogRef = new WeakReference<MobileSheetsCompanion.Dialogs.MultiChoiceDialog>(dlg);

            if (OnGroupBeingDeleted != null)
            {
                deleteRemovableItem = null;
                deleteItemString = item;
                deleteGroupType = groupType;
                OnGroupBeingDeleted();
                return;
            }

            await ExecuteOnDeleteGroup(groupType, item, dlg);
        }
        // Only called when returning from a confirmation
        public async Task ResumeDeletion()
        {
            // Exceptions from the resumed deletion go to the shared ExceptionHandler instead of
            // reaching the owner that called this method.
            try
            {
                // The removable item wins whenever both kinds were ever set. The first
                // OnDeleteGroup overload does not clear deletingDialogRef, so this order decides
                // which kind of request is resumed.
                if (deleteRemovableItem != null)
                {
                    await ExecuteOnDeleteGroup(deleteGroupType, deleteRemovableItem);
                }
                else if (deletingDialogRef != null)
                {
                    MobileSheetsCompanion.Dialogs.MultiChoiceDialog dlg = null;
                    // If the dialog has been collected, dlg stays null. The deletion still runs,
                    // but the dialog is not reopened.
                    deletingDialogRef.TryGetTarget(out dlg);
                    await ExecuteOnDeleteGroup(deleteGroupType, deleteItemString, dlg);

                    dlg = null;
                }
                else
                {
                    // With nothing pending, the owner is still told that deletion is complete, so
                    // it can leave any waiting state.
                    OnDeleteComplete?.Invoke();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
        /// <summary>
        /// Dispatches on the group id to the generic HandleGroupDelete, passing the matching typed
        /// list, box and library source list.
        /// </summary>
        private async Task ExecuteOnDeleteGroup(int groupType, AutoCompleteRemovableItem item)
        {
            // The pending item is cleared before the work starts, so a repeated ResumeDeletion
            // does not delete the same item again.
            deleteRemovableItem = null;
            try
            {
                // Ids are compared one by one with the SongGroup constants. An id matching none of
                // them falls through with no deletion and no OnDeleteComplete call.
                if (groupType == SongGroup.GROUP_ID_ALBUM)
                {
                    await HandleGroupDelete(Albums, item, SongGroup.GROUP_ID_ALBUM, InputBoxAlbums, app.Ldm.Albums);
                }
                else if (groupType == SongGroup.GROUP_ID_ARTIST)
                {
                    await HandleGroupDelete(Artists, item, SongGroup.GROUP_ID_ARTIST, InputBoxArtists, app.Ldm.Artists);
                }
                else if (groupType == SongGroup.GROUP_ID_GENRE)
                {
                    await HandleGroupDelete(Genres, item, SongGroup.GROUP_ID_GENRE, InputBoxGenres, app.Ldm.Genres);
                }
                else if (groupType == SongGroup.GROUP_ID_SRC_TYPE)
                {
                    await HandleGroupDelete(SourceTypes, item, SongGroup.GROUP_ID_SRC_TYPE, InputBoxSourceTypes, app.Ldm.SourceTypes);
                }
                else if (groupType == SongGroup.GROUP_ID_KEY)
                {
                    await HandleGroupDelete(Keys, item, SongGroup.GROUP_ID_KEY, InputBoxKeys, app.Ldm.Keys);
                }
                else if (groupType == SongGroup.GROUP_ID_COMPOSER)
                {
                    await HandleGroupDelete(Composers, item, SongGroup.GROUP_ID_COMPOSER, InputBoxComposers, app.Ldm.Composers);
                }
                else if (groupType == SongGroup.GROUP_ID_SIGNATURE)
                {
                    await HandleGroupDelete(Signatures, item, SongGroup.GROUP_ID_SIGNATURE, InputBoxSignatures, app.Ldm.Signatures);
                }
                else if (groupType == SongGroup.GROUP_ID_SETLIST)
                {
                    await HandleGroupDelete(Setlists, item, SongGroup.GROUP_ID_SETLIST, InputBoxSetlists, app.Ldm.Setlists);
                }
                else if (groupType == SongGroup.GROUP_ID_COLLECTION)
                {
                    await HandleGroupDelete(Collections, item, SongGroup.GROUP_ID_COLLECTION, InputBoxCollections, app.Ldm.Collections);
                }
                else if (groupType == SongGroup.GROUP_ID_CUSTOM_GROUP)
                {
                    await HandleGroupDelete(CustomGroups, item, SongGroup.GROUP_ID_CUSTOM_GROUP, InputBoxCustomGroups, app.Ldm.CustomGroups);
                }
                else if (groupType == SongGroup.GROUP_ID_YEAR)
                {
                    await HandleGroupDelete(Years, item, SongGroup.GROUP_ID_YEAR, InputBoxYears, app.Ldm.Years);
                }

            }
            catch (System.Exception ex)
            {
                // A failure still raises OnDeleteComplete, so the owner is not left waiting for a
                // completion that never comes.
                ExceptionHandler.HandleException(ex);
                OnDeleteComplete?.Invoke();
            }
            deleteRemovableItem = null;
        }
        /// <summary>
        /// The same dispatch as the overload above, but passing the filter dialog through so the
        /// handler can refresh and reopen it.
        /// </summary>
        private async Task ExecuteOnDeleteGroup(int groupType, string item, MobileSheetsCompanion.Dialogs.MultiChoiceDialog dlg)
        {
            try
            {
                if (groupType == SongGroup.GROUP_ID_ALBUM)
                {
                    await HandleGroupDelete(Albums, item, SongGroup.GROUP_ID_ALBUM, InputBoxAlbums, app.Ldm.Albums, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_ARTIST)
                {
                    await HandleGroupDelete(Artists, item, SongGroup.GROUP_ID_ARTIST, InputBoxArtists, app.Ldm.Artists, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_GENRE)
                {
                    await HandleGroupDelete(Genres, item, SongGroup.GROUP_ID_GENRE, InputBoxGenres, app.Ldm.Genres, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_SRC_TYPE)
                {
                    await HandleGroupDelete(SourceTypes, item, SongGroup.GROUP_ID_SRC_TYPE, InputBoxSourceTypes, app.Ldm.SourceTypes, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_KEY)
                {
                    await HandleGroupDelete(Keys, item, SongGroup.GROUP_ID_KEY, InputBoxKeys, app.Ldm.Keys, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_COMPOSER)
                {
                    await HandleGroupDelete(Composers, item, SongGroup.GROUP_ID_COMPOSER, InputBoxComposers, app.Ldm.Composers, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_SIGNATURE)
                {
                    await HandleGroupDelete(Signatures, item, SongGroup.GROUP_ID_SIGNATURE, InputBoxSignatures, app.Ldm.Signatures, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_SETLIST)
                {
                    await HandleGroupDelete(Setlists, item, SongGroup.GROUP_ID_SETLIST, InputBoxSetlists, app.Ldm.Setlists, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_COLLECTION)
                {
                    await HandleGroupDelete(Collections, item, SongGroup.GROUP_ID_COLLECTION, InputBoxCollections, app.Ldm.Collections, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_CUSTOM_GROUP)
                {
                    await HandleGroupDelete(CustomGroups, item, SongGroup.GROUP_ID_CUSTOM_GROUP, InputBoxCustomGroups, app.Ldm.CustomGroups, dlg);
                }
                else if (groupType == SongGroup.GROUP_ID_YEAR)
                {
                    await HandleGroupDelete(Years, item, SongGroup.GROUP_ID_YEAR, InputBoxYears, app.Ldm.Years, dlg);
                }

            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
                OnDeleteComplete?.Invoke();
            }
            deleteRemovableItem = null;
        }
        

        // Callback to update the UI on change
        private void SomethingCollectionChanged(object sender, Avalonia.Interactivity.RoutedEventArgs routedEventArgs)
        {     
            // Routed events from the collections text box end here, separate from the other boxes.
            onCollectionsChanged?.Invoke();
        }

        // Callback to update the UI on change
        private void SomethingChanged(object sender, Avalonia.Interactivity.RoutedEventArgs routedEventArgs)
        {
            // Tells the owner that a group field changed, for example so it can mark the song as
            // having unsaved edits.
            onSomethingChanged?.Invoke();
        }

        /// <summary>
        /// Maps groups to their ToString text in the same order. An empty list gives an empty list.
        /// Box values are matched back to groups by this text.
        /// </summary>
        public static List<string> CreateList<T>(List<T> list) where T : SongGroup
        {
            List<string> items =  new List<string>();
            foreach (T group in list)
            {
                items.Add(group.ToString());
            }

            return items;
        }

        /// <summary>
        /// Deletes the group behind a box item. The name is looked up in the library. If a group is
        /// found, the user confirms and postDelete updates the library and the box. If none is
        /// found, only the box is updated.
        /// </summary>
        protected async Task HandleGroupDelete<T>(List<T> typedList, AutoCompleteRemovableItem item, int groupId, MultiInputBox inputBox, List<T> sourceList) where T : SongGroup
        {
            // Only the item text is used for the lookup, so the group is found by its displayed
            // name.
            List<string> names = new List<string>(1) { item.Text };
            List<T> groups = MobileSheetsCommonApp.Instance.Ldm.FindOrCreateGroups<T>(names, groupId, false);
            // The values are read before anything changes, so the refresh below can drop just the
            // deleted name and keep the others. For example, values of A, B and C with B deleted
            // leave A and C selected.
            List<string> values = inputBox.GetValues();

            // Passed to LibraryUtils.DeleteSongGroups. When the library deletion succeeds, the
            // group is also removed from each of its songs. The callback returns false, and
            // touches no songs, when the library refuses the deletion.
            Func<LibraryDataManager, SongGroup, bool> deleteGroup = (ldm, songGroup) =>
            {
                if (ldm.DeleteSongGroup(songGroup))
                {
                    foreach (Song song in songGroup.Songs)
                    {
                        app.Ldm.RemoveGroupFromSong(songGroup, song, true);
                    }

                    return true;
                }
                return false;
            };

            // Because postDelete is a plain Action built from an async lambda, invoking it returns
            // at its first await. DeleteSelectedGroup therefore finishes before the library
            // deletion and the refresh below have run.
            Action postDelete = async () =>
            {
                Window win;
                // If the owner window has been closed, this returns before anything is deleted, so
                // neither sendCachedCommands nor OnDeleteComplete runs.
                if (!DialogParentRef.TryGetTarget(out win))
                {
                    return;
                }

                // Deletes the groups from the library, then refreshes the input box
                await LibraryUtils.DeleteSongGroups<T>(app.Ldm, groups, deleteGroup, win);
                // The box is told to remove the item first. The lines below then rebuild its
                // choices from sourceList with the deleted name left out.
                inputBox?.InputBox?.OnDeleteItem(item, true);

                foreach (T deleted in groups)
                {
                    typedList.Remove(deleted);
                }

                // Removes the item from the inputBox list
                values.Remove(item.Text);
                inputBox?.ClearSelections();
                inputBox?.SetItems(CreateList<T>(sourceList), values);

                // groups[0] is the group just deleted. It is the same group that was confirmed,
                // since postDelete only runs after groups.Count > 0.
                sendCachedCommands?.Invoke(groups[0]);
                OnDeleteComplete?.Invoke();
            };

            // groups holds the lookup result for a single name, so only the first match is offered
            // for confirmation.
            if (groups.Count > 0)
            {
                await DeleteSelectedGroup(groups[0], postDelete);
            }
            else
            {
                // No library group matches the text, so there is nothing to confirm. The item is
                // simply dropped from the box, and completion is reported at once.
                inputBox?.InputBox.OnDeleteItem(item, true);
                inputBox?.ClearSelections();
                values.Remove(item.Text);
                inputBox?.SetItems(CreateList<T>(sourceList), values);
                OnDeleteComplete?.Invoke();
            }
        }

        /// <summary>
        /// The filter-dialog form of the delete above. It takes the row text, skips the box's
        /// OnDeleteItem call, and finishes by updating the dialog and showing it again.
        /// </summary>
        protected async Task HandleGroupDelete<T>(List<T> typedList, string item, int groupId, MultiInputBox inputBox, List<T> sourceList, MultiChoiceDialog dlg) where T : SongGroup
        {
            List<string> names = new List<string>();
            names.Add(item);
            List<T> groups = MobileSheetsCommonApp.Instance.Ldm.FindOrCreateGroups<T>(names, groupId, false);
            List<string> values = inputBox.GetValues();

            Func<LibraryDataManager, SongGroup, bool> deleteGroup = (ldm, songGroup) =>
            {
                if (ldm.DeleteSongGroup(songGroup))
                {
                    foreach (Song song in songGroup.Songs)
                    {
                        app.Ldm.RemoveGroupFromSong(songGroup, song, true);
                    }

                    return true;
                }
                return false;
            };

            // Runs only after the user confirms. The same early-return rule for a closed owner
            // applies here, and it is invoked the same way without being awaited.
            Action postDelete = async () =>
            {
                Window win;
                if (!DialogParentRef.TryGetTarget(out win))
                {
                    return;
                }

                // Deletes the groups from the library, then refreshes the input box and dialog
                await LibraryUtils.DeleteSongGroups<T>(app.Ldm, groups, deleteGroup, win);

                foreach (T deleted in groups)
                {
                    typedList.Remove(deleted);
                }

                // Removes the item from the inputBox list
                values.Remove(item);
                inputBox?.ClearSelections();
                inputBox?.SetItems(CreateList<T>(sourceList), values);
                inputBox?.UpdateDialog(dlg);
                OnDeleteComplete?.Invoke();

                // The dialog is shown again with the discard operator, so this lambda does not
                // wait for it to close.
                if (dlg != null)
                {
                    _ = dlg.ShowDialog(win);
                }
            };

            if (groups.Count > 0)
            {
                await DeleteSelectedGroup(groups[0], postDelete);
            }
            else
            {
                // Without an owner window, this path returns before the box is refreshed or
                // completion is reported.
                Window win;
                if (!DialogParentRef.TryGetTarget(out win))
                {
                    return;
                }

                values.Remove(item);
                inputBox?.ClearSelections();
                inputBox?.SetItems(CreateList<T>(sourceList), values);
                inputBox?.UpdateDialog(dlg);
                OnDeleteComplete?.Invoke();

                if (dlg != null)
                {
                    _ = dlg.ShowDialog(win);
                }
            }
        }
        /// <summary>
        /// Asks the user to confirm deleting one group and runs postDelete only on a true result. A
        /// null group ends the deletion at once with OnDeleteComplete.
        /// </summary>
        protected async Task DeleteSelectedGroup<T>(T group, Action postDelete) where T : SongGroup
        {
            // This check makes the null case safe to pass in, although the callers above only pass
            // groups[0] when groups is non-empty.
            if(group == null)
            {
                OnDeleteComplete?.Invoke();
                return;
            }

            // Counts distinct songs by id, so a song listed twice is counted once. For example,
            // songs with ids 4, 4 and 9 give a count of 2.
            SparseBooleanArray alreadyAdded = new SparseBooleanArray();
            int count = 0;

            foreach (var song in group.Songs)
            {
                if (!alreadyAdded.Get(song.Id))
                {
                    count++;
                    alreadyAdded.Put(song.Id, true);
                }
            }

            string message;
            // With songs attached, the quantity form of the same string key is used, with the
            // count as its third argument. With no songs, the plain form gets only the group name
            // and text.
            if (count > 0)
            {
                message = StringLoader.GetQuantity("delete_group_confirm", count, new object[] { group.GroupName, group.ToString(), count });
            }
            else
            {
                message = StringLoader.Get("delete_group_confirm", new object[] { group.GroupName, group.ToString() });
            }
            List<T> data = new List<T>(1) { group };
            // Built with a one-item list holding the group and the library manager. The dialog
            // result decides whether postDelete runs.
            ConfirmDeleteDialog dlg = new ConfirmDeleteDialog(
                data,
                false,
                message,
                app.Ldm,
                (o) => null
            );

            Window win;
            // If the owner window has been collected, no dialog is shown, and neither postDelete
            // nor OnDeleteComplete is called.
            if (DialogParentRef.TryGetTarget(out win))
            {
                bool deleted = await dlg.ShowDialog<bool>(win);

                if (deleted)
                {
                    // On cancel, the else branch reports completion instead, so the owner hears
                    // back on both outcomes.
                    postDelete?.Invoke();
                }
                else if (OnDeleteComplete != null)
                {
                    OnDeleteComplete?.Invoke();
                }
            }
        }

        /// <summary>
        /// Each box's parent control is shown or hidden by its FieldConfig flag. Null boxes or
        /// parents are skipped through the null-conditional chain and the null check in
        /// CheckFieldVisibility.
        /// </summary>
        public void RefreshFieldVisibilities()
        {
            // Updates the visibility of song group fields depending on settings
            CheckFieldVisibility(FieldConfig.ShowSetlists, (InputBoxSetlists?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowCollections, (InputBoxCollections?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowKeys, (InputBoxKeys?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowArtists, (InputBoxArtists?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowComposers, (InputBoxComposers?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowGenres, (InputBoxGenres?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowAlbums, (InputBoxAlbums?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowYears, (InputBoxYears?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowSources, (InputBoxSourceTypes?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowCustomGroup, (InputBoxCustomGroups?.InputBox?.Parent as Avalonia.Controls.Control));
            CheckFieldVisibility(FieldConfig.ShowSignatures, (InputBoxSignatures?.InputBox?.Parent as Avalonia.Controls.Control));
        }

        /// <summary>
        /// Writes IsVisible only when it differs from the flag. For example, a visible view with a
        /// true flag is left untouched, and a visible one with a false flag is hidden.
        /// </summary>
        protected void CheckFieldVisibility(bool showFlag, Control view)
        {
            if (view != null && !view.IsVisible.Equals(showFlag))
            {
                view.IsVisible = showFlag;
            }
        }
        /// <summary>
        /// Must run while the boxes are still attached, before a full Cleanup. Each list is
        /// replaced by a new one, so any reference to an old list taken earlier no longer tracks
        /// these properties.
        /// </summary>
        public void GenerateItems()
        {
            // Gets the selected items and converts them into a list of SongGroup database objects 
            SourceTypes = app.Ldm.FindOrCreateGroups<SourceType>(InputBoxSourceTypes.GetValues(), SongGroup.GROUP_ID_SRC_TYPE, true);
            // These calls pass true as the last argument, while the delete paths pass false when
            // they only look a name up.
            Artists = app.Ldm.FindOrCreateGroups<Artist>(InputBoxArtists.GetValues(), SongGroup.GROUP_ID_ARTIST, true);
            Albums = app.Ldm.FindOrCreateGroups<Album>(InputBoxAlbums.GetValues(), SongGroup.GROUP_ID_ALBUM, true);
            Genres = app.Ldm.FindOrCreateGroups<Genre>(InputBoxGenres.GetValues(), SongGroup.GROUP_ID_GENRE, true);
            Composers = app.Ldm.FindOrCreateGroups<Composer>(InputBoxComposers.GetValues(), SongGroup.GROUP_ID_COMPOSER, true);


            // Keys, signatures, setlists, collections, custom groups and years follow the same
            // pattern, each reading its own box and group id.
            Keys = app.Ldm.FindOrCreateGroups<Key>(InputBoxKeys.GetValues(), SongGroup.GROUP_ID_KEY, true);
            Signatures = app.Ldm.FindOrCreateGroups<Signature>(InputBoxSignatures.GetValues(), SongGroup.GROUP_ID_SIGNATURE, true);
            Setlists = app.Ldm.FindOrCreateGroups<Setlist>(InputBoxSetlists.GetValues(), SongGroup.GROUP_ID_SETLIST, true);
            Collections = app.Ldm.FindOrCreateGroups<Collection>(InputBoxCollections.GetValues(), SongGroup.GROUP_ID_COLLECTION, true);
            CustomGroups = app.Ldm.FindOrCreateGroups<CustomGroup>(InputBoxCustomGroups.GetValues(), SongGroup.GROUP_ID_CUSTOM_GROUP, true);
            Years = app.Ldm.FindOrCreateGroups<Year>(InputBoxYears.GetValues(), SongGroup.GROUP_ID_YEAR, true);
        }
    }
}
