/*
 * A contract for showing a window for a given SoldeNiaBaseVM.
 */
namespace SymeBex.Extras.Messaging.Interfaces
{
    public interface IWindowService
    {
        void ShowWindow(SoldeNiaBaseVM viewModel);
    }
}
