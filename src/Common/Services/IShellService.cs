#region Using directives

using System;
using System.Windows.Controls;
using Evveto.SharedComponents.Services;

#endregion

namespace Evveto.SharedComponents.Applications.ServiceController.Common.Services
{
    /// <summary>
    /// The shell's own service, shared by the application and its window.
    /// </summary>
    public interface IShellService
    {
        #region Properties

        /// <summary>
        /// The service whose view is shown at start.
        /// </summary>
        IServiceBase StartupService { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Create a proxy that serves a client of the shell.
        /// </summary>
        IServiceProxy CreateProxy();

        /// <summary>
        /// True when <paramref name="licenseKey"/> licenses the shell.
        /// </summary>
        bool CheckLicense(string licenseKey);

        /// <summary>
        /// Return a service by name, or null when there is none.
        /// </summary>
        IServiceBase FindService(string name);

        /// <summary>
        /// Return an exported view by name, or null when there is none.
        /// </summary>
        Control FindExportedView(string name);

        /// <summary>
        /// Ask the shell to show a view under a title.
        /// </summary>
        void ShowView(string viewName, string viewTitle);

        #endregion

        #region Events

        /// <summary>
        /// Raised when a client connection is lost.
        /// </summary>
        event EventHandler LostPeer;

        /// <summary>
        /// Raised with the view name and title when the shown view changes.
        /// </summary>
        event EventHandler<EventArgs<Tuple<string, string>>> ViewChanged;

        #endregion
    }
}
