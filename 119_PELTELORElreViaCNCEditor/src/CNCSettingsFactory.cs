/*
 * Object factory for CNCASettings objects. It supplies their name, description, icon and base
 * name, and creates instances with no arguments. The wizard page and name control both come from
 * one CNCSettingsWizard that is made on first use. A parent is accepted only when
 * Common.AcceptsParentObject allows it and, by default, when Common.FindCNCSettings finds no
 * settings object there yet.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CNCEditorAccessor;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ObjectManager;

namespace PELTELOR.ElreVia.CNCEditor
{
    [TypeGuid("{C204A96C-36A6-4671-B42C-6B6B61445EEF}")]
    public class CNCSettingsFactory : IObjectFactory
    {
        #region Implementation of IObjectFactory
        public Type ObjectType
        {
            get { return typeof(CNCASettings); }
        }
        public string Name
        {
            get { return Strings.SettingsFactoryName; }
        }
        public string Description
        {
            get { return Strings.SettingsFactoryDesc; }
        }
        public Type[] EmbeddedObjectTypes
        {
            // null means this object type declares no embedded object types.
            get { return null; }
        }
        public System.Drawing.Icon SmallIcon
        {
            get { return MiscHelpers.LoadIcon("CNCSettingsSmall.ico"); }
        }
        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public string ObjectBaseName
        {
            get { return Strings.SettingsObjName; }
        }
        /// <summary>
        /// The wizard is created once per factory instance, so WizardPage and ObjectNameControl
        /// refer to the same wizard.
        /// </summary>
        CNCSettingsWizard Wizard 
        {
            get 
            {
                if (_wizard == null)
                    _wizard = new CNCSettingsWizard();
                return _wizard;
            }
        }
        public Control WizardPage
        {
            get 
            { 
                return Wizard;
            }
        }
        public Control ObjectNameControl
        {
            get { return Wizard.NameControl; }
        }
        public Guid Namespace
        {
            get { return Guid.Empty; }
        }
        public bool AcceptsParentObject(IObject parentObject)
        {
            return AcceptsParentObject(parentObject, true);
        }
        /// <summary>
        /// Static overload. Passing bCheckUnique as false skips the existing-settings lookup and
        /// applies only Common.AcceptsParentObject.
        /// </summary>
        public static bool AcceptsParentObject(IObject parentObject, bool bCheckUnique)
        {
            return Common.AcceptsParentObject(parentObject) && (!bCheckUnique || Common.FindCNCSettings(parentObject) == null);
        }
        #endregion
        #region Implementation of IObjectCreationStub
        public IObject Create(string[] stBatchArguments)
        {
           // Batch arguments are ignored; the result is the same as the parameterless Create.
           return Create();
        }
        public IObject Create()
        {
            return new CNCASettings();
        }
        /// <summary>
        /// Nothing needs to happen once the object has been added to the project.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }
        #endregion
        private CNCSettingsWizard _wizard = null;
    }
}
