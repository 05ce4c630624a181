/*
 * Returns the first comma-separated field of an entry's data, or an empty string if missing.
 */
using SymeBex.DiveLog;
using System;
using System.Linq;

namespace SymeBex.Extras.ViewModels
{
	public static class DataEntryHelpers
	{
		public static string GetHeader(this DataEntry entry) => entry?.Data?.Split(',').FirstOrDefault() ?? string.Empty;
	}
}
