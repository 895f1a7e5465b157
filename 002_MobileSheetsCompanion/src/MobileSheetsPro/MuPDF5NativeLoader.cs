using System.Runtime.InteropServices;

namespace MobileSheetsPro;

/// <summary>
/// Loads an external MuPDF 5 library (mupdf5.dll) that the program may carry as a compressed resource; none is
/// shipped (MuPDF5Resource is false), so the PDF modules keep their own library.
/// </summary>
public static class MuPDF5NativeLoader
{
    public const string MuPDF5ResourceFile = "mupdf5.dll.gz";

    public static bool MuPDF5Resource => typeof(MuPDF5NativeLoader).Assembly.GetManifestResourceInfo(MuPDF5ResourceFile) != null;

    public static void LoadNativeLibrary(string directory)
    {
        NativeLibrary.TryLoad(Path.Combine(directory, "mupdf5.dll"), out _);
    }
}

/// <summary>The MuPDF 5 library at a path, available when it loads and exports its context constructor.</summary>
public class MuPDF5NativeMethods
{
    public bool IsAvailable { get; }

    public MuPDF5NativeMethods(string path)
    {
        IsAvailable = NativeLibrary.TryLoad(path, out IntPtr handle) && NativeLibrary.TryGetExport(handle, "fz_new_context_imp", out _);
    }
}

/// <summary>Holds the native methods the PDF editor modules call.</summary>
public static class DllLoader
{
    public static MuPDF5NativeMethods? Methods { get; private set; }

    public static void LoadDll(Func<MuPDF5NativeMethods> load)
    {
        Methods = load();
    }
}

/// <summary>The page regions the PDF editor modules know.</summary>
public static class RegionLoader
{
    public static IReadOnlyList<string> Regions { get; } = new List<string>();
}

public abstract class PdfEditorModule
{
}

/// <summary>A PDF editor module over the loaded MuPDF library; it fails when none is loaded.</summary>
public class MuPdfEditorModule : PdfEditorModule
{
    public MuPdfEditorModule(IReadOnlyList<string> regions, bool readOnly)
    {
        if (DllLoader.Methods == null || !DllLoader.Methods.IsAvailable)
            throw new InvalidOperationException("MuPDF library not loaded");
    }
}
