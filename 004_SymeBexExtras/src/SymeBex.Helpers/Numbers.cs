/*
 * Tells whether text parses as an int in the current culture.
 */
namespace SymeBex.Helpers
{
    public static class Numbers
    {
        public static bool IsInt(string text) => int.TryParse(text, out _);
    }
}
