// Stand-in of the host (IDE core) member IPouObjectList.Contains, as an extension method (the task object plug-in's list, 148, has none of its own): a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>Whether a task calls a POU call object.</summary>
    public static class PouObjectLists
    {
        /// <summary>Whether the list holds the POU call (the same object).</summary>
        public static bool Contains(this IPouObjectList list, IPouObject pou)
        {
            foreach (object item in list)
                if (ReferenceEquals(item, pou))
                    return true;
            return false;
        }
    }
}
