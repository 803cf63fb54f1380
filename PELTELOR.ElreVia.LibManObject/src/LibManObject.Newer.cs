// Missing code of part 180 (not shipped): the member of the library manager object that the newer half (part 146) calls, written for this build.
namespace PELTELOR.ElreVia.LibManObject
{
    public partial class LibManObject
    {
        /// <summary>
        /// Adds the reference; with <paramref name="bPreventUseOfExistingPlaceholder"/> a reference of the same name
        /// that is there already is replaced by it (in its place) instead of being kept. The reference's index.
        /// </summary>
        public int Add(ILibManItem item, bool bPreventUseOfExistingPlaceholder)
        {
            if (item == null)
                throw new System.ArgumentNullException("item");
            int nIndex = IndexOf(item.Name);
            if (!bPreventUseOfExistingPlaceholder || nIndex < 0)
                return Add(item);
            Remove(this[nIndex]);
            Insert(nIndex, item);
            return nIndex;
        }
    }
}
