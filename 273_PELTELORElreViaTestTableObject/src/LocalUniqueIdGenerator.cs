/*
 * Exposes DefaultUniqueIdGenerator through IUniqueIdGenerator with explicit interface
 * implementations. Each one forwards to the inherited member of the same name with the same
 * arguments. It adds no state of its own.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestTableObject
{
    class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
        public LocalUniqueIdGenerator()
        {
        }

        #region IUniqueIdGenerator メンバ

        void IUniqueIdGenerator.Reset()
        {
            // An unqualified call binds to the inherited member, not back to this explicit
            // implementation, so there is no recursion.
            Reset();
        }

        long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
        {
            return GetNext(bMarkAsUsed);
        }

        void IUniqueIdGenerator.Use(long nId)
        {
            Use(nId);
        }

        bool IUniqueIdGenerator.IsUsed(long nId)
        {
            return IsUsed(nId);
        }

        void IUniqueIdGenerator.RestoreFromString(string st)
        {
            RestoreFromString(st);
        }

        string IUniqueIdGenerator.StoreToString()
        {
            return StoreToString();
        }

        #endregion
    }
}
