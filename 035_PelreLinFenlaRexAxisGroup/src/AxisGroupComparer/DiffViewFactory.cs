/*
 * Creates the embedded diff viewer for axis group objects by wiring a DiffContentProvider for the
 * two compared objects into the environment's generic diff view.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupComparer
{
    using System;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.ProjectCompare;
    using PelreLin.FenlaRex.AxisGroup.Itf;

    [TypeGuid("{3F261C36-E97E-4777-9E3C-BC08D750F74F}")]
    internal class DiffViewFactory : IEmbeddedDiffViewerFactory
    {
        #region | IEmbeddedDiffViewerFactory |

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            bool isValid = objectType != null && typeof(IDiaAxisGroupObject).IsAssignableFrom(objectType);
            // Objects that embed other object types are rejected; null and an empty array both
            // count as none.
            isValid = isValid && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);

            return isValid;
        }

        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel)
        {
            var view = APEnvironment.GenericDiffView;

            IDiffGenericContentProvider cp = new DiffContentProvider(
                nLeftProjectHandle, leftObjectGuid,
                nRightProjectHandle, rightObjectGuid);

            // The provider is built before Initialize so the view receives it together with the
            // ignore flags and the two side labels.
            view.Initialize(cp, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

            return view;
        }

        #endregion
    }
}
