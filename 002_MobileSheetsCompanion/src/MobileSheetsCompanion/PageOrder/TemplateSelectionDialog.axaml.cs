/*
 * Shows a window listing a fixed set of page templates whose thumbnails are filled in as the
 * renderer reports them, and passes the chosen template and the spinner value to the caller's
 * callback. One item is created per template, each with a unique id. That id goes to the renderer
 * and comes back with the bitmap, so the image lands on the right item. Both the item setup and
 * the callback take a shared lock. Selection is tracked by each item's own Selected flag rather
 * than by the list control.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using MobileSheetsPro;
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using System.Linq;
using Avalonia.Themes.Fluent;
using static MobileSheetsCompanion.PageOrder.TemplateRenderer;
using Avalonia.Threading;
using SkiaSharp;
using Avalonia.Input;
using Avalonia;
using Avalonia.Skia;

namespace MobileSheetsCompanion.PageOrder
{
    public partial class TemplateSelectionDialog : Avalonia.Controls.Window
    {
        private readonly ObservableCollection<TemplateItem> items = new ObservableCollection<TemplateItem>();
        private Action<string, int> OnTemplateSelected;
        /// <summary>
        /// Lets a rendered thumbnail be matched back to its item by the id passed to the renderer.
        /// </summary>
        private Dictionary<int, TemplateItem> idMap = new Dictionary<int, TemplateItem>();
        private int nextId = 0;
        /// <summary>
        /// Guards items and idMap while they are filled and while thumbnails are applied.
        /// </summary>
        private object _renderLock = new object();
        private TemplateRenderer renderer;
        /// <summary>
        /// Starts at 0, matching the item that CreateItems marks as selected.
        /// </summary>
        private int selectedIndex = 0;
        private List<string> templates;

        public TemplateSelectionDialog() {
            InitializeComponent();
        }

        public TemplateSelectionDialog(Action<string, int> onTemplateSelected) {
            InitializeComponent();
            OnTemplateSelected = onTemplateSelected;
            pageCountLabel.Text = pageCountLabel.Text.Replace(global::j.a(116943), "");

            templates = new List<string>([
                global::j.a(116941),
                        global::j.a(116931),
                        global::j.a(116985),
                        global::j.a(116968),
                        global::j.a(116888),
                        global::j.a(116870),
                        global::j.a(116910),
                        global::j.a(117069),
                        global::j.a(117004),
                ]);

            renderer = new TemplateRenderer(templates, OnThumbnailRendered);
            CreateItems();
            // CreateItems runs first, so every id sent to RenderPage below already exists in idMap
            // when its thumbnail comes back.
            renderer.StartRendering();
            TemplateList.ItemsSource = items;
            this.Title = StringLoader.Get(global::j.a(117051));

            for (int i = 0; i < items.Count; i++)
                renderer.RenderPage(i, items[i].Id);

            Loaded += TemplateSelectionDialog_Loaded;
        }

        private void TemplateSelectionDialog_Loaded(object? sender, RoutedEventArgs e) {
            // Detaches itself so focus is pushed only on the first load.
            Loaded -= TemplateSelectionDialog_Loaded;

            // Push focus to the OK button
            okButton.Focus(NavigationMethod.Unspecified, Avalonia.Input.KeyModifiers.None);
        }

        /// <summary>
        ///  Starts items off with shit that isn't there
        /// </summary>
        private void CreateItems() {
            lock (_renderLock) {
                for (int i = 0; i < templates.Count; i++) {
                    TemplateItem item = new TemplateItem {
                        Id = nextId++,
                        Page = i,
                        Selected = i == selectedIndex,
                    };

                    items.Add(item);
                    idMap.Put(item.Id, item);
                }
            }
        }

        public void OnThumbnailRendered(int page, int pdfPage, WriteableBitmap bp, int id) {
            lock (_renderLock) {
                TemplateItem item = idMap.Get(id);
                // The page check keeps a bitmap from landing on an item whose id matches but whose
                // page does not.
                if (item != null && item.Page == page) {
                    item.Image = bp;
                }
            }
        }

        private void OKButton_Click(object? sender, RoutedEventArgs e) {
            // Rendering stops before the callback runs, and documents are cleared only after the
            // callback has used the template.
            renderer.StopRendering();
            OnTemplateSelected(templates[selectedIndex], UppDown.Value);
            renderer.ClearDocuments();
            Close(true);
        }

        private void CancelButton_Click(object? sender, RoutedEventArgs e) {
            renderer.StopRendering();
            renderer.ClearDocuments();
            Close(false);
        }

        private void TemplateList_SelectionChanged(object? sender, SelectionChangedEventArgs e) {
            if (e.AddedItems.Count > 0) {
                if (e.AddedItems[0] is TemplateItem newSelection) {
                    int newIndex = items.IndexOf(newSelection);
                    // For example, clicking the fourth item while the first is selected clears
                    // item 0's flag, sets selectedIndex to 3 and flags item 3. Reselecting the
                    // current item changes nothing.
                    if (newIndex >= 0 && newIndex != selectedIndex) {
                        items[selectedIndex].Selected = false;
                        selectedIndex = newIndex;
                        items[newIndex].Selected = true;
                    }
                }

                // Clearing the control's own selection leaves only the Selected flags showing the
                // choice. Any follow-up event with no added items is skipped by the count check.
                TemplateList.SelectedIndex = -1; // Keep things from getting weird
            }
        }
    }
}
