// The maker's SymeBex.SoldeNiaLive.Helper namespace: AutoCloseWindow imports it, and none of its types is called; declared here, in the compilation that imports it.
namespace SymeBex.SoldeNiaLive.Helper
{
}
