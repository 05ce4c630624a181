// The maker's SymeBex.Messaging.Events namespace: SoldeNiaDevice imports it, and none of its types is called here.
namespace SymeBex.Messaging.Events
{
}
