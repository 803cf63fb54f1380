// Written for this build: part of 101's own code that was not shipped (the factory of an alarm group (with its text list)).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Creates an alarm group (with its text list).</summary>
    [TypeGuid("{3D8A1C5E-72B9-4F06-A4D3-9E1B60C7F285}")]
    public class AlarmGroupObjectFactory : IObjectFactory
    {
        public IObject Create(params string[] arguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new AlarmGroupObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
        }

        public Type ObjectType
        {
            get { return typeof(AlarmGroupObject); }
        }

        public string Name
        {
            get { return "AlarmGroup"; }
        }

        public string Description
        {
            get { return "Creates an alarm group (with its text list)"; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string ObjectBaseName
        {
            get { return "AlarmGroup"; }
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
