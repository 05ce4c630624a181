/*
 * A delegate type that maps one input string to an output string.
 */
namespace SymeBex.Extras.Underwater
{
    public delegate string TempConverter(string input);
}
