// Written for this build: a name conflict of a paste, as the paste callback helper records it (not shipped with 252).
using System;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    public class PasteConflict
    {
        public PasteConflict(string name, Guid existingObjectGuid)
        {
            Name = name;
            ExistingObjectGuid = existingObjectGuid;
        }

        /// <summary>The name of the pasted object that was already taken.</summary>
        public string Name { get; private set; }

        /// <summary>The object that already had the name.</summary>
        public Guid ExistingObjectGuid { get; private set; }
    }
}
