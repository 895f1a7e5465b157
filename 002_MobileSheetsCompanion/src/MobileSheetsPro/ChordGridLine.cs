/*
 * Holds one parsed row of a chord grid: the list of cells plus optional left and right margin
 * text. ChordGrid's parser builds each row, and its rendering and overlap checks read the row
 * back.
 */
using System.Collections.Generic;

namespace MobileSheetsPro
{
public class ChordGridLine
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private PangoLine leftMarginText_S;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private List<ChordGridCell> cells_S;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private PangoLine rightMarginText_S;

  public PangoLine LeftMarginText
  {
    get => leftMarginText_S;
    set => leftMarginText_S = value;
  }

  public List<ChordGridCell> Cells
  {
    get => cells_S;
    set => cells_S = value;
  }

  public PangoLine RightMarginText
  {
    get => rightMarginText_S;
    set => rightMarginText_S = value;
  }

  /// <summary>
  /// Keeps the given references as passed; the cell list is not copied, so later changes made
  /// through the caller's list show up in Cells.
  /// </summary>
  public ChordGridLine(PangoLine leftMarginText, List<ChordGridCell> cells, PangoLine rightMarginText)
  {
    LeftMarginText = leftMarginText;
    Cells = cells;
    RightMarginText = rightMarginText;
  }
}
}
