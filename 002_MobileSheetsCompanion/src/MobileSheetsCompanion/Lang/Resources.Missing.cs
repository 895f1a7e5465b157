namespace MobileSheetsCompanion.Lang {
    /// <summary>
    /// A key a view names that Resources.resx does not hold (MultiChoiceDialog's title): looked up
    /// like the others, it reads as null (no title).
    /// </summary>
    public partial class Resources {

        public static string choose_item_uid => ResourceManager.GetString("choose_item_uid", b);
    }
}
