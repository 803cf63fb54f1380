// Missing code of part 180 (not shipped): the member of a user-defined repository that the newer repository base (part 146) requires, written for this build.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
    public partial class UserDefinedManagedLibraryRepository
    {
        /// <summary>Whether the repository is in use (stored with the repository; a repository stored without it is in use).</summary>
        public override bool Enabled
        {
            get { return _bEnabled; }
            set { _bEnabled = value; }
        }

        [DefaultSerialization("Enabled"), DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bEnabled = true;
    }
}
