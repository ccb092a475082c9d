#region Using directives

using System;
using System.ComponentModel.Composition;

#endregion

namespace Evveto.SharedComponents.Applications.ServiceController.Common.Attributes
{
    /// <summary>
    /// Exports a service under a contract type, so that the shell imports it among its services.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ExportServiceAttribute : ExportAttribute
    {
        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="ExportServiceAttribute"/>
        /// </summary>
        /// <param name="contractType">The contract type the service is exported under.</param>
        public ExportServiceAttribute(Type contractType)
            : base(contractType)
        {
        }

        #endregion
    }
}
