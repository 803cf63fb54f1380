/*
 * Creates test table objects from batch argument arrays or from a wizard page, and converts
 * between the two forms. Index 0 holds the name and index 1 the testee; each later entry is
 * "input:variable:type" or "output:variable:type". Create() and ObjectCreated(int, Guid) first
 * turn the wizard page into such an array, so both the batch path and the wizard path parse
 * arguments through ConvertArguments. ObjectCreated then stores the parsed column lists through
 * the table column service under the new object's guid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestTableObject
{
	[TypeGuid("{b71a8181-ce71-4caf-a39e-9b8285f671cc}")]
	public class TestTableObjectFactory : IObjectFactory2
	{
		/// <summary>
		/// The page is built on first access, and that one instance serves WizardPage,
		/// ObjectNameControl and both conversions.
		/// </summary>
		private readonly Lazy<TestTableWizardPage> _wizardPage = new Lazy<TestTableWizardPage>();

		#region IObjectFactory2 Members

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}

		public IObject Create(string[] stBatchArguments)
		{
			// Name and testee are required; variable entries are optional.
			if (stBatchArguments == null || stBatchArguments.Length < 2)
				throw new ArgumentException("stBatchArguments");

			TestTableObject testTableObject = new TestTableObject();
			testTableObject.Name = stBatchArguments[0];
			testTableObject.Testee = stBatchArguments[1];

			IList<IVariableType> inputs, outputs;
			ConvertArguments(stBatchArguments, out inputs, out outputs);

			IVariableTypeMapping typeMapping = testTableObject.VariableTypeMapping;

			// Inputs are added before outputs whatever the argument order:
			// ["T","P","output:y:INT","input:x:BOOL"] gives x, then y.
			foreach (IVariableType variableType in inputs)
				typeMapping.Add(variableType);

			foreach (IVariableType variableType in outputs)
				typeMapping.Add(variableType);

			return testTableObject;
		}

		public IObject Create()
		{
			return Create(CreateBatchArgumentsFromWizardPage(WizardPage));
		}

		public string Description
		{
			get { return Properties.Resources.Factory_Description; }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return new Type[] { }; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Name
		{
			get { return Properties.Resources.Factory_Name; }
		}

		public Guid Namespace
		{
			get { return Common.GUID_POUNAMESPACE; }
		}

		public string ObjectBaseName
		{
			get { return Properties.Resources.Factory_BaseName; }
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(WizardPage));
		}

		public Control ObjectNameControl
		{
			get { return _wizardPage.Value.NameTextBox; }
		}

		public Type ObjectType
		{
			get { return typeof(TestTableObject); }
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return Properties.Resources.TestTableLogo;
			}
		}

		public Control WizardPage
		{
			get
			{
				return _wizardPage.Value;
			}
		}

		#endregion

		#region ObjManager IObjectFactory2 Members

		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
		{
			if (stsArguments == null || stsArguments.Length < 2)
				throw new ArgumentException("stsArguments");

			TestTableWizardPage page = (TestTableWizardPage)wizardPage;
			page.NameTextBox.Text = stsArguments[0];
			page.Testee = stsArguments[1];

			IList<IVariableType> inputs, outputs;
			ConvertArguments(stsArguments, out inputs, out outputs);
			page.SelectedInputs = inputs;
			page.SelectedOutputs = outputs;
		}

		public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			TestTableWizardPage page = (TestTableWizardPage)wizardPage;

			IList<IVariableType> inputs = page.SelectedInputs;
			IList<IVariableType> outputs = page.SelectedOutputs;

			// This is the list capacity: with two inputs and one output it is 2 + 2 + 1 = 5.
			int length = 2; // name and testee
			if (inputs != null)
				length += inputs.Count;
			if (outputs != null)
				length += outputs.Count;

			List<string> result = new List<string>(length);
			result.Add(page.NameTextBox.Text);
			result.Add(page.Testee);
			if (inputs != null)
				foreach (IVariableType variableType in inputs)
					result.Add(String.Format("input:{0}:{1}", variableType.Variable, variableType.Type));
			if (outputs != null)
				foreach (IVariableType variableType in outputs)
					result.Add(String.Format("output:{0}:{1}", variableType.Variable, variableType.Type));

			return result.ToArray();
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
		{
			if (stsArguments == null || stsArguments.Length < 2)
				throw new ArgumentException("stsArguments");

			IList<IVariableType> inputs, outputs;
			ConvertArguments(stsArguments, out inputs, out outputs);

			// Only the input and output columns are saved here; the name and testee are not used.
			APEnvironment.TableColumnService.SaveToOptions(guidObject, inputs, outputs);
		}

		static void ConvertArguments(string[] stsArguments, out IList<IVariableType> inputs, out IList<IVariableType> outputs)
		{
			inputs = new List<IVariableType>();
			outputs = new List<IVariableType>();

			// The loop starts at 2 to skip the name and the testee.
			for (int i = 2; i < stsArguments.Length; i++)
			{
				string[] stParts = stsArguments[i].Split(':');
				VariableType variableType = new VariableType();
				// An entry with fewer than three parts throws IndexOutOfRangeException before its
				// kind is checked.
				variableType.Variable = stParts[1];
				variableType.Type = stParts[2];

				// The comparison is exact and case-sensitive: "Input" falls to the default branch.
				switch (stParts[0])
				{
					case "input":
						inputs.Add(variableType);
						break;
					case "output":
						outputs.Add(variableType);
						break;
					default:
						// One bad entry aborts the whole conversion, so the caller gets no lists
						// at all.
						throw new InvalidOperationException(Strings.UnknownType);
				}
			}
		}
		#endregion
	}
}
