/*
 * Gives typed access to two images embedded under the Resources type's name; each get asks the
 * ResourceManager again and casts its object to Bitmap.
 */
namespace Privifen.Vanguard.VFC3000Updater.Properties
{
	using System.Drawing;
	using System.Resources;

	/// <summary>
	/// Images kept in Resources.resx.
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager _resourceManager = new ResourceManager(typeof(Resources));

		internal static Bitmap running_process_up_16
		{
			get { return (Bitmap)_resourceManager.GetObject("running_process_up_16"); }
		}

		internal static Bitmap running_process_up_32
		{
			get { return (Bitmap)_resourceManager.GetObject("running_process_up_32"); }
		}
	}
}
