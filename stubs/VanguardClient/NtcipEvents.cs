// Stand-in for the Vanguard client's event feed; not the vendor's library.
namespace Privifen.Vanguard.ClientHelper
{
	using System;
	using Privifen.Vanguard.ServiceContract.Data;

	/// <summary>
	/// Events the Vanguard server publishes to its clients.
	/// </summary>
	public static class NtcipEvents
	{
		public static event Action<VersionResultNtcip> VersionResultUpdated;

		public static event Action<SignSummaryNtcip> SignUpdated;
	}
}
