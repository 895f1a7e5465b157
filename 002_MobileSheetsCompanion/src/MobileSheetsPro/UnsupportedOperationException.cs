namespace MobileSheetsPro;

/// <summary>Thrown by a list asked for an operation it does not support (selecting in a list that can't select).</summary>
public class UnsupportedOperationException : NotSupportedException
{
}
