// Part of the stand-in Vanguard server: the services the program calls, over one shared state.
// Not the vendor's server.
namespace VanguardServer
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.IO;
	using System.Linq;
	using System.ServiceModel;
	using System.ServiceModel.Configuration;
	using Privifen.Nucleus.ServiceContract.Operations;
	using Privifen.Vanguard.ClientHelper;
	using Privifen.Vanguard.ServiceContract;
	using Privifen.Vanguard.ServiceContract.Data;

	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true, UseSynchronizationContext = false)]
	public class VanguardService : INtcipSignManagementService, INtcipDirectAccessService, INtcipSignControlService, INtcipSignStatusService, INtcipCachedSignStatusService, INtcipEventService
	{
		private readonly object _lock = new object();
		private readonly Dictionary<int, SignController> _controllers = new Dictionary<int, SignController>();
		private readonly List<ProfileInfoNtcip> _profiles = new List<ProfileInfoNtcip>();
		private readonly Dictionary<int, VersionResultNtcip> _cachedVersions = new Dictionary<int, VersionResultNtcip>();
		private readonly List<VersionResultNtcip> _versionResults = new List<VersionResultNtcip>();
		private readonly List<SignSummaryNtcip> _signSummaries = new List<SignSummaryNtcip>();

		/// <summary>
		/// The sign file holds one sign a line: id|number|name|profile|online|model|version.
		/// </summary>
		public VanguardService(string signFile, TimeSpan restartTime)
		{
			this.RestartTime = restartTime;
			foreach (var line in File.ReadAllLines(signFile).Where(x => x.Trim().Length > 0))
			{
				var controller = this.Parse(line);
				this._controllers.Add(controller.Sign.Id, controller);
			}
		}

		public TimeSpan RestartTime { get; set; }

		/// <summary>
		/// Listens on the addresses of the client endpoints in this program's config.
		/// </summary>
		public ServiceHost Open()
		{
			var host = new ServiceHost(this);
			var client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
			foreach (ChannelEndpointElement endpoint in client.Endpoints)
			{
				host.AddServiceEndpoint(endpoint.Contract, new BasicHttpBinding(endpoint.BindingConfiguration), endpoint.Address);
			}

			host.Open();
			return host;
		}

		/// <summary>
		/// A line in the sign file's form replaces the sign of its id, and is published.
		/// </summary>
		public void Edit(string line)
		{
			if (line.Trim().Length == 0)
			{
				return;
			}

			lock (this._lock)
			{
				// Checked before Parse, which registers the line's profile.
				this.Sign(int.Parse(line.Split('|')[0]));
				var controller = this.Parse(line);
				this._controllers[controller.Sign.Id] = controller;
				this._signSummaries.Add(new SignSummaryNtcip
				{
					Sign = controller.Sign,
					ProfileInfo = this._profiles.FirstOrDefault(x => x.Id == controller.Sign.NtcipProfileId)
				});
				Console.WriteLine("{0}: edited", controller.Sign.Name);
			}
		}

		public List<SignNtcip> GetAllSigns()
		{
			lock (this._lock)
			{
				return this._controllers.Values.Select(x => x.Sign).ToList();
			}
		}

		public List<ProfileInfoNtcip> GetAllProfileInfos()
		{
			lock (this._lock)
			{
				return this._profiles.ToList();
			}
		}

		public int GetIntegerByName(int signId, string objectName, int index1, int index2, PriorityLevel priority)
		{
			lock (this._lock)
			{
				return this.Controller(signId).Integers[objectName];
			}
		}

		/// <summary>
		/// Writing ResetSignControllerAndReInitialize to daktMemoryMgmt restarts the controller.
		/// </summary>
		public void SetIntegerByName(int signId, string objectName, int index1, int index2, int value, PriorityLevel priority)
		{
			lock (this._lock)
			{
				var controller = this.Controller(signId);
				if (objectName == "daktMemoryMgmt" && value == (int)ResetTypeNtcip.ResetSignControllerAndReInitialize)
				{
					controller.Restart(ResetTypeNtcip.ResetSignControllerAndReInitialize, this.RestartTime);
				}
				else
				{
					controller.Integers[objectName] = value;
				}
			}
		}

		public void DftpSendFileToDevice(int signId, string destinationFilePath, byte[] file, PriorityLevel priority)
		{
			lock (this._lock)
			{
				this.Controller(signId).Receive(destinationFilePath, file);
			}
		}

		public void Reset(int signId, ResetTypeNtcip resetType, PriorityLevel priority)
		{
			lock (this._lock)
			{
				this.Controller(signId).Restart(resetType, this.RestartTime);
			}
		}

		/// <summary>
		/// Reads the controller's version, keeps it as the sign's cached result and publishes it.
		/// </summary>
		public VersionResultNtcip GetVersion(int signId, PriorityLevel priority)
		{
			lock (this._lock)
			{
				var controller = this.Controller(signId);
				var result = new VersionResultNtcip
				{
					DeviceId = signId,
					LastUpdate = DateTime.Now,
					Results = new List<VersionInfoNtcip> { new VersionInfoNtcip { Model = controller.Model, Version = controller.Version } }
				};
				this._cachedVersions[signId] = result;
				this._versionResults.Add(result);
				return result;
			}
		}

		VersionResultNtcip INtcipCachedSignStatusService.GetVersion(int signId)
		{
			lock (this._lock)
			{
				VersionResultNtcip result;
				this.Sign(signId);
				this._cachedVersions.TryGetValue(signId, out result);
				return result;
			}
		}

		public List<VersionResultNtcip> GetVersionResults(int first)
		{
			lock (this._lock)
			{
				return this._versionResults.Skip(first).ToList();
			}
		}

		public List<SignSummaryNtcip> GetSignSummaries(int first)
		{
			lock (this._lock)
			{
				return this._signSummaries.Skip(first).ToList();
			}
		}

		private SignController Sign(int signId)
		{
			SignController controller;
			if (!this._controllers.TryGetValue(signId, out controller))
			{
				throw new InvalidOperationException("Unknown sign id " + signId);
			}

			return controller;
		}

		private SignController Controller(int signId)
		{
			var controller = this.Sign(signId);
			controller.CheckAnswers();
			return controller;
		}

		/// <summary>
		/// Profiles get ids from their distinct names; an empty profile is none (id 0).
		/// </summary>
		private SignController Parse(string line)
		{
			var fields = line.Split('|');
			var profileId = 0;
			if (fields[3].Length > 0)
			{
				var profile = this._profiles.FirstOrDefault(x => x.Name == fields[3]);
				if (profile == null)
				{
					profile = new ProfileInfoNtcip { Id = this._profiles.Count + 1, Name = fields[3] };
					this._profiles.Add(profile);
				}

				profileId = profile.Id;
			}

			var sign = new SignNtcip
			{
				Id = int.Parse(fields[0]),
				Number = int.Parse(fields[1]),
				Name = fields[2],
				NtcipProfileId = profileId,
				IsOnline = bool.Parse(fields[4])
			};
			return new SignController(sign, fields[5], fields[6]);
		}
	}
}
