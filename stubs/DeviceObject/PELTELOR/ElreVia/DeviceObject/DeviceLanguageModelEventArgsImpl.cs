// Stand-in half of the host's device object plug-in (type DeviceLanguageModelEventArgsImpl): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The arguments of DeviceController.DeviceProvidingLanguageModel.</summary>
    internal class DeviceLanguageModelEventArgsImpl : EventArgs
    {
        readonly List<string> _lmContributions = new List<string>();
        readonly List<string> _compileMessages = new List<string>();

        public DeviceLanguageModelEventArgsImpl(int nProjectHandle, Guid deviceGuid, Guid plcLogicGuid, Guid applicationGuid)
        {
            ProjectHandle = nProjectHandle;
            DeviceGuid = deviceGuid;
            PlcLogicGuid = plcLogicGuid;
            ApplicationGuid = applicationGuid;
        }

        public int ProjectHandle { get; }

        public Guid DeviceGuid { get; }

        public Guid PlcLogicGuid { get; }

        public Guid ApplicationGuid { get; }

        /// <summary>Language model XML that handlers add; written ahead of the device's model.</summary>
        public List<string> LmContributions
        {
            get { return _lmContributions; }
        }

        /// <summary>Compiler messages (as code) that handlers add.</summary>
        public List<string> CompileMessages
        {
            get { return _compileMessages; }
        }

        /// <summary>The messages that handlers added, as one text (empty: none).</summary>
        public string GetCompileMessages()
        {
            return string.Concat(_compileMessages);
        }
    }
}
