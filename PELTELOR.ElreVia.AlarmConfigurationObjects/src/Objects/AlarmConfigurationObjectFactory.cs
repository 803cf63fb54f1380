// Written for this build: part of 101's own code that was not shipped (the factory of the alarm configuration of an application).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Creates the alarm configuration of an application.</summary>
    [TypeGuid("{B93F6E20-5D84-4A17-8C3B-E2A05D71F9C6}")]
    public class AlarmConfigurationObjectFactory : IObjectFactory
    {
        public IObject Create(params string[] arguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new AlarmConfigurationObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
        }

        public Type ObjectType
        {
            get { return typeof(AlarmConfigurationObject); }
        }

        public string Name
        {
            get { return "Alarm Configuration"; }
        }

        public string Description
        {
            get { return "Creates the alarm configuration of an application"; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string ObjectBaseName
        {
            get { return "Alarm Configuration"; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }
    }
}
