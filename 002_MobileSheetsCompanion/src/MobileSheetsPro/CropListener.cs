namespace MobileSheetsPro
{
    /// <summary>
    /// Told when the user has finished cropping a page in a CropPageView.
    /// </summary>
    public interface CropListener
    {
        void OnPageCropped(PageView pageView, PageInfo pageInfo);
    }
}
