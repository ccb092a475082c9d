// Stand-in for the maker's shared services library (Evveto.SharedComponents.Services):
// event arguments that carry one value.

#region Using directives

using System;

#endregion

namespace Evveto.SharedComponents.Services
{
    /// <summary>
    /// Event arguments carrying a value.
    /// </summary>
    /// <typeparam name="T">Type of the value.</typeparam>
    public class EventArgs<T> : EventArgs
    {
        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="EventArgs{T}"/>
        /// </summary>
        /// <param name="data">The value carried.</param>
        public EventArgs(T data)
        {
            Data = data;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The value carried.
        /// </summary>
        public T Data { get; private set; }

        #endregion
    }
}
