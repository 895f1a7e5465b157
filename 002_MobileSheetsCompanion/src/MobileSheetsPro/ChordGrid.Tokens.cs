namespace MobileSheetsPro
{
public partial class ChordGrid
{
  // Grid tokens: an empty cell, the one- and two-cell repeat marks, a cell ending the line's
  // phrase, the prefixes stripped from volta bars, and the glyph drawn for a repeat.
  private const string SIGN_BAR_TOKEN = ".";
  private const string SIGN_REPEAT_BACK = "%";
  private const string SIGN_REPEAT_FRONT = "%%";
  private const string SIGN_FINAL_BAR = "/";
  private const string SIGN_FIRST_ENDING = "|";
  private const string SIGN_SECOND_ENDING = ":";
  private const string SIGN_REPEAT = "%";
}
}
