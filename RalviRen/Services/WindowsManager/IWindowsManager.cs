namespace RalviRen.Services.WindowsManager
{
    /// <summary>
    /// The service that shows and hides the program's windows in answer to events.
    /// </summary>
    public interface IWindowsManager
    {
    }
}
