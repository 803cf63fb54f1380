// Written for this build: the texts of 274's messages (the part's resource class was not shipped).
namespace PELTELOR.ElreVia.TextList
{
    /// <exclude/>
    static class Strings
    {
        internal static string ImportingTextList { get { return "Importing text lists"; } }
        internal static string ExportingTextList { get { return "Exporting text lists"; } }
        internal static string ImportFileNotAvailable { get { return "The import file '{0}' cannot be opened."; } }
        internal static string ExportFileNotAvailable { get { return "The export file '{0}' cannot be created."; } }
        internal static string ImportFileNotReplacementFile { get { return "The file '{0}' is no replacement file (it needs three columns)."; } }
        internal static string ExportFailedSameFile_Error { get { return "Export failed: the comparison file and the export file are the same file."; } }
        internal static string ExportOnlyTextDifferencesFailedWrongFormat_Error { get { return "The import file is empty or has no header line."; } }
        internal static string SkippingDuplicateLanguageName { get { return "A language appears twice in the header of the import file."; } }
        internal static string SkippingEmptyLanguageName { get { return "Skipping a language column without a name."; } }
        internal static string TextListIsNotQualified { get { return "Another text list has the same name; use qualified paths to tell them apart."; } }
        internal static string TextListImport_InvalidTextlistname { get { return "'{0}' is no valid text list name; the line is skipped."; } }
        internal static string TextListQualifiedPathNotFound { get { return "The parent of '{0}' was not found; the text list is created beside the selected one."; } }
        internal static string TextListUniqueName { get { return "A text list named '{0}' exists already; the new one is named"; } }
        internal static string NewTextListCreated { get { return "New text list created: "; } }
        internal static string ImportedToDifferentTextList { get { return "Rows were imported into another text list: "; } }
    }
}
