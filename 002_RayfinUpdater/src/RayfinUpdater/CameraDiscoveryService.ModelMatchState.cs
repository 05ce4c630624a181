/*
 * Tells whether a camera type's name equals the trimmed first captured group joined with the
 * second.
 */
using SymeBex.Enums;

public sealed partial class CameraDiscoveryService
{
    private sealed partial class ModelMatchState
    {
        public bool MatchesCameraType(CameraType cameraType)
            => cameraType.ToString() == ModelMatch.Groups[1].Value.Trim() + ModelMatch.Groups[2].Value;
    }
}
