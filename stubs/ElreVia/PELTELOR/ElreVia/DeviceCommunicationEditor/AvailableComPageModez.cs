// Stand-in of the host (IDE core) type AvailableComPageModez: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public enum AvailableComPageModez
    {
        Classic,
        Simple,
    }
}
