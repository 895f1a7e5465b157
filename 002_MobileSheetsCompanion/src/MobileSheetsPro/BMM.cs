namespace MobileSheetsPro {
    /// <summary>
    /// A short static accessor for the shared bitmap memory manager.
    /// </summary>
    public class BMM {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static BitmapMemoryManager Instance {
            get {
                // Reads through the app singleton on every access, so it reflects whatever manager
                // the app holds at that moment.
                return MobileSheetsCommonApp.Instance.MemoryManager;
            }
        }
    }
}
