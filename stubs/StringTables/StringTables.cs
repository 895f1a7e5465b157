// Stand-in for the code's hidden string tables (j, OLib, StringLookup, StringTable, ProtectedStrings).
// Each lookup returns a token made of the table's name and the id, e.g. j.a(117560) -> "j117560"; never a text.

public static class j
{
    public static string a(int id) => "j" + id;
}

public static class OLib
{
    public static string a(int id) => "OLib" + id;
}

public static class StringLookup
{
    public static string a(int id) => "StringLookup" + id;
    public static string Get(int id) => a(id);
    public static string Decode(int id) => a(id);
}

public static class StringTable
{
    public static string Get(int id) => "StringTable" + id;
}

public static class ProtectedStrings
{
    public static string Get(int id) => "ProtectedStrings" + id;
}
