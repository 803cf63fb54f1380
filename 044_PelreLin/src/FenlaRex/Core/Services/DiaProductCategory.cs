/*
 * Represents a product category that can link to one child category, forming a chain. Equality
 * compares only CategoryId and ignores Name. An instance with a null or empty id is never equal to
 * anything, not even itself, so one built by the parameterless constructor matches no category.
 */
using PelreLin.FenlaRex.Core.Interface;
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    internal sealed class DiaProductCategory : IDiaProductCategory, IEquatable<IDiaProductCategory>
    {
        public IDiaProductCategory Child { get; set; }

        public string Name { get; private set; }

        public string CategoryId { get; private set; }  // newly added, to let highlight category can work

        public bool Equals(IDiaProductCategory other)
        {
            if (other == null)
            {
                return false;
            }

            // v2.0.2开始，由于存在二级及以上的category，导致无name tag的情况，只能用category id来判断
            if (string.IsNullOrEmpty(other.CategoryId))
            {
                return false;
            }

            if (string.IsNullOrEmpty(CategoryId))
            {
                return false;
            }

            return CategoryId == other.CategoryId;
        }

        public DiaProductCategory()
        {
            Name = string.Empty;
            CategoryId = string.Empty;
            Child = null;
        }

        public DiaProductCategory(string name, string categoryId, IDiaProductCategory child)
        {
            // When no name is given, the id is used as the name: for example, a null name with id
            // "A1" gives Name "A1".
            Name = string.IsNullOrEmpty(name) ? categoryId : name;
            CategoryId = categoryId;
            Child = child;
        }
    }
}
