using System;
using System.Drawing;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    [TypeGuid("{BCA0E2DD-C3E8-4016-8E4C-06279C2B1CEF}")]
    internal class AxisGroupObjectFactory : IObjectFactory, IDisposable
    {
        #region Properties

        #region IObjectFactory Members

        /// <summary>
        /// The description of the object type.
        /// </summary>
        public string Description => Resource.DELTA_AXIS_GROUP;

        /// <summary>
        /// The types of the embedded objects.
        /// </summary>
        public Type[] EmbeddedObjectTypes => null;

        /// <summary>
        /// There is no separate large image, so the 16x16 icon is reused.
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        /// <summary>
        /// The name of the object type.
        /// </summary>
        public string Name => Resource.DELTA_AXIS_GROUP;

        /// <summary>
        /// The GUID of the namespace of the object.
        /// </summary>
        public Guid Namespace => AxisGroupObject.NamespaceGuid;

        /// <summary>
        /// The base name of the object.
        /// </summary>
        public string ObjectBaseName => "DeltaAxisGroup";

        /// <summary>
        /// A control that is used on the wizard page to enter the name of the new object.
        /// </summary>
        public System.Windows.Forms.Control ObjectNameControl => _wizard.NameControl;

        /// <summary>
        /// The type of the object.
        /// </summary>
        public Type ObjectType => typeof(AxisGroupObject);

        /// <summary>
        /// The small (16x16 pixel) icon of the object type.
        /// </summary>
        public Icon SmallIcon => Resource.AxisGroupObject;

        /// <summary>
        /// The control for the wizard page that is used when the object is created.
        /// </summary>
        public System.Windows.Forms.Control WizardPage => _wizard;

        #endregion

        #endregion // Properties

        public AxisGroupObjectFactory()
        {
        }

        #region Methods

        #region IObjectFactory Members

        /// <summary>
        /// Determines if the given parent object is acceptable for the object type to be created.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <returns>True, if the parent object is acceptable.</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // The parent rule lives in CommonService and is not repeated here.
            return CommonService.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Creates a new object of this type.
        /// </summary>
        /// <returns>The new, initialized object.</returns>
        public IObject Create()
        {
            // The group number is taken when the object is created, not when the wizard page is
            // shown.
            return new AxisGroupObject(CommonService.DetermineUniqueAxisGroupId());
        }

        /// <summary>
        /// Creates a new object of this type.
        /// </summary>
        /// <param name="stBatchArguments">The given batch arguments.</param>
        /// <returns>The new, initialized object.</returns>
        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored, so batch creation yields the same object as interactive
            // creation.
            return Create();
        }

        /// <summary>
        /// Used to assign values to the new object after execution of the commands.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="guidObject">The object's GUID.</param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        #endregion

        #endregion // Methods

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the wizard is disposed only once; without this check
            // a second call would call Dispose on the null field.
            if (_disposed)
                return;

            if (disposing)
            {
                // The wizard page is released only when called from Dispose(), not on a finalizer
                // path. Afterwards WizardPage returns null and ObjectNameControl cannot be read.
                _wizard.Dispose();
                _wizard = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Fields

        /// <summary>
        /// A single wizard page per factory backs both WizardPage and ObjectNameControl. It is
        /// created at construction, so both are usable before any other call.
        /// </summary>
        private AxisGroupWizardPage _wizard = new AxisGroupWizardPage();
        private bool _disposed = false;

        #endregion // Fields
    }
}
