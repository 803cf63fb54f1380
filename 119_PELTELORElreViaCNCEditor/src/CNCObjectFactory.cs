using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Used to create a new CNCObject-Instance.
	/// </summary>
	/// <remarks>Needed to instatiate an CNCObject as a possibility via Pou-Editor-Dialog.</remarks>
	[TypeGuid("{D0395884-BF1B-498b-A8B1-B6216B403120}")]
    public class CNCObjectFactory : IObjectFactory
	{
		#region IObjectFactory Members
		/// <summary>
		/// Factory the POU dialog uses to offer and create CNC objects; the wizard page supplies
		/// source type, compile mode and the pool setting.
		/// </summary>
		public Type ObjectType
		{
			get { return typeof(CNCObject); }
		}

		/// <summary>
		/// Name of the CNCObject
		/// </summary>
		public string Name
		{
			get { return Strings.CNCObjectName; }
		}

		public string Description
		{
			get { return Strings.CNCObjectDescription; }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return null; }
		}

		public Icon SmallIcon
		{
			get { return MiscHelpers.LoadIcon("CNCObjectSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get { return MiscHelpers.LoadIcon("CNCObjectLarge.ico"); }
		}

		public string ObjectBaseName
		{
			get { return "CNC"; }
		}

		private CNCWizardPage _wizard;
		/// <summary>
		/// Created lazily and then reused, so WizardPage, ObjectNameControl and Create all read the
		/// same page instance.
		/// </summary>
		private CNCWizardPage Wizard
		{
			get
			{
				if (_wizard == null)
				{
					_wizard = new CNCWizardPage();
				}

				return _wizard;
			}
		}

		/// <summary>
		/// Specific wizard page, used in PouDialog (ElreVia)
		/// </summary>
		/// <remarks>See Help for integration with PouEditor.</remarks>
		public Control WizardPage
		{
			get { return Wizard; }
		}
		/// <summary>
		/// Object name control, used in PouDialog (ElreVia)
		/// </summary>
		/// <remarks>See Help for integration with PouEditor.</remarks>
		public Control ObjectNameControl
		{
			get { return Wizard.NameControl; }
		}

		/// <summary>
		/// Returns the Namespace-Guid of the CNCObject from CNCObject.cs-file.
		/// </summary>
		public Guid Namespace
		{
			get { return CNCObject.NamespaceGuid; }
		}

		/// <summary>
		/// Proof-method, whether a parent for creation assigned or not.
		/// </summary>
		/// <remarks>If no parent was assigned to the new CNCObject, the interface Pool has to be considered. 
		/// This means, if the CNCObject is used in a pool, the 'in interface pool-checkbox' (wizard) has to be activated, otherwise an exception is generated, if this CNCObject is used in another POU</remarks>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent means the object is created outside any application, so the wizard is
			// told it goes into the POU pool before acceptance is decided.
			Wizard.SetInPOUPool(parentObject == null);
			return Common.AcceptsParentObject(parentObject);
		}

		/// <summary>
		/// Creates a new CNCObject instance.
		/// </summary>
		/// <param name="stBatchArguments">Command-line parameters. Are not used here (b/c a POU never is created by inputting parameters (bat-file), but always via the PouDialog or TemplateManager).</param>
		/// <returns>Returns the created coComponent (instance).</returns>
		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public IObject Create()
		{
			// Create and ObjectCreated must run in pairs on this instance; a second Create before
			// ObjectCreated overwrites the stored mode.
			_compileMode = Wizard.CompileMode;	// store CNCCompileMode because Create isn't passed project handle or Guid
			return new CNCObject(Wizard.SourceType);
		}

		#endregion

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			IMetaObject cncProperty = null;

			try
			{
				// The object is taken for modification and, in the finally block, always written
				// back, even if setting the compile mode throws midway.
				cncProperty = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
				CNCProperty p = CNCProperty.GetCNCPropertyToModify(cncProperty);
				p.CompileMode = _compileMode;
			}
			finally
			{
				if (cncProperty != null)
				{
					APEnvironment.ObjectMgr.SetObject(cncProperty, true, null);
				}
			}
		}

		/// <summary>
		/// Default used if ObjectCreated runs without a prior Create.
		/// </summary>
		private CNCCompileMode _compileMode = CNCCompileMode.SMC_OUT_QUEUE;
	}
}
