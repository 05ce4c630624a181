/// <summary>
/// Defines pan-tilt motion modes and small interfaces for creating, querying, releasing and
/// initializing devices.
/// </summary>
public enum PanTiltMode
{
    Panning,
    Tilting,
    Both,
    Stopped
}

internal interface IDeviceFactory
{
    IDevice CreateDevice();
}

internal interface IDevice
{
    bool IsAvailable();
    object State();
    void Release();
}

internal interface IInitializable
{
    void Initialize();
}
