// The maker's SymeBex.Communicators.AdvancedCommunication namespace: PinSettingsViewModel imports it, and none of its types is called; declared here, in the compilation that imports it.
namespace SymeBex.Communicators.AdvancedCommunication
{
}
