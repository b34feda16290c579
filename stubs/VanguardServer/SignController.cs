// Part of the stand-in Vanguard server: a simulated sign controller. Not the vendor's code.
namespace VanguardServer
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Privifen.Vanguard.ServiceContract;
	using Privifen.Vanguard.ServiceContract.Data;

	internal class SignController
	{
		private readonly Dictionary<string, int> _integers = new Dictionary<string, int>();
		private DateTime _restartEnds;
		private string _receivedVersion;

		public SignController(SignNtcip sign, string model, string version)
		{
			this.Sign = sign;
			this.Model = model;
			this.Version = version;
			this._integers["dmsSWReset"] = 0;
			this._integers["daktMemoryMgmt"] = 1;
		}

		public SignNtcip Sign { get; private set; }

		public string Model { get; private set; }

		public string Version { get; private set; }

		public Dictionary<string, int> Integers
		{
			get { return this._integers; }
		}

		/// <summary>
		/// Throws unless the controller answers: one with no model never does, and none does while
		/// it restarts.
		/// </summary>
		public void CheckAnswers()
		{
			if (this.Model.Length == 0)
			{
				throw new InvalidOperationException("A connection could not be established: " + this.Sign.Name + " does not answer");
			}

			if (DateTime.Now < this._restartEnds)
			{
				throw new InvalidOperationException(this.Sign.Name + " is restarting");
			}
		}

		public void Receive(string destinationFilePath, byte[] file)
		{
			if (string.Equals(Path.GetExtension(destinationFilePath), ".exe", StringComparison.OrdinalIgnoreCase))
			{
				this._receivedVersion = Path.GetFileNameWithoutExtension(destinationFilePath);
			}

			Console.WriteLine("{0}: received {1} ({2} bytes)", this.Sign.Name, destinationFilePath, file.Length);
		}

		/// <summary>
		/// The controller answers again after restartTime, with its objects back at their start
		/// values and, if an .exe came since the last restart, that file's version.
		/// </summary>
		public void Restart(ResetTypeNtcip resetType, TimeSpan restartTime)
		{
			Console.WriteLine("{0}: restart ({1})", this.Sign.Name, resetType);
			this._restartEnds = DateTime.Now + restartTime;
			this._integers["dmsSWReset"] = 0;
			this._integers["daktMemoryMgmt"] = 1;
			if (this._receivedVersion != null)
			{
				this.Version = this._receivedVersion;
				this._receivedVersion = null;
			}
		}
	}
}
