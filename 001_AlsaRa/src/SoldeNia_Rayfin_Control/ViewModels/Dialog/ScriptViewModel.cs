using System;

public sealed partial class ScriptViewModel
{
    public event EventHandler DeviceChanged;

    public event EventHandler DeviceUpdated;

    public event EventHandler ModifiedJsonChanged;
}
