namespace MobileSheetsCompanion
{
    /// <summary>
    /// The connection to the tablet that the main view owns and hands on when it is rebuilt
    /// (PrimaryWindow.Reinitialize). Its members come with the tablet connection.
    /// </summary>
    public class ConnectionHandler
    {
    }
}
