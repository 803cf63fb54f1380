using System;
using System.Collections.Generic;
using System.Text;

using System.Drawing;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Objects;

using System.Diagnostics;
using PELTELOR.ElreVia.Refactoring;
using System.Windows.Forms;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.GVLObject
{
	[TypeGuid("{ED461AC2-3299-4262-8283-899C520663A6}")]
	[StorageVersion("3.4.4.20")]
	public class PersVariable : GenericObject2
	{
		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("sourcepos")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private string _sourcePosition;

		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue((short) 1)]
		[DefaultSerializationAttribute("sourceposoffset")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private short _sourcePositionOffset;

		/// <summary>
		/// Attributes and their values are copied when the object is duplicated. The other fields
		/// use DuplicationMethod.Ignore and are not carried over.
		/// </summary>
		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("attributes")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string[] _attributes;

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("attvalue")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string[] attrToSave
		{
			get
			{
				// Serialization gets a fresh array, so later changes to AttributesValue do not
				// alter what was already written.
				return _attributesValue.ToArray();
			}
			set
			{
				// Appends to the current list instead of replacing it. The list starts empty on a
				// new instance, so loading restores the stored values in their stored order.
				_attributesValue.AddRange(value);
			}
		}

		private List<string> _attributesValue = new List<string>();

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("init")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private string _initial;

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("name")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private string _name;

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("type")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private string _type;

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("addr")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private string _address;

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("comment")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private string _comment;

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("typeUserdef")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private string _typeUserdef;

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("TypeSize")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private int _typesize;

		[StorageVersion("3.4.4.20")]
		[DefaultSerializationAttribute("TypeCRC")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private uint _typeCRC;

		/// <summary>
		/// The version range lists which storage versions carry this field. Where it is missing,
		/// StorageDefaultValue supplies false.
		/// </summary>
		[StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
		[StorageDefaultValue(false)]
		[DefaultSerializationAttribute("DummyVar")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private bool _bDummyVar;

		[StorageVersion("3.4.5.61-3.4.999.999;3.5.4.0")]
		[DefaultSerializationAttribute("GapBefore")]
		[StorageDefaultValue((int) -1)]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private int _gapBefore;

		[StorageVersion("3.4.5.61-3.4.999.999;3.5.4.0")]
		[DefaultSerializationAttribute("CompiledTypeSize")]
		[StorageDefaultValue((int)-1)]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private int _compiledTypeSize;

		public PersVariable()
		{
			// These match the StorageDefaultValue attributes, so a new object starts out the same
			// as one loaded from data that lacks these fields. A value of -1 for GapBefore and
			// CompiledTypeSize is the initial value on both paths.
			_gapBefore = -1;
			_compiledTypeSize = -1;
			_sourcePositionOffset = 1;
		}

		public string SourcePosition
		{
			get
			{
				return _sourcePosition;
			}
			set
			{
				_sourcePosition = value;
			}
		}

		public short SourcePositionOffset
		{
			get
			{
				return _sourcePositionOffset;
			}
			set
			{
				_sourcePositionOffset = value;
			}
		}

		public int GapBefore
		{
			get
			{
				return _gapBefore;
			}
			set
			{
				_gapBefore = value;
			}
		}

		public int CompiledTypeSize
		{
			get
			{
				return _compiledTypeSize;
			}
			set
			{
				_compiledTypeSize = value;
			}
		}

		public string[] Attributes
		{
			get
			{
				return _attributes;
			}
			set
			{
				_attributes = value;
			}
		}

		public List<string> AttributesValue
		{
			get
			{
				return _attributesValue;
			}
			set
			{
				_attributesValue = value;
			}
		}

		public string Initial
		{
			get
			{
				return _initial;
			}
			set
			{
				_initial = value;
			}
		}
		
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
        
		public string Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		public string Address
		{
			get
			{
				return _address;
			}
			set
			{
				_address = value;
			}
		}

		public string Comment
		{
			get
			{
				return _comment;
			}
			set
			{
				_comment = value;
			}
		}

		public string TypeUserdef
		{
			get
			{
				return _typeUserdef;
			}
			set 
			{
				_typeUserdef = value;
			}
		}

		public int TypeSize
		{
			get
			{
				return _typesize;
			}
			set
			{
				_typesize = value;
			}
		}

		public uint TypeCRC
		{
			get
			{
				return _typeCRC;
			}
			set
			{
				_typeCRC = value;
			}
		}

		public bool DummyVar
		{
			get
			{
				return _bDummyVar;
			}
			set
			{
				_bDummyVar = value;
			}
		}
	}

	/// <summary>
	/// A factory class to create <see cref="IObject"/>s that hold persistent
	/// global variables.
	/// </summary>
	[TypeGuid("{509905c1-389c-4ab0-9409-f430cb10cffe}")]
	public class VarPersistentObjectFactory : IObjectFactory
	{
		#region IObjectFactory Members

		/// <summary>
		/// Implementation of the IObjectFactory.ObjectNameControl property.
		/// </summary>
		public System.Windows.Forms.Control ObjectNameControl
		{
			get 
			{ 
				// This comes from the shared wizard page instead of a separate control, so the
				// name typed there is the one used.
				return _wizardPage.ObjectNameControl; 
			}
		}

		/// <summary>
		/// Implementation of the IObjectFactory.LargeIcon property.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			// The same icon resource serves both the large and the small size.
			get { return SmallIcon; }
		}

        ///<summary>
        ///Implementation of the <see cref="P:PELTELOR.ElreVia.Core.Objects.IObjectFactory.Description"/> property.
        ///</summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GVLObjectDescription"); }
        }

		/// <summary>
		/// Implementation of the IObjectFactory.Namespace property.
		/// </summary>
		public System.Guid Namespace
		{
			get { return GVLObject.NamespaceGuid; }
		}

		/// <summary>
		/// Implementation of the IObjectFactory.ObjectBaseName property.
		/// </summary>
		public string ObjectBaseName
		{
			get { return "PersistentVars"; }
		}

		/// <summary>
		/// Implementation of the IObjectFactory.Create method that is used to create objects in batch mode.
		/// </summary>
		/// <param name="stBatchArguments">An array of zero or more string arguments as specified by the user as command parameter when creating objects
		/// in batch mode.</param>
		/// <returns>A reference to the newly created <see cref="IObject"/> or a null reference if the object could not be created.</returns>
		public IObject Create(string[] stBatchArguments)
		{
			// Batch arguments are ignored, so batch creation gives the same object as interactive
			// creation.
			return Create();
		}

		/// <summary>
		/// Implementation of the IObjectFactory.Create method used elsewhere
		/// </summary>
		/// <returns>A reference to the newly created <see cref="IObject"/> or a null reference if the object could not be created.</returns>
		public IObject Create()
		{
			VarPersistentObject objTo = new VarPersistentObject();
			// The cast below depends on this interface. The assertion is checked only in debug
			// builds, so in release builds a mismatch shows up as an InvalidCastException. The new
			// list starts as an empty global block marked PERSISTENT RETAIN, with a CRLF between
			// the two lines.
			Debug.Assert(objTo.Interface is ITextVarDeclObject);
			((ITextVarDeclObject)objTo.Interface).TextDocument.Text = "VAR_GLOBAL PERSISTENT RETAIN\r\nEND_VAR";
			return objTo;
		}

		/// <summary>
		/// Implementation of the IObjectFactory.ObjectCreated method.
		/// </summary>
		/// <param name="nProjectHandle">The handle to the project that now embeds the newly created object.</param>
		/// <param name="guidObject">The identifier of the object that has been created by the factory's Create method before.</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		/// <summary>
		/// Implementation of the IObjectFactory.Name property.
		/// </summary>
		public String Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PersistentObjectName"); }
		}

		/// <summary>
		/// Implementation of the IObjectFactory.SmallIcon property.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.GVLObject.Resources.Persistent.ico"); }
		}

		/// <summary>
		/// Implementation of the IObjectFactory.WizardPage property.
		/// </summary>
		public System.Windows.Forms.Control WizardPage
		{
			get
			{
				return _wizardPage;
			}
		}


		/// <summary>
		/// Implementation of the IObjectFactory.AcceptsParentObject method.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return CheckAcceptsParentObject(parentObject);
		}

		/// <summary>
		/// Actually checks, if a new object can be embedded into the given parent
		/// object.
		/// </summary>
		internal static bool CheckAcceptsParentObject(IObject parentObject)
		{
			// Only application objects can hold this list, and each may hold at most one, so a
			// null parent or a non-application parent is rejected. An application with no children
			// is accepted.
			if ((parentObject != null) &&
				(ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName)))
			{
				foreach (Guid guidObject in parentObject.MetaObject.SubObjectGuids)
				{
					IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidObject);

					// IsAssignableFrom also counts subclasses of VarPersistentObject, so an
					// existing derived list blocks a second one as well.
					if (typeof(VarPersistentObject).IsAssignableFrom(objectStub.ObjectType))
						return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Implementation of IObjectFactory.ObjectType.
		/// </summary>
		public System.Type ObjectType
		{
			get
			{
				return typeof(VarPersistentObject);
			}
		}

		/// <summary>
		/// Implementation of IObjectFactory.EmbeddedObjectTypes.
		/// </summary>
		public Type[] EmbeddedObjectTypes
		{
			get
			{
				return new System.Type[] { typeof(IVarDeclObject) };
			}
		}

		/// <summary>
		/// One wizard page exists per factory instance. WizardPage and ObjectNameControl both come
		/// from it, so the name control always belongs to the page that is shown.
		/// </summary>
		private GVLWizardPage _wizardPage = new GVLWizardPage();

		#endregion

	}
}
