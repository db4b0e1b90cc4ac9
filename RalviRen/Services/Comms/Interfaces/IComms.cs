namespace RalviRen.Services.Comms.Interfaces
{
    /// <summary>
    /// The comms service of Gen5 units (comms type 5).
    /// </summary>
    public interface IComms
    {
    }
}
