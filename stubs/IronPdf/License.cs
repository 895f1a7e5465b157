// Stand-in for IronPdf's License. The stand-in's engines need no key, and it accepts none:
// IsValidLicense is false for every key, so PdfLibrary.Initialize leaves LicenseKey unset.
namespace IronPdf
{
    public static class License
    {
        public static string LicenseKey { get; set; }

        public static bool IsValidLicense(string licenseKey) => false;
    }
}
