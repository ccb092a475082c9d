// Stand-in for the maker's licensing library (Evveto.SharedComponents.Libraries.Licensing).
// The real licence check cannot be had here, so this one accepts no key, ever.

namespace Evveto.SharedComponents.Libraries.Licensing
{
    /// <summary>
    /// Checks licence keys for a product.
    /// </summary>
    public class LicenseService
    {
        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="LicenseService"/>
        /// </summary>
        /// <param name="product">The product whose keys are checked.</param>
        public LicenseService(string product)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Check a licence key.
        /// </summary>
        /// <param name="key">The key to check.</param>
        /// <returns>Always false: this stand-in refuses every key.</returns>
        public bool IsKeyValid(string key)
        {
            return false;
        }

        #endregion
    }
}
