#region Using directives

using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
#endregion

namespace ALDARIO.Combivis.AddOns.DocumentDatabase.Interfaces
{
    /// <summary>
    /// Contract implemented by the document database plug-in; callers should reach it through
    /// DocumentDatabaseInterfacesHelper after checking DocumentDatabaseAvailable.
    /// </summary>
    public interface IDocumentDatabaseAccessor
    {
        /// <summary>
        /// A Property to hold a reference to an open PackagesForm
        /// </summary>
        Form OpenedPackagesForm { get; set; }

        /// <summary>
        /// Gets the Document configuration created from dll information.
        /// </summary>
        /// <param name="configId"> The configuration Id</param>
        /// <returns>The documentation setting for the configuration</returns>
        IXML_DocumentationSettingViewModel GetDocumentationSettingForConfigId(int configId);

        /// <summary>
        /// Gets the Document for the given Configuration, if existing.
        /// </summary>
        /// <param name="configId">The ConfigurationId of the document database</param>
        /// <returns>Path to desired PDF file</returns>
        string GetDocumentationFileForConfigId(int configId);

        /// <summary>
        /// Opens a PDF-file by searching in the file system for the passed file name.
        /// </summary>
        /// <param name="fileName">The name of the .pdf file without extension.</param>
        void OpenPdfFile(string fileName);

        /// <summary>
        /// Opens a PDF-file by searching in the file system for the passed file name and searches for the passed search string.
        /// </summary>
        /// <param name="fileName">The name of the .pdf file without extension.</param>
        /// <param name="searchString">The string to search for.</param>
        void SearchInPdfFile(string fileName, string searchString);

        /// <summary>
        /// Shows the parameter documentation including language selection.
        /// </summary>
        /// <param name="parameter">The XBD-Parameter of interest containing all relevant infos</param>
        void ShowParameterDocumentation(IXML_ParameterBaseViewModel parameter);

        /// <summary>
        /// Shows the parameter documentation including language selection.
        /// </summary>
        /// <param name="configId">The ConfigurationId of the document database</param>
        /// <param name="address">The XBD-Parameter address of interest</param>
        void ShowParameterDocumentation(int configId, ushort address);

        /// <summary>
        /// Opens and initializes the Document Database View.
        /// </summary>
        void OpenDocumentDatabaseView();

        /// <summary>
        /// Opens and initializes the Document Database View filtered by the given filter.
        /// </summary>
        /// <param name="articleNumbers">The Article numbers to view documents for. May be first part of the article number with '*' as the wildcard.</param>
        /// <param name="languages">The Languages to filter for.</param>
        /// <param name="categories">The categories to filter for.</param>
        /// <param name="classifications">The classifications to filter for.</param>
        /// <param name="fileExtensions">The file extensions to filter for.</param>
        /// <param name="displayName">The PartialName of the Document to filter for.</param>
        void OpenDocumentDatabaseView(IEnumerable<string> articleNumbers,   IEnumerable<string> languages,
                                      IEnumerable<string> categories,       IEnumerable<string> classifications,
                                      IEnumerable<string> fileExtensions,   string displayName);

        /// <summary>
        /// Opens and initializes the Document Database View filtered by the given filter.
        /// </summary>
        /// <param name="articleNumbers">The Article numbers to view documents for. May be first part of the article number with '*' as the wildcard.</param>
        /// <param name="languages">The Languages to filter for.</param>
        /// <param name="categories">The categories to filter for.</param>
        /// <param name="classifications">The classifications to filter for.</param>
        /// <param name="fileExtensions">The file extensions to filter for.</param>
        /// <param name="displayName">The PartialName of the Document to filter for.</param>
        /// <param name="expandTree">Is the Tree to be expanded or not</param>
        void OpenDocumentDatabaseView(  IEnumerable<string> articleNumbers,    IEnumerable<string> languages,
                                        IEnumerable<string> categories,        IEnumerable<string> classifications,
                                        IEnumerable<string> fileExtensions,    string displayName, bool expandTree);

        /// <summary>
        /// Check whether the current user has at least configured Read Access
        /// </summary>
        bool IsAccessAllowed();

        /// <summary>
        /// Gets the IDs of the document database object for the current configuration
        /// </summary>
        /// <returns>The Document database object</returns>
        IDocumentDatabaseIDs GetDocumentDatabaseIDs();

        /// <summary>
        /// Opens the COMBIVIS manual.
        /// </summary>
        void ShowCOMBIVISManual();
    }
    /// <summary>
    /// Interface for retrieving the IDs for Categories, Classifications, Packages etc. for a configuration
    /// </summary>
    public interface IDocumentDatabaseIDs
    {
        #region Public Properties
        /// <summary>
        /// Gets the Id of the Category for EPlan documents.
        /// </summary>
        string CATEGORY_ID_EPLAN { get; }
        /// <summary>
        /// Gets the Id of the Category for software documents.
        /// </summary>
        string CATEGORY_ID_SOFTWARE { get; }
        /// <summary>
        /// Gets the Id of the Category for drawing documents.
        /// </summary>
        string CATEGORY_ID_DRAWINGS { get; }
        /// <summary>
        /// Gets the Id of the Category for certificate documents.
        /// </summary>
        string CATEGORY_ID_CERTIFICATES { get; }
        /// <summary>
        /// Gets the Id of the Category for data sheet documents.
        /// </summary>
        string CATEGORY_ID_DATA_SHEETS { get; }
        /// <summary>
        /// Gets the Id of the Category for manual documents.
        /// </summary>
        string CATEGORY_ID_MANUALS { get; }
        /// <summary>
        /// Gets the Id of the Category for catalog documents.
        /// </summary>
        string CATEGORY_ID_CATALOGS { get; }
        /// <summary>
        /// Gets the Id of the Category for FAQ documents.
        /// </summary>
        string CATEGORY_ID_FAQ { get; }

        /// <summary>
        /// Gets the Id of the Classification for products.
        /// </summary>
        string CLASSIFICATION_ID_PRODUCTS { get; }

        /// <summary>
        /// Gets the package Id of the documents from the COMBIVIS package.
        /// </summary>
        string PACKAGE_ID_COMBIVIS_PACKAGE { get; }

        /// <summary>
        /// Gets the package Id of the documents from the COMBIVIS manuals package.
        /// </summary>
        string PACKAGE_ID_COMBIVIS_MANUALS { get; }
        #endregion

    }
}
