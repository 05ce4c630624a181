/// <summary>
/// Holds a static library proxy object and a static path string; construction does nothing.
/// </summary>
public sealed class ProxyHost
{
    static MLPROXYLib.CoMLProxyClass _mlCapi;

    public ProxyHost()
    {
    }

    static string _regPath = "SOFTWARE/Medical Light Co";
}
