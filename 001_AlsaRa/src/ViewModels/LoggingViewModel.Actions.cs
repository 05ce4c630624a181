public sealed partial class LoggingViewModel
{
    /// <summary>
    /// Each action sets its flag before sending, so the view shows the new mode at once.
    /// </summary>
    private async void LogConstantlyAction()
    {
        this.LogConstantly = true;
        await this._comms.SendAsync("DataLogEnable");
    }

    private async void LogRecordingAction()
    {
        this.LogOnRecording = true;
        await this._comms.SendAsync("DataLogOnRecording");
    }

    private async void LogStillAction()
    {
        this.LogOnStill = true;
        await this._comms.SendAsync("DataLogOnStill");
    }

    private async void StopLoggingAction()
    {
        // All three mode flags are cleared together, then a single DataLogDisable is sent.
        this.LogConstantly = false;
        this.LogOnRecording = false;
        this.LogOnStill = false;
        await this._comms.SendAsync("DataLogDisable");
    }
}
