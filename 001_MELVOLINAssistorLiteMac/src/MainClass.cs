/*
 * Entry point: it starts the Cocoa run loop, and once NSApplication.Main returns it logs the exit
 * and disposes the shared context manager.
 */
using MonoMac.Foundation;
using MonoMac.AppKit;
using MELVOLIN.Assistor.Lite.Engine;
using MELVOLIN.Common.Framework;
using MELVOLIN.Assistor.Lite.Core.ContextManager;
using MELVOLIN.Assistor.Lite.Core.Contexts;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;

namespace MELVOLIN.Assistor.Lite.Mac
{
	#region Class MainClass

	/// <summary>
	/// Represents startup class of this application.
	/// </summary>
	class MainClass
	{
		#region Construct

		public MainClass() { }

		#endregion

		#region Main


		static void Main(string[] args)
		{

			NSApplication.Init();
			NSApplication.Main(args);

			#region 종료로그

			// The exit must be logged before Dispose, because the log context is reached through
			// the manager.
			ContextManager.GetContextManager<AssistorLiteContextManager>().LogContext.Append(
				Common.Framework.Service.LogType.Basic,
				Common.Framework.Service.LogSubType.AssistorExit,
				AssistorLogType.None,
				string.Empty,
				string.Empty);

			#endregion

			ContextManager.GetContextManager<AssistorLiteContextManager>().Dispose();
		}

		#endregion
	}

	#endregion
}
