/*
 * Holds camera generation and version text for binding, and subscribes to the communicator's
 * connection changes at construction. Because Set returns true only for a differing value,
 * CameraGenerationChanged and OnVersionChanged fire only on real changes.
 */
using System;
using GalaSoft.MvvmLight;
using SymeBex.Communicators.Interfaces;

public sealed partial class CameraInfoViewModel : ObservableObject
{
    string _cameraGeneration;
    string _version;
    string _romVersion;

    public event EventHandler<string> CameraGenerationChanged;

    public CameraInfoViewModel(ICommunicator communicator)
    {
        communicator.IsConnectedChanged += Communicator_IsConnectedChanged;
    }

    public string CameraGeneration { get => _cameraGeneration; set { if (Set(ref _cameraGeneration, value)) CameraGenerationChanged?.Invoke(this, value); } }
    /// <summary>
    /// Version and RomVersion each pass their new value in their own argument of OnVersionChanged,
    /// with null in the other.
    /// </summary>
    public string Version { get => _version; set { if (Set(ref _version, value)) OnVersionChanged(value, (string)null); } }
    public string RomVersion { get => _romVersion; set { if (Set(ref _romVersion, value)) OnVersionChanged((string)null, value); } }
}
