namespace Evveto.SharedComponents.Applications.ServiceController.Common.Services
{
    /// <summary>
    /// Metadata of a view exported under the "ViewItem" contract.
    /// </summary>
    public interface IQueryView
    {
        #region Properties

        /// <summary>
        /// Name by which the view is found.
        /// </summary>
        string Name { get; }

        #endregion
    }
}
