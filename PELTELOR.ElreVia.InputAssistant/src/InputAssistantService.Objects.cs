// Written for this build: the input assistant service's call for a set of objects, the newer host's signature that a
// runtime patch (part 212) names; the other half of the part's own InputAssistantService.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.InputAssistant
{
    public partial class InputAssistantService
    {
        /// <summary>
        /// The input assistant for the items of one of the objects: those of the application when one is given, else of
        /// the first of the objects (none: of no object). The text chosen, or null when cancelled; the object it was chosen
        /// in (Guid.Empty when cancelled).
        /// </summary>
        public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter,
            IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter,
            int nProjectHandle, Guid applicationGuid, IList<Guid> objectGuids, IWin32Window owner, out Guid selectedObjectGuid)
        {
            Guid objectGuid = applicationGuid;
            if (objectGuid == Guid.Empty && objectGuids != null && objectGuids.Count > 0)
                objectGuid = objectGuids[0];
            string stText = Invoke(categories, programArgumentsFormatter, functionBlockArgumentsFormatter, functionArgumentsFormatter, actionArgumentsFormatter, methodArgumentsFormatter,
                nProjectHandle, objectGuid, owner);
            selectedObjectGuid = stText == null ? Guid.Empty : objectGuid;
            return stText;
        }
    }
}
