// Missing vendor code (ALDARIO.Combivis.Base.CommServiceStatus), written for part 086: which services a device supports.
namespace ALDARIO.Combivis.Base.CommServiceStatus
{
    /// <summary>Tells, by asking the device once while it is online, which communication services it supports (part 086, CommServiceStatusManager).</summary>
    public interface ICommServiceStatusManager
    {
        CommServiceSupportStatus GetCommServiceSupportStatus(ushort deviceReference, int service, byte mode = 0xFF);

        /// <summary>The services a scope needs: 18, and 21 in modes 0 and 1.</summary>
        void GetScopeCommServiceStatusInfos(ushort deviceReference, out CommServiceSupportStatus service18, out CommServiceSupportStatus service21_Mode0, out CommServiceSupportStatus service21_Mode1);
    }
}
