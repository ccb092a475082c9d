#region Using directives

using System;

#endregion

namespace Evveto.SharedComponents.Applications.ServiceController.Common.Services
{
    /// <summary>
    /// A service that the shell finds by name and that clients connect to.
    /// </summary>
    public interface IServiceBase
    {
        #region Properties

        /// <summary>
        /// Name under which the service is found and connected to.
        /// </summary>
        string ServiceName { get; }

        /// <summary>
        /// Title shown in the shell window for the service.
        /// </summary>
        string ServiceTitle { get; }

        /// <summary>
        /// Name of the exported view shown for the service, or null when it has none.
        /// </summary>
        string DefaultView { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Create a proxy that serves one client connection, or null when the service has none.
        /// </summary>
        IServiceProxy CreateProxy();

        #endregion
    }
}
