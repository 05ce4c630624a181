/*
 * Keeps a set of preview inputs so that a newly started input becomes the selection and the others
 * are stopped, and mirrors their state in one IsStarted flag. SelectInput handles each input's
 * IsStartedChanged event, and setting IsStarted runs _startedStopped against the selected input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using SymeBex.SubCLive.Interfaces;

using GalaSoft.MvvmLight;

public sealed class LiveInputsViewModel : ObservableObject
{
    private bool _isStarted;
    private int _selectedIndex;
    private IPreviewInput _selectedItem;
    private EventHandler<bool?> _startedStopped;

    public LiveInputsViewModel(ISettingsService settingsService, string id, IPreviewInput[] inputs)
    {
        this.Inputs = inputs;
        this.ControllableInputs = inputs;
        // ToDictionary throws if two inputs share a name or a name is null.
        this.LiveInputs = inputs.ToDictionary(i => i.Name);
        foreach (IPreviewInput input in inputs)
            input.IsStartedChanged += this.SelectInput;
        this._startedStopped = async (sender, started) =>
        {
            // Acts only when the selected input's state differs from the requested one, so when
            // SelectInput sets IsStarted to match a running input nothing is started again; with
            // no selection nothing happens, and a selection that is not IFileClass must be
            // ILiveSource or the cast throws.
            if (started == true && this.SelectedItem?.IsStarted == false)
                await (this.SelectedItem is IFileClass file ? file.StartAsync(file.Source) : ((ILiveSource)this.SelectedItem).StartAsync());
            else if (started == false && this.SelectedItem?.IsStarted == true)
                await this.SelectedItem.StopAsync();
        };
    }

    public IEnumerable<IPreviewInput> ControllableInputs { get; }
    public IEnumerable<IPreviewInput> Inputs { get; }
    public bool IsStarted
    {
        get { return this._isStarted; }
        set
        {
            // Set returns true only on a real change, so the handler runs once per change.
            if (this.Set(nameof(this.IsStarted), ref this._isStarted, value))
                this._startedStopped?.Invoke(this, value);
        }
    }
    public Dictionary<string, IPreviewInput> LiveInputs { get; }
    [Savable]
    public int SelectedIndex
    {
        get { return this._selectedIndex; }
        set { this.Set(nameof(this.SelectedIndex), ref this._selectedIndex, value); }
    }
    public IPreviewInput SelectedItem
    {
        get { return this._selectedItem; }
        set { this.Set(nameof(this.SelectedItem), ref this._selectedItem, value); }
    }

    private async void SelectInput(object sender, bool? started)
    {
        if (started.GetValueOrDefault())
        {
            if (sender is IPreviewInput input)
            {
                // Example: with inputs A and B, B starting gives index 1 and selects B, then A is
                // stopped if it is running.
                this.SelectedIndex = this.Inputs.ToList().IndexOf(input);
                this.SelectedItem = input;
            }

            foreach (IPreviewInput other in this.Inputs)
            {
                if (!ReferenceEquals(other, sender) && other.IsStarted.GetValueOrDefault())
                    await other.StopAsync();
            }
        }

        // Runs for stops as well as starts, so IsStarted falls to false once no input reports
        // started; a null IsStarted counts as stopped.
        this.IsStarted = this.Inputs.Any(i => i.IsStarted.GetValueOrDefault());
    }
}
