/*
 * Modal WinForms dialog that embeds an object factory's wizard page so the user can name and
 * create a new object in the project structure. Init must run before the dialog is shown: it
 * resolves the primary project's structure and the parent node, proposes a unique name and fills
 * the header from the factory. The Add button validates the factory when it supports validation
 * and rejects a name that is already taken. It then optionally creates the object and opens its
 * editor, and closes with OK. The _allowClose flag is read in OnClosing and keeps the dialog open
 * after a rejected Add.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Utilities.Properties;

namespace ALDARIO.Combivis.Utilities.ObjectFactoryDialog
{
    [TypeGuid("{BA3CF574-B098-489E-8EC3-A396C2FA2D4D}")]
    public class ALDARIOObjectFactoryDialog : Form, IKEBObjectFactoryDialog
    {
        /// <summary>
        /// Provides the created object, the wizard page, the name control, the icon, the
        /// description and the namespace used for name checks.
        /// </summary>
        private IObjectFactory _factory;
        /// <summary>
        /// When false, Add only validates and closes, AddedIPSNode stays null, and creating the
        /// object is left to the caller.
        /// </summary>
        private bool _addObject;
        /// <summary>
        /// Only takes effect when the object was actually added by addObject.
        /// </summary>
        private bool _openEditor;
        /// <summary>
        /// buttonAdd is given DialogResult.Cancel in InitializeComponent, so clicking it starts a
        /// close; OnClosing cancels that close while this flag is false.
        /// </summary>
        private bool _allowClose = true;
        private Guid _parentObjectGuid = Guid.Empty;
        /// <summary>
        /// Null means the object is added directly to the project structure rather than below a
        /// node.
        /// </summary>
        private IPSNode _parentNode;
        private IProjectStructure _projectStructure;

        private System.ComponentModel.IContainer components;
        private Panel panelHeader;
        private Panel panelFactory;
        private Label labelDivider1;
        private Label labelDivider2;
        private Label labelDescription;
        private PictureBox pictureBoxIcon;
        private Button buttonAdd;
        private Button buttonCancel;

        public ALDARIOObjectFactoryDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the factory's object under _parentNode or to the structure root, using a new Guid
        /// and the text of the name control. If the first AddNode throws InvalidOperationException,
        /// the same add is repeated once with a fresh Guid; a second failure propagates.
        /// OperationCanceledException, including one from Create, is swallowed and leaves
        /// AddedIPSNode as it was.
        /// </summary>
        private void addObject()
        {
            try
            {
                var proposedObject = _factory.Create();

                try
                {
                    if (_parentNode != null)
                    {
                        AddedIPSNode = _parentNode.AddNode(Guid.NewGuid(), proposedObject, _factory.ObjectNameControl.Text, -1);
                    }
                    else
                    {
                        AddedIPSNode = _projectStructure.AddNode(Guid.NewGuid(), proposedObject, _factory.ObjectNameControl.Text);
                    }
                }
                catch (InvalidOperationException)
                {
                    // Retry with the same object and name and a newly generated node Guid.
                    if (_parentNode != null)
                    {
                        AddedIPSNode = _parentNode.AddNode(Guid.NewGuid(), proposedObject, _factory.ObjectNameControl.Text, -1);
                    }
                    else
                    {
                        AddedIPSNode = _projectStructure.AddNode(Guid.NewGuid(), proposedObject, _factory.ObjectNameControl.Text);
                    }
                }

                if (_openEditor && AddedIPSNode != null)
                {
                    // The editor is opened on the object stub found in the primary project by the
                    // new node's object Guid.
                    var adddedIPSObject = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, AddedObjectGuid);
                    APEnvironment.Frame.OpenEditorView(adddedIPSObject, Guid.Empty, String.Empty);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// check, whether there is already an object with the same name at the parent position 
        /// </summary>
        private string getUniqueProposedName(string proposedName, out Guid conflictingObjectGuid)
        {
            // Climbs past folder nodes to the nearest non-folder ancestor, because names are
            // checked there. For example, a parent folder F inside a folder G at the root climbs
            // to null, and the check then runs at project-structure level.
            IPSNode parentFolder = _parentNode;
            while (parentFolder != null && parentFolder.IsFolder)
            {
                parentFolder = parentFolder.ParentNode;
            }

            if (parentFolder != null)
            {
                return parentFolder.GetUniqueName(_factory.Namespace, proposedName, out conflictingObjectGuid);
            }

            return _projectStructure.GetUniqueName(_factory.Namespace, proposedName, out conflictingObjectGuid);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Runs for every close request, including the automatic one started by buttonAdd, and
            // cancels it unless _allowClose is set.
            e.Cancel = !_allowClose;
            base.OnClosing(e);
        }

        /// <summary>
        /// The order is: factory validation, then the name-conflict check, then optional creation.
        /// Each rejection shows an error and clears _allowClose so the dialog stays open.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            Guid conflictingGuid;
            string firstDefaultName;
            string checkResult;
            if (_factory is IValidateableControl)
            {
                IValidateableControl validatableFactory = (IValidateableControl)_factory;
                string invalidText = String.Empty;
                Control invalidControl = _factory.WizardPage;
                // Validate can replace both the message and the control to focus; the wizard page
                // is the default focus target.
                if (!validatableFactory.Validate(ref invalidText, ref invalidControl))
                {
                    ALDARIODialogs.ShowMessage(APEnvironment.FrameForm, invalidText, ALDARIODialogImage.Error);
                    invalidControl.Focus();
                    _allowClose = false;
                    return;
                }
            }

            firstDefaultName = _factory.ObjectNameControl.Text;
            // A name is accepted only if GetUniqueName returns it unchanged; any different string
            // means another object already uses it at that position.
            if ((checkResult = getUniqueProposedName(firstDefaultName, out conflictingGuid)) != firstDefaultName)
            {
                ALDARIODialogs.ShowMessage(Resources.rsObjectWithNameAlreadyExisting, ALDARIODialogImage.Error);
                _allowClose = false;
                return;
            }

            if (_addObject)
            {
                addObject();
            }

            // Setting DialogResult to OK overrides the Cancel result that the button itself set.
            _allowClose = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Re-enables closing, which may have been blocked by an earlier rejected Add.
            _allowClose = true;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Requires an open primary project, because its handle is dereferenced. An empty proposed
        /// name falls back to the factory's base name. The proposal is made unique here, so the
        /// default name passes the Add check unless the user changes it.
        /// </summary>
        public void Init(IObjectFactory factory, string proposedName = "", Guid parentObjectGuid = default(Guid), bool addAutomatically = false, bool openEditor = false)
        {
            _factory = factory;
            _parentObjectGuid = parentObjectGuid;
            _addObject = addAutomatically;
            _openEditor = openEditor;

            _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            _parentNode = _projectStructure.FindNode(_parentObjectGuid, true);

            proposedName = String.IsNullOrEmpty(proposedName) ? _factory.ObjectBaseName : proposedName;
            Guid conflictingGuid;
            proposedName = getUniqueProposedName(proposedName, out conflictingGuid);

            // The factory's wizard page is embedded into panelFactory.
            panelFactory.Controls.Add(_factory.WizardPage);
            pictureBoxIcon.Image = _factory.LargeIcon.ToBitmap();
            labelDescription.Text = _factory.Description;
            Text = String.Format(Resources.rsAddObject_0_, _factory.Name);

            _factory.ObjectNameControl.Text = proposedName;
            // Selecting all the text means the user's first keystroke replaces the proposed name.
            if (_factory.ObjectNameControl is TextBox)
            {
                ((TextBox)_factory.ObjectNameControl).SelectAll();
            }

            _factory.ObjectNameControl.Focus();
            _factory.ObjectNameControl.Select();
        }

        /// <summary>
        /// Valid only after an object was added: it reads AddedIPSNode, which is null otherwise.
        /// </summary>
        public Guid AddedObjectGuid
        {
            get
            {
                return AddedIPSNode.ObjectGuid;
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to Form.ShowDialog with the given owner.
        /// </summary>
        DialogResult IKEBObjectFactoryDialog.ShowDialog(IWin32Window parent)
        {
            return ShowDialog(parent);
        }

        /// <summary>
        /// Set only by addObject.
        /// </summary>
        public IPSNode AddedIPSNode { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ALDARIOObjectFactoryDialog));
            panelHeader = new Panel();
            labelDescription = new Label();
            pictureBoxIcon = new PictureBox();
            panelFactory = new Panel();
            labelDivider1 = new Label();
            labelDivider2 = new Label();
            buttonCancel = new Button();
            buttonAdd = new Button();
            panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxIcon).BeginInit();
            SuspendLayout();
            // 
            // panelHeader
            // 
            panelHeader.BackColor = System.Drawing.SystemColors.ControlLightLight;
            panelHeader.Controls.Add(labelDescription);
            panelHeader.Controls.Add(pictureBoxIcon);
            resources.ApplyResources(panelHeader, "panelHeader");
            panelHeader.Name = "panelHeader";
            // 
            // labelDescription
            // 
            resources.ApplyResources(labelDescription, "labelDescription");
            labelDescription.Name = "labelDescription";
            // 
            // pictureBoxIcon
            // 
            resources.ApplyResources(pictureBoxIcon, "pictureBoxIcon");
            pictureBoxIcon.Name = "pictureBoxIcon";
            pictureBoxIcon.TabStop = false;
            // 
            // panelFactory
            // 
            resources.ApplyResources(panelFactory, "panelFactory");
            panelFactory.Name = "panelFactory";
            // 
            // labelDivider1
            // 
            labelDivider1.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(labelDivider1, "labelDivider1");
            labelDivider1.Name = "labelDivider1";
            // 
            // labelDivider2
            // 
            labelDivider2.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(labelDivider2, "labelDivider2");
            labelDivider2.Name = "labelDivider2";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonAdd
            // 
            resources.ApplyResources(buttonAdd, "buttonAdd");
            buttonAdd.DialogResult = DialogResult.Cancel;
            buttonAdd.Name = "buttonAdd";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;
            // 
            // ALDARIOObjectFactoryDialog
            // 
            AcceptButton = buttonAdd;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            Controls.Add(buttonCancel);
            Controls.Add(panelFactory);
            Controls.Add(buttonAdd);
            Controls.Add(labelDivider1);
            Controls.Add(panelHeader);
            Controls.Add(labelDivider2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ALDARIOObjectFactoryDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            panelHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBoxIcon).EndInit();
            ResumeLayout(false);
        }
    }
}
