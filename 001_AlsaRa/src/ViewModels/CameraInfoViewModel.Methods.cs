/*
 * Clears the generation and version texts when the connection drops. On any version change it
 * raises CameraGenerationChanged with the current generation; the version arguments themselves are
 * not used.
 */
using System;

public sealed partial class CameraInfoViewModel
{
    public void AddCameraGenerationChangedHandler(EventHandler<string> handler)
    {
        CameraGenerationChanged += handler;
    }

    void Communicator_IsConnectedChanged(object sender, bool e)
    {
        if (!e)
        {
            CameraGeneration = string.Empty;
            Version = string.Empty;
            RomVersion = string.Empty;
        }
    }

    void OnVersionChanged(string version, string romVersion)
    {
        CameraGenerationChanged?.Invoke(this, CameraGeneration);
    }
}
