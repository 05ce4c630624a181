/*
 * Observable job record whose properties raise change notifications through Set. Only the class
 * itself can change Progress.
 */
using System;
using GalaSoft.MvvmLight;

public sealed class JobItem : ObservableObject
{
    string mStatus;
    string mName;
    bool mSucceeded;
    EventHandler<double>? ProgressUpdated;
    public JobItem(string name) => mName = name;
    public string Status { get => mStatus; set => Set(nameof(Status), ref mStatus, value); }
    public string Name { get => mName; set => Set(nameof(Name), ref mName, value); }
    double mProgress = -1;
    /// <summary>
    /// Set returns true only when the value differs, so ProgressUpdated fires only on real changes.
    /// </summary>
    public double Progress { get => mProgress; private set { if (Set(nameof(Progress), ref mProgress, value))ProgressUpdated?.Invoke(this, value); } }
    public bool Succeeded { get => mSucceeded; set => Set(nameof(Succeeded), ref mSucceeded, value); }
}
