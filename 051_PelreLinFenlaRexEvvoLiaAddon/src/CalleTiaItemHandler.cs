/*
 * Runs the toolbox-customisation commands behind one shared, lazily created handler: adding
 * sub-categories and items, deleting, renaming, moving, marking favourites, and importing or
 * exporting the customised items as XML. Each command gathers input from a modal dialog, a
 * confirmation box, a file dialog or the input assistant, and then hands the change to the shared
 * categoryManager. That manager does the actual tree edits, so it must be assigned before any
 * command other than Rename's early exit runs. A cancelled dialog leaves the tree untouched, and
 * the method returns null or false.
 */
#region Includes

using PelreLin.FenlaRex.EvvoLia.Itf;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Xml;
using System.Xml.Serialization;
using PelreLin.FenlaRex.EvvoLia.Addon.Resources;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MessageBox = System.Windows.MessageBox;

#endregion

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    internal class CalleTiaItemHandler
    {
        #region SingleTon

        private static CalleTiaItemHandler instance;

        internal static CalleTiaItemHandler Instance   
        {
            get
            {
                // The instance is created on the first access and the same object is returned
                // afterwards.
                instance = instance == null ? new CalleTiaItemHandler() : instance;
                return instance;
            }       
        }

        #endregion

        private CalleTiaCategoryManager _categoryManager;

        #region Public propertys

        internal CalleTiaCategoryManager categoryManager
        {
            get { return this._categoryManager; }
            set { this._categoryManager = value; }
        }
        #endregion

        #region Public methods

        internal ICalleTiaTreeNodeItem CreateNewSubCategory(ICalleTiaTreeNodeItem SelectedItem)
        {
            // The parent is null when nothing is selected, the item's parent when an item is
            // selected, and the category itself when a category is selected.
            ICalleTiaTreeNodeItem ParentNode = SelectedItem == null ? null : SelectedItem.IsItem ? SelectedItem.ParentNode : SelectedItem;
            NewCategoryView view = new NewCategoryView();
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            view.Title = Resources.Resources.NEW_CATEGORY_TITLE_TEXT;

            NewCategoryViewModel NCVM = new NewCategoryViewModel(view);
            // The WPF dialog is owned by the main frame's Win32 handle, so it stays modal over the
            // host window.
            new WindowInteropHelper(view).Owner = SystemInstances.FrameForm.Handle;
            view.DataContext = NCVM;
            ICalleTiaTreeNodeItem NewCategoryNode = null;

            // A dialog closed without a true result returns null, and the manager is not called.
            if (view.ShowDialog().GetValueOrDefault())
            {
                NewCategoryNode = categoryManager.AddCustomizedSubCategory(ParentNode, NCVM.CategoryName, NCVM.Description);
            }

            return NewCategoryNode;
        }

        internal bool DeleteNode(ICalleTiaTreeNodeItem SelectedItem)
        {
            bool result = false;
            if (SelectedItem == null)
            {
                return result;
            }
            // Because of short-circuiting, DeleteItem runs only after the user answers Yes, and
            // the node is disposed only when the manager reports that it removed it.
            if (MessageBox.Show(Resources.Resources.DELETE_DIALOG_TEXT, Resources.Resources.DELETE_DIALOG_TITLE_TEXT, MessageBoxButton.YesNo, MessageBoxImage.Exclamation)
                == MessageBoxResult.Yes && categoryManager.DeleteItem(SelectedItem))
            {
                SelectedItem.Dispose();
                result = true;
            }
            return result;
        }

        internal ICalleTiaTreeNodeItem AddToFavorite(ICalleTiaTreeNodeItem SelectedItem)
        {
            return categoryManager.AddToFavorite(SelectedItem);
        }

        internal ICalleTiaTreeNodeItem AddNewItem(ICalleTiaTreeNodeItem SelectedItem, string CurrentEditorType,IEditor currentEditor,IWin32Window owner)
        {
            
            // A missing selection or an empty editor type gives null quietly, but a missing editor
            // is treated as an unsupported call and throws.
            if (SelectedItem == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(CurrentEditorType))
            {
                return null;
            }
            if (currentEditor==null)
            {
                throw new NotSupportedException();
            }


            // Opens the input assistant; null means the user cancelled or the chosen name matched
            // no signature.
            ISignature3 instruction = InputAssistantHelper.TryGetInstructionFromInputAssistant(currentEditor, owner);
            if (instruction == null)
            {
                return null;
            }
            // The description is the generated header (kind, name, EXTENDS/IMPLEMENTS or alias
            // type) followed by the signature's own comment, then converted from reStructuredText
            // to plain text.
            string text = InputAssistantHelper.GetDocumentationHeader(instruction);
            if (instruction.Comment!=null)
            {
                text += instruction.Comment;
            }
            // Stays empty for signatures without a library path; otherwise only the title part of
            // the parsed display name is kept.
            string librarytitle = string.Empty;
            if (!string.IsNullOrEmpty(instruction.LibraryPath))
            {
                string project;
                string fileName;
                APEnvironment.LibraryLoader.ParseDisplayName(instruction.LibraryPath, out librarytitle, out project, out fileName);
            }

            return CreateNewItemNode(SelectedItem, instruction.OrgName,
              APEnvironment.CreateToolTipService().ConvertReStructuredTextDocuCommentToPlainText(text),
                instruction.POUType, librarytitle, CurrentEditorType);
        }

       

        /// <summary>
       /// add new item to the right position
       /// </summary>
        private ICalleTiaTreeNodeItem CreateNewItemNode(ICalleTiaTreeNodeItem SelectedItem, string name
            , string description, Operator op, string libTitle, string currentViewTypeID)
        {
            // A selected category gets the new item appended at the end (index = child count). A
            // selected item gets it inserted right after itself in the same parent: for an item at
            // index 2, the new one goes to index 3.
            if (!SelectedItem.IsItem)
            {
                return categoryManager.CreateNewItem(SelectedItem, SelectedItem.Nodes.Count, name
                    , description, op, libTitle, Itf.DeltaToolBoxData.DeltaToolBoxDataFormat, currentViewTypeID);
            }
            else
            {
                return categoryManager.CreateNewItem(SelectedItem.ParentNode
                    , SelectedItem.ParentNode.GetChildIndex(SelectedItem) + 1, name
                    , description, op, libTitle, Itf.DeltaToolBoxData.DeltaToolBoxDataFormat, currentViewTypeID);
            }
        }

        /// <summary>
        /// Import the xml file to the DIA toolbox view.
        /// </summary>
        internal bool Import()
        {
            // The steps run in this order: confirm overwrite, choose file, check extension,
            // deserialize, check culture, import. Any step that stops early returns false.
            bool isComplete = false;
            //set a message box, confirm whether the user would like to import and overwrite the user customized data.
            if (MessageBox.Show(Resources.Resources.IMPORT_OVERWRITE_WARNING_TEXT, Resources.Resources.DIADESIGNER_AX_TEXT, MessageBoxButton.YesNo, MessageBoxImage.Exclamation)
                != MessageBoxResult.Yes)
            {
                return isComplete;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Resources.Resources.XML_FILE_FILTER + "|*.xml";
            openFileDialog.CheckFileExists = true;
            openFileDialog.ValidateNames = true;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return isComplete;
            }

            //verify whether the file is xml file
            string fileExtend = Path.GetExtension(openFileDialog.FileName).ToLower(System.Globalization.CultureInfo.CurrentCulture);
            // The lowercased extension must occur somewhere in the localized filter text, so
            // ".xml" passes.
            if (!Resources.Resources.XML_FILE_FILTER.Contains(fileExtend))
            {
                MessageBox.Show(Resources.Resources.IMPORTUNSUPPORTED, Resources.Resources.DIADESIGNER_AX_TEXT);
                return isComplete;
            }

            //try to import the data from the xml file, otherwize, do not break the existed user customized data.
            MemoryStream stream = null;
            try
            {
                //create a new stream from the xml file.
                stream = new MemoryStream(File.ReadAllBytes(openFileDialog.FileName), false);
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    IgnoreComments = true,
                };
                //deserialize the xml file to a customized data.
                CustomizedToolBoxItemsData customizedData = null;
                using (XmlReader xmlReader = XmlReader.Create(stream, settings))
                {
                    XmlSerializer serilizer = new XmlSerializer(typeof(CustomizedToolBoxItemsData));
                    // Content that the serializer does not recognise as CustomizedToolBoxItemsData
                    // is turned into an XmlException and ends in the generic failure message
                    // below.
                    if (serilizer.CanDeserialize(xmlReader))
                    {
                        customizedData = serilizer.Deserialize(xmlReader) as CustomizedToolBoxItemsData;
                        customizedData.ReGenerateData();
                    }
                    else
                    {
                        xmlReader.Close();
                        throw new XmlException(Resources.Resources.IMPORT_LOAD_FILE_ERROR_TEXT);
                    }
                    xmlReader.Close();
                }

                // Imports without asking when the running culture and the file's culture are both
                // Chinese or both non-Chinese. Otherwise the user must confirm the mismatch.
                if (FileDataHelper.IsChineseLanguage(FileDataHelper.CurrentCultureInfo.Name) == FileDataHelper.IsChineseLanguage(customizedData.CultureInfo)
                    || MessageBox.Show(Resources.Resources.IMPORT_CULTURE_INCOMPATIBLE_WARNING_TEXT, Resources.Resources.IMPORT_CULTURE_INCOMPATIBLE_WARNING_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Exclamation)
                    == MessageBoxResult.Yes)
                {
                    //import the customized data.
                    categoryManager.ImportCustomizedData(customizedData);
                    // true is returned only when ImportCustomizedData completed without throwing.
                    isComplete = true;
                }
            }
            catch (Exception)
            {
                // Any exception from reading, parsing or importing is caught here and reported as
                // a failed import, so the method returns false rather than throwing.
                MessageBox.Show(Resources.Resources.IMPORT_FAILED_TEXT, Resources.Resources.DIADESIGNER_AX_TEXT);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return isComplete;
        }

        /// <summary>
        /// Export the user customized ToolBox items data to xml file.
        /// </summary>
        internal void Export()
        {
            // The data is taken from the favourite and customized categories before the save
            // dialog opens, so it is built even if the user cancels.
            CustomizedToolBoxItemsData customizedData = new CustomizedToolBoxItemsData();
            customizedData.SetCustomizedData(categoryManager.FavoriteCategory, categoryManager.CustomizedCategory);
            customizedData.GenerateData();

            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = "Customized_ToolBox_Items";
                saveFileDialog.Filter = Resources.Resources.XML_FILE_FILTER + "|*.xml";

                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // Output is indented UTF-16 XML.
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Encoding = Encoding.Unicode,
                    Indent = true
                };
                using (XmlWriter writer = XmlWriter.Create(saveFileDialog.FileName, settings))
                {
                    ComponentManager installationManager = ComponentManager.Singleton;
                    // The recorded culture is the OS UI culture when the host starts with the OS
                    // culture, otherwise the configured startup culture. Import compares this name
                    // with the running culture.
                    System.Globalization.CultureInfo currentCultureInfo = installationManager.SameStartupCultureAsOS ? System.Globalization.CultureInfo.CurrentUICulture : installationManager.SpecificStartupCulture;
                    customizedData.CultureInfo = currentCultureInfo.Name;
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps XmlSerializer from
                    // writing its default xsi/xsd namespace declarations on the root element.
                    ns.Add("", "");
                    XmlSerializer serializer = new XmlSerializer(typeof(CustomizedToolBoxItemsData));
                    serializer.Serialize(writer, customizedData, ns);
                    writer.Close();
                }
            }
            catch (Exception exception) when (exception is InvalidOperationException || exception is ArgumentNullException
                || exception is IOException || exception is UnauthorizedAccessException)
            {
                // Only these four exception types are shown to the user with the exception text;
                // any other exception propagates to the caller.
                MessageBox.Show(Resources.Resources.EXPORT_FAILED_TEXT + ' ' + exception.Message);
            }
        }

        internal void MoveUp(ICalleTiaTreeNodeItem SelectedItem)
        {
            // true moves the node up, false moves it down.
            categoryManager.MoveNode(SelectedItem, true);
        }

        internal void MoveDown(ICalleTiaTreeNodeItem SelectedItem)
        {
            categoryManager.MoveNode(SelectedItem, false);
        }

        /// <summary>
        /// To rename the selected node.
        /// </summary>
        /// <param name="SelectedItem">Selected item</param>
        internal void Rename(ICalleTiaTreeNodeItem SelectedItem)
        {
            if (SelectedItem == null)
            {
                return;
            }

            NewCategoryView view = new NewCategoryView();
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            view.Title = Resources.Resources.RENAME_CATEGORY_TITLE_TEXT;

            // Uses the same dialog as new-category creation, but the view model also receives the
            // node being renamed, and the new name and description are applied only when the
            // dialog returns true.
            NewCategoryViewModel NCVM = new NewCategoryViewModel(view, SelectedItem);
            new WindowInteropHelper(view).Owner = SystemInstances.FrameForm.Handle;
            view.DataContext = NCVM;

            if (view.ShowDialog().GetValueOrDefault())
            {
                categoryManager.RenameNode(SelectedItem, NCVM.CategoryName, NCVM.Description);
            }
        }     
        #endregion

    }
}
