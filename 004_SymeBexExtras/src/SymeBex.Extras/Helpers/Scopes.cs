/*
 * Names two scope kinds: a luma histogram and an RGB parade.
 */
namespace SymeBex.Extras.Helpers
{
    public enum Scopes
    {
        LumaHistogram,
        RGBParade
    }
}
