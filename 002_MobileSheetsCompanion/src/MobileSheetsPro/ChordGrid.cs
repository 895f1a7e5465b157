/*
 * Turns a chord-grid block into rows of cells and draws those rows on a SkiaSharp canvas.
 * ParseChordGrid reads the margins and the cell count from the grid directive. When no directive
 * is given, it falls back to the Last* values kept in settings, and it writes the values it parses
 * back so a later grid without them reuses them. Each grid line is then split into bar markers,
 * chords and margin text. The constructor divides the usable page width evenly among margin and
 * grid cells. Render walks rows and cells, keeping the pen position, cell index and volta
 * positions in fields that RenderBar reads and changes, so RenderBar is only meaningful inside
 * Render's loop.
 */
using MobileSheetsPro.Text;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileSheetsPro
{
public partial class ChordGrid : TextLine
{
  private double _rtlOffset = 0;
  public string _label;
  public int _leftMargin = 1;
  public int _rightMargin = 1;
  /// <summary>
  /// Replaced in the constructor by the first line's cell count.
  /// </summary>
  public int _cellsPerLine = 16;
  private List<ChordGridLine> _lines;
  private ChordProSettings _settings;
  /// <summary>
  /// _x and _y are the pen position while Render runs; _barOffset is a scratch horizontal shift for
  /// the bar stroke being drawn.
  /// </summary>
  private double _originX = 0, _originY = 0, _cellWidth, _rowHeight, _x, _y, _barOffset;
  /// <summary>
  /// Position of the current cell in its row; RenderBar compares it with the cell count to tell a
  /// leading, an interior or a trailing bar apart.
  /// </summary>
  private int _cellIndex = 0;
  /// <summary>
  /// _voltaStartX is -1 until a volta appears on the current row; _lastBarX is the x of the most
  /// recent drawn bar, from which double-repeat signs are placed.
  /// </summary>
  private double _previousVoltaX = 0, _voltaStartX = -1, _lastBarX = 0;

  public ChordGrid(double x, double y, string label, int leftMargin, int rightMargin,
                   List<ChordGridLine> lines, ChordProSettings settings)
  {
    _originX = x;
    _originY = y;
    _label = label;
    _leftMargin = leftMargin;
    _rightMargin = rightMargin;
    _lines = lines;
    // Lines built by ParseChordGrid are all padded to the same count, so the first line stands for
    // every row; with no lines the count is 0.
    _cellsPerLine = lines.Count > 0 ? lines[0].Cells.Count : 0;
    _settings = settings;

    double usableWidth = settings.PageWidth - settings.LeftMargin - settings.RightMargin;
    // Margin columns are as wide as grid cells, e.g. 600 units of usable width with 16 cells and
    // margins 1 and 1 gives 600 / 18 = 33.33 per cell.
    _cellWidth = usableWidth / (_cellsPerLine + _leftMargin + _rightMargin);

    // Row height is the font line spacing at 1.05 times the grid text size; the size is put back
    // at once so the shared paint is left as it was.
    float origSize = settings.ChordGridTextPaint.TextSize;
    settings.ChordGridTextPaint.TextSize = origSize * 1.05f;
    _rowHeight = settings.ChordGridTextPaint.GetFontMetrics(out _);
    settings.ChordGridTextPaint.TextSize = origSize;
  }

  public void Cleanup() {}

  /// <summary>
  /// Returns true as soon as any margin text or chord in any row would not fit the space the layout
  /// gives it, and false otherwise, including when there are no rows.
  /// </summary>
  public bool DetectOverlap()
  {
    if (_lines.Count == 0) return false;

    // Margin text is measured with the italic paint at the grid text size; the finally block
    // restores the size even on an early return.
    float origSize = _settings.ItalicLyricsPaint.TextSize;
    _settings.ItalicLyricsPaint.TextSize = _settings.ChordGridTextPaint.TextSize;

    try
    {
      foreach (ChordGridLine line in _lines)
      {
        if (_leftMargin > 0)
        {
          if (line.LeftMarginText != null && line.LeftMarginText.Text.Trim().Length > 0)
          {
            double firstLeft = line.LeftMarginText.Spans[0].Left;
            line.LeftMarginText.GetHeight(_settings.ItalicLyricsPaint);
            double MARGIN_PADDING = 2 * _settings.Density;
            // Padding on both sides minus the first span's indent, e.g. width 50, density 2
            // (padding 4), firstLeft 0 gives 50 + 8 + 4 = 62, which overflows one margin column of
            // 33.33.
            double lineWidth = line.LeftMarginText.GetWidth(_settings.ItalicLyricsPaint) + (MARGIN_PADDING * 2) - (firstLeft - MARGIN_PADDING);
            if (lineWidth > _cellWidth * _leftMargin) return true;
          }
        }

        int cellIdx = 0;
        foreach (ChordGridCell cell in line.Cells)
        {
          if (cell.Chord != null)
          {
            double chordWidth = _settings.ChordGridTextPaint.MeasureText(cell.Chord.FullText);
            double CHORD_PADDING = 3.5f * _settings.ChordGridLinePaint.StrokeWidth;
            // A chord wider than its cell may spill into the cells after it, but only into cells
            // that have no bar and no chord.
            if (chordWidth + CHORD_PADDING > _cellWidth)
            {
              if (cellIdx + 1 < line.Cells.Count)
              {
                ChordGridCell nextCell = line.Cells[cellIdx + 1];
                if (nextCell.BarType != ChordGridCell.BAR_TYPE_NONE || nextCell.Chord != null) return true;
                // When the following cell is the last one and carries an end bar, the chord may
                // not reach past two cells.
                if (nextCell.EndBarType != ChordGridCell.BAR_TYPE_NONE && cellIdx + 2 == line.Cells.Count &&
                    chordWidth + CHORD_PADDING > _cellWidth * 2) return true;

                // Checks every further cell the chord reaches, e.g. cell width 30 and chord plus
                // padding 75: the cell two ahead (starting at 60) must be empty, and the loop
                // stops at three ahead because 75 is not over 90.
                for (int next = cellIdx + 2; next < line.Cells.Count; next++)
                {
                  if (chordWidth + CHORD_PADDING > _cellWidth * (next - cellIdx))
                  {
                    ChordGridCell next2Cell = line.Cells[next];
                    if (next2Cell.BarType != ChordGridCell.BAR_TYPE_NONE || next2Cell.Chord != null) return true;
                  }
                  else break;
                }
              }
              else return true;
            }

            // The running total becomes the offset at which a second chord would start; an overlap
            // is reported when it plus the second chord reaches the cell width.
            CHORD_PADDING += chordWidth;
            if (cell.SecondChord != null)
            {
              double secondWidth = _settings.ChordGridTextPaint.MeasureText(cell.SecondChord.FullText);
              if (CHORD_PADDING + secondWidth >= _cellWidth) return true;
            }
          }
          cellIdx++;
        }

        if (_rightMargin > 0 && line.RightMarginText != null && line.RightMarginText.Text.Trim().Length > 0)
        {
          double firstLeft = line.RightMarginText.Spans[0].Left;
          line.RightMarginText.GetHeight(_settings.ItalicLyricsPaint);
          double MARGIN_PADDING = 2 * _settings.Density;
          // The extra stroke-width terms match the shift and offset Render passes when drawing
          // right margin text.
          double lineWidth = line.RightMarginText.GetWidth(_settings.ItalicLyricsPaint) + (2 * _settings.ChordGridLinePaint.StrokeWidth) +
                             (MARGIN_PADDING * 2) - (firstLeft - MARGIN_PADDING) + (3.5f * _settings.ChordGridLinePaint.StrokeWidth);
          if (lineWidth > _cellWidth * _rightMargin) return true;
        }
      }
    }
    finally
    {
      _settings.ItalicLyricsPaint.TextSize = origSize;
    }

    return false;
  }

  /// <summary>
  /// Draws a padded gray box behind a margin line, then every span's background and then every
  /// foreground, in two passes so that no background covers text drawn earlier.
  /// </summary>
  private void RenderMarginText(
      SKCanvas canvas, double startX, double startY, double offsetX, double offsetY, PangoLine marginText)
  {
    if (marginText != null && marginText.Length > 0)
    {
      double MARGIN_PADDING = 2 * _settings.Density;

      // Text sits on a baseline at 80% of the row height, the same as the chords.
      double textY = startY + (_rowHeight * 0.8);
      float origSize = _settings.ItalicLyricsPaint.TextSize;
      _settings.ItalicLyricsPaint.TextSize = _settings.ChordGridTextPaint.TextSize;

      try
      {
        marginText.GetHeight(_settings.ItalicLyricsPaint);

        double firstLeft = marginText.Spans[0].Left;
        // 999 is only a starting minimum; the box's top and bottom come from the highest span top
        // and lowest span bottom around the baseline.
        double minTop = 999,
               totalWidth = 0,
               maxBottom = 0;

        foreach (PangoSpan span in marginText.Spans)
        {
          if (span.Top < minTop) minTop = span.Top;
          if (span.Bottom > maxBottom) maxBottom = span.Bottom;
          totalWidth += span.GetWidth(_settings.ItalicLyricsPaint);
        }

        canvas.DrawRect(startX + firstLeft - MARGIN_PADDING + offsetX,
                        textY + minTop - MARGIN_PADDING,
                        startX + totalWidth + offsetX + (MARGIN_PADDING * 2),
                        textY + maxBottom + MARGIN_PADDING,
                        _settings.ChordGridGrayPaint);

        double xOffset = 0;
        double negativeOffset = marginText.GetNegativeOffset(_settings.ItalicLyricsPaint);
        foreach (PangoSpan span in marginText.Spans)
        {
          span.RenderBackground(canvas, startX + offsetX + xOffset, negativeOffset + offsetY + textY,
                                _settings.ItalicLyricsPaint);
          xOffset += span.GetWidth(_settings.ItalicLyricsPaint);
        }

        xOffset = 0;
        foreach (PangoSpan span in marginText.Spans)
        {
          span.RenderForeground(canvas, startX + offsetX + xOffset, negativeOffset + offsetY + textY,
                                _settings.ItalicLyricsPaint);
          xOffset += span.GetWidth(_settings.ItalicLyricsPaint);
        }
      }
      finally
      {
        _settings.ItalicLyricsPaint.TextSize = origSize;
      }
    }
  }

  /// <summary>
  /// Draws one bar marker at the pen x. Offsets depend on whether the bar is at the first cell, an
  /// interior cell, or the trailing end bar; Render draws end bars after raising _cellIndex, so
  /// _cellIndex then equals the cell count.
  /// </summary>
  private void RenderBar(SKCanvas canvas, ChordGridCell cell, int bar, ChordGridLine line, double lineWidth, double cellWidth,
                         double textWidth, double textHeight, double voltaWidth)
  {
    // Repeat dots are sized from the row height, e.g. a row of 20 puts dots at 4.55 and 11.79
    // down, each 3.63 tall.
    double lineShift = 0.1 * lineWidth;
    double squareTop = 0.227513 * _rowHeight;
    double squareBottom = 0.589947 * _rowHeight;
    double squareWH = 0.1815 * _rowHeight;
  
  // Repeat signs are placed from the last real bar, so double repeats and empty markers do not
  // move it.
  if (bar != ChordGridCell.BAR_TYPE_DOUBLE_REPEAT && bar != ChordGridCell.BAR_TYPE_NONE)
  {
    _lastBarX = _x;
  }
  
  switch (bar)
  {
    case ChordGridCell.BAR_TYPE_SINGLE:
      canvas.DrawLine(_x, _y, _x, _y + _rowHeight, _settings.ChordGridLinePaint);
      break;

    case ChordGridCell.BAR_TYPE_DOUBLE:
      // With stroke w, the two lines sit at x and x+1.9w on the first cell, x-w and x+w inside the
      // row, and x-2w and x at the row's end.
      if (_cellIndex == 0)                _barOffset = 0;
      else if (_cellIndex <= line.Cells.Count - 1) _barOffset = -lineWidth;
      else _barOffset = -lineWidth * 2;
      canvas.DrawLine(_x + _barOffset, _y, _x + _barOffset, _y + _rowHeight, _settings.ChordGridLinePaint);
      if (_cellIndex == 0)                _barOffset = lineWidth * 2 - lineShift;
      else if (_cellIndex <= line.Cells.Count - 1) _barOffset = lineWidth;
      else _barOffset = 0;
      canvas.DrawLine(_x + _barOffset, _y, _x + _barOffset, _y + _rowHeight, _settings.ChordGridLinePaint);
      break;

    case ChordGridCell.BAR_TYPE_END:
      SKColor origColor = _settings.ChordGridLinePaint.Color;
      // The thick end bar uses twice the stroke; Render passes the paint's own stroke width as
      // lineWidth, so setting it back afterwards restores the paint.
      _settings.ChordGridLinePaint.StrokeWidth = (float) (lineWidth * 2);
      _settings.ChordGridLinePaint.Color = SKColors.Black;
      _barOffset = -lineWidth / 2;
      if (_cellIndex != 0 && _cellIndex <= line.Cells.Count - 1) _barOffset += lineShift;
      canvas.DrawLine(_x + _barOffset, _y, _x + _barOffset, _y + _rowHeight, _settings.ChordGridLinePaint);
      _settings.ChordGridLinePaint.StrokeWidth = (float) lineWidth;
      _settings.ChordGridLinePaint.Color = origColor;
      break;

    case ChordGridCell.BAR_TYPE_START_REPEAT:
      if (_cellIndex == 0)                _barOffset = 0;
      else if (_cellIndex <= line.Cells.Count - 1) _barOffset = -lineWidth * 1.5;
      else _barOffset = -lineWidth * 0.75;
      canvas.DrawLine(_x + _barOffset, _y, _x + _barOffset, _y + _rowHeight, _settings.ChordGridLinePaint);
      if (_cellIndex == 0)                _barOffset = lineWidth * 1.5;
      else if (_cellIndex <= line.Cells.Count - 1) _barOffset = 0;
      else _barOffset = 0.75 * lineWidth;
      double radius = lineWidth * 2;
      // The dots are filled, so the shared paint is switched to fill and back to stroke; this
      // assumes it was in stroke style on entry.
      _settings.ChordGridLinePaint.Style = SKPaintStyle.Fill;
      canvas.DrawRoundRect(_x + _barOffset, _y + squareTop, _x + _barOffset + (lineWidth * 1.1), _y + squareTop + squareWH, radius, radius,
                           _settings.ChordGridLinePaint);
      canvas.DrawRoundRect(_x + _barOffset, _y + squareBottom, _x + _barOffset + (lineWidth * 1.1), _y + squareBottom + squareWH, radius, radius,
                           _settings.ChordGridLinePaint);
      _settings.ChordGridLinePaint.Style = SKPaintStyle.Stroke;
      break;

    case ChordGridCell.BAR_TYPE_STOP_REPEAT:
      if (_cellIndex == 0) _barOffset = lineWidth * 1.75;
      else        _barOffset = 0;
      canvas.DrawLine(_x + _barOffset, _y, _x + _barOffset, _y + _rowHeight, _settings.ChordGridLinePaint);
      if (_cellIndex == 0) _barOffset = 0;
      else        _barOffset = -lineWidth * 2.5;
      double radius2 = lineWidth * 2;
      _settings.ChordGridLinePaint.Style = SKPaintStyle.Fill;
      canvas.DrawRoundRect(_x + _barOffset, _y + squareTop, _x + _barOffset + (lineWidth * 1.1f), _y + squareTop + squareWH, radius2, radius2,
                           _settings.ChordGridLinePaint);
      canvas.DrawRoundRect(_x + _barOffset, _y + squareBottom, _x + _barOffset + (lineWidth * 1.1f), _y + squareBottom + squareWH, radius2, radius2,
                           _settings.ChordGridLinePaint);
      _settings.ChordGridLinePaint.Style = SKPaintStyle.Stroke;
      break;

    case ChordGridCell.BAR_TYPE_STOP_START_REPEAT:
      if (_cellIndex <= line.Cells.Count - 1) _barOffset = 0;
      else                          _barOffset = -lineWidth * 1.5;
      canvas.DrawLine(_x + _barOffset, _y, _x + _barOffset, _y + _rowHeight, _settings.ChordGridLinePaint);
      if (_cellIndex <= line.Cells.Count - 1) _barOffset = -lineWidth * 2.5;
      else                          _barOffset = -lineWidth * 4;
      double radius3 = lineWidth * 2;
      _settings.ChordGridLinePaint.Style = SKPaintStyle.Fill;
      canvas.DrawRoundRect(_x + _barOffset, _y + squareTop, _x + _barOffset + (lineWidth * 1.1f), _y + squareTop + squareWH, radius3, radius3,
                           _settings.ChordGridLinePaint);
      canvas.DrawRoundRect(_x + _barOffset, _y + squareBottom, _x + _barOffset + (lineWidth * 1.1f), _y + squareBottom + squareWH, radius3, radius3,
                           _settings.ChordGridLinePaint);
      if (_cellIndex <= line.Cells.Count - 1) _barOffset = lineWidth * 1.5;
      else                          _barOffset = 0;
      canvas.DrawRoundRect(_x + _barOffset, _y + squareTop, _x + _barOffset + (lineWidth * 1.1f), _y + squareTop + squareWH, radius3, radius3,
                           _settings.ChordGridLinePaint);
      canvas.DrawRoundRect(_x + _barOffset, _y + squareBottom, _x + _barOffset + (lineWidth * 1.1f), _y + squareBottom + squareWH, radius3, radius3,
                           _settings.ChordGridLinePaint);
      _settings.ChordGridLinePaint.Style = SKPaintStyle.Stroke;
      break;

    case ChordGridCell.BAR_TYPE_VOLTA:
    case ChordGridCell.BAR_TYPE_VOLTA2:
      // _previousVoltaX is copied from _voltaStartX only after each cell, so on a row's first bar
      // it still holds the previous row's volta start.
      if (_voltaStartX < 0) _voltaStartX = _x;
      // A second ending that begins left of the previous row's first ending moves the pen there,
      // shifting this and every later cell of the row right.
      if (_previousVoltaX > _x && bar == ChordGridCell.BAR_TYPE_VOLTA2)
      {
        _x = _previousVoltaX;
        _previousVoltaX = -1;
        _voltaStartX = _x;
      }
      if (_cellIndex == 0)            _barOffset = 0;
      else                   _barOffset = -lineWidth;
      canvas.DrawLine(_x + _barOffset, _y, _x + _barOffset, _y + _rowHeight, _settings.ChordGridLinePaint);
      float lineStrokeWidth = _settings.ChordGridLinePaint.StrokeWidth;
      _settings.ChordGridLinePaint.StrokeWidth = lineStrokeWidth / 2;
      double offset = 1.5;
      // The bracket runs 1.5 cells, or 0.7 when the next cell allows a full volta, drawn at half
      // the stroke width.
      if (_cellIndex < line.Cells.Count - 1 && line.Cells[_cellIndex + 1].AllowFullVolta) offset = 0.7;
      canvas.DrawLine(_x + _barOffset - lineWidth / 2, _y, _x + _barOffset + (cellWidth * offset) + lineWidth, _y, _settings.ChordGridLinePaint);
      _settings.ChordGridLinePaint.StrokeWidth = lineStrokeWidth;

      float textSize = _settings.ChordGridTextPaint.TextSize;
      // The ending number is drawn at 80% text size in the line color; size and color are restored
      // afterwards.
      _settings.ChordGridTextPaint.TextSize = textSize * 0.8f;
      SKColor origTextColor = _settings.ChordGridTextPaint.Color;
      _settings.ChordGridTextPaint.Color = _settings.ChordGridLinePaint.Color;
      canvas.DrawText(cell.VoltaNumber, _x + (1.5 * _settings.Density), _y + (_rowHeight / 1.8), _settings.ChordGridTextPaint);
      _settings.ChordGridTextPaint.TextSize = textSize;
      _settings.ChordGridTextPaint.Color = origTextColor;
      break;

    case ChordGridCell.BAR_TYPE_DOUBLE_REPEAT:
      // Centres the sign across the bar gap measured on the first line, e.g. gap 66 and sign width
      // 10 put it 33 - 5.5 = 27.5 right of the last bar.
      double x = (voltaWidth / 2) - (textWidth * 0.55f);
      canvas.DrawText(SIGN_REPEAT, _lastBarX + x, (_y + _rowHeight) - (textHeight / 2), _settings.ChordGridRepeatPaint);
      break;

    case ChordGridCell.BAR_TYPE_REPEAT:
      canvas.DrawText(SIGN_REPEAT, _x - (0.55 * textWidth), (_y + _rowHeight) - (textHeight / 2), _settings.ChordGridRepeatPaint);
      break;
  }
}

  /// <summary>
  /// Measures the distance from the first bar cell to the second, ignoring empty and repeat
  /// markers, e.g. bars at cells 0 and 2 give 2 cell widths; fewer than two such bars give 0. Only
  /// BarType is read, not EndBarType.
  /// </summary>
  private double GetVoltaWidth(ChordGridLine line)
{
  int voltaStart = -1;
  int voltaEnd = -1;
  for (int idx = 0; idx < line.Cells.Count; idx++)
  {
    ChordGridCell cell = line.Cells[idx];
    if (cell.BarType != ChordGridCell.BAR_TYPE_NONE &&
        cell.BarType != ChordGridCell.BAR_TYPE_DOUBLE_REPEAT &&
        cell.BarType != ChordGridCell.BAR_TYPE_REPEAT)
    {
      if (voltaStart == -1)
      {
        voltaStart = idx;
      }
      else
      {
        voltaEnd = idx;
        break;
      }
    }
  }

  if (voltaStart >= 0 && voltaEnd > voltaStart)
  {
    int volta = voltaEnd - voltaStart;
    return volta * _cellWidth;
  }
  return 0;
}

      public void Render(SKCanvas canvas, DocumentSettings settings)
  {
    _y = _originY;
    // Captured before any bar is drawn; RenderBar uses it to put the stroke width back after
    // drawing the thick end bar.
    double lineStroke = _settings.ChordGridLinePaint.StrokeWidth;
    _previousVoltaX = 0;
    SKRect repeatRect = _settings.ChordGridRepeatPaint.MeasureSize(SIGN_REPEAT);
    double repeatWidth = repeatRect.Width;
    double repeatHeight = repeatRect.Height;
    if (_lines.Count == 0) return;
    ChordGridLine firstLine = _lines[0];
    // One measurement from the first row serves every row's double-repeat signs.
    double voltaWidthForFirstLine = GetVoltaWidth(firstLine);
    foreach (ChordGridLine line in _lines)
    {
      // Pen, cell index and volta start restart for each row, but _previousVoltaX carries over so
      // second endings can line up with the row above.
      _x = _originX;
      _cellIndex = 0;
      _voltaStartX = -1;
      if (_leftMargin > 0)
      {
        if (line.LeftMarginText != null && line.LeftMarginText.Text.Trim().Length > 0)
        {
          RenderMarginText(canvas, _x, _y, 0, 0, line.LeftMarginText);
        }
        // The margin columns are skipped even when the line has no margin text, keeping the cells
        // aligned across rows.
        _x += _cellWidth * _leftMargin;
      }

      foreach (ChordGridCell cell in line.Cells)
      {
        _barOffset = 0;
        RenderBar(canvas, cell, cell.BarType, line, lineStroke, _cellWidth, repeatWidth, repeatHeight, voltaWidthForFirstLine);
        _previousVoltaX = _voltaStartX;
        // Chords start 3.5 stroke widths past the bar line, the same padding DetectOverlap allows
        // for.
        double chordX = _x + (3.5f * _settings.ChordGridLinePaint.StrokeWidth);
        if (cell.Chord != null)
        {
          canvas.DrawText(cell.Chord.FullText, chordX, _y + (_rowHeight * 0.8f), _settings.ChordGridTextPaint);
          if (cell.SecondChord != null)
          {
            double chordWidth = _settings.ChordGridTextPaint.MeasureText(cell.Chord.FullText);
            chordX += chordWidth + (3.5f * _settings.ChordGridLinePaint.StrokeWidth);
            chordWidth = _settings.ChordGridTextPaint.MeasureText(cell.SecondChord.FullText);
            // A second chord is pulled back so it ends at the cell's right edge, e.g. cell at 100,
            // width 40, second chord 30 wide starting at 117: 147 is past 140, so it starts at
            // 110.
            if (chordX + chordWidth >= _x + _cellWidth)
            {
              chordX = _x + _cellWidth - chordWidth;
            }

            canvas.DrawText(cell.SecondChord.FullText, chordX, _y + (_rowHeight * 0.8f), _settings.ChordGridTextPaint);
          }
        }

        // Index and pen move on before the end bar is drawn, so it lands on the cell's right edge
        // and RenderBar sees the trailing-bar index.
        _cellIndex++;
        _x += _cellWidth;
        if (cell.EndBarType != ChordGridCell.BAR_TYPE_NONE)
        {
          RenderBar(canvas, cell, cell.EndBarType, line, lineStroke, _cellWidth, repeatWidth, repeatHeight, voltaWidthForFirstLine);
        }
      }

      if (_rightMargin > 0)
      {
        if (line.RightMarginText != null && line.RightMarginText.Text.Trim().Length > 0)
        {
          RenderMarginText(canvas, _x + (3.5f * _settings.ChordGridLinePaint.StrokeWidth), _y, 2 * _settings.ChordGridLinePaint.StrokeWidth, 0,
                           line.RightMarginText);
        }
      }

      // Row step of row height plus 3 density units; GetHeight and GetLineHeight use the same
      // step.
      _y += _rowHeight + (3 * _settings.Density);
    }
  }

      /// <summary>
      /// Builds a grid from the directive and grid lines held in settings, placing its top slightly
      /// below y.
      /// </summary>
      public static ChordGrid ParseChordGrid(double x, double y, ChordProSettings settings)
  {
    y += 0.4f * settings.ChordGridTextPaint.GetFontMetrics(out _);
    // Defaults come from the previous grid, so a directive without a shape repeats the last
    // layout.
    int leftMargin = settings.LastLeftMargin;
    int rightMargin = settings.LastRightMargin;
    int cellsPerLine = settings.LastNumberOfCells;
    string label = "";

    StringBuilder builder = new StringBuilder();

    if (settings.GridDirective.Length > 0)
    {
      string text = settings.GridDirective.Trim();
      int startOfNextWord = 0;
      int endOfWord = TextUtils.FindEndOfWord(text, startOfNextWord);
      string middle = (endOfWord >= 0) ? CommonUtils.SubstringEx(text, startOfNextWord, endOfWord) : text;
      label = (endOfWord >= 0) ? text.Substring(endOfWord) : "";
      // A plain number sets only the cell count; the margins stay as they were last set.
      cellsPerLine = CommonUtils.SafeParseInt(middle, -1);
      if (cellsPerLine < 0)
      {
        // Reads a left+cells+right shape such as "1+4x4+2" (left margin 1, 16 cells). The first
        // character is always taken, so a leading '+' is read as part of the left-margin text, not
        // as a separator.
        if (middle.Contains("+"))
        {
          int next = 0;
          builder.Append(middle[next++]);
          while (next < middle.Length && middle[next] != '+')
          {
            builder.Append(middle[next]);
            next++;
          }

          if (next < middle.Length && middle[next] == '+' && builder.Length > 0)
          {
            leftMargin = CommonUtils.SafeParseInt(builder.ToString(), 0);
            next++;
          }
          else leftMargin = 0;

          builder.Clear();
          if (next < middle.Length)
          {
            builder.Append(middle[next++]);
            while (next < middle.Length && middle[next] != '+')
            {
              builder.Append(middle[next]);
              next++;
            }
          }

          string argument = builder.ToString();
          cellsPerLine = CommonUtils.SafeParseInt(argument, 16);
          // An NxM argument gives N*M cells, e.g. "4x4" gives 16; otherwise the parsed number or
          // 16 is kept.
          if (argument.Contains("x"))
          {
            string[] parts = argument.Split("x");
            if (parts.Length > 1)
            {
              int numberOfCells = CommonUtils.SafeParseInt(parts[0], -1);
              int linesPerBlock = CommonUtils.SafeParseInt(parts[1], -1);
              if (numberOfCells > 0 && linesPerBlock > 0)
              {
                cellsPerLine = numberOfCells * linesPerBlock;
              }
            }
          }

          builder.Clear();
          if (next < middle.Length && middle[next] == '+')
          {
            builder.Append(middle[next++]);
            while (next < middle.Length && middle[next] != ' ')
            {
              builder.Append(middle[next]);
              next++;
            }

            rightMargin = CommonUtils.SafeParseInt(builder.ToString(), leftMargin);
          }
          else rightMargin = 0;
        }
        else if (middle.Contains("x"))
        {
          // An NxM shape with no '+' sets the cell count and drops both margins.
          string[] parts = middle.Split("x");
          if (parts.Length > 1)
          {
            int numberOfCells = CommonUtils.SafeParseInt(parts[0], -1);
            int linesPerBlock = CommonUtils.SafeParseInt(parts[1], -1);
            if (numberOfCells > 0 && linesPerBlock > 0)
            {
              cellsPerLine = numberOfCells * linesPerBlock;
            }

            leftMargin = 0;
            rightMargin = 0;
          }
          else
          {
            cellsPerLine = 16;
            if (label.Length == 0)
              label = middle;
            else
              label = middle + " " + label;
          }
        }
        else
        {
          // An unknown shape gives 16 cells and the word is put in front of the label.
          cellsPerLine = 16;
          if (label.Length == 0)
            label = middle;
          else
            label = middle + " " + label;
        }
      }
      else if (cellsPerLine == 0)
        cellsPerLine = 16;

      // Saved so that later grids in the same settings inherit this layout.
      settings.LastLeftMargin = leftMargin;
      settings.LastRightMargin = rightMargin;
      settings.LastNumberOfCells = cellsPerLine;
    }

    List<ChordGridLine> lines = new List<ChordGridLine>();
    foreach (PangoLine line in settings.GridLines)
    {
      int startOfNextWord = 0;
      List<ChordGridCell> cells = new List<ChordGridCell>();
      PangoLine leftMarginText = null, rightMarginText = null;
      int currentBar = 0;
      bool hadFinalBar = false;
      String currentWord;
      String voltaNumber = "";
      String lineText = line.Text;
      while (startOfNextWord < line.Length)
      {
        // Each grid line is scanned word by word; each word is either a bar token from BarMap or
        // cell content.
        startOfNextWord = TextUtils.FindStartOfNextWord(lineText, startOfNextWord);
        if (startOfNextWord < 0) break;
        int endOfWord = TextUtils.FindEndOfWord(lineText, startOfNextWord);
        if (endOfWord < 0) endOfWord = line.Length;
        currentWord = line.Substring(startOfNextWord, endOfWord).Text;
        // -999999 marks words that are not bar tokens.
        int thisBar = settings.BarMap.Get(currentWord, -999999);
        if (thisBar != -999999)
        {
          // Once the row is full, a bar becomes the end bar of the last cell.
          if (cells.Count == cellsPerLine)
          {
            if (cells.Count > 0) cells[cells.Count - 1].EndBarType = thisBar;
          }
          else if (cells.Count == 0 && startOfNextWord > 0)
          {
            leftMarginText = line.Substring(0, startOfNextWord).Trim();
            builder.Clear();
          }

          // A single bar that comes straight after a final-bar word is drawn as a repeat sign.
          if (thisBar == ChordGridCell.BAR_TYPE_SINGLE && hadFinalBar)
          {
            currentBar = ChordGridCell.BAR_TYPE_REPEAT;
            hadFinalBar = false;
          }
          else
          {
            currentBar = thisBar;
            if (thisBar == ChordGridCell.BAR_TYPE_VOLTA || thisBar == ChordGridCell.BAR_TYPE_VOLTA2)
            {
              voltaNumber = currentWord.Replace(SIGN_FIRST_ENDING, "").Replace(SIGN_SECOND_ENDING, "");
            }
          }
        }
        else
        {
          // Words before any bar or cell are skipped here; if a bar follows, the bar branch
          // captures them as left-margin text.
          if (cells.Count == 0 && currentBar == ChordGridCell.BAR_TYPE_NONE)
          {
            startOfNextWord = endOfWord;
            continue;
          }
          if (cells.Count == cellsPerLine)
          {
            rightMarginText = line.Substring(startOfNextWord).Trim();
            break;
          }

          Chord firstChord;
          Chord secondChord = null;
          if (currentWord.Equals(SIGN_BAR_TOKEN))
          {
            firstChord = null;
          }
          else if (currentWord.Equals(SIGN_REPEAT_BACK))
          {
            firstChord = new Chord((sbyte)(-1), 0, "", null, currentWord, false, 0, 0, false, false);
          }
          else if (currentWord.Equals(SIGN_REPEAT_FRONT))
          {
            // Takes up an empty cell, and the following cell gets a double-repeat marker.
            ChordGridCell newCell =
                new ChordGridCell(currentBar, null, null);
            cells.Add(newCell);
            currentBar = ChordGridCell.BAR_TYPE_DOUBLE_REPEAT;
            startOfNextWord = endOfWord;
            if (newCell.BarType == ChordGridCell.BAR_TYPE_VOLTA || newCell.BarType == ChordGridCell.BAR_TYPE_VOLTA2)
            {
              newCell.VoltaNumber = voltaNumber;
              voltaNumber = "";
            }
            continue;
          }
          else if (currentWord.Equals(SIGN_FINAL_BAR))
          {
            // Takes up an empty cell and sets the flag that turns the next single bar into a
            // repeat sign.
            ChordGridCell newCell = new ChordGridCell(currentBar, null, null);
            cells.Add(newCell);
            hadFinalBar = true;
            startOfNextWord = endOfWord;
            currentBar = 0;
            if (newCell.BarType == ChordGridCell.BAR_TYPE_VOLTA || newCell.BarType == ChordGridCell.BAR_TYPE_VOLTA2)
            {
              newCell.VoltaNumber = voltaNumber;
              voltaNumber = "";
            }
            continue;
          }
          else
          {
            // "A*B" puts two chords in one cell.
            String[] chordParts = currentWord.Split("*");
            firstChord = Chord.ParseChord(chordParts[0], true, settings.SourceLocale, settings.DisplayLocale);
            if (chordParts.Length > 1)
            {
              secondChord = Chord.ParseChord(chordParts[1], true, settings.SourceLocale, settings.DisplayLocale);
            }
          }

          // The pending bar goes to this cell only and is then cleared, so each bar token marks
          // the start of the next cell.
          ChordGridCell cell = new ChordGridCell(currentBar, firstChord, secondChord);
          if (cell.BarType == ChordGridCell.BAR_TYPE_VOLTA || cell.BarType == ChordGridCell.BAR_TYPE_VOLTA2)
          {
            cell.VoltaNumber = voltaNumber;
            voltaNumber = "";
          }
          cells.Add(cell);
          currentBar = 0;
        }

        startOfNextWord = endOfWord;
      }

      // Short rows are padded with empty cells; a pending bar lands on the first padding cell.
      while (cells.Count < cellsPerLine)
      {
        cells.Add(new ChordGridCell(currentBar, null, null));
        currentBar = 0;
      }

      lines.Add(new ChordGridLine(leftMarginText, cells, rightMarginText));
    }

    return new ChordGrid(x, y, label, leftMargin, rightMargin, lines, settings);
  }

  /// <summary>
  /// Only moves the origin; Render reads it on the next draw.
  /// </summary>
  public void OffsetLine(double dx, double dy)
  {
    _originX += dx;
    _originY += dy;
  }

  public double GetYOffset() { return _originY; }
  public double GetWidth() { return _settings.PageWidth - _settings.LeftMargin - _settings.RightMargin; }
  public double GetHeight() { return (_rowHeight + 3 * _settings.Density) * _lines.Count; }
  public double GetLineHeight(double lineHeight, double lineSpacing, SKPaint paint)
  {
    // Adds line spacing and 0.6 of a row to the rows' height, e.g. row 20, density 2, 3 rows,
    // spacing 4: 26 * 3 + 4 + 12 = 94, unless lineHeight is larger.
    double gridHeight = (_rowHeight + 3 * _settings.Density) * _lines.Count + lineSpacing +
                        0.6f * _rowHeight;
    return Math.Max(lineHeight, gridHeight);
  }

  public double RtlOffset
  {
    get => _rtlOffset;
    set => _rtlOffset = value;
  }
  public bool HasUrl => false;

  public List<ChordWord> Chords => null;
}
}
