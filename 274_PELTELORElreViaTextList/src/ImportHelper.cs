/*
 * Moves text-list rows between separator-delimited files and the project's text list objects.
 * ImportExportFromFile reads an optional header and its rows, and collects every text list and
 * container implementation of the primary project under the name that rows carry in column 0. It
 * then merges or inserts each file row. In export mode the objects are fetched read-only and
 * finally dumped to a new tab-separated UTF-16 file; otherwise every collected object is stored
 * back. ImportReplacementFile separately rewrites default texts of the global text list from a
 * three-column file, and private helpers split quoted cells, count quote runs and map dotted names
 * to parents and objects.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.TextList
{
    #region public methods

    /// <summary>
    /// Selects what ImportExportFromFile does: both export values open the lists read-only and
    /// write a file, while the import values change the project.
    /// </summary>
    public enum ImportExportTypes : uint
    {
        Import,
        ImportReplacementFile,
        Export,
        /// <summary>
        /// Like Export, but the named import file, if any, is merged into the in-memory rows first,
        /// and Dump is called with its difference flag set.
        /// </summary>
        ExportOnlyDifferences
    }

    /// <summary>
    /// The column constants index the split cells of a file row: 0 is the list name, 1 the ID, 2
    /// the default, and 3 onward the languages. The replacement-file constants reuse indices 0 to 2
    /// for its old default, new default and command columns.
    /// </summary>
    internal static class ImportExportDialogHelper
    {
        /// <summary>
        /// result table column index for TEXTLISTNAME
        /// </summary>
        public const Int32 COLUMNINDEX_TEXTLISTNAME = 0;
        /// <summary>
        /// result table column index for ID
        /// </summary>
        public const Int32 COLUMNINDEX_ID = 1;
        /// <summary>
        /// result table column index for DEFAULT
        /// </summary>
        public const Int32 COLUMNINDEX_DEFAULT = 2;
        /// <summary>
        /// result table column index for first LANGUAGE
        /// </summary>
        public const Int32 COLUMNINDEX_LANGUAGES_START = 3;
        /// <summary>
        /// import table column index for TEXTLISTNAME_OLD
        /// </summary>
        public const Int32 COLUMNINDEX_DEFAULT_OLD = 0;
        /// <summary>
        /// import table column index for TEXTLISTNAME_NEW
        /// </summary>
        public const Int32 COLUMNINDEX_DEFAULT_NEW = 1;
        /// <summary>
        /// import table column index for REPLACEMENT COMMAND
        /// </summary>
        public const Int32 COLUMNINDEX_REPLACEMENT_COMMAND = 2;

        /// <summary>
        /// value for IMPORT_HEADER.REPLACEMENT_COMMAND "REPLACE"
        /// </summary>
        public const String REPLACEMENT_COMMAND_REPLACE = "REPLACE";
        /// <summary>
        /// value for IMPORT_HEADER.REPLACEMENT_COMMAND "REPLACE_AND_REMOVE"
        /// </summary>
        public const String REPLACEMENT_COMMAND_REPLACE_AND_REMOVE = "REPLACE_AND_REMOVE";
        /// <summary>
        /// Methode wich imports or exports data from file to table
        /// </summary>
        /// <param name="stImportFileName">Name of the import file</param>
        /// <param name="stExportFileName">Name of the export file</param>
        internal static void ImportExportFromFile(String stImportFileName, String stExportFileName, ImportExportTypes type, bool bQualifiedPath, Int32 nProjectHandle, Guid objectGuid)
        {
            // The replacement path returns before any progress operation is started or any
            // messages are cleared.
            if (type == ImportExportTypes.ImportReplacementFile)
            {
                ImportReplacementFile(stImportFileName);

                return;
            }

            // Candidate numeric ID for global-list rows without an ID; it survives across rows, so
            // each search restarts near the previous result.
            Int32 nStandardIndex = 0;
            // IDs of the first global text list met; it is filled once on first use and only read
            // afterwards, when a free numeric ID is searched.
            System.Collections.Hashtable ht = null;
            // Keyed by the name that rows carry in column 0 (a dotted path, a plain name or a
            // container implementation name); it drives lookup during import and decides what is
            // dumped or stored in the finally block.
            Dictionary<string, Core.Objects.IMetaObject> textListObjects = new Dictionary<string, Core.Objects.IMetaObject>();

            AuthFileStream impStream = null;
            StreamReader importFile = null;

            AuthFileStream expStream = null;
            StreamWriter exportFile = null;

            List<string> allLanguages = new List<string>();

            // True for both export types: objects are then only read, and the outcome goes to the
            // export file instead of back into the project.
            bool bOnlyNecessaryDefault = type == ImportExportTypes.Export || type == ImportExportTypes.ExportOnlyDifferences;


            // Started before the try, so the finally block can always call Finish, even after the
            // early returns below.
            IProgressCallback progressCallBack = APEnvironment.Engine.StartLengthyOperation();
            string stOperation = string.Empty;
            string stTaskDescriptor = string.Empty;
            string stPath = string.Empty;
            Int64 nMaxCount = 0;
            Int32 nLanguageCount = 0;

            // clear old messages
            APEnvironment.MessageStorage.ClearMessages(new TextListMessageCategory());
            // Cancelling is switched off for the whole run.
            progressCallBack.Abortable = false;

            try
            {
                //Find seperator character, default is tab else use the first character of the first line of the input file
                char[] cSep = { '\t' };

                // Import from file
                if (!bOnlyNecessaryDefault || (!string.IsNullOrEmpty(stImportFileName) && type != ImportExportTypes.Export))
                {
                    // Reached for every import and for ExportOnlyDifferences with a non-empty file
                    // name; plain Export reads no file. A failure while opening reports an error
                    // and returns, and the finally block still runs.
                    try
                    {
                        // open import file
                        System.IO.FileInfo importFileInfo = new System.IO.FileInfo(stImportFileName);
                        stOperation = Strings.ImportingTextList;
                        stTaskDescriptor = stImportFileName;
                        // The import file's byte length sets the progress scale; the row loop uses
                        // half of it as its total.
                        nMaxCount = importFileInfo.Length;
                        impStream = new AuthFileStream(stImportFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite);
                        if (impStream != null)
                        {
                            // Imported text is decoded with Encoding.Default, while the export
                            // below is written as UTF-16 (Encoding.Unicode).
                            importFile = new System.IO.StreamReader(impStream, Encoding.Default);
                        }
                    }
                    catch (System.Exception)
                    {
                        String stMessage = String.Format(Strings.ImportFileNotAvailable, stImportFileName);
                        APEnvironment.MessageService.Error(stMessage, "ImportExportDialog_FromFile_Exception");
                        return;
                    }
                }
                if (bOnlyNecessaryDefault)
                {
                    // The names are compared case-insensitively; exporting over the file being
                    // read is refused, since FileMode.Create would truncate it.
                    if (importFile != null && string.Equals(stImportFileName, stExportFileName, StringComparison.OrdinalIgnoreCase))
                    {
                        APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(),
                            new TextListMessage(Strings.ExportFailedSameFile_Error,
                                    nProjectHandle, Guid.Empty, -1, Severity.Error));
                        return;
                    }

                    try
                    {
                        // open export file
                        stOperation = Strings.ExportingTextList;
                        stTaskDescriptor = stExportFileName;
                        if (AuthFile.Exists(stExportFileName))
                        {
                            FileInfo exportFileInfo = new FileInfo(stExportFileName);
                            nMaxCount = exportFileInfo.Length;
                        }
                        // FileMode.Create replaces any existing file at this path.
                        expStream = new AuthFileStream(stExportFileName, FileMode.Create);
                        if (expStream != null)
                        {
                            exportFile = new StreamWriter(expStream, Encoding.Unicode);
                        }
                    }
                    catch (System.Exception)
                    {
                        if (importFile != null)
                        {
                            importFile.Close();
                            impStream.Close();
                        }

                        String stMessage = String.Format(Strings.ExportFileNotAvailable, stExportFileName);
                        APEnvironment.MessageService.Error(stMessage, "ImportExportDialog_FromFile_Exception_Export");
                        return;
                    }
                }

                // get first line
                String stTemp = string.Empty;
                string[] astValues = null;
                List<string> includedLanguages = null;
                if (importFile != null)
                {
                    // A missing or empty header line aborts with the wrong-format message, for an
                    // import as well as for ExportOnlyDifferences.
                    stTemp = importFile.ReadLine();
                    if (string.IsNullOrEmpty(stTemp))
                    {
                        APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(),
                            new TextListMessage(Strings.ExportOnlyTextDifferencesFailedWrongFormat_Error,
                                    nProjectHandle, Guid.Empty, -1, Severity.Error));
                        return;
                    }

                    astValues = stTemp.Split(cSep);
                    // A tab split that gives one field, with a header starting with TextList,
                    // means another separator is in use. The character right after that word is
                    // then used for the header and every row; for example, TextList;Id;Default;en
                    // splits on ';' into four cells.
                    if (astValues.Length < 2 && stTemp.StartsWith("TextList"))
                    {
                        char cTemp = stTemp[8];
                        cSep[0] = cTemp;
                        astValues = stTemp.Split(cSep);
                    }
                    // find out which languages are included in the import file
                    includedLanguages = new List<string>();
                    // Languages start at column 3. An empty name is warned about and skipped, and
                    // a repeated name is warned about yet still added, so the list follows the
                    // header's non-empty cells in order. With fewer than four header cells no
                    // language is read.
                    for (int i = 0; i < astValues.Length - ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START; i++)
                    {
                        if (!string.IsNullOrEmpty(astValues[i + ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START]))
                        {
                            if (includedLanguages.Contains(astValues[i + ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START]))
                            {
                                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(
                                        Strings.SkippingDuplicateLanguageName, nProjectHandle, Guid.Empty, -1, Severity.Warning));
                            }
                            includedLanguages.Add(astValues[i + ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START]);
                        }
                        else
                        {
                            APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(
                                    Strings.SkippingEmptyLanguageName, nProjectHandle, Guid.Empty, -1, Severity.Warning));
                        }
                    }
                    // The whole header width, counting the first three columns; in the row loop, a
                    // row with more cells than this is never joined with the lines that follow.
                    nLanguageCount = astValues.Length;
                }
                // Existing lists come from the primary project, while the target object is looked
                // up under the nProjectHandle argument.
                int nprojectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                foreach (IMetaObjectStub mos in Utilities.GetAllTextListStubs(nprojectHandle))
                {
                    IMetaObject mo = null;
                    // Import needs modifiable objects, because rows are merged into them and the
                    // objects are stored at the end; export only reads.
                    if (bOnlyNecessaryDefault)
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                    }
                    else
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                    }
                    if (mo != null)
                    {
                        // The key must match column 0 of the file rows, so the qualified-path
                        // option has to agree with how the file was written.
                        if (bQualifiedPath)
                        {
                            stPath = Utilities.GetDottedQualifiedPath(mos.ProjectHandle, mos.ObjectGuid);
                        }
                        else
                        {
                            stPath = mo.Name;
                        }

                        // With plain names, a second list of the same name only raises a warning;
                        // the first one stays in the dictionary and receives the rows.
                        if (textListObjects.ContainsKey(stPath) && !bQualifiedPath)
                        {
                            APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(
                                    Strings.TextListIsNotQualified, nprojectHandle, mo.ObjectGuid, -1, Severity.Warning));
                        }
                        else
                        {
                            textListObjects[stPath] = mo;
                            TextListObject textListObject = (TextListObject)mo.Object;
                            // In export mode, every existing row is flagged as changed before any
                            // file rows are merged.
                            if (bOnlyNecessaryDefault)
                            {
                                for (int i = 0; i < textListObject.Count; i++)
                                {
                                    ((TextListRow)textListObject.GetTextListRowAt(i)).Changed = true;
                                }
                            }

                            // Builds the union of languages in first-seen order; it later defines
                            // the export columns and the languages added to each list.
                            foreach (string language in textListObject.Languages)
                            {
                                if (!allLanguages.Contains(language))
                                {
                                    allLanguages.Add(language);
                                }
                            }
                        }
                    }
                }
                // Container implementations are keyed by their TextListName, with the container's
                // meta object as the value. A later entry with an equal key replaces an earlier
                // one without a warning, and RetrieveTextListObject picks the implementation again
                // by that key.
                foreach (IMetaObjectStub mos in Utilities.GetAllTextListObjectContainerStubs(nprojectHandle))
                {
                    IMetaObject mo;
                    if (bOnlyNecessaryDefault)
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                    }
                    else
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                    }
                    if (mo != null)
                    {
                        if (mo.Object is ITextListObjectContainer tlc)
                        {
                            foreach (ITextListObjectImplementation tli in tlc.TextListObjectImplementations)
                            {
                                ITextListObject textListObject = tli.TextListObject;
                                if (bOnlyNecessaryDefault)
                                {
                                    for (int i = 0; i < textListObject.Count; i++)
                                    {
                                        ((TextListRow)textListObject.GetTextListRowAt(i)).Changed = true;
                                    }
                                }

                                foreach (string language in textListObject.Languages)
                                {
                                    if (!allLanguages.Contains(language))
                                    {
                                        allLanguages.Add(language);
                                    }
                                }
                                textListObjects[tli.TextListName] = mo;
                            }
                        }
                    }
                }
                // Adds the header languages that no list had yet, after the project's own
                // languages, so the export columns begin with the known ones.
                if (importFile != null)
                {
                    for (int i = 0; i < astValues.Length - ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START; i++)
                    {
                        if (!string.IsNullOrEmpty(astValues[i + ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START]))
                            if (!allLanguages.Contains(astValues[i + ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START]))
                            {
                                allLanguages.Add(astValues[i + ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START]);
                            }
                    }
                }

                // On import, each collected list receives the full language set before any rows
                // arrive; container entries resolve through RetrieveTextListObject, and keys that
                // match no implementation are skipped.
                if (!bOnlyNecessaryDefault)
                {
                    foreach (KeyValuePair<string, IMetaObject> textListObjectStub in textListObjects)
                    {
                        TextListObject textListObject;
                        if ((textListObject = textListObjectStub.Value.RetrieveTextListObject(textListObjectStub.Key)) != null)
                        {
                            Utilities.AddNewLanguages(textListObject, allLanguages);
                        }
                    }
                }
                if (importFile != null)
                {
                    if (!bOnlyNecessaryDefault)
                    {
                        // Import progress reports each line's character count against half of the
                        // file's byte length.
                        progressCallBack.NextTask(stOperation, (int)(nMaxCount / 2), "");
                    }
                    String st = importFile.ReadLine();
                    bool bSpecificTextListObject = false;
                    // The object chosen by the caller. New lists are created beside it, rows for
                    // unknown lists are dropped when it cannot be found, and it decides whether
                    // the once-only redirect message is shown.
                    IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    while (!String.IsNullOrEmpty(st))
                    {
                        if (!bOnlyNecessaryDefault)
                        {
                            progressCallBack.TaskProgress(stTaskDescriptor, st.Length);
                        }
                        String[] values = null;
                        // Lines containing quotes use SplitIntelligent, so a separator inside a
                        // quoted cell does not start a new cell.
                        if (st.Contains("\""))
                        {
                            values = SplitIntelligent(st, cSep[0]);
                        }
                        else
                        {
                            values = st.Split(cSep);
                        }
                        bool eof = false;
                        // A quoted cell left open in the last position continues on the next line.
                        // Lines are joined with the literal $R$N and split again until the quote
                        // closes, the row grows wider than the header, or the file ends; for
                        // example, L\t1\t"first followed by the line second" becomes the cells L,
                        // 1 and "first$R$Nsecond".
                        while (values.Length <= nLanguageCount && HasUnbalancedQuotationMarks(values) && !eof)
                        {
                            string newLine = importFile.ReadLine();
                            eof = importFile.EndOfStream;
                            st += "$R$N" + newLine;
                            if (st.Contains("\""))
                            {
                                values = SplitIntelligent(st, cSep[0]);
                            }
                            else
                            {
                                values = st.Split(cSep);
                            }
                        }
                        // find or create textlist
                        string stTextListName = values[0];
                        // A name not yet collected leads to a new TextListObject, placed as the
                        // qualified path or the target object dictates.
                        if (!textListObjects.ContainsKey(stTextListName))
                        {
                            // create new textlist
                            if (moStub == null)
                            {
                                // Without a target object there is nowhere to create the list, so
                                // the row is dropped.
                                st = importFile.ReadLine();
                                continue;
                            }

                            // textlist could not be found in the target project
                            if (!bOnlyNecessaryDefault && !bQualifiedPath && !TextListObject.CheckIdentifier(values[0]))
                            {
                                // Only imports with plain names validate the name; an invalid
                                // identifier drops the row with a warning.
                                st = importFile.ReadLine();
                                string stMessage = string.Format(Strings.TextListImport_InvalidTextlistname, values[0]);
                                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(
                                        /*Catching InvalidTextlistname message here because of the line number*/
                                        stMessage, nprojectHandle, Guid.Empty, -1, Severity.Warning));
                                continue;
                            }

                            Guid guidParentDestination;
                            string stName;
                            // A qualified name is split at its last dot. Application.Lists.Errors
                            // gives the parent Application.Lists, which is looked up as any
                            // IObject, and the name Errors; a name without a dot places the list
                            // at the project root (Guid.Empty).
                            if (bQualifiedPath)
                            {
                                string stParent = GetParentByDottedFullName(stTextListName);
                                stName = GetChildByDottedFullName(stTextListName);
                                if (stParent == string.Empty)
                                {
                                    guidParentDestination = Guid.Empty;
                                }
                                else
                                {
                                    var guidParentSource = FindObjectByName(nProjectHandle, stParent, typeof(IObject));
                                    if (guidParentSource == null)
                                    {
                                        // An unknown parent path falls back to the target object's
                                        // parent and raises a warning.
                                        guidParentDestination = moStub.ParentObjectGuid;
                                        APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(
                                                /*Catching not found parent here because of the line number*/
                                                String.Format(Strings.TextListQualifiedPathNotFound, stTextListName), nprojectHandle, guidParentDestination, -1, Severity.Warning));
                                    }
                                    else
                                    {
                                        guidParentDestination = guidParentSource.ObjectGuid;
                                    }
                                }
                            }
                            else
                            {
                                guidParentDestination = moStub.ParentObjectGuid;
                                stName = stTextListName;
                            }

                            TextListObject tlo = new TextListObject();
                            String stPathDestination = Utilities.GetDottedQualifiedPath(nprojectHandle, guidParentDestination) + "." + stName;
                            // If a text list already exists at the destination path, the object
                            // manager supplies a unique name, which is reported as information.
                            var moStubSameName = FindObjectByName(nprojectHandle, stPathDestination, typeof(ITextListObject));

                            if (moStubSameName != null)
                            {
                                // do not change the given stName
                                string StNameBak = stName;
                                stName = APEnvironment.ObjectMgr.GetUniqueName(nprojectHandle, guidParentDestination, moStubSameName.Namespace, stName, out Guid guidOther);
                                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(
                                        /*Catching unique name here, cause there is no textlist object with this textlist name*/
                                        String.Format(Strings.TextListUniqueName, StNameBak) + ": " + stName, nprojectHandle, Guid.Empty, -1, Severity.Information));

                            }
                            // Added with a new GUID and index -1; the new object is then reopened
                            // for modification, so languages can be added and it is stored with
                            // the rest at the end.
                            Guid guidNew = APEnvironment.ObjectMgr.AddObject(nprojectHandle, guidParentDestination, Guid.NewGuid(), tlo, stName, -1);
                            IMetaObject newMo = APEnvironment.ObjectMgr.GetObjectToModify(nprojectHandle, guidNew);
                            Utilities.AddNewLanguages((TextListObject)newMo.Object, allLanguages);
                            // Keyed by the name from the file, not by the possibly renamed stName,
                            // so further rows for that list find it.
                            textListObjects.Add(stTextListName, newMo);
                            APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(
                                    Strings.NewTextListCreated + "'" + stName + "'", nprojectHandle, guidNew, -1, Severity.Information));
                        }
                        IMetaObject moRow = textListObjects[stTextListName];
                        // For a container key this resolves the implementation carrying that name;
                        // otherwise it returns the meta object's own list.
                        TextListObject textListRow = moRow.RetrieveTextListObject(stTextListName);

                        // display a message that the new rows aren't imported to the selected textlist
                        if (moStub != null && moRow.ObjectGuid != moStub.ObjectGuid && !bSpecificTextListObject)
                        {
                            // we can't assert here, cause there will be a message for every textlist
                            APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(
                                    Strings.ImportedToDifferentTextList + "'" + stTextListName + "'", nprojectHandle, moRow.ObjectGuid, -1, Severity.Information));
                            // Setting the flag after the first redirect limits the information
                            // message to one per import.
                            bSpecificTextListObject = true;
                        }

                        // Global lists and enumerations never receive new rows below; an unmatched
                        // row is only retried after unquoting.
                        bool bIsGlobalTextList = textListRow is IGlobalTextListObject;
                        bool bIsTextListEnumeration = moRow?.Object is ITextListEnumerationObject;

                        // switch ID and default value for TextListEnumerations, cause for
                        // this textList it is possible to insert new rows without ids.  
                        if (bIsTextListEnumeration)
                        {
                            // After the swap, tr.ID reads the file's Default cell and tr.Default
                            // reads the file's Id cell, and the search below uses the former.
                            values.SwapElements(1, 2);
                        }

                        // Filled only once, from the first global list reached.
                        if (bIsGlobalTextList && ht == null)
                        {
                            ht = new System.Collections.Hashtable();
                            for (int i = 0; i < textListRow.Count; i++)
                            {
                                ht.Add(textListRow.GetTextListRowAt(i).ID, null);
                            }
                        }
                        // Unmask text
                        UnmaskTextStrings(values, textListRow, cSep, 1);

                        // The row is built after UnmaskTextStrings has stripped quoting from cells
                        // 1 onward and passed them through the list's GetNextToken.
                        TextListRow tr = new TextListRow();
                        string value = "";
                        if (bIsGlobalTextList)
                        {
                            // Steps back one, then forward past taken IDs: with 0, 1 and 3 in ht
                            // and a start of 0, the loop checks 0 and 1 and yields 2.
                            if (nStandardIndex > 0)
                            {
                                nStandardIndex--;
                            }
                            while (ht.ContainsKey(nStandardIndex.ToString()))
                            {
                                nStandardIndex++;
                            }
                            value = nStandardIndex.ToString();
                        }
                        else
                        {
                            // Other lists supply their own unique ID string.
                            value = textListRow.GetUniqueIDString();
                        }
                        // The file's ID wins; the generated value is used only when the cell is
                        // empty.
                        tr.ID = values[1];

                        // An empty ID is replaced by the generated one.
                        if (string.IsNullOrEmpty(tr.ID))
                            tr.ID = value;

                        tr.Default = values[2];
                        // Language texts come from column 3 onward, matched against the header
                        // languages and the list's own languages.
                        Utilities.AddLanguageTexts(tr, values, includedLanguages, textListRow.Languages, ImportExportDialogHelper.COLUMNINDEX_LANGUAGES_START);

                        // search for this textlist row in this textlist
                        string stSearchText;
                        int nColumnIndex;
                        // Global lists search cell 2, the default, in ContainsText column 1; the
                        // other lists search cell 1 in column 0.
                        GetSearchTextAndColumn(values, bIsGlobalTextList, out stSearchText, out nColumnIndex);
                        int row = 0;
                        // would be "" if this textlist item has been exported from an IEC-Str-List-parameter and it has to be imported into a Excel text list, cause the ID for excel textlists is required
                        if (!string.IsNullOrWhiteSpace(stSearchText) && textListRow.ContainsText(stSearchText, nColumnIndex, out row))
                        {
                            // theirs and mine should be distinguished!
                            if (bOnlyNecessaryDefault)
                            {
                                // Export passes the existing row first and the file row second,
                                // while import passes them in reverse order; the last argument is
                                // true only for lists that are neither global nor enumerations.
                                Utilities.MergeTextListRows((TextListRow)textListRow.GetTextListRowAt(row), tr, !(bIsGlobalTextList || bIsTextListEnumeration));
                            }
                            else
                            {
                                Utilities.MergeTextListRows(tr, (TextListRow)textListRow.GetTextListRowAt(row), !(bIsGlobalTextList || bIsTextListEnumeration));
                            }
                        }
                        else
                        {
                            if (!(bIsGlobalTextList | bIsTextListEnumeration))
                            {
                                int iRowsCount = textListRow.Count;
                                
                                if (iRowsCount > 0)
                                {
                                    // Plain lists get an unmatched row at index Count - 1, for
                                    // example 4 for a list of five rows, or at 0 when the list is
                                    // empty.
                                    textListRow.InsertRow(tr, iRowsCount - 1);
                                }
                                else
                                {
                                    textListRow.InsertRow(tr, iRowsCount);
                                }
                            }
                            else
                            {
                                // Global lists and enumerations retry only when the search text is
                                // quoted on import or holds a space. The text is then unquoted and
                                // searched with ContainsText's extra arguments, and a match is
                                // merged; otherwise the row is discarded.
                                if ((!bOnlyNecessaryDefault && ExcelUtilities.IsMasked(stSearchText)) || stSearchText.Contains(" "))
                                {
                                    stSearchText = ExcelUtilities.UnMaskIfNecessary(stSearchText);
                                    if (textListRow.ContainsText(stSearchText, nColumnIndex, out row, 0, true))
                                    {
                                        Utilities.MergeTextListRows(tr, (TextListRow)textListRow.GetTextListRowAt(row), !(bIsGlobalTextList || bIsTextListEnumeration));
                                    }
                                }

                            }
                        }
                        // An empty line ends the loop, so rows after a blank line are not read.
                        st = importFile.ReadLine();
                    }
                }
            }
            finally
            {
                // close files
                if (importFile != null)
                {
                    importFile.Close();
                }
                if (impStream != null)
                {
                    impStream.Close();
                }
                // Early returns also pass through here; all of them happen before textListObjects
                // is filled, so the else branch then stores nothing.
                if (bOnlyNecessaryDefault && exportFile != null)
                {
                    progressCallBack.NextTask(stOperation, textListObjects.Values.Count, "");
                    string st = string.Empty;
                    // The header always uses tabs, whatever separator the import used: with the
                    // languages en and de it reads TextList\tId\tDefault\ten\tde followed by CRLF.
                    // Empty language names are skipped unless they come last.
                    if (allLanguages.Count == 0)
                    {
                        st = "TextList\tId\tDefault\r\n";
                    }
                    else
                    {
                        st = "TextList\tId\tDefault\t";
                    }
                    exportFile.Write(st);
                    for (int i = 0; i < allLanguages.Count; i++)
                    {
                        string language = allLanguages[i];
                        if (i == allLanguages.Count - 1)
                        {
                            st = String.Format("{0}\r\n", language);

                        }
                        else
                        {
                            if (language.Equals(string.Empty))
                            {
                                continue;
                            }
                            st = String.Format("{0}" + '\t', language);
                        }
                        exportFile.Write(st);
                    }
                    // Each key is dumped separately, so a container is written once for each
                    // implementation it holds.
                    foreach (KeyValuePair<string, Core.Objects.IMetaObject> textListObjectStub in textListObjects)
                    {
                        progressCallBack.TaskProgress(stTaskDescriptor, -1);
                        TextListObject tlo;
                        if ((tlo = textListObjectStub.Value.RetrieveTextListObject(textListObjectStub.Key)) != null)
                        {
                            // In the case of "Export only text differences", a TextListEnumerationTextListObject has been exported as a Excel
                            // text list. Since a Excel text list requires an id, we insert one here.
                            if (tlo is TextListEnumerationTextListObject teTLO)
                            {
                                // An enumeration list is replaced by the compatible copy it
                                // generates, when that copy is a TextListObject, before it is
                                // dumped.
                                if (teTLO.GenerateCompatibleCopy() is TextListObject tloTemp)
                                    tlo = tloTemp;
                            }
                            tlo.QualifiedPath = bQualifiedPath;
                            // Rows are written tab-separated with all collected languages; the
                            // fourth argument is true only for ExportOnlyDifferences.
                            tlo.Dump(exportFile, allLanguages, true, type == ImportExportTypes.ExportOnlyDifferences, '\t', true);
                        }
                    }
                    // The writer is flushed before its stream, so buffered text reaches the file
                    // before both are closed.
                    exportFile.Flush();
                    expStream.Flush();
                    exportFile.Close();
                    expStream.Close();
                }
                else
                {
                    // Import stores every collected object; a container appears once for each of
                    // its implementation keys.
                    foreach (Core.Objects.IMetaObject textListObjectStub in textListObjects.Values)
                    {
                        APEnvironment.ObjectMgr.SetObject(textListObjectStub, true, null);
                    }
                }
                progressCallBack.Finish();
            }
        }

        /// <summary>
        /// Scans every object of the project and returns the first one whose dotted path equals
        /// stName, ignoring case, and whose type is assignable to type; it returns null if none
        /// matches. Each check builds a path, so the cost grows with the size of the project.
        /// </summary>
        private static IMetaObjectStub FindObjectByName(int nProjectHandle, string stName, Type type)
        {
            IEnumerable<Guid> allObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid reachableGuid in allObjectGuids)
            {
                if (string.Compare(Utilities.GetDottedQualifiedPath(nProjectHandle, reachableGuid), stName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    IMetaObjectStub stubTmp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, reachableGuid);
                    if (type.IsAssignableFrom(stubTmp.ObjectType))
                    {
                        return stubTmp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns everything before the last dot: A.B.C gives A.B, and a name without a dot gives
        /// an empty string.
        /// </summary>
        private static string GetParentByDottedFullName(string stDottedFullName)
        {
            int start = stDottedFullName.LastIndexOf('.');
            if (start < 0)
            {
                return string.Empty;
            }
            else
            {
                return stDottedFullName.Substring(0, start);
            }
        }

        /// <summary>
        /// Returns everything after the last dot: A.B.C gives C, and a name without a dot is
        /// returned whole.
        /// </summary>
        private static string GetChildByDottedFullName(string stDottedFullName)
        {
            int start = stDottedFullName.LastIndexOf('.');
            if (start < 0)
            {
                return stDottedFullName;
            }
            else
            {
                return stDottedFullName.Substring(start + 1);
            }
        }

        /// <summary>
        /// 1 + COLUMNINDEX_ID is 2 and 0 + COLUMNINDEX_ID is 1, so the search text is the default
        /// cell for global lists and the ID cell for all others.
        /// </summary>
        private static void GetSearchTextAndColumn(string[] stTextComponents, bool bGlobalTextList, out string stSearchText, out int nColumnIndex)
        {
            if (bGlobalTextList)
            {
                stSearchText = stTextComponents[1 + ImportExportDialogHelper.COLUMNINDEX_ID];
                nColumnIndex = ImportExportDialogHelper.COLUMNINDEX_ID;
            }
            else
            {
                stSearchText = stTextComponents[0 + ImportExportDialogHelper.COLUMNINDEX_ID];
                nColumnIndex = ImportExportDialogHelper.COLUMNINDEX_TEXTLISTNAME;
            }

        }

        /// <summary>
        /// True when the last cell opens a quote without closing it, judged by an odd run of quotes
        /// at its start and an even run at its end: "abc gives true, while "abc" and ""abc give
        /// false.
        /// </summary>
        private static bool HasUnbalancedQuotationMarks(string[] strings)
        {
            bool result = false;

            if (StartsWithIntelligent(strings[strings.Length - 1], "\"")
                && !EndsWithIntelligent(strings[strings.Length - 1], "\""))
                result = true;

            return result;
        }

        /// <summary>
        /// The asserts fire only in debug builds. Cells from nStartIndex on are first unquoted,
        /// then rewritten in place by the list's GetNextToken, which advances nIndex by reference;
        /// the loop ends once nIndex reaches the array's length.
        /// </summary>
        private static void UnmaskTextStrings(string[] stTextComponents, TextListObject textList, char[] sep, int nStartIndex)
        {
            System.Diagnostics.Debug.Assert(stTextComponents != null);
            System.Diagnostics.Debug.Assert(textList != null);
            System.Diagnostics.Debug.Assert(sep != null);

            for (int i = nStartIndex; i < stTextComponents.Length; i++)
            {
                stTextComponents[i] = ExcelUtilities.UnMaskIfNecessary(stTextComponents[i]);
            }

            int nIndex = nStartIndex;
            while (nIndex < stTextComponents.Length)
            {
                stTextComponents[nIndex] = textList.GetNextToken(stTextComponents, ref nIndex, true, sep[0]);
            }
        }


        /// <summary>
        /// Reads a replacement file for deleting old translations for textlists of one _new textlist of type 'global'_ and adjusting the text of a current textlist. Multiple imports are possible
        /// </summary>
        /// <param name="stImportFileName">the file to use as replacement file</param>
        private static void ImportReplacementFile(String stImportFileName)
        {
            // Returns without a message for an empty file name, or when
            // GetNoPoolObjectsProjectSpecific(0, false) reports true.
            if (String.IsNullOrEmpty(stImportFileName))
                return;
            if (Utilities.GetNoPoolObjectsProjectSpecific(0, false) == true)
                return;

            AuthFileStream impStream = null;
            StreamReader importFile = null;

            try
            {
                //Find seperator character, default is tab else use the first character of the first line of the input file
                char[] cSep = { '\t' };

                // Import from file

                try
                {
                    // open import file
                    impStream = new AuthFileStream(stImportFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite);
                    if (impStream != null)
                    {
                        importFile = new System.IO.StreamReader(impStream, Encoding.Default);
                    }
                }
                catch (System.Exception)
                {
                    String stMessage = String.Format(Strings.ImportFileNotAvailable, stImportFileName);
                    APEnvironment.MessageService.Error(stMessage, "ImportExport_ReplacementFile");
                    return;
                }

                if (importFile == null)
                    return;

                //check file header  
                string stTemp = importFile.ReadLine() ?? string.Empty;
                String[] aTextComponents = stTemp.Split(cSep);
                // As in the main import, a header that forms one tab-split cell and starts with
                // defaultalt or defaultold (in any case) takes its eleventh character as the
                // separator.
                if (aTextComponents.Length < 2 && (stTemp.ToLowerInvariant().StartsWith("defaultalt") || stTemp.ToLowerInvariant().StartsWith("defaultold")))
                {
                    char cTemp = stTemp[10];
                    cSep[0] = cTemp;
                    aTextComponents = stTemp.Split(cSep);
                }
                // The header must have exactly three cells; otherwise an error is shown and
                // nothing changes.
                if (aTextComponents.Length != 3)
                {
                    String stMessage = String.Format(Strings.ImportFileNotReplacementFile, stImportFileName);
                    APEnvironment.MessageService.Error(stMessage, "ImportExport_ReplacementFile_Header");
                    return;
                }

                // get the global textlist of the primary project
                IMetaObjectStub mosGlobalTextList = Utilities.GetGlobalTextList(APEnvironment.Engine.Projects.PrimaryProject.Handle);

                // Without a global text list in the primary project, the file is read no further.
                if (mosGlobalTextList != null)
                {
                    IMetaObject mo1 = null;
                    try
                    {
                        mo1 = APEnvironment.ObjectMgr.GetObjectToModify(mosGlobalTextList.ProjectHandle, mosGlobalTextList.ObjectGuid);
                        if (mo1 == null)
                        {
                            return;
                        }

                        // mo1 is stored in the finally block even if a later row throws.
                        GlobalTextListObject TLobj1 = (GlobalTextListObject)mo1.Object;

                        // get first line
                        stTemp = importFile.ReadLine();
                        while (!String.IsNullOrEmpty(stTemp))
                        {
                            String[] aValues = stTemp.Split(cSep);
                            // Rows without exactly three cells are skipped, and an empty line ends
                            // the file.
                            if (aValues.Length != 3)
                            {
                                stTemp = importFile.ReadLine();
                                continue;
                            }
                            // Unquoting starts at cell 0, since every cell of this format is text.
                            UnmaskTextStrings(aValues, TLobj1, cSep, ImportExportDialogHelper.COLUMNINDEX_DEFAULT_OLD);

                            // get components of this row
                            String id = aValues[ImportExportDialogHelper.COLUMNINDEX_TEXTLISTNAME];
                            // Cell 0, read through COLUMNINDEX_TEXTLISTNAME, holds the old
                            // default, and cell 1 the new default.
                            String stDefault = aValues[ImportExportDialogHelper.COLUMNINDEX_ID];

                            // do what's defined in IMPORT_HEADER.REPLACEMENT_COMMAND
                            if (aValues[ImportExportDialogHelper.COLUMNINDEX_REPLACEMENT_COMMAND].Equals(REPLACEMENT_COMMAND_REPLACE))
                            {
                                // get index of old default to change this
                                int index = 0;
                                // Only the exact, case-sensitive REPLACE command acts. The old
                                // default is searched in ContainsText column 1, and a row whose
                                // old text is absent changes nothing.
                                if (TLobj1.ContainsText(id, ImportExportDialogHelper.COLUMNINDEX_ID, out index))
                                {
                                    // find out if already a textlist row with stDefault exists
                                    int index2 = 0;
                                    // If the new default already exists, the old row is removed
                                    // instead of renamed, leaving a single row with that text; for
                                    // example, replacing Stop with Halt when Halt already exists
                                    // deletes the Stop row.
                                    if (TLobj1.ContainsText(stDefault, ImportExportDialogHelper.COLUMNINDEX_ID, out index2))
                                    {
                                        // delete old default text 
                                        TLobj1.RemoveRow(index);
                                    }
                                    else
                                    {

                                        ((TextListRow)TLobj1.GetTextListRowAt(index)).Default = stDefault;
                                    }
                                    // Listeners are notified with the old and new text in both
                                    // cases; the global list is passed as both arguments.
                                    TextListObjectChangeNotifier.Singleton.RaiseGlobalTextListReplacement(TLobj1, TLobj1, id, stDefault);
                                }
                            }
                            stTemp = importFile.ReadLine();
                        }
                    }
                    finally
                    {
                        // Stored even when a row throws, which keeps the replacements made before
                        // it.
                        if (mo1 != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(mo1, true, null);
                        }
                    }
                }

            }
            finally
            {
                // close files
                if (importFile != null)
                {
                    importFile.Close();
                    impStream.Close();
                }
            }
        }

        /// <summary>
        /// Splits on sep but keeps a quoted cell together, writing $T where a separator sat inside
        /// it: x\t"a\tb"\ty gives the three cells x, "a$Tb" and y.
        /// </summary>
        private static string[] SplitIntelligent(string stText, char sep)
        {
            List<string> list = new List<string>();

            int startIndex = 0;
            int foundIndex = 0;
            bool longText = false;
            while ((foundIndex = stText.IndexOf(sep, startIndex)) > 0)
            {
                string sub = stText.Substring(startIndex, foundIndex - startIndex);
                startIndex = foundIndex + 1;

                // Inside an open quote, an empty piece (two separators in a row) adds $T and a
                // non-empty piece is appended; a piece ending in an odd run of quotes closes the
                // cell.
                if (longText) // if the end of a long text has not yet been reached...
                {
                    if (sub.Length == 0) // tab
                    {
                        list[list.Count - 1] = list[list.Count - 1] + "$T";
                    }
                    else
                    {
                        list[list.Count - 1] = list[list.Count - 1] + sub;
                    }

                    if (EndsWithIntelligent(sub, "\""))
                    {
                        longText = false;
                    }
                }
                else if (!StartsWithIntelligent(sub, "\""))
                {
                    list.Add(sub);
                }
                else
                {
                    // An opening piece is closed at once if it also ends in an odd run of quotes;
                    // otherwise it stays open, with $T for the separator just consumed.
                    longText = true;
                    if (EndsWithIntelligent(sub, "\""))
                    {
                        longText = false;
                        list.Add(sub);
                    }
                    else
                    {
                        list.Add(sub + "$T");
                    }
                }

            }
            // Text after the last separator is appended to an open cell or added as the final
            // cell.
            if (stText.Length > startIndex) // fetch 'til the end
            {
                if (longText)
                {
                    list[list.Count - 1] = list[list.Count - 1] + stText.Substring(startIndex, stText.Length - startIndex);
                }
                else
                {
                    list.Add(stText.Substring(startIndex, stText.Length - startIndex));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Counts the leading run of st, meant for a single character, and reports whether the
        /// count is odd: "x gives true, ""x (an escaped quote) gives false and """x gives true.
        /// Substring(i) with i equal to the length is empty, which ends the loop.
        /// </summary>
        private static bool StartsWithIntelligent(string stText, string st)
        {
            int counter = 0; 
            int i = 0;
            while (stText.Substring(i).StartsWith(st) && i < stText.Length)           
            {
                i++;
                counter++;
            }
            if (counter % 2 != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors StartsWithIntelligent for the trailing run: x" gives true and x"" gives false.
        /// </summary>
        private static bool EndsWithIntelligent(string stText, string st)
        {
            int counter = 0;
            int i = 0;

            while (stText.Substring(0, stText.Length - i).EndsWith(st) && i < stText.Length)
            {
                i++;
                counter++;
            }
            if (counter % 2 != 0)
            {
                return true;
            }
            return false;
        }


    }
    #endregion
}
