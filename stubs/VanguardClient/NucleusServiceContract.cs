// Stand-in for the Vanguard (Nucleus) service contract enums the updater uses; not the vendor's library.
namespace Privifen.Nucleus.ServiceContract.Data
{
	/// <summary>
	/// User roles; the zero value is no role at all.
	/// </summary>
	public enum UserRoles
	{
		Administrators = 1
	}
}

namespace Privifen.Nucleus.ServiceContract.Operations
{
	/// <summary>
	/// Priority of a request to a sign controller.
	/// </summary>
	public enum PriorityLevel
	{
		DetailedStatusStreaming
	}
}
