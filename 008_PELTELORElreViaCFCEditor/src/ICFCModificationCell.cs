/*
 * Declares six read-write boolean flags that record a cell's modification state: added, deleted,
 * changed, accepted, and deleted before or after.
 */
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal interface ICFCModificationCell
    {
        #region Instance Property
        bool Added
        {
            get;
            set;
        }

        bool Deleted
        {
            get;
            set;
        }

        bool Changed
        {
            get;
            set;
        }

        bool Accepted { get; set; }

        bool DeletedAfter { get; set; }

        bool DeletedBefore { get; set; }
        #endregion
    }
}
