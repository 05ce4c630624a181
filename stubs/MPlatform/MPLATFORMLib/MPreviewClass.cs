// Stand-in for the Medialooks MPlatform SDK's MPreviewClass (COM, MPLATFORMLib): the video preview renderer; AlsaRa only creates it.
namespace MPLATFORMLib
{
    public class MPreviewClass
    {
    }
}
