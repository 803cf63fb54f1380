/*
 * Builds a one-column tree table that lists the object factories that can be offered for creating
 * objects, each as a root node with the factory's icon and name. The constructor adds the column
 * and then calls Refill. Refill creates each registered factory from its type GUID, filters it
 * through IsUsableFactory, sorts the list by name and flags runs of equal names so those entries
 * also show the factory's class name. A factory is usable when its object type is not a device,
 * project-info or data-source object, and its wizard either holds no input control except the name
 * control or the factory implements IObjectFactory2. ObjectFactoryNode keeps the wizard page and
 * name control only for factories that need the full wizard.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ControlsContrib.Controls;

namespace PELTELOR.ElreVia.TMObjects
{
	/// <summary>
	/// Summary description for ObjectFactoriesModel.
	/// </summary>
	internal class ObjectFactoriesModel : AbstractTreeTableModel
	{
		public ObjectFactoriesModel()
		{
			UnderlyingModel.AddColumn(
				"",
				HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			// The column added above is index 0, the only index that ObjectFactoryNode.GetValue
			// accepts.
			Refill();
		}

        private void Refill()
		{
            var lst = new List<ObjectFactoryNode>();
            foreach (var fact in APEnvironment.ObjectMgr.ObjectFactoryManager.Factories)
            {
                // A factory whose type GUID comes back empty is skipped. For every other factory,
                // a new instance is created from the GUID instead of using the listed object.
                Guid guidFact = Utilities.TypeGuidFromPublicObject(fact);
                if (guidFact != Guid.Empty)
                {
                    var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(guidFact);
                    if(IsUsableFactory(factory, out var bNameControlOnly, out var bFixedName))
                    {
                        lst.Add(new ObjectFactoryNode(factory, bNameControlOnly, bFixedName));
                    }
                }
            }
            // Sorting puts equal names next to each other, which MarkDuplicateFactories relies on
            // because it only compares neighbours.
            lst.Sort(CompareNodesByName);
            MarkDuplicateFactories(lst);

            foreach (var node in lst)
            {
                UnderlyingModel.AddRootNode(node);
            }
        }

        private int CompareNodesByName(ObjectFactoryNode node1, ObjectFactoryNode node2)
        {
            return String.Compare(node1.Factory.Name, node2.Factory.Name);
        }

        private void MarkDuplicateFactories(List<ObjectFactoryNode> lst)
        {
            Debug.Assert(lst != null);
            // Each pass finds a run of equal adjacent names, marks every member of a run of two or
            // more, and jumps inx to the end of the run. For names A, B, B, B, C: at inx 1,
            // inxLast walks to 3, indices 1 to 3 get the flag, inx is set to 3, and the loop moves
            // on to C. An entry with a unique name keeps the flag false.
            for (int inx = 0; inx < lst.Count; inx++)
            {
                string sName = lst[inx].Factory.Name;
                int inxLast = inx;
                while (inxLast < lst.Count - 1 && lst[inxLast + 1].Factory.Name == sName)
                {
                    ++inxLast;
                }
                for (int inxMark = inx; inxMark < inxLast; inxMark++)
                {
                    lst[inxMark].ShowFactoryName = true;
                    lst[inxMark + 1].ShowFactoryName = true;
                }
                inx = inxLast;
            }
        }

        private bool IsUsableFactory(IObjectFactory factory, out bool bNameControlOnly, out bool bFixedName)
        {
            // Both out flags start false, so an excluded factory reports false for both. The
            // name-only test runs first, so a factory that passes it is accepted even if it does
            // not implement IObjectFactory2.
            bNameControlOnly = false;
            bFixedName = false;
            if (! IsExludedFactory(factory))
            {
                if (IsNameControlOnlyFactory(factory, out bFixedName))
                {
                    bNameControlOnly = true;
                    return true;
                }
                if (factory is IObjectFactory2)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsFixedNameObjectFactory(Control wizard, Control nameControl)
        {
            // A missing wizard or name control counts as a fixed name. Otherwise the name is fixed
            // when the name control is hidden, disabled, or a read-only TextBox.
            if (wizard == null || nameControl == null)
            {
                return true;
            }
            return !nameControl.Visible || !nameControl.Enabled || IsReadOnlyTextBox(nameControl);
        }

        private bool IsExludedFactory(IObjectFactory factory)
        {
            // The test uses assignability, so object types that derive from these interfaces are
            // excluded as well.
            if (typeof(IDeviceObject).IsAssignableFrom(factory.ObjectType))
            {
                return true;
            }
            if (typeof(IProjectInfoObject).IsAssignableFrom(factory.ObjectType))
            {
                return true;
            }
            if (typeof(IDataSourceObject).IsAssignableFrom(factory.ObjectType))
            {
                return true;
            }
            return false;
        }

        private bool IsNameControlOnlyFactory(IObjectFactory factory, out bool bFixedNameFactory)
        {
            bFixedNameFactory = false;
            // Reading the wizard or the name control may throw. Any exception is written to debug
            // output with its line breaks turned into spaces, and the factory counts as not
            // name-only. IsUsableFactory can still accept it through IObjectFactory2.
            try
            {
                var wizard = factory.WizardPage;
                // Factories with no wizard only use ObjectNameControl
                if (wizard == null)
                {
                    bFixedNameFactory = true;
                    return true;
                }
                var nameControl = factory.ObjectNameControl;
                // With a wizard but no name control, the factory is not name-only. It may still be
                // accepted as an IObjectFactory2.
                if (nameControl == null)
                {
                    return false;
                }
                // The fixed-name flag is set before the structure check, so it is passed on even
                // when the wizard has other inputs and the factory is accepted through
                // IObjectFactory2.
                bFixedNameFactory = IsFixedNameObjectFactory(wizard, nameControl);
                return WizardHasOnlyNameControl(wizard, nameControl);
            }
            catch (Exception ex)
            {
                Debug.Write($"Invalid object factory ({factory.Name}):\r\n" +
                    ex.ToString().Replace('\r', ' ').Replace('\n', ' '));
                return false;
            }
        }

        private bool WizardHasOnlyNameControl(Control control, Control nameControl)
        {
            Debug.Assert(control != null);
            Debug.Assert(nameControl != null);
            bool bNameControlFound = false;
            // Only the wizard's children are searched, so the type of the wizard control itself
            // does not matter.
            foreach (Control subControl in control.Controls)
            {
                if (HasInputControlsExceptName(subControl, nameControl, ref bNameControlFound))
                {
                    return false;
                }
            }
            return true;
        }

        private bool HasInputControlsExceptName(Control control, Control nameControl, ref bool bNameControlFound)
        {
            // The name control is matched once, and none of its children are searched. After the
            // flag is set, a later control equal to it would be judged like any other control.
            if (!bNameControlFound && control == nameControl)
            {
                bNameControlFound = true;
                return false;
            }
            // A control that is not a known label or container type counts as input. Container
            // types fall through to the recursion below, so input controls nested inside panels or
            // tabs are still found.
            if (IsInputControl(control))
            {
                return true;
            }
            foreach (Control subControl in control.Controls)
            {
                if (HasInputControlsExceptName(subControl, nameControl, ref bNameControlFound))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsInputControl(Control control)
        {
            Debug.Assert(control != null);
            // Only these layout and label types count as non-input. Any other control, such as a
            // Button or CheckBox, makes the wizard more than a name-only page.
            if (control is Label ||
                control is GroupBox ||
                control is Panel ||
                control is SplitContainer ||
                control is PELTELOR.ElreVia.ControlsContrib.Controls.TabControl ||
                control is System.Windows.Forms.TabControl)
            {
                return false;
            }
            return true;
        }

        private bool IsReadOnlyTextBox(Control control)
        {
            Debug.Assert(control != null);
            return control is TextBox textBox && textBox.ReadOnly;
        }
	}

	/// <summary>
	/// Summary description for ObjectFactoryNode.
	/// </summary>
	internal class ObjectFactoryNode : FlatTreeTableNodeBase
	{
		private IObjectFactory _factory;
        private bool _bNameControlOnly;
        private Control _wizardPage;
        private Control _nameControl;
        private bool _bShowFactoryName;
        private bool _bFixedName;
		
		public ObjectFactoryNode(IObjectFactory factory, bool bNameControlOnly, bool bFixedName)
		{
			// For a name-only factory the wizard and name control are never read, so WizardPage
			// and NameControl return null.
			_factory = factory ?? throw new ArgumentNullException(nameof(factory));
            _bNameControlOnly = bNameControlOnly;
            _bFixedName = bFixedName;
            if (!_bNameControlOnly)
            {
                _wizardPage = factory.WizardPage;
                _nameControl = factory.ObjectNameControl;
            }
        }

        public Control WizardPage
        {
            get
            {
                return _wizardPage;
            }
        }

        public Control NameControl
        {
            get
            {
                return _nameControl;
            }
        }

        public bool FixedName
        {
            get
            {
                return _bFixedName;
            }
        }

        public IObjectFactory Factory
        {
            get
            {
                return _factory;
            }
        }

		public bool ShowFactoryName {
			get
            {
                return _bShowFactoryName;
            }
			set
            {
                _bShowFactoryName = value;
            }
		}

        public bool NameControlOnly
        {
            get
            {
                return _bNameControlOnly;
            }
        }

		/// <summary>
		/// The icon is converted to a bitmap when there is one; otherwise null is passed in as the
		/// image.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
            if (nColumnIndex == 0)
            {
                return new IconLabelTreeTableViewCellData(
                    _factory.SmallIcon?.ToBitmap(),
                    Name);
            }
            throw new IndexOutOfRangeException("An invalid column index is accessed");
        }

		private string Name {
			get
            {
                // Factories that share a display name get the runtime class name of the factory
                // appended in parentheses, so the entries can be told apart.
                if (_bShowFactoryName)
                {
                    return string.Format("{0} ({1})", _factory.Name, _factory.GetType().Name);
                }
                return _factory.Name;
            }
		}
	}
}
