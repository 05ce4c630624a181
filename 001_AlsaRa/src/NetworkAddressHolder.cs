using System.Net;

/// <summary>
/// Holds a network address.
/// </summary>
public sealed class NetworkAddressHolder
{
	/// <summary>
	/// Initializes a new instance of the <see cref="NetworkAddressHolder"/> class.
	/// </summary>
	public NetworkAddressHolder(IPAddress address)
	{
	}
}
