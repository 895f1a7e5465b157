/*
 * Holds message keys as string constants whose values equal their identifiers, so the compiler
 * catches a misspelt key.
 */
namespace MobileSheetsCompanion
{
    /// <summary>The message keys the song transfer looks up through StringLoader.</summary>
    public static class StringKey
    {
        /// <summary>
        /// Changing a value, not just an identifier, changes which message is looked up.
        /// </summary>
        public const string SENDING_SONG_FILES = "SENDING_SONG_FILES";
        public const string COMPUTING_SONG_FILE_INFO = "COMPUTING_SONG_FILE_INFO";
        public const string FILE_NOT_FOUND = "FILE_NOT_FOUND";
        public const string ANOTHER_PROGRAM = "ANOTHER_PROGRAM";
        public const string SENDING_SONG_FILE_INFO = "SENDING_SONG_FILE_INFO";
        public const string ERROR_ENCOUNTERED_REMOVING_EXISTING = "ERROR_ENCOUNTERED_REMOVING_EXISTING";
        public const string PLEASE_MANUALLY_REMOVE = "PLEASE_MANUALLY_REMOVE";
    }
}
