/*
 * Exposes a FinishedCodeGeneration event. RaiseFinishedCodeGeneration notifies subscribers, and
 * nothing happens when no handler is attached.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorIEC61850;



namespace PELTELOR.ElreVia.IEC61850Editor.Events
{
    [TypeGuid("{5F512C95-AEFE-4DA9-8E22-B561AEAD4469}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorIEC61850.IEC61850Events")]
    class IEC61850EventManager: IIEC61850EventManager
    {
        public event EventHandler FinishedCodeGeneration;

        internal void RaiseFinishedCodeGeneration()
        {
            if (FinishedCodeGeneration != null)
            {
                FinishedCodeGeneration(this, new EventArgs());
            }
        }
    }
}
