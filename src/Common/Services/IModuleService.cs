#region Using directives

using System.ComponentModel.Composition.Hosting;

#endregion

namespace Evveto.SharedComponents.Applications.ServiceController.Common.Services
{
    /// <summary>
    /// Gives access to the modules found by the shell.
    /// </summary>
    public interface IModuleService
    {
        #region Properties

        /// <summary>
        /// The <see cref="CompositionContainer"/> holding the shell's and the modules' exports.
        /// </summary>
        CompositionContainer Container { get; }

        #endregion
    }
}
