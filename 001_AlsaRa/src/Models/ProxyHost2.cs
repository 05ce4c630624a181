/// <summary>
/// Holds one shared static proxy instance and a fixed file path to a plugin library.
/// </summary>
public sealed class ProxyHost2
{
    #region Fields

    private static MLPROXYLib.CoMLProxyClass mlp;
    private static string _path = @"C:\Program Files\MacVide Ltd\MacLink Gold\MLPlugins\MLPlugin_MovieSilo.dll";

    #endregion Fields
}
