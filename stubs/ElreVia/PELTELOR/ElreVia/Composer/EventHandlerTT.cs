// Stand-in of the host's application composer (an IDE core plug-in) type EventHandlerTT: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The handler of an event with one value (<see cref="EventArgsT{T}"/>).</summary>
    public delegate void EventHandlerTT<T>(object sender, EventArgsT<T> e);
}
