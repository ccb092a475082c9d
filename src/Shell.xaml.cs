/*
 * Hosts whichever exported view the shell service asks for. Once its imports are satisfied, it
 * listens for ViewChanged. A non-blank view name is looked up and shown, and the title is set from
 * the given title plus the assembly's informational version. A blank name hides the window. On
 * becoming visible, the window activates and is brought to the front.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Evveto.SharedComponents.Applications.ServiceController.Common.Services;
using Evveto.SharedComponents.Common;

namespace Evveto.SharedComponents.Applications.ServiceController
{
	public partial class Shell : Window
	{
		[Import]
		public IShellService ShellService { get; set; }

		public Shell()
		{
			InitializeComponent();

			// Must run before the subscription below, because ShellService is null until imports
			// are satisfied.
			CompositionInitializer.SatisfyImports(this);
			ShellService.ViewChanged += ShellService_ViewChanged;
			IsVisibleChanged += Shell_IsVisibleChanged;
		}

		private void Shell_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (IsVisible)
			{
				_ = Activate();

				// Setting Topmost and clearing it at once raises the window above the others
				// without keeping it on top.
				Topmost = true;
				Topmost = false;
			}
		}

		private void ShellService_ViewChanged(object sender, Evveto.SharedComponents.Services.EventArgs<Tuple<string, string>> e)
		{
			_ = Application.Current.Dispatcher.Invoke(new Action<object>((o) =>
			{
				if (o is Tuple<string, string> viewAndTitle && !string.IsNullOrWhiteSpace(viewAndTitle.Item1))
				{
					// Null when no export has this name, which leaves the content area empty.
					Control view = ShellService.FindExportedView(viewAndTitle.Item1);
					string version = string.Empty;

					// A blank title leaves the current title unchanged. The version is empty when
					// the assembly lacks the attribute.
					if (!string.IsNullOrWhiteSpace(viewAndTitle.Item2))
					{
						if (GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), false) is System.Reflection.AssemblyInformationalVersionAttribute[] attributes && attributes.Length > 0)
						{
							version = attributes[0].InformationalVersion;
						}

						Title = string.Format(System.Globalization.CultureInfo.CurrentCulture, "ZALSALOR {0} {1}", viewAndTitle.Item2, version);
					}

					ShellContent.Content = view;
					Visibility = Visibility.Visible;
					_ = Activate();
				}
				else
				{
					Visibility = Visibility.Hidden;
				}
			}), e.Data);
		}
	}
}
