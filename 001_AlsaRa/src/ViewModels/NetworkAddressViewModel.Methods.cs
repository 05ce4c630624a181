/*
 * Keeps network addresses in the settings service under keys of the form Addresses\address. After
 * each change it reloads them and mirrors them into the addresses list.
 */
using System.Linq;

public sealed partial class NetworkAddressViewModel
{
    #region Methods

    private void RefreshAddresses()
    {
        // Loads outside the dispatcher, then replaces the list on it.
        var saved = settingsService.LoadAll(nameof(Addresses)).Select(info => info.Value).ToList();
        dispatcher.Invoke(() =>
        {
            addresses.Clear();
            foreach (var address in saved)
            {
                addresses.Add(address);
            }
        });
    }

    private void ActivateAddress(string address)
    {
        ActiveAddress = address;
    }

    private void AddAddressAction(string address)
    {
        // Blank addresses and addresses already listed are ignored.
        if (string.IsNullOrWhiteSpace(address) || addresses.Contains(address))
        {
            return;
        }

        settingsService.Update(nameof(Addresses) + "\\" + address, address);
        RefreshAddresses();
    }

    private void RemoveAddress(string address)
    {
        settingsService.Remove(nameof(Addresses) + "\\" + address);
        // Removing the active address also clears the selection.
        if (ActiveAddress == address)
        {
            ActiveAddress = string.Empty;
        }

        RefreshAddresses();
    }

    #endregion Methods
}
