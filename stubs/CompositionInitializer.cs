// Stand-in for the maker's shared composition library (Evveto.SharedComponents.Common):
// satisfies a part's imports from the container that CompositionHost was initialized with.

#region Using directives

using System;
using System.ComponentModel.Composition;
using Evveto.SharedComponents.Common.Hosting;

#endregion

namespace Evveto.SharedComponents.Common
{
    /// <summary>
    /// Satisfies the imports of objects that the container did not create.
    /// </summary>
    public static class CompositionInitializer
    {
        #region Methods

        /// <summary>
        /// Satisfy the imports of <paramref name="part"/> from the host's container.
        /// </summary>
        /// <param name="part">An attributed part.</param>
        public static void SatisfyImports(object part)
        {
            if (CompositionHost.Container == null)
            {
                throw new InvalidOperationException("CompositionHost.Initialize has not been called.");
            }

            CompositionHost.Container.SatisfyImportsOnce(part);
        }

        #endregion
    }
}
