// Missing vendor code (ALDARIO.Combivis.Options), written for part 086: where an ALDARIO option is kept.
namespace ALDARIO.Combivis.Options.Base
{
    /// <summary>The root of the host's option storage under which an ALDARIO option is kept.</summary>
    public enum ALDARIOOptionRoot
    {
        User,
        Machine
    }
}
