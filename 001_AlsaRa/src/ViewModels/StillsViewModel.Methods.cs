/*
 * Points BaseDirectory at the stills folder, and records each captured still's trimmed path with
 * its local capture time.
 */
using System;

public sealed partial class StillsViewModel
{
    private void GetState()
    {
        this.BaseDirectory = this.StillsDirectory;
    }

    private void CaptureStill(string filePath)
    {
        this.StillsList.Add(Tuple.Create(filePath.Trim(), DateTime.Now));
    }
}
