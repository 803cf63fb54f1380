// Missing code of part 180 (not shipped): the member of the system repository that the newer repository base (part 146) requires, written for this build.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    public partial class SystemManagedLibraryRepository
    {
        /// <summary>The system repository is always in use; it can't be switched off.</summary>
        public override bool Enabled
        {
            get { return true; }
            set { throw new InvalidOperationException("This repository is not editable."); }
        }
    }
}
