/*
 * Holds a static proxy field and a setting string read from StringTable.
 */
#pragma warning disable 1591
public sealed class ComProxyHolder
{
    private static MLPROXYLib.CoMLProxyClass proxy;

    private static string proxySetting = StringTable.Get(-126146851);
}
