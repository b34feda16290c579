// Stand-in for the Vanguard data contracts the updater reads; not the vendor's library.
namespace Privifen.Vanguard.ServiceContract.Data
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract]
	public class SignNtcip
	{
		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public int Number { get; set; }

		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// 0 when the sign has no profile.
		/// </summary>
		[DataMember]
		public int NtcipProfileId { get; set; }

		[DataMember]
		public bool IsOnline { get; set; }
	}

	[DataContract]
	public class ProfileInfoNtcip
	{
		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Name { get; set; }
	}

	[DataContract]
	public class VersionResultNtcip
	{
		[DataMember]
		public int DeviceId { get; set; }

		[DataMember]
		public DateTime LastUpdate { get; set; }

		[DataMember]
		public List<VersionInfoNtcip> Results { get; set; }
	}

	[DataContract]
	public class VersionInfoNtcip
	{
		[DataMember]
		public string Model { get; set; }

		[DataMember]
		public string Version { get; set; }
	}

	[DataContract]
	public class SignSummaryNtcip
	{
		[DataMember]
		public SignNtcip Sign { get; set; }

		/// <summary>
		/// Null when the sign has no profile.
		/// </summary>
		[DataMember]
		public ProfileInfoNtcip ProfileInfo { get; set; }
	}

	[DataContract]
	public class ErrorNtcip
	{
		[DataMember]
		public int ShortError { get; set; }
	}
}
