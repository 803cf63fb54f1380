// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>The values of the controls inside a dialog answered by a message pattern.</summary>
    [ReleasedInterface]
    public interface ISubControls : IEnumerable<ISubControl>
    {
        /// <summary>Whether every entry's value is valid for the prompt's controls; the failures are returned.</summary>
        bool Check(PELTELOR.ElreVia.Core.ICustomControlProvider controlProvider, out string[] failedValidations);

        /// <summary>Adds the value for the control with that id.</summary>
        void Add(string stId, object value);
    }
}
