#region Using directives

using System.IO;

#endregion

namespace Evveto.SharedComponents.Applications.ServiceController.Common.Services
{
    /// <summary>
    /// Serves one client connection of a service.
    /// </summary>
    public interface IServiceProxy
    {
        #region Methods

        /// <summary>
        /// Start serving the client on a transaction stream.
        /// </summary>
        /// <param name="stream">Transaction stream.</param>
        void Connect(Stream stream);

        #endregion
    }
}
