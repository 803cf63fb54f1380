using System.Collections.Generic;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// NIO device, indicate a particular device can have a function card.
    /// </summary>
    public interface INIODevice : IDevice
    {
        #region interface properties
        /// <summary>
        /// Indicate whether supports function card.
        /// </summary>
        bool SupportFunctionCard { get; }

        /// <summary>
        /// Collection of function cards.
        /// </summary>
        IDictionary<int, IFunctionCard> FunctionCards { get; }
        #endregion

        #region methods
        /// <summary>
        /// Update function card.
        /// </summary>
        void UpdateFunctionCards(IFunctionCard funcCard);
        #endregion
    }
}
