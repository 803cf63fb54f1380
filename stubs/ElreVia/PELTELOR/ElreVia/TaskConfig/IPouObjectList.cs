// Stand-in of the host (IDE core) type IPouObjectList: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The POUs a task calls, in call order (implemented by the task object plug-in, 148).</summary>
    public interface IPouObjectList : System.Collections.IEnumerable
    {
        int Add(IPouObject pou);

        void Insert(int nIndex, IPouObject pou);

        IPouObject this[int nIndex] { get; set; }

        void Remove(IPouObject pou);
    }
}
