/*
 * Shows the filter's variable selector for one filter section and applies options chosen in the
 * collapsible filter menu. ShowFilterVariablesDialog fills filterSelector2 and switches the main
 * menu to its page when ignoredSongFilter has entries of that kind. Otherwise it dims the view and
 * asks, with ShowFilterSelector and HideFilterSelector as the answers. CollapseFilterToPath parses
 * the chosen option out of the path and writes it into filterState.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using MobileSheetsPro;
using MobileSheetsCompanion;
using MobileSheetsCompanion.Dialogs;

namespace MobileSheetsCompanion
{
    public partial class MainWindow : UserControl
    {
        // the filter's variables prompt is up; the view is dimmed behind a prompt
        private bool hasIncludeExcludeVariableDialog;
        /// <summary>
        /// Set while the no-information prompt is up. Both of its answers clear it.
        /// </summary>
        private bool dim;

        /// <summary>The main menu is the window's (PrimaryWindow.MainMenuSelected).</summary>
        private PrimaryWindow? mainMenu => ParentWindow.TryGetTarget(out PrimaryWindow? window) ? window : null;

        private Task ShowFilterSelector()
        {
            // Yes still shows the selector, even though the filter has no entries of this kind.
            dim = false;
            filterSelector2.IsVisible = true;
            return Task.CompletedTask;
        }

        private Task HideFilterSelector()
        {
            dim = false;
            // Cancel also ends the variables-dialog state that ShowFilterVariablesDialog set.
            hasIncludeExcludeVariableDialog = false;
            filterSelector2.IsVisible = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows dialog for include/exclude variables on specified filter
        /// </summary>
        /// <param name="filterPath">Path to fragment in filter collapsible manager</param>
        /// <param name="filterTitle">Title of specified filter type</param>
        public void ShowFilterVariablesDialog(string filterPath, string filterTitle)
        {
            // Set before any branch runs. In this code only HideFilterSelector clears it.
            hasIncludeExcludeVariableDialog = true;
            // The path's leading characters pick the section. Each branch opens the selector only
            // if ignoredSongFilter holds entries of that section's kind. A path starting with "11"
            // reaches its own branch, because no earlier test checks a leading "1".
            if (filterPath.StartsWith("2") && ignoredSongFilter.GetTagCount() > 0)
            {
                // HasProperSelection keeps whatever Populate returns.
                filterSelector2.HasProperSelection = filterSelector2.Populate(filterSongData, filterState, ignoredSongFilter, this, filterPath, filterTitle);
                mainMenu.MainMenuSelected(mainMenu.FILTER_SELECTOR_TAGS_ID);
            }
            else if (filterPath.StartsWith("3") && ignoredSongFilter.GetArtistsCount() > 0)
            {
                filterSelector2.HasProperSelection = filterSelector2.Populate(filterSongData, filterState, ignoredSongFilter, this, filterPath, filterTitle);
                mainMenu.MainMenuSelected(mainMenu.FILTER_SELECTOR_ARTISTS_ID);
            }
            else if (filterPath.StartsWith("4") && ignoredSongFilter.GetGenresCount() > 0)
            {
                filterSelector2.HasProperSelection = filterSelector2.Populate(filterSongData, filterState, ignoredSongFilter, this, filterPath, filterTitle);
                // Genres, time signatures and languages call HidePitch(); key signatures call
                // HidePitch(true). Tags and artists call neither.
                filterSelector2.HidePitch();
                mainMenu.MainMenuSelected(mainMenu.FILTER_SELECTOR_GENRES_ID);
            }
            else if (filterPath.StartsWith("5") && ignoredSongFilter.GetTimeSignaturesCount() > 0)
            {
                filterSelector2.HasProperSelection = filterSelector2.Populate(filterSongData, filterState, ignoredSongFilter, this, filterPath, filterTitle);
                filterSelector2.HidePitch();
                mainMenu.MainMenuSelected(mainMenu.FILTER_SELECTOR_TIME_SIGS_ID);
            }
            else if (filterPath.StartsWith("7") && ignoredSongFilter.GetKeySignaturesCount() > 0)
            {
                filterSelector2.HasProperSelection = filterSelector2.Populate(filterSongData, filterState, ignoredSongFilter, this, filterPath, filterTitle);
                filterSelector2.HidePitch(true);
                mainMenu.MainMenuSelected(mainMenu.FILTER_SELECTOR_KEY_SIG_ID);
            }
            else if (filterPath.StartsWith("11") && ignoredSongFilter.GetLanguagesCount() > 0)
            {
                filterSelector2.HasProperSelection = filterSelector2.Populate(filterSongData, filterState, ignoredSongFilter, this, filterPath, filterTitle);
                filterSelector2.HidePitch();
                mainMenu.MainMenuSelected(mainMenu.FILTER_SELECTOR_LANGUAGE_ID);
            }
            else
            {
                // No entries: the view is dimmed and re-measured before the prompt opens. The
                // prompt is not awaited.
                dim = true;
                InvalidateMeasure();

                var builder = MessageBoxEx.Create(StringLoader.Get(Strings.ATTENTION), StringLoader.Get(Strings.S_NO_INFO_PRESENT_PROMPT, filterTitle))
                    .SetPositiveButton(StringLoader.Get(Strings.YES_PROMPT), () => ShowFilterSelector())
                    .SetNegativeButton(StringLoader.Get(Strings.CANCEL), () => HideFilterSelector());
                _ = builder.ShowDialog(mainMenu);
            }
        }

        /// <summary>
        /// Selects specified option and collapses extra options.
        /// </summary>
        /// <param name="filterType">Filter section, only used for special behaviors</param>
        public void CollapseFilterToPath(int filterType, string path)
        {
            // While filterState changes, the list's item-selected callback is ignored, so the
            // changes are not read as a user selection. It is turned back on at the end.
            songHexagonalDataList.IgnoreItemSelectedCallback = true;
            switch (filterType)
            {
                case FilterMenu.FilterType.DurationInterval:
                    // The path's first character is dropped and the rest parsed, so "d5" gives
                    // interval 5. Both ends of the range are then formatted again.
                    filterState.DurationInterval = int.Parse(path.Substring(1));
                    filterState.FormatMinDuration();
                    filterState.FormatMaxDuration();
                    break;
                case FilterMenu.FilterType.ModifiedInterval:
                    filterState.DateModifiedInterval = int.Parse(path.Substring(1));
                    filterState.FormatModifiedMinDate();
                    filterState.FormatModifiedMaxDate();
                    break;
                case FilterMenu.FilterType.OrderBestMatch:
                case FilterMenu.FilterType.SortOrder:
                    filterState.SortOrderIndex = int.Parse(path.Substring(1));
                    // Choosing a sort order also closes its collapsible.
                    sortOrderCollapsible.IsExpanded = false;
                    break;
            }
            songHexagonalDataList.IgnoreItemSelectedCallback = false;
        }
    }
}
