/*
 * Script view model helpers. ReadScriptAsync sends the script's path command, then asks the device
 * for the script and stores the first reply that follows as LoadedScriptText before raising
 * DeviceChanged. OnScriptFinished clears the running flag and sets whether editing is allowed.
 */
using System;
using System.Threading.Tasks;
using SoldeNia.Standard.Extensions;
using SymeBex.Communicators.DataTypes;

public sealed partial class ScriptViewModel
{
    public event EventHandler DeviceChanged;

    public event EventHandler DeviceUpdated;

    public event EventHandler ModifiedJsonChanged;

    private void OnScriptFinished(bool isEditable)
    {
        IsScriptRunning = false;
        IsEditable = isEditable;
    }

    private async Task ReadScriptAsync(string script)
    {
        TaskCompletionSource<string> reply = new();
        EventHandler readHandler = (sender, _) => reply.TrySetResult(((StringResponseManager) sender).ResponseLines);

        await _communicator.SendSync("RelativeToAbsolutePath SCRIPTS/" + script + ".SCRIPT");
        // The handler is hooked only after SendSync returns, so the path reply is not taken as the
        // script text. It is hooked before SendAsync so the reply cannot arrive unseen.
        // TrySetResult ignores any later replies that come before the handler is removed.
        _communicator.ResponseManager.ResponseReceived += readHandler;
        await _communicator.SendAsync("ReadScript " + script + ".SCRIPT");
        LoadedScriptText = await reply.Task;
        _communicator.ResponseManager.ResponseReceived -= readHandler;
        DeviceChanged?.Invoke(this, EventArgs.Empty);
    }

    private void ClearCodeEditor()
    {
        _executingScript.Clear();
    }
}
