// Stand-in for the Vanguard WCF service contracts the updater calls; not the vendor's library.
namespace Privifen.Vanguard.ServiceContract
{
	using System.Collections.Generic;
	using System.ServiceModel;
	using Privifen.Nucleus.ServiceContract.Operations;
	using Privifen.Vanguard.ServiceContract.Data;

	[ServiceContract]
	public interface INtcipSignManagementService
	{
		[OperationContract]
		List<SignNtcip> GetAllSigns();

		[OperationContract]
		List<ProfileInfoNtcip> GetAllProfileInfos();
	}

	[ServiceContract]
	public interface INtcipDirectAccessService
	{
		[OperationContract]
		int GetIntegerByName(int signId, string objectName, int index1, int index2, PriorityLevel priority);

		[OperationContract]
		void SetIntegerByName(int signId, string objectName, int index1, int index2, int value, PriorityLevel priority);
	}

	[ServiceContract]
	public interface INtcipSignControlService
	{
		[OperationContract]
		void DftpSendFileToDevice(int signId, string destinationFilePath, byte[] file, PriorityLevel priority);

		[OperationContract]
		void Reset(int signId, ResetTypeNtcip resetType, PriorityLevel priority);
	}

	[ServiceContract]
	public interface INtcipSignStatusService
	{
		/// <summary>
		/// Reads the version from the controller itself.
		/// </summary>
		[OperationContract]
		VersionResultNtcip GetVersion(int signId, PriorityLevel priority);
	}

	[ServiceContract]
	public interface INtcipCachedSignStatusService
	{
		/// <summary>
		/// The last version read from the controller, or null before the first read.
		/// </summary>
		[OperationContract]
		VersionResultNtcip GetVersion(int signId);
	}

	/// <summary>
	/// ResetSignControllerAndReInitialize is also the value written to daktMemoryMgmt, which reads 1
	/// once the controller is back.
	/// </summary>
	public enum ResetTypeNtcip
	{
		ResetSignController,
		ResetDmsApplicationModule,
		ResetSignControllerAndReInitialize
	}
}
