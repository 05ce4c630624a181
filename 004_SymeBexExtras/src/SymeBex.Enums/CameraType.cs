/*
 * Camera models; UnknownIvory is first, so it is the default value.
 */
namespace SymeBex.Enums
{
    public enum CameraType
    {
        UnknownIvory,
        IvoryR1,
        IvoryR2,
        IvoryR7
    }
}
