using System.Collections.Generic;

namespace MobileSheetsPro;

public interface TextLineProvider {
    // A file line ending with this is joined with the next line.
    public const string LINE_OPTIMIZE = "\\";

    PangoLine GetNextLine();
    /// <summary>
    /// Lets the caller hand back a line that was taken but did not fit.
    /// </summary>
    void GoBackOneLine(PangoLine line);
    void EnqueueLine(PangoLine line, bool addToEnd);
    void EnqueueLines(List<PangoLine> lines);
    /// <summary>
    /// Ends the current page with its laid-out lines, widest line width and height.
    /// </summary>
    void BreakPage(List<TextLine> lines, double longestLineWidth, double height);
    bool TransposeNextLine();
    void SetTransposeNextLine(bool transpose);
}
