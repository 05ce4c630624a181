// The AlsaRa.Services namespace: MainViewModel imports it, and none of its types is called (CameraDiscoveryService is in the global namespace); declared here, in the compilation that imports it.
namespace AlsaRa.Services
{
}
