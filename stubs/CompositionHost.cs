// Stand-in for the maker's shared composition library (Evveto.SharedComponents.Common.Hosting):
// holds the container that CompositionInitializer satisfies imports from.

#region Using directives

using System.ComponentModel.Composition.Hosting;

#endregion

namespace Evveto.SharedComponents.Common.Hosting
{
    /// <summary>
    /// Holds the application's composition container.
    /// </summary>
    public static class CompositionHost
    {
        #region Methods

        /// <summary>
        /// Set the container that every later SatisfyImports call uses.
        /// </summary>
        /// <param name="container">The application's container.</param>
        public static void Initialize(CompositionContainer container)
        {
            Container = container;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The container given to <see cref="Initialize"/>.
        /// </summary>
        internal static CompositionContainer Container { get; private set; }

        #endregion
    }
}
