namespace SymeBex.SubCLive.Services
{
    /// <summary>
    /// The ONVIF cameras that stream to the preview.
    /// </summary>
    public class OnvifCameraService
    {
    }
}
