// Stand-in of the host (IDE core) type IUniqueIdGenerator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Gives the ids of the elements inside an object.</summary>
    public interface IUniqueIdGenerator
    {
        void Reset();

        /// <summary>An id not used yet; marked as used if asked.</summary>
        long GetNext(bool bMarkAsUsed);

        void Use(long nId);

        bool IsUsed(long nId);

        void RestoreFromString(string st);

        string StoreToString();
    }
}
