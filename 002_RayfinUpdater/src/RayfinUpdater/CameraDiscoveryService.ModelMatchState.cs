using SymeBex.Enums;

public sealed partial class CameraDiscoveryService
{
    private sealed partial class ModelMatchState
    {
        /// <summary>
        /// True when the model's family and variant, joined, name the camera type (e.g. "Ivory" and "R7" for IvoryR7).
        /// </summary>
        public bool MatchesCameraType(CameraType cameraType)
            => cameraType.ToString() == ModelMatch.Groups[1].Value.Trim() + ModelMatch.Groups[2].Value;
    }
}
