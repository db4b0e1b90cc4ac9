namespace RalviRen.Services.Logger
{
    public interface ILogger
    {
        /// <summary>
        /// The folder the log files are written to.
        /// </summary>
        string Path { get; set; }
        void Information(string message);
        void Error(string message);
    }
}
