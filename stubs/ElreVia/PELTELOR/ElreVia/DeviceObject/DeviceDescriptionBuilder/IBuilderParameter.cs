// Stand-in of the host (IDE core) type IBuilderParameter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A parameter of a description being built: its attributes.</summary>
    public interface IBuilderParameter
    {
        /// <summary>Whether the parameter is written to the device on download.</summary>
        void SetAttributeDownload(bool bDownload);

        void SetAttributeOnlineAccess(AccessRight onlineAccess);

        void SetAttributeOfflineAccess(AccessRight offlineAccess);

        /// <summary>The parameter is a diagnosis value (or its acknowledge).</summary>
        void SetAttributeDiag(DiagType diagType);

        /// <summary>The parameter's description (023's converter sets it).</summary>
        void SetDescription(IBuilderStringRef description);

        /// <summary>The parameter is an input or output channel of the device (023's converter sets it).</summary>
        void SetAttributeChannel(ChannelType channelType);
    }
}
