namespace RalviRen.Services.Comms.Classes
{
    /// <summary>
    /// The functions a Gen5 unit reports in its functionality flag word, one member per bit.
    /// </summary>
    public enum FunctionalityFlags
    {
    }
}
