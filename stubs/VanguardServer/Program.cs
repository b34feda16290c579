// Stand-in for the Vanguard server, which commands the sign controllers over the network: it serves
// the signs of a text file and simulates their controllers. Not the vendor's server.
namespace VanguardServer
{
	using System;
	using System.Globalization;
	using System.Threading;

	internal static class Program
	{
		/// <summary>
		/// Arguments: the sign file, then optionally how many seconds a controller restart lasts.
		/// Lines typed on standard input, in the sign file's form, replace signs.
		/// </summary>
		private static void Main(string[] args)
		{
			var restartTime = TimeSpan.FromSeconds(args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 3);
			var service = new VanguardService(args[0], restartTime);
			using (service.Open())
			{
				Console.WriteLine("Vanguard stand-in is running; type a sign line to replace that sign.");
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					try
					{
						service.Edit(line);
					}
					catch (Exception e)
					{
						Console.WriteLine(e.Message);
					}
				}

				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
