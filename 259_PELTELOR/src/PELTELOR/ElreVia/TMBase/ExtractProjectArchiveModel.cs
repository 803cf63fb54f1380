/*
 * Adds project-archive extraction settings to the project-load settings of the base class: the
 * archive file, a destination path and three extraction flags. Load and Save call the base first
 * and then handle their own keys. The three flags travel together in one semicolon-separated entry
 * made of "1" and "0" characters.
 */
namespace PELTELOR.ElreVia.TMBase
{
    using PELTELOR.ElreVia.TestManager;

    internal class ExtractProjectArchiveModel : LoadProjectModelBase
    {
        public const string CFG_PROJECTARCHIVE_FILE = "ProjectArchiveFile";
        public const string CFG_PROJECTARCHIVE_OPTIONS = "ProjectArchiveOptions";
        public const string CFG_PROJECTARCHIVE_DESTINATION = "ProjectArchiveDestination";

        private string _stProjectArchiveFile;
        /// <summary>
        /// The setters trim surrounding whitespace and need a non-null value, since Trim is called
        /// on it; Load assigns the fields directly, so values read from configuration are not
        /// trimmed.
        /// </summary>
        public string ArchiveFile
        {
            get => _stProjectArchiveFile;
            set => _stProjectArchiveFile = value.Trim();
        }

        private string _stProjectArchiveDestination;
        public string ArchiveDestination
        {
            get => _stProjectArchiveDestination;
            set => _stProjectArchiveDestination = value.Trim();
        }

        private bool _bLoadProject = false;
        /// <summary>
        /// Option to load the extracted project.
        /// </summary>
        public bool LoadProject
        {
            get => _bLoadProject;
            set => _bLoadProject = value;
        }

        private bool _bOverwriteExistingItems = false;
        /// <summary>
        /// Option to overwrite existing items.
        /// </summary>
        public bool OverwriteExistingItems
        {
            get => _bOverwriteExistingItems;
            set => _bOverwriteExistingItems = value;
        }

        private bool _bExtractAdditionalFiles = false;
        /// <summary>
        /// Option to extract additional files to the destination path.
        /// </summary>
        public bool ExtractAdditionalFiles
        {
            get => _bExtractAdditionalFiles;
            set => _bExtractAdditionalFiles = value;
        }

        public override void Load(ITestDataAccess data)
        {
            base.Load(data);

            _stProjectArchiveFile = data.ReadString(CFG_PROJECTARCHIVE_FILE, "");

            // A missing entry defaults to "0;0;0", so all three flags read as false.
            string[] stOptions = data.ReadString(CFG_PROJECTARCHIVE_OPTIONS, "0;0;0").Split(';');
            // With any other part count, for example "1;0" or "1;0;0;1", the three flags keep the
            // values they had before Load.
            if (stOptions.Length == 3)
            {
                // Only the exact text "1" counts as true; "true", " 1" or any other text sets the
                // flag to false.
                if (stOptions[0].Equals("1"))
                {
                    _bLoadProject = true;
                }
                else
                {
                    _bLoadProject = false;
                }

                if (stOptions[1].Equals("1"))
                {
                    _bOverwriteExistingItems = true;
                }
                else
                {
                    _bOverwriteExistingItems = false;
                }

                if (stOptions[2].Equals("1"))
                {
                    _bExtractAdditionalFiles = true;
                }
                else
                {
                    _bExtractAdditionalFiles = false;
                }
            }

            var stDest = data.ReadString(CFG_PROJECTARCHIVE_DESTINATION, "");
            _stProjectArchiveDestination = stDest;
        }

        public override void Save(ITestDataAccess data)
        {
            base.Save(data);

            data.UpdateString(CFG_PROJECTARCHIVE_FILE, _stProjectArchiveFile);

            // Builds the options entry in the fixed order load, overwrite, extract-additional; for
            // example, LoadProject true with the other two false gives "1;0;0", which Load splits
            // back into the same flags.
            var builder = new System.Text.StringBuilder();
            if (_bLoadProject)
            {
                builder.Append("1");
            }
            else
            {
                builder.Append("0");
            }
            builder.Append(";");
            if (_bOverwriteExistingItems)
            {
                builder.Append("1");
            }
            else
            {
                builder.Append("0");
            }
            builder.Append(";");
            if (_bExtractAdditionalFiles)
            {
                builder.Append("1");
            }
            else
            {
                builder.Append("0");
            }

            // The options entry is written even when all flags are false, as "0;0;0".
            data.UpdateString(CFG_PROJECTARCHIVE_OPTIONS, builder.ToString());
            data.UpdateString(CFG_PROJECTARCHIVE_DESTINATION, _stProjectArchiveDestination);
        }
    }
}
