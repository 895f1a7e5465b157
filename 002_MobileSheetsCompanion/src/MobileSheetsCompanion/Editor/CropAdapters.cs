using Avalonia.Controls;
using MobileSheetsPro;

namespace MobileSheetsCompanion.Editor
{
    /// <summary>
    /// The crop editor's page layout: one page at a time, kept GAP pixels from the edges, whose
    /// page views the editor walks to redraw their crop bounds.
    /// </summary>
    public class CropAdapter : SinglePageAdapter
    {
        public double GAP;

        public SparseArray<PageView> ChildViews => _childViews;
    }

    /// <summary>
    /// Makes the crop editor's page views: CropPageViews that report crop changes to the listener.
    /// </summary>
    public class CropPageAdapter : PageAdapter
    {
        private readonly DisplayEngine _engine;
        private readonly CropListener _listener;

        public CropPageAdapter(DisplayEngine displayEngine, CropListener listener) : base(displayEngine)
        {
            _engine = displayEngine;
            _listener = listener;
        }

        public override PageView GetView(int position, PageView convertView, Panel parent, double width, double height)
        {
            if (convertView == null)
            {
                convertView = new CropPageView(_engine, new NPoint((int)_engine.Adapter.ViewWidth, (int)_engine.Adapter.RawViewHeight))
                {
                    Listener = _listener
                };
            }
            return base.GetView(position, convertView, parent, width, height);
        }
    }

    /// <summary>
    /// Where the crop editor's crop goes (crop_editor_apply_choices: this page and on to the whole
    /// library); the library choice is left out for a song list that is not in the library.
    /// </summary>
    public class CropSettingsDialog : MobileSheetsCompanion.Dialogs.FileConflictDialog
    {
        public CropSettingsDialog(int mode, System.Action<int, bool> onChosen, bool showLibrary)
            : base(StringLoader.Get("crop_apply_to"), Choices(showLibrary), false)
        {
            SelectAction(mode);
            OnAccepted = () =>
            {
                onChosen(SelectedAction, false);
                return System.Threading.Tasks.Task.CompletedTask;
            };
        }

        private static System.Collections.Generic.List<string> Choices(bool showLibrary)
        {
            var choices = StringLoader.GetList("crop_editor_apply_choices") ?? new System.Collections.Generic.List<string>();
            if (!showLibrary && choices.Count > 3)
                choices.RemoveAt(3);
            return choices;
        }
    }
}
