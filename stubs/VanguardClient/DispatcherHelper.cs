// Stand-in for MVVM Light's DispatcherHelper, whose WPF dispatcher throws under Mono: it posts
// through the UI thread's SynchronizationContext instead.
namespace GalaSoft.MvvmLight.Threading
{
	using System;
	using System.Threading;

	public static class DispatcherHelper
	{
		private static Thread _uiThread;
		private static SynchronizationContext _uiContext;

		/// <summary>
		/// Remembers the calling thread, which must be the UI thread, and its context.
		/// </summary>
		public static void Initialize()
		{
			_uiThread = Thread.CurrentThread;
			_uiContext = SynchronizationContext.Current;
		}

		/// <summary>
		/// Runs the action at once on the UI thread, and posts it to that thread from any other.
		/// </summary>
		public static void CheckBeginInvokeOnUI(Action action)
		{
			if (Thread.CurrentThread == _uiThread)
			{
				action();
			}
			else
			{
				_uiContext.Post(state => action(), null);
			}
		}
	}
}
