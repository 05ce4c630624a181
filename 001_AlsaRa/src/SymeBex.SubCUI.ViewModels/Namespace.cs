// The maker's SymeBex.SubCUI.ViewModels namespace: MainViewModel imports it, and none of its types is called; declared here, in the compilation that imports it.
namespace SymeBex.SubCUI.ViewModels
{
}
