/*
 * Requests the encoder list on connect and fills Encoders from the reply. Estimates recording time
 * from free space and the preset's bitrate, and sends recording settings as Set commands.
 */
using System;
using SymeBex.Enums;

public sealed partial class RecordingViewModel
{
    async void Communicator_IsConnectedChanged(object sender, bool e)
    {
        if (e)
        {
            await Communicator.SendAsync(nameof(Encoders));
        }
    }

    void Communicator_DataReceived(object sender, string e)
    {
        // Only replies starting with "Encoders " are used; "Encoders h264, h265" yields h264 and
        // h265.
        if (e == null || !e.StartsWith(nameof(Encoders) + " "))
            return;

        _dispatcher.Invoke(() =>
        {
            Encoders.Clear();
            foreach (string encoder in e.Substring(nameof(Encoders).Length + 1).Split(','))
            {
                Encoders.Add(encoder.Trim());
            }
        });
    }

    void UpdateRecordingTime()
    {
        double megabitsPerSecond = Preset == VideoFormat.UHD ? 100 : Preset == VideoFormat.HD ? 25 : 8;
        // This assumes 100, 25 or 8 Mbit/s and 8000 megabits per GB, so 50 GB at HD gives 50 ×
        // 8000 / 25 = 16000 s, shown as 4:26.
        TimeSpan remaining = TimeSpan.FromSeconds(DiskSpaceRemainingGB * 8000 / megabitsPerSecond);
        RecordingTimeRemaining = $"{(int)remaining.TotalHours}:{remaining.Minutes:00}";
    }

    /// <summary>
    /// The duration is sent as whole seconds, with fractions cut.
    /// </summary>
    async void SetFileDuration() => await Communicator.SendAsync($"Set{nameof(MaxFileDuration)} {(long)MaxFileDuration.TotalSeconds}");

    async void SetFileSize() => await Communicator.SendAsync($"Set{nameof(MaxFileSize)} {MaxFileSize}");

    async void ChangeQuality(VideoFormat format) => await Communicator.SendAsync($"Set{nameof(Preset)} {format}");

    async void SetDefaultDirectory() => await Communicator.SendAsync($"Set{nameof(VideosDirectory)} {VideosDirectory}");

    async void SetEncoder(string encoder) => await Communicator.SendAsync($"Set{nameof(Encoder)} {encoder}");
}
