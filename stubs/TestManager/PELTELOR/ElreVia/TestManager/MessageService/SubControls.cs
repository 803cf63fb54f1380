// Stand-in of the host's test manager plug-in (type SubControls): a plain replacement so the test drivers compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>The values for a prompt's controls.</summary>
    public class SubControls : ISubControls
    {
        readonly List<ISubControl> _controls = new List<ISubControl>();

        public void Add(ISubControl control) => _controls.Add(control);

        public void Add(string stId, object value) => _controls.Add(new SubControl { Id = stId, Value = value });

        /// <summary>Every entry needs an id; the entries without one are the failures.</summary>
        public bool Check(ICustomControlProvider controlProvider, out string[] failedValidations)
        {
            failedValidations = _controls.Where(c => string.IsNullOrEmpty(c.Id)).Select(c => "A control value has no id.").ToArray();
            return failedValidations.Length == 0;
        }

        public IEnumerator<ISubControl> GetEnumerator() => _controls.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
