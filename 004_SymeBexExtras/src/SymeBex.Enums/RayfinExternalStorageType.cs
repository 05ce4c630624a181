/*
 * External storage kinds; Mixed is first and so the default value.
 */
namespace SymeBex.Enums
{
    public enum RayfinExternalStorageType
    {
        Mixed,
        Public,
        Private,
        exFAT
    }
}
