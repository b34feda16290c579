// Stand-in for the add-in contract of Vanguard Central, the host that loads the updater; not the
// vendor's library.
namespace Privifen.Vanguard.Central.ServiceContract
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using Privifen.Nucleus.ServiceContract.Data;

	/// <summary>
	/// Central finds add-ins exported as this type, shows them under their TabGroup and calls
	/// Activate when the user opens one.
	/// </summary>
	public interface ICentralAddIn : IDisposable
	{
		string Title { get; }

		Image SmallImage { get; }

		Image LargeImage { get; }

		string TabGroup { get; }

		UserRoles UserRoleRequired { get; }

		bool Disposed { get; }

		void Activate();

		FileVersionInfo GetVersion();
	}
}
