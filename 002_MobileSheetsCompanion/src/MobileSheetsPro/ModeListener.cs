namespace MobileSheetsPro
{
    /// <summary>
    /// Owner of a display mode shown by the multi-choice dialog.
    /// </summary>
    public interface ModeListener
    {
        int GetMode();
        void OnModeChanged(int mode);
    }
}
