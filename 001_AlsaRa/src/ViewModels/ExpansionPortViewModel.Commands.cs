/*
 * Refresh asks the camera for the expansion port type by its name.
 */
using SymeBex.Communicators.DataTypes;

public sealed partial class ExpansionPortViewModel
{
    #region Private Methods
    private async void Refresh() => await _communicator.SendAsync(nameof(ExpansionPortType));
    #endregion
}
