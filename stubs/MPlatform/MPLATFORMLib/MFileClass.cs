// Stand-in for the Medialooks MPlatform SDK's MFileClass (COM, MPLATFORMLib): the file source object; AlsaRa only creates it.
namespace MPLATFORMLib
{
    public class MFileClass
    {
    }
}
