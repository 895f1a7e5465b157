namespace MobileSheetsPro;

/// <summary>
/// A view with a back buffer that annotations draw into (PageView); told when a drawing lands in it.
/// </summary>
public interface BackBufferHolder
{
    bool ContainsDrawing { get; set; }
}
