namespace MobileSheetsPro
{
    /// <summary>
    /// An annotation layer that formats the text of a song's text pages, kept on one page.
    /// </summary>
    public class TextAnnotationLayer : AnnotationLayer
    {
        public TextAnnotationLayer(int id, string name, int page, bool visible, int index) : base(id, name, page, visible, index)
        {
        }

        /// <summary>
        /// Points the layer at the page the song is on.
        /// </summary>
        public void GotoPage(Song song)
        {
            PageInfo info = song.GetPageInfo(Page);
            if (info != null)
                AbsolutePage = info.AbsolutePage;
        }
    }
}
