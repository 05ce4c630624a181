namespace SymeBex.SubCLive.Interfaces
{
    /// <summary>
    /// Finds the video inputs of this computer.
    /// </summary>
    public interface IInputDetector
    {
    }
}
