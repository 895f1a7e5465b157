/*
 * Holds one selectable template thumbnail for data binding: an image, an id and a page number,
 * plus a selection flag from which the border brush, border thickness and check visibility are
 * computed on each read rather than stored.
 */
using Avalonia;
using Avalonia.Media;
using MobileSheetsPro;

namespace MobileSheetsCompanion.PageOrder;

public class TemplateItem : BindableObject
{
    private Brush borderColor = MobileSheetsPro.Colors.BrushFromInt(CommonUtils.ToInt32Unchecked(0xDDDDDDDDu));
    private Brush selectedBorderColor = MobileSheetsPro.Colors.BrushFromInt(CommonUtils.ToInt32Unchecked(0xAA29BFFFu));
    private IImage image;
    public IImage Image
    {
        get => image;
        // Notifies only when a different instance is assigned; assigning the same image again
        // raises nothing.
        set { if (!ReferenceEquals(image, value)) { image = value; onPropertyChanged(j.a(118768)); } }
    }

    [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int id;
    public int Id { get => id; set => id = value; }

    [field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int page;
    public int Page { get => page; set => page = value; }

    private bool selected;
    public bool Selected
    {
        get => selected;
        set
        {
            // Nothing is raised when the value is unchanged; on a change three notifications
            // follow, since several properties below are computed from Selected rather than
            // stored.
            if (selected != value)
            {
                selected = value;
                onPropertyChanged(j.a(116795));
                onPropertyChanged(j.a(116783));
                onPropertyChanged(j.a(116959));
            }
        }
    }
    
    public Brush BorderColor => Selected ? selectedBorderColor : borderColor;
    
    public bool CheckVisibility => Selected;

    /// <summary>
    /// A selected item gets a border 4 units thick on every side, an unselected one 2.
    /// </summary>
    public Thickness BorderThickness => new(Selected ? 4 : 2);
    
    
    public override void ClearPropertyChanged()
    {
        base.ClearPropertyChanged();

        // Drops the image through its setter after the base call, so this item no longer holds the
        // bitmap.
        Image = null;
    }
}
