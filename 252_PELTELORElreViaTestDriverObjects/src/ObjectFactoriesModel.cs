/*
 * Builds a flat, one-column tree-table of the object factories whose objects can be created with
 * no wizard, a name-only wizard or a readable wizard page. Refill reads each registered factory's
 * TypeGuidAttribute, creates a fresh instance through the component manager and keeps it if
 * IsUsableFactory accepts it. Accepted factories become ObjectFactoryNode rows sorted by name, and
 * rows with the same name are flagged so their label also shows the factory's type name. Factories
 * for device, project info and data source objects are left out.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    internal class ObjectFactoriesModel
        : AbstractTreeTableModel
    {
        public ObjectFactoriesModel()
        {
            UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            Refill();
        }

        private void Refill()
        {
            List<ObjectFactoryNode> lstNodes = new List<ObjectFactoryNode>();

            foreach (IObjectFactory factory in APEnvironment.ObjectMgr.ObjectFactoryManager.Factories)
            {
                // TypeGuidFromPublicObject throws ArgumentException when a factory type lacks
                // TypeGuidAttribute, so such a factory aborts the whole refill instead of being
                // skipped.
                Guid guidFactory = TypeGuidFromPublicObject(factory);
                if (guidFactory != Guid.Empty)
                {
                    // A new instance is created from the type guid, so the wizard controls
                    // inspected here and cached in the node belong to this instance, not to the
                    // registered factory.
                    IObjectFactory reinstFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(guidFactory);
                    bool bNameControlOnly, bFixedName;
                    if (IsUsableFactory(reinstFactory, out bNameControlOnly, out bFixedName))
                    {
                        lstNodes.Add(new ObjectFactoryNode(reinstFactory, bNameControlOnly, bFixedName));
                    }
                }
            }

            // Sorting puts factories with equal names next to each other, which
            // MarkDuplicateFactories needs because it only compares neighbours.
            lstNodes.Sort(CompareNodesByName);
            MarkDuplicateFactories(lstNodes);

            foreach (ObjectFactoryNode node in lstNodes)
            {
                UnderlyingModel.AddRootNode(node);
            }
        }

        private Guid TypeGuidFromPublicObject(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            object[] attributes = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
            if (attributes.Length == 0)
                throw new ArgumentException(Strings.Error_ObjectIsNotPublic, "obj");

            return ((TypeGuidAttribute)attributes[0]).Guid;
        }

        private int CompareNodesByName(ObjectFactoryNode node1, ObjectFactoryNode node2)
        {
            return String.Compare(node1.Factory.Name, node2.Factory.Name);
        }

        /// <summary>
        /// This scans each run of equal names and flags every member of that run. For the names A,
        /// B, B, B, C: at i = 1 the inner loop advances to index 3 and flags indices 1, 2 and 3,
        /// then i jumps to 3 and the loop continues at 4. A name that appears once keeps its flag
        /// false.
        /// </summary>
        private void MarkDuplicateFactories(List<ObjectFactoryNode> lst)
        {
            for (int i = 0; i < lst.Count; ++i)
            {
                string stName = lst[i].Factory.Name;
                int nLastEqualIndex = i;

                for (; (nLastEqualIndex < lst.Count - 1) && (lst[nLastEqualIndex + 1].Factory.Name == stName); ++nLastEqualIndex)
                {
                    lst[nLastEqualIndex].ShowFactoryName = true;
                    lst[nLastEqualIndex + 1].ShowFactoryName = true;
                }

                i = nLastEqualIndex;
            }
        }

        /// <summary>
        /// Usable means not excluded and either wizard-less or name-only, or otherwise an
        /// IObjectFactory2 whose wizard page and name control can be read without throwing.
        /// </summary>
        private bool IsUsableFactory(IObjectFactory factory, out bool bNameControlOnly, out bool bFixedName)
        {
            bNameControlOnly = false;
            bFixedName = false;

            // The name-only test runs first. A factory with a null wizard page counts as
            // name-only, and its fixed-name flag stays false.
            if (!IsExludedFactory(factory))
            {
                if (IsNameControlOnlyFactory(factory, out bFixedName))
                {
                    bNameControlOnly = true;
                    return true;
                }
                else if ((factory is IObjectFactory2) && CanReadWizardControls(factory))
                {
                    return true;
                }
            }

            return false;
        }

        private bool CanReadWizardControls(IObjectFactory factory)
        {
            try
            {
                // The values are discarded; the reads only test whether the getters throw.
                Control wizard = factory.WizardPage;
                Control nameControl = factory.ObjectNameControl;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool IsFixedNameObjectFactory(Control wizard, Control nameControl)
        {
            // A missing wizard or name control is treated as a fixed name.
            if ((wizard == null) || (nameControl == null))
            {
                return true;
            }

            // The name counts as fixed when its control is hidden, disabled or a read-only
            // TextBox.
            return !nameControl.Visible || !nameControl.Enabled || IsReadOnlyTextBox(nameControl);
        }

        /// <summary>
        /// IsAssignableFrom also matches derived and implementing types, so every object type under
        /// these interfaces is excluded.
        /// </summary>
        private bool IsExludedFactory(IObjectFactory factory)
        {
            //We don't support these object factories because they need special creation dialogs that we don't want to support at the moment.
            if (typeof(IDeviceObject).IsAssignableFrom(factory.ObjectType)) { return true; }
            if (typeof(IProjectInfoObject).IsAssignableFrom(factory.ObjectType)) { return true; }
            if (typeof(IDataSourceObject).IsAssignableFrom(factory.ObjectType)) { return true; }

            return false;
        }

        private bool IsNameControlOnlyFactory(IObjectFactory factory, out bool bFixedNameFactory)
        {
            bFixedNameFactory = false;
            try
            {
                Control wizard = factory.WizardPage;

                // With no wizard page there is nothing else to fill in, so the factory is
                // name-only even without a name control.
                if (wizard == null) 
                    return true;

                Control nameControl = factory.ObjectNameControl;

                // Without NameControl it's a wrong factory.
                if (nameControl == null)
                    return false;

                // The fixed-name flag is set before the only-name check. It therefore reaches the
                // caller even when this method returns false and the factory is later accepted as
                // a full wizard factory.
                bFixedNameFactory = IsFixedNameObjectFactory(wizard, nameControl);

                return WizardHasOnlyNameControl(wizard, nameControl);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only the wizard's descendants are checked, not the wizard itself. The result is true
        /// when no input control other than the name control is found anywhere below it.
        /// </summary>
        private bool WizardHasOnlyNameControl(Control control, Control nameControl)
        {
            bool bNameControlFound = false;

            foreach (Control ctrl in control.Controls)
            {
                if (HasInputControlsExceptName(ctrl, nameControl, ref bNameControlFound))
                {
                    return false;
                }
            }

            return true;
        }

        private bool HasInputControlsExceptName(Control control, Control nameControl, ref bool bNameControlFound)
        {
            // The first time the name control is reached it is exempted, and its own children are
            // not visited.
            if (!bNameControlFound && (control == nameControl))
            {
                bNameControlFound = true;
                return false;
            }

            // Layout containers are not input controls, but the loop below still searches their
            // children for inputs.
            if (IsInputControl(control))
            {
                return true;
            }

            foreach (Control ctrl in control.Controls)
            {
                if (HasInputControlsExceptName(ctrl, nameControl, ref bNameControlFound))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Labels, group boxes, panels, split containers and both tab control types count as
        /// layout. Any other control, including a plain Button, counts as input and stops the
        /// factory from being treated as name-only.
        /// </summary>
        private bool IsInputControl(Control control)
        {
            //Skip these controls because they are not considered to be a part of the usual layout -> we don't want to have them in the test object configuration.
            if ((control is System.Windows.Forms.Label) || (control is System.Windows.Forms.GroupBox) ||
                (control is System.Windows.Forms.Panel) || (control is System.Windows.Forms.SplitContainer) ||
                (control is ElreVia.ControlsContrib.Controls.TabControl) || (control is System.Windows.Forms.TabControl))
            {
                return false;
            }

            //Everything else is an input candidate.
            return true;
        }

        private bool IsReadOnlyTextBox(Control control)
        {
            return (control is TextBox) && ((TextBox)control).ReadOnly;
        }
    }

    internal class ObjectFactoryNode
        : FlatTreeTableNodeBase
    {
        private IObjectFactory _factory;
        private bool _bNameControlOnly;
        private Control _wizardPage;
        private Control _nameControl;
        private bool _bShowFactoryName;
        private bool _bFixedName;

        /// <summary>
        /// Nodes for name-only factories leave WizardPage and NameControl null.
        /// </summary>
        public ObjectFactoryNode(IObjectFactory factory, bool bNameControlOnly, bool bFixedName)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");

            _factory = factory;
            _bNameControlOnly = bNameControlOnly;
            _bFixedName = bFixedName;

            if (!_bNameControlOnly)
            {
                // The controls are read once here, so later calls to WizardPage and NameControl
                // return these same objects.
                _wizardPage = factory.WizardPage;
                _nameControl = factory.ObjectNameControl;
            }
        }

        public Control WizardPage
        {
            get { return _wizardPage; }
        }
        public Control NameControl
        {
            get { return _nameControl; }
        }
        public bool FixedName
        {
            get { return _bFixedName; }
        }

        public IObjectFactory Factory
        {
            get { return _factory; }
        }

        public bool ShowFactoryName
        {
            get { return _bShowFactoryName; }
            set { _bShowFactoryName = value; }
        }

        public bool NameControlOnly
        {
            get { return _bNameControlOnly; }
        }

        public override object GetValue(int nColumnIndex)
        {
            // Only column 0 exists, matching the single column added in the model's constructor.
            if (nColumnIndex != 0)
            {
                throw new IndexOutOfRangeException("An invalid column index is accessed");
            }

            // The icon is converted to a new bitmap on each call; a factory without an icon gets a
            // null image.
            return new IconLabelTreeTableViewCellData(_factory.SmallIcon != null ? _factory.SmallIcon.ToBitmap() : null, Name);
        }

        private string Name
        {
            get
            {
                if (_bShowFactoryName)
                {
                    // A factory named "X" whose class is XFactory is shown as "X (XFactory)" when
                    // its name is duplicated.
                    return string.Format("{0} ({1})", _factory.Name, _factory.GetType().Name);
                }

                return _factory.Name;
            }
        }
    }

    /// <summary>
    /// Base for leaf rows: no parent, no children and read-only unless a subclass overrides
    /// IsEditable and SetValue.
    /// </summary>
    internal abstract class FlatTreeTableNodeBase
        : ITreeTableNode
    {
        #region ITreeTableNode Members

        public abstract object GetValue(int nColumnIndex);

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public virtual void SetValue(int nColumnIndex, object value)
        {
            throw new Exception("This node is readonly.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("This node does not have children");
        }

        #endregion
    }
}
