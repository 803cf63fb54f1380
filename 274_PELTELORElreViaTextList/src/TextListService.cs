/*
 * Finds a text list enumeration by name in a project, converts it, and reports whether the
 * conversion succeeded.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TextList
{
    #region public methods

    /// <summary>
    /// Handles the textlist object and converts it to textListEnumeration objects.
    /// </summary>
    [TypeGuid("{F6FB94A1-70B3-4B20-BE5E-A8AB3F83BEDD}")]
    public class TextListService : ITextListService
    {
        public bool TryConvertToTextListEnumeration(int projectHandle, string objectName)
        {
            IEnumerable<Core.Objects.IMetaObjectStub> allTextListEnums = TextListEnumerationHelper.GetAllEnums(projectHandle);
            foreach (Core.Objects.IMetaObjectStub mos in allTextListEnums)
            {
                // Names are compared ordinally and case-sensitively; each stub with that name is
                // tried until one converts.
                if (string.Equals(mos.Name, objectName))
                {
                    Core.Objects.IMetaObject tleMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                    if (tleMetaObject != null)
                    {
                        DUTObject.IDUTObject tleObject = tleMetaObject.Object as DUTObject.IDUTObject;
                        // Only DUT objects that the helper recognizes as enumerations are
                        // converted, together with the stub's project handle, GUID, name and
                        // index.
                        if (tleObject != null && TextListEnumerationHelper.IsEnum(tleObject))
                        {
                            // Any exception from the conversion is swallowed, so the search moves
                            // on to the next match, and the method returns false if none succeeds.
                            try
                            {
                                TextListEnumerationHelper.ConvertToTextListEnumeration(tleObject, mos.ProjectHandle, mos.ObjectGuid, mos.Name, mos.Index, null);
                                return true;
                            }
                            catch { }
                        }
                    }
                }

            }
            return false;
        }
    }

    #endregion
}
