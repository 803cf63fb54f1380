// Missing code of part 141 (library manager editor), written for this build: the library repository dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// The installed libraries of each repository (a tree: repository, then its libraries by display name). Libraries
    /// are installed from files into the repository chosen (the user's by default) and uninstalled.
    /// </summary>
    public class LibraryRepositoryDialog : Form
    {
        readonly TreeView _tree = new TreeView();
        readonly Button _installButton = new Button();
        readonly Button _uninstallButton = new Button();
        readonly Button _detailsButton = new Button();
        readonly Button _closeButton = new Button();

        public LibraryRepositoryDialog()
        {
            Text = Strings.LibraryRepositoryCommand_Name;
            ClientSize = new Size(560, 400);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            _tree.SetBounds(8, 8, 452, 384);
            _tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _tree.HideSelection = false;
            _tree.AfterSelect += (s, e) => UpdateButtons();
            int y = 8;
            foreach (var button in new[] { Tuple.Create(_installButton, Strings.Install), Tuple.Create(_uninstallButton, Strings.Uninstall), Tuple.Create(_detailsButton, Strings.DetailsButton) })
            {
                button.Item1.Text = button.Item2;
                button.Item1.SetBounds(468, y, 84, 24);
                button.Item1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                y += 32;
            }
            _installButton.Click += (s, e) => InstallFromFiles();
            _uninstallButton.Click += (s, e) => UninstallSelected();
            _detailsButton.Click += (s, e) => ShowDetails();
            _closeButton.Text = Strings.Close;
            _closeButton.SetBounds(468, 368, 84, 24);
            _closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _closeButton.DialogResult = DialogResult.Cancel;
            CancelButton = _closeButton;
            Controls.AddRange(new Control[] { _tree, _installButton, _uninstallButton, _detailsButton, _closeButton });
            Fill();
        }

        /// <summary>The repositories shown, each with the display names of its libraries.</summary>
        public IDictionary<string, string[]> Contents
        {
            get
            {
                var contents = new Dictionary<string, string[]>();
                foreach (TreeNode node in _tree.Nodes)
                    contents[node.Text] = node.Nodes.Cast<TreeNode>().Select(child => child.Text).ToArray();
                return contents;
            }
        }

        /// <summary>The repository chosen (the one of the library chosen), else the user's repository.</summary>
        IManagedLibraryRepository SelectedRepository
        {
            get
            {
                TreeNode node = _tree.SelectedNode;
                if (node != null && node.Parent != null)
                    node = node.Parent;
                return node?.Tag as IManagedLibraryRepository ?? APEnvironment.ManagedLibraryMgr.GetRepository(EnumLibraryRepository.UserRepository);
            }
        }

        /// <summary>Installs the library files into the repository chosen; the display names installed (errors are reported).</summary>
        public IList<string> Install(IEnumerable<string> files)
        {
            var installed = new List<string>();
            IManagedLibraryRepository repository = SelectedRepository;
            foreach (string stFile in files)
            {
                try
                {
                    IManagedLibrary library = APEnvironment.ManagedLibraryMgr.InstallLibrary(repository, stFile, true);
                    if (library != null)
                        installed.Add(library.DisplayName);
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
            Fill();
            return installed;
        }

        /// <summary>Uninstalls the library of that display name from its repository; false when it is not installed.</summary>
        public bool Uninstall(string stDisplayName)
        {
            IManagedLibraryRepository repository;
            IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out repository);
            if (library == null || repository == null)
                return false;
            APEnvironment.ManagedLibraryMgr.UninstallLibrary(repository, library);
            Fill();
            return true;
        }

        void InstallFromFiles()
        {
            Guid converterGuid;
            string[] files = SelectLibraryFileHelper.SelectLibrariesToInstall(this, out converterGuid);
            if (files.Length > 0)
                Install(files);
        }

        void UninstallSelected()
        {
            if (_tree.SelectedNode?.Tag is IManagedLibrary library)
            {
                try
                {
                    Uninstall(library.DisplayName);
                }
                catch (Exception ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        void ShowDetails()
        {
            if (_tree.SelectedNode?.Tag is IManagedLibrary library)
            {
                using (var dialog = new ManagedLibraryDetailsDialog())
                {
                    dialog.Initialize(library, _tree.SelectedNode.Parent?.Tag as IManagedLibraryRepository, Guid.Empty);
                    dialog.ShowDialog(this);
                }
            }
        }

        void Fill()
        {
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            foreach (IManagedLibraryRepository repository in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
            {
                TreeNode repositoryNode = _tree.Nodes.Add(repository.Name);
                repositoryNode.Tag = repository;
                foreach (IManagedLibrary library in (APEnvironment.ManagedLibraryMgr.GetAllLibraries(repository) ?? new IManagedLibrary[0]).OrderBy(lib => lib.DisplayName, StringComparer.OrdinalIgnoreCase))
                    repositoryNode.Nodes.Add(library.DisplayName).Tag = library;
                repositoryNode.Expand();
            }
            _tree.EndUpdate();
            UpdateButtons();
        }

        void UpdateButtons()
        {
            bool bLibrary = _tree.SelectedNode?.Tag is IManagedLibrary;
            _uninstallButton.Enabled = bLibrary;
            _detailsButton.Enabled = bLibrary;
        }
    }
}
