// The maker's SymeBex.Help namespace: IHelpService imports it, and none of its types is called here.
namespace SymeBex.Help
{
}
