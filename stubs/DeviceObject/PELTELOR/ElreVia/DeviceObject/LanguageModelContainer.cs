// Stand-in half of the host's device object plug-in (type LanguageModelContainer): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// What the I/O language model of a device is built into: the structured model (when a builder
    /// is given) or the code text of the module list, the values, the messages and the retains.
    /// </summary>
    internal class LanguageModelContainer
    {
        public ILanguageModelBuilder lmBuilder;
        public ILanguageModel lmNew;
        public List<IStructureInitialization> struinitModules;
        public StringListBuilder sbModuleList = new StringListBuilder();
        public StringListBuilder sbValues = new StringListBuilder();
        public StringBuilder sbMessages = new StringBuilder();
        public StringBuilder sbRetains = new StringBuilder();
        public List<SymbolicAccessFB> _liSymbolicAccessFBs = new List<SymbolicAccessFB>();

        /// <summary>
        /// Adds a message for the compiler to report, as the pragma {severity 'text'} in the messages
        /// code; a quote in the text is escaped as $'.
        /// </summary>
        public void AddCompilerMessage(string stSeverity, string stPrefix, int nPosition, Guid objectGuid, string stText)
        {
            sbMessages.AppendFormat("{{{0} '{1}{2}'}}\n", stSeverity, stPrefix, stText.Replace("'", "$'"));
        }
    }
}
