/*
 * Starting sends the frequency and then the start command, and sets IsLogging only after both.
 * Stopping clears it after the stop command; the Can methods follow IsLogging.
 */
using System.Threading.Tasks;

public sealed partial class LoggingViewModel2
{
    async Task EnableLoggingAsync()
    {
        await SendFrequencyAsync(LoggingFrequency);
        await SendStartCommandAsync();
        IsLogging = true;
    }

    async Task DisableLoggingAsync()
    {
        await SendStopCommandAsync();
        IsLogging = false;
    }

    bool CanStartLogging()
    {
        return !IsLogging;
    }

    bool CanStopLogging()
    {
        return IsLogging;
    }
}
