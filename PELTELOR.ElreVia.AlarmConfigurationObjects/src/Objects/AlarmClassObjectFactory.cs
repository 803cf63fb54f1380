// Written for this build: part of 101's own code that was not shipped (the factory of an alarm class).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Creates an alarm class.</summary>
    [TypeGuid("{5A0C83E6-94D2-4B7F-8E15-C2F6A9D13B74}")]
    public class AlarmClassObjectFactory : IObjectFactory
    {
        public IObject Create(params string[] arguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new AlarmClassObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
        }

        public Type ObjectType
        {
            get { return typeof(AlarmClassObject); }
        }

        public string Name
        {
            get { return "AlarmClass"; }
        }

        public string Description
        {
            get { return "Creates an alarm class"; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string ObjectBaseName
        {
            get { return "AlarmClass"; }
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
