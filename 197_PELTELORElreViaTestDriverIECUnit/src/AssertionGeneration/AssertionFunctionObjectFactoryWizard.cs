/*
 * A user control that gathers the inputs for a new assertion function: a datatype, an assertion
 * type, a value- or array-based implementation, and two generation options. Whenever the datatype,
 * assertion type or implementation choice changes, it rebuilds the read-only function name from a
 * format schema. A button fills the datatype from the input assistant. Validate rejects a blank
 * datatype or assertion type, and the properties hand the current control values to the caller.
 */
using System.Windows.Forms;

#region ElreVia namespaces used

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestDriverIECUnitTest;

#endregion

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.AssertionGeneration
{
	public partial class AssertionFunctionObjectFactoryWizard : UserControl, IAssertionFunctionFactoryArguments, IValidateableControl
	{
		public AssertionFunctionObjectFactoryWizard()
		{
			InitializeComponent();

			FinalizeInitialization();
		}

		private void FinalizeInitialization()
		{
			m_cbImplementationType.Items.Add(Strings.Dialog_AddAssertFunction_Type_ValueBased);
			m_cbImplementationType.Items.Add(Strings.Dialog_AddAssertFuntion_Type_ArrayBased);
			// The handlers are attached after this selection, so it does not raise a name rebuild
			// and the name box stays empty until the first edit.
			m_cbImplementationType.SelectedIndex = 0;

			btnInputAssistant.Click += new System.EventHandler(BtnInputAssistant_Click);
			tbDatatype.TextChanged += NameParameter_Changed;
			tbAssertType.TextChanged += NameParameter_Changed;
			m_cbImplementationType.SelectedIndexChanged += NameParameter_Changed;
		}

		void NameParameter_Changed(object sender, System.EventArgs e)
		{
			string nameSchema = ImplementationType == AssertionFunctionType.ValueBased ? Strings.AssertFuncValueBased_NameSchema : Strings.AssertFuncArrayBased_NameSchema;
			// Spaces are stripped so the datatype fits into the name, e.g. "ARRAY [1..3] OF INT"
			// becomes "ARRAY[1..3]OFINT".
			string datatypeText = tbDatatype.Text.Replace(" ", "");

			// The schema gets the datatype as its first argument and the assertion type as its
			// second.
			tbFuncName.Text = string.Format(nameSchema, datatypeText, tbAssertType.Text);
		}

		private void BtnInputAssistant_Click(object sender, System.EventArgs e)
		{
			InputAssistant.IInputAssistantService service = APEnvironment.CreateInputAssistantService();
			var handle = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;
			var category = new InputAssistant.IInputAssistantCategory[] { APEnvironment.CreateStandardTypesInputAssistantCategory(), APEnvironment.CreateStructuredTypesInputAssistantCategory() };
			string pseudoCode = service.Invoke(category, null, null, null, null, null, handle, System.Guid.Empty, this);

			// A null or empty result leaves the datatype already typed unchanged.
			if (!string.IsNullOrEmpty(pseudoCode))
			{
				tbDatatype.Text = pseudoCode;
			}
		}

		/// <summary>
		/// The datatype is checked before the assertion type, so only the first blank field is
		/// reported and focused through failedControl.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			if (string.IsNullOrWhiteSpace(tbDatatype.Text))
			{
				failedControl = tbDatatype;
				stMessage = Strings.Error_AssertWizard_DatatypeMayNotBeEmpty;
				return false;
			}

			if(string.IsNullOrWhiteSpace(tbAssertType.Text))
			{
				failedControl = tbAssertType;
				stMessage = Strings.Error_AssertWizard_TypeOfAssertionMayNotBeEmpty;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the control that is used to specify the name of the object. Providing this control is mandatory.
		/// </summary>
		public Control ObjectNameControl
		{
			get { return tbFuncName; }
		}

		/// <summary>
		/// Gets the name of the to be created object.
		/// </summary>
		public string AssertionFunctionName
		{
			get { return ObjectNameControl.Text; }
		}

		public string Datatype
		{
			get { return tbDatatype.Text; }
		}

		public string AssertType
		{
			get { return tbAssertType.Text; }
		}

		public AssertionFunctionType ImplementationType
		{
			get
			{
				switch (m_cbImplementationType.SelectedIndex)
				{
					case 0:
						return AssertionFunctionType.ValueBased;
					case 1:
						return AssertionFunctionType.ArrayBased;
				}

				// Any other index, such as -1 when nothing is selected, falls back to ValueBased.
				return AssertionFunctionType.ValueBased;
			}
		}
		
		public bool AddImplementationTemplate
		{
			get { return m_cbGenerateTemplate.Checked; }
		}

		public bool AddExplanatoryComments
		{
			get { return m_cbGenerateComments.Checked; }
		}
	}
}
