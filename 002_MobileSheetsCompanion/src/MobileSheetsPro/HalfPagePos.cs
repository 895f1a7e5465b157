namespace MobileSheetsPro;

/// <summary>
/// Where a page is split for half-page turns: the stored row's id and the split as a fraction
/// of the page height.
/// </summary>
public class HalfPagePos
{
    public long Id { get; set; }
    public float Position { get; set; }

    public HalfPagePos(long id, float position)
    {
        Id = id;
        Position = position;
    }

    public HalfPagePos Clone() => new HalfPagePos(Id, Position);
}
