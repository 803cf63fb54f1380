// Stand-in half of the host's visual editor plug-in (type VisuServiceHandler): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The visualization services of a controller that the editor sends (numbers as the stand-in host uses them).</summary>
    internal class VisuServiceHandler
    {
        internal const ushort VisuServiceGroup = 0x0004;

        internal const ushort RemoveClientService = 0x0003;

        internal const uint ExternIdTag = 0x0001;

        readonly IOnlineDevice _device;

        public VisuServiceHandler(IOnlineDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            _device = device;
        }

        /// <summary>Removes the visualization client (known to the controller by its extern id).</summary>
        public void RemoveClient(uint externId)
        {
            ITaggedServiceWriter service = _device.CreateService(VisuServiceGroup, RemoveClientService);
            service.AddDataTag(ExternIdTag, ContentAlignment.Align40).Write(externId);
            _device.ExecuteService(service);
        }
    }
}
