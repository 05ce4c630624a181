/*
 * White balance presets and colour gains. After connecting, it queries the built-in mode and
 * preset lists and the current values. Each list reply rebuilds one combined selection list on the
 * dispatcher: a null entry first, then the built-in modes flagged true, then the presets flagged
 * false. The entry is then reselected by name. The R, G and B steps move a 0..100 percent and send
 * the matching gain.
 */
using System;
using System.Globalization;
using System.Linq;

public sealed partial class WhiteBalanceViewModel
{
    private const string DefaultPresetName = "Default";
    private const string _wbSetCmd = "WhiteBalance ";
    private const string _wbModCmd = "WhiteBalancePresetSave ";
    private const string _wbDltCmd = "WhiteBalancePresetDelete ";

    private void Connected()
    {
        // Without a connection, no queries are sent.
        if (!_communicator.IsConnected) return;
        // Replies to these queries arrive in OnDataReceived, not as a return value.
        _ = _communicator.SendAsync("?" + nameof(WhiteBalanceRange));
        _ = _communicator.SendAsync("?" + nameof(WhiteBalancePresetRange));
        UpdateWhiteBalance();
    }

    private void Connected(object sender, bool e)
    {
        Connected();
    }

    private void OnDataReceived(object sender, string e)
    {
        // Splits at the first space, with empty parts removed. For example, "WhiteBalanceRange
        // Auto,Sun" gives the name and "Auto,Sun".
        var reply = e.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (reply.Length < 2) return;
        // Only the two range replies are handled here; any other reply leaves the lists unchanged.
        var range = reply[0] == nameof(WhiteBalanceRange) ? _wbRange
            : reply[0] == nameof(WhiteBalancePresetRange) ? _presetsRange : null;
        if (range == null) return;

        _dispatcher?.Invoke(() =>
        {
            range.Clear();
            foreach (var name in reply[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                range.Add(name.Trim());

            // The combined list is rebuilt from both ranges after either reply, so it reflects
            // whichever lists have arrived so far.
            _whiteBalances.Clear();
            _whiteBalances.Add(nullTuple);
            foreach (var name in _wbRange) _whiteBalances.Add(new Tuple<string, bool>(name, true));
            foreach (var name in _presetsRange) _whiteBalances.Add(new Tuple<string, bool>(name, false));
            // Reselects the current WhiteBalance in the rebuilt list, since the old selected entry
            // is no longer in it.
            UpdateWhiteBalance(WhiteBalance);
        });
    }

    private async void UpdateWhiteBalance()
    {
        // Each query is awaited before the next one is sent, so they go out in this order.
        await _communicator.SendAsync("?" + nameof(WhiteBalance));
        await _communicator.SendAsync("?" + nameof(Red));
        await _communicator.SendAsync("?" + nameof(Green));
        await _communicator.SendAsync("?" + nameof(Blue));
    }

    private void UpdateWhiteBalance(string value)
    {
        // Falls back to nullTuple when no entry has this name.
        SelectedWhiteBalanceValue = WhiteBalances.FirstOrDefault(i => i.Item1.Equals(value)) ?? nullTuple;
    }

    private void RequestPresetRange()
    {
        _ = _communicator.SendAsync("?" + nameof(WhiteBalancePresetRange));
    }

    private void AddNewPreset()
    {
        IsAddingPreset = true;
    }

    private void CancelAddPreset()
    {
        IsAddingPreset = false;
        // Cancelling restores the name field to the selected entry's name.
        WhiteBalancePresetName = SelectedWhiteBalanceValue.Item1;
    }

    private void UpdateWhiteBalancePresetName()
    {
        _ = AddPresetAsync();
    }

    private void ModifyWhiteBalance()
    {
        _ = ModifyPresetAsync();
    }

    private void ApplyWhiteBalance()
    {
        _ = NotifyPresetChangeAsync();
    }

    private bool ApplyWhiteBalance_CanExecute()
    {
        return _communicator.IsConnected;
    }

    private void RUp() => UpdateR(RPercent + 1);

    /// <summary>
    /// The R, G and B percents are kept within 0..100 by these checks.
    /// </summary>
    private bool RUp_CanExecute() => RPercent < 100;

    private void RDown() => UpdateR(RPercent - 1);

    private bool RDown_CanExecute() => RPercent > 0;

    private void GUp() => UpdateG(GPercent + 1);

    private bool GUp_CanExecute() => GPercent < 100;

    private void GDown() => UpdateG(GPercent - 1);

    private bool GDown_CanExecute() => GPercent > 0;

    private void BUp() => UpdateB(BPercent + 1);

    private bool BUp_CanExecute() => BPercent < 100;

    private void BDown() => UpdateB(BPercent - 1);

    private bool BDown_CanExecute() => BPercent > 0;

    private void UpdateR(int percent)
    {
        // The percent is mapped to a gain of about 0..3. For example, 50 / 33.33 = 1.50015, which
        // is sent as "Red 1.50"; 100 gives "3.00". The invariant culture keeps the decimal point a
        // dot.
        Red = percent / 33.33;
        HasChanged = true;
        _ = _communicator.SendAsync($"{nameof(Red)} {Red.ToString("0.00", CultureInfo.InvariantCulture)}");
    }

    private void UpdateG(int percent)
    {
        Green = percent / 33.33;
        HasChanged = true;
        _ = _communicator.SendAsync($"{nameof(Green)} {Green.ToString("0.00", CultureInfo.InvariantCulture)}");
    }

    private void UpdateB(int percent)
    {
        Blue = percent / 33.33;
        HasChanged = true;
        _ = _communicator.SendAsync($"{nameof(Blue)} {Blue.ToString("0.00", CultureInfo.InvariantCulture)}");
    }

    private void WhiteBalanceAuto(string mode)
    {
        _ = _communicator.SendAsync($"WhiteBalanceAuto {mode}");
        // Reads the current values back after the mode change.
        UpdateWhiteBalance();
    }
}
