/*
 * Starts the service controller and decides how it runs from its command-line flags. It composes
 * MEF parts, reads the flags, and then does one of two things. With an -ipc stream it serves a
 * client over that stream. Otherwise it checks the -key license and shows the default service's
 * view. When no debugger is attached, unhandled exceptions are traced, shown in a message box and
 * end the process with exit code 1. A LostPeer event from the shell service shuts the application
 * down.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;
using Evveto.SharedComponents.Applications.ServiceController.Common.Services;

using Evveto.SharedComponents.Applications.ServiceController.Services;
using Evveto.SharedComponents.Common;
using Evveto.SharedComponents.Common.Hosting;
using Evveto.SharedComponents.Libraries.Communications.EvvetoIPC;

namespace Evveto.SharedComponents.Applications.ServiceController
{
	public partial class App : Application
	{
		/// <summary>
		/// Looked up with FindService in standalone mode, so a service with this ServiceName must
		/// be exported.
		/// </summary>
		private const string DefaultService = "RapidResourceModellingService";

		[Import]
		public IShellService ShellService { get; set; }

		private IServiceProxy ShellProxy;

		public App()
		{
			// Handlers are only wired when no debugger is attached, so under a debugger exceptions
			// reach the debugger instead of the message box.
			Startup += Application_Startup;

			if (!Debugger.IsAttached)
			{
				DispatcherUnhandledException += App_DispatcherUnhandledException;
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			}
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			HandleException(e.ExceptionObject as Exception);
		}

		private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			HandleException(e.Exception);
		}

		private void HandleException(Exception e)
		{
			Trace.Switch.Error("Critical Error Occured");
			Trace.Switch.Exception(e);

			// The resource string gets the exception message as {0} and a newline as {1}. The
			// caption is empty while there is no main window.
			_ = MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Evveto.SharedComponents.Applications.ServiceController.Resources.Exception_CriticalError, e.Message, Environment.NewLine),
					   Application.Current.MainWindow != null ? Application.Current.MainWindow.Title : string.Empty,
					   MessageBoxButton.OK, MessageBoxImage.Error);
			Environment.Exit(1);
		}

		private void Lost_Peer(object sender, EventArgs e)
		{
			// LostPeer is raised on the messenger thread, and shutdown has to run on the UI thread.
			Dispatcher.Invoke(new Action(() => Shutdown()));
		}

		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			ModuleService module_service = new ModuleService();

			// The host must be initialized with the module container before SatisfyImports, or
			// ShellService stays null and the next lines fail.
			CompositionHost.Initialize(module_service.Container);
			CompositionInitializer.SatisfyImports(this);

			string license = null;

			// Subscribed before -ipc creates the proxy, so a peer lost at any point is seen.
			ShellService.LostPeer += Lost_Peer;

			for (int i = 0; i < e.Args.Length; ++i)
			{
				string arg = e.Args[i];

				// Each flag needs a following value: with args "-key K -ipc", only -key is read
				// and the trailing -ipc is ignored.
				if (i + 1 < e.Args.Length)
				{
					if (arg == "-ipc")
					{
						ShellProxy = ShellService.CreateProxy();
						ShellProxy.Connect(SharedMemoryStream.OpenExisting(e.Args[++i]));
					}
					else if (arg == "-key")
					{
						license = e.Args[++i];
					}
					else if (arg == "-lang")
					{
						CultureInfo culture = CultureInfo.GetCultureInfo(e.Args[++i]);

						if (culture != null)
						{
							System.Threading.Thread.CurrentThread.CurrentCulture = culture;
							System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
						}
					}
				}
			}

			// Shell subscribes to ViewChanged in its constructor, so it must exist before
			// ShowView, which does nothing without a subscriber.
			MainWindow = new Shell();

			// With an IPC connection, licensing is left to the client's BeginSession request.
			if (ShellProxy == null)
			{
				if (license != null && ShellService.CheckLicense(license))
				{
					ShellService.StartupService = ShellService.FindService(DefaultService);
					ShellService.ShowView(ShellService.StartupService.DefaultView,
										  ShellService.StartupService.ServiceTitle);
				}
				else
				{
					throw new InvalidOperationException(Evveto.SharedComponents.Applications.ServiceController.Resources.LicenseCheckFailure);
				}
			}
		}
	}
}
