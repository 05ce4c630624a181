/*
 * Turns device replies of the form "Name value" into the stream properties on the dispatcher's
 * thread, and sends restart and resolution commands.
 */
using SymeBex.Communicators.DataTypes;

public sealed partial class StreamViewModel
{
    #region Methods

    private void Communicator_DataReceived(object sender, string e)
    {
        // The split happens at the first space only, so a value may hold spaces. For example, "
        // StreamFPS 30 " gives ["StreamFPS", "30"].
        var parts = e.Trim().Split(new[] { ' ' }, 2);
        // A line with no value, such as a bare name, changes nothing.
        if (parts.Length < 2)
        {
            return;
        }

        var value = parts[1].Trim();
        dispatcher.Invoke(() =>
        {
            switch (parts[0])
            {
                case nameof(IsStreaming):
                    // Only "1" or "true" in any letter case turns streaming on. Every other value
                    // turns it off.
                    IsStreaming = value == "1" || value.ToLower() == "true";
                    break;
                case nameof(StreamBitrate):
                    // A value that is not a number keeps the current bitrate; the fps and port
                    // cases below do the same.
                    StreamBitrate = int.TryParse(value, out var bitrate) ? bitrate : StreamBitrate;
                    break;
                case nameof(StreamFPS):
                    StreamFPS = int.TryParse(value, out var fps) ? fps : StreamFPS;
                    break;
                case nameof(StreamPort):
                    StreamPort = int.TryParse(value, out var port) ? port : StreamPort;
                    break;
                case nameof(StreamResolution):
                    StreamResolution = value;
                    break;
                case nameof(VideoResolutions):
                    // The list is rebuilt rather than added to. So "VideoResolutions a, b" leaves
                    // exactly the two entries "a" and "b".
                    videoResolutions.Clear();
                    foreach (var resolution in value.Split(','))
                    {
                        videoResolutions.Add(resolution.Trim());
                    }
                    break;
            }
        });
    }

    private async void RestartStream()
    {
        await communicator.SendAsync("RestartStream");
    }

    private async void SetVideoResolution(string resolution)
    {
        await communicator.SendAsync("StreamResolution " + resolution);
    }

    #endregion Methods
}
