using System;

/// <summary>
/// Controls the script code editor; tells when changes to the code are locked.
/// </summary>
public sealed class CodeController
{
	/// <summary>
	/// Null until a handler subscribes. The bool argument goes with each change to the lock.
	/// </summary>
	public event EventHandler<bool>? ChangesLocked;
}
