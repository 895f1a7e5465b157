/*
 * Bindable row for a page-ordering view that holds a page's image, ids and label, and raises a
 * notification only when Image or Page actually changes.
 */
using Avalonia.Media;

namespace MobileSheetsPro.PageOrder;

public class PageOrderItem : BindableObject
{
    public IImage? Image
    {
        get => _image; 
        set
        {
            if (_image != value)
            {
                _image = value;
                onPropertyChanged(nameof(Image));
            }
        }
    }

    public int Id { get; set; }
    public int PdfPage { get; set; }

    public string Page
    {
        get => _page;
        set
        {
            if (!value.Equals(_page))
            {
                _page = value;
                onPropertyChanged(nameof(Page));
            }
        }
    }

    public override void ClearPropertyChanged()
    {
        base.ClearPropertyChanged();
        // After the base cleanup, the image reference is dropped so that a cleared item no longer
        // holds it.
        Image = null;
    }

    private string _page = "";
    private IImage? _image = null;
}
