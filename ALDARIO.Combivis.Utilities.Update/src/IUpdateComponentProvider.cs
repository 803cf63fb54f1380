// Missing vendor code (ALDARIO.Combivis.Utilities.Update), written for parts 086 and 136: the source of update components.
using System;
using System.Collections.Generic;

namespace ALDARIO.Combivis.Utilities.Update
{
    /// <summary>
    /// Finds the available updates of one kind. The update manager (part 086) asks every plug-in
    /// class that implements it; implemented by part 091 (UpdateComponentProvider).
    /// </summary>
    public interface IUpdateComponentProvider
    {
        IEnumerable<IUpdateComponent> GetUpdateComponents();

        /// <summary>The errors met by the last <see cref="GetUpdateComponents"/>.</summary>
        IEnumerable<Exception> UpdateComponentDetectionExceptions { get; }
    }
}
