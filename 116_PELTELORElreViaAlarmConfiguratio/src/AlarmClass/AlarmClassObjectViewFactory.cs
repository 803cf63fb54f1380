/*
 * Two editor view factories split alarm class objects between two editor views: one creates
 * AlarmClassObjectEditorView for plain alarm class objects, the other creates
 * AlarmClassTemplateObjectEditorView for template objects. Each factory decides by the object's
 * type in AcceptsObjectType. Each also supplies a name, a description and an icon taken from
 * shared resources.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
	using System;
	using System.Drawing;

	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

	[TypeGuid("{A6E13154-5D75-4260-B649-C6CA0E67203D}")]
    internal sealed class AlarmClassObjectViewFactory : IModelessEditorViewFactory
	{
		#region IModelessEditorViewFactory Members

        public IEditorView Create()
		{
			return new AlarmClassObjectEditorView();
		}

		public Boolean AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A type that also implements IAlarmClassTemplateObject is rejected here and accepted
			// by the template factory below, so no type matches both factories; the embedded
			// object types are not consulted.
			return typeof(IAlarmClassObject).IsAssignableFrom(objectType) && !(typeof(IAlarmClassTemplateObject).IsAssignableFrom(objectType));
		}
		#endregion

		#region IModelessEditorViewFactory Members

		public System.Drawing.Icon LargeIcon
		{
            // Both factories return the small icon as the large one, so no separate large image is
            // loaded.
            get { return SmallIcon; }
		}

        public System.Drawing.Icon SmallIcon
        {
            get { return Utils.GetIcon("AlarmClassSmall"); }
        }

        public string Description
        {
            get { return Strings.AlarmClassObjectEditor_Description; }
        }

        public string Name
        {
            get { return Strings.AlarmClassObject_Name; }
        }

		#endregion
	}

	[TypeGuid("{DF8BA1F9-8D8B-4BCB-B433-8A1BA59728EF}")]
    internal sealed class AlarmClassTemplateObjectViewFactory : IModelessEditorViewFactory
	{
		#region IModelessEditorViewFactory Members

		public IEditorView Create()
		{
			return new AlarmClassTemplateObjectEditorView();
		}

		public Boolean AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return typeof(IAlarmClassTemplateObject).IsAssignableFrom(objectType);
		}
		#endregion

		#region IModelessEditorViewFactory Members

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public Icon SmallIcon
        {
            get { return Utils.GetIcon("AlarmClassTemplateSmall"); }
        }

        public string Description
        {
            get { return Strings.AlarmClassTemplateObjectEditor_Description; }
        }

        public string Name
        {
            get { return Strings.AlarmClassTemplateObject_Name; }
        }

		#endregion
	}

}
