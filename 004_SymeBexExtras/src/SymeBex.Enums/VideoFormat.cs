/*
 * Video formats numbered SD 0, HD 1, UHD 2; SD is the default.
 */
namespace SymeBex.Enums
{
    public enum VideoFormat
    {
        SD,
        HD,
        UHD
    }
}
