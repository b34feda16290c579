using System.ServiceModel;
using Privifen.Vanguard.ServiceContract;
using ClientHelper = Privifen.Nucleus.ClientHelper;

namespace Privifen.Vanguard.VFC3000Updater
{
	/// <summary>
	/// Provides channels to Vanguard WCF services.
	/// </summary>
	public class ChannelProvider
	{
		private INtcipSignManagementService signManagementChannel;
		private INtcipDirectAccessService directAccessChannel;
		private INtcipSignControlService signControlChannel;
		private INtcipSignStatusService signStatusChannel;
		private INtcipCachedSignStatusService signCachedStatusChannel;

		/// <summary>
		/// Gets a communication channel to NtcipSignManagementService.
		/// </summary>
		public INtcipSignManagementService SignManagementChannel
		{
			get
			{
				// A channel that is null, closing, closed or faulted cannot carry calls, so a new
				// one is built; any other state reuses the cached channel.
				if (!IsChannelOK(signManagementChannel))
				{
					signManagementChannel = InitializeChannel<INtcipSignManagementService>("NtcipSignManagementService");
				}
				return signManagementChannel;
			}
		}

		/// <summary>
		/// Gets a communication channel to NtcipDirectAccessService.
		/// </summary>
		public INtcipDirectAccessService DirectAccessChannel
		{
			get
			{
				if (!IsChannelOK(directAccessChannel))
				{
					directAccessChannel = InitializeChannel<INtcipDirectAccessService>("NtcipDirectAccessService");
				}
				return directAccessChannel;
			}
		}

		/// <summary>
		/// Gets a communication channel to NtcipSignControlService.
		/// </summary>
		public INtcipSignControlService SignControlChannel
		{
			get
			{
				if (!IsChannelOK(signControlChannel))
				{
					signControlChannel = InitializeChannel<INtcipSignControlService>("NtcipSignControlService");
				}
				return signControlChannel;
			}
		}

		/// <summary>
		/// Gets a communication channel to NtcipSignStatusService.
		/// </summary>
		public INtcipSignStatusService SignStatusChannel
		{
			get
			{
				if (!IsChannelOK(signStatusChannel))
				{
					signStatusChannel = InitializeChannel<INtcipSignStatusService>("NtcipSignStatusService");
				}
				return signStatusChannel;
			}
		}

		/// <summary>
		/// Gets a communication channel to NtcipCachedSignStatusService.
		/// </summary>
		public INtcipCachedSignStatusService SignCachedStatusChannel
		{
			get
			{
				if (!IsChannelOK(signCachedStatusChannel))
				{
					signCachedStatusChannel = InitializeChannel<INtcipCachedSignStatusService>("NtcipCachedSignStatusService");
				}
				return signCachedStatusChannel;
			}
		}

		/// <summary>
		/// Aborts every channel created so far; channels never requested stay null and are skipped.
		/// </summary>
		public void Shutdown()
		{
			if (signManagementChannel != null)
			{
				((ICommunicationObject) signManagementChannel).SafeAbort();
			}

			if (directAccessChannel != null)
			{
				((ICommunicationObject) directAccessChannel).SafeAbort();
			}

			if (signControlChannel != null)
			{
				((ICommunicationObject) signControlChannel).SafeAbort();
			}

			if (signStatusChannel != null)
			{
				((ICommunicationObject) signStatusChannel).SafeAbort();
			}

			if (signCachedStatusChannel != null)
			{
				((ICommunicationObject) signCachedStatusChannel).SafeAbort();
			}
		}

		/// <summary>
		/// A null channel counts as not usable, because casting null to the interface yields null
		/// rather than throwing.
		/// </summary>
		private static bool IsChannelOK(object channel)
		{
			var communicationObject = (ICommunicationObject) channel;
			if (communicationObject == null ||
				communicationObject.State == CommunicationState.Closed ||
				communicationObject.State == CommunicationState.Closing ||
				communicationObject.State == CommunicationState.Faulted)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The endpoint name must match a client endpoint in the application configuration. The
		/// factory gets the user-management setup before CreateChannel, so channels carry it, and
		/// the channel is opened before it is returned. Each channel has a factory of its own, which
		/// is aborted once that channel faults or closes.
		/// </summary>
		private T InitializeChannel<T>(string endpointName)
		{
			var channelFactory = new ChannelFactory<T>(endpointName);

			ClientHelper::UserManagement.InitializeFactory(channelFactory);
			var channel = channelFactory.CreateChannel();
			((ICommunicationObject) channel).Faulted += (sender, e) => channelFactory.Abort();
			((ICommunicationObject) channel).Closed += (sender, e) => channelFactory.Abort();
			((ICommunicationObject) channel).Open();
			
			return channel;
		}
	}
}
