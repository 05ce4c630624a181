// The AlsaRa.Helpers namespace: StillsViewModel imports it, and none of its types is called; declared here, in the compilation that imports it.
namespace AlsaRa.Helpers
{
}
