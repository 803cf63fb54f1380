using System;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Master side of an adapter.
    /// </summary>
    public interface IMasterAdapter : ICloneable
    {
        #region interface properties
        /// <summary>
        /// Settable, so the guid can be reassigned after cloning.
        /// </summary>
        Guid MasterAdapterGuid { get; set; }
        #endregion

        #region interface methods
        /// <summary>
        /// Typed Clone hides ICloneable.Clone.
        /// </summary>
        IMasterAdapter Clone();
        #endregion
    }
}
