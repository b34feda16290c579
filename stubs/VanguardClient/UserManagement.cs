// Stand-in for Vanguard's sign-in: the current user is the account that runs the program, in the
// roles listed, comma-separated, under the appSettings key UserRoles. Not the vendor's library.
namespace Privifen.Nucleus.ClientHelper
{
	using System;
	using System.Collections.Generic;
	using System.Configuration;
	using System.Linq;
	using System.ServiceModel;
	using Privifen.Nucleus.ServiceContract.Data;

	public static class UserManagement
	{
		private static readonly User _currentUser = new User(Environment.UserName, ConfigurationManager.AppSettings["UserRoles"]);

		public static User CurrentUser
		{
			get { return _currentUser; }
		}

		/// <summary>
		/// Puts the current user's name on the factory's client credentials, and lets its calls run
		/// on a UI thread under Mono.
		/// </summary>
		public static void InitializeFactory(ChannelFactory factory)
		{
			factory.Credentials.UserName.UserName = _currentUser.Name;
			factory.Endpoint.Behaviors.Add(new SynchronizationContextBehavior());
		}
	}

	public class User
	{
		private readonly List<UserRoles> _roles;

		public User(string name, string roles)
		{
			this.Name = name;
			this._roles = (roles ?? string.Empty)
				.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(role => (UserRoles)Enum.Parse(typeof(UserRoles), role.Trim()))
				.ToList();
		}

		public string Name { get; private set; }

		public bool IsUserInRole(UserRoles role)
		{
			return this._roles.Contains(role);
		}
	}
}
