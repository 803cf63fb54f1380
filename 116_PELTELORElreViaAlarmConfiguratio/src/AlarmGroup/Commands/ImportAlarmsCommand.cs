/*
 * Imports alarms into the alarm group editor from a delimited text file. The first non-empty line
 * that does not start with '#' is the header, and each later such line describes one alarm.
 * CreateBatchArguments asks for the file in an open dialog, starting from the path remembered
 * under a settings key. ExecuteBatch then finds the alarm group editor in front, calls Import, and
 * passes the resulting alarms and the dumped text list to that editor's controller. Import maps
 * header cells to column types, then builds one alarm and its text list rows per data line,
 * reporting each problem to the import message category. If errors or warnings were found, the
 * user must confirm before the data is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;


using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationEditors;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.Messages;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
    /// <summary>
    /// Command offered in the alarm group editor's context menu and under the batch command pair
    /// below; Import does the reading, CreateBatchArguments chooses the file and ExecuteBatch
    /// applies the result.
    /// </summary>
    [TypeGuid("{1714CCD5-ECCB-4DCC-B9A5-F2619B03BB06}")]
    [AssociatedOnlineHelpTopicAttribute("ELREVIA.chm::/_cds_obj_alarm_group.htm")]
    internal sealed class ImportAlarmsCommand : AbstractAlarmsCommand
    {
        #region Fields

        /// <summary>
        /// Key under which LastAlarmImportFilePath stores and reads back the last imported file
        /// path through the base class helpers.
        /// </summary>
        private static readonly string ALARM_IMPORT_FILE = "LastAlarmImportFile";
        /// <summary>
        /// Passed as the line and column of an import message that belongs to no particular line or
        /// column, such as a fatal exception or a missing header column.
        /// </summary>
        static int UNDEFINED = -1;
        /// <summary>
        /// Two-part batch command name under which this command runs with one file path argument
        /// through ExecuteBatch.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "AlarmConfig", "importAlarms" };

        #endregion

        #region Properties

        /// <summary>
        /// Type identifier obtained from this class type through the shared Utils helper.
        /// </summary>
        internal static Guid Guid
        { get { return PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.GetTypeGuid(typeof(ImportAlarmsCommand)); } }

        
        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public override string Description
        {
            get { return Strings.ImportAlarmsCommandDescription; }
        }
        
        /// <summary>
        /// Visible only in a context menu, and only when the editor view in front is also the
        /// active view and is an alarm group editor view; a missing frame or any other view gives
        /// false.
        /// </summary>
        public override bool IsVisible(bool bContextMenu)
        {
            bool bVisible = false;

            if (bContextMenu)
            {
                IFrame frame = APEnvironment.Engine.Frame;

                if (frame != null )
                {
                    if (frame.EditorViewInFront != null && frame.EditorViewInFront == frame.ActiveView)
                    {
                        bVisible = (frame.EditorViewInFront is AlarmGroupObjectEditorView);
                    }
                }
                
            }
            return bVisible;
        }

        /// <summary>
        /// Expects exactly one argument, the path of the file to import. A wrong argument count or
        /// an empty path, as from a cancelled dialog in CreateBatchArguments, ends the call without
        /// a message; only a null array throws.
        /// </summary>
        public override void ExecuteBatch(string[] arguments)
        {
            if (null == arguments)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 1)
                return;

            string stImportFile = arguments[0];
            if (string.IsNullOrEmpty(stImportFile))
                return;

            try
            {
                IFrame frame = APEnvironment.Engine.Frame;

                // The alarms go to the controller of the alarm group editor in front, so without
                // such an editor nothing is imported and no message is added.
                if (null == frame || null == frame.EditorViewInFront || !(frame.EditorViewInFront is AlarmGroupObjectEditorView))
                    return;

                AlarmGroupObjectEditorController coAlarmGroupObjectEditorController = ((AlarmGroupObjectEditorView)frame.EditorViewInFront).GetController();
                if (coAlarmGroupObjectEditorController != null)
                {
                    IAlarm[] alarms = null;
                    ITextListObject textlist = null;
                    // Import returns false when reading failed or when the user declined to
                    // continue after errors or warnings; only a true result changes the editor or
                    // the remembered path.
                    if (Import(stImportFile, coAlarmGroupObjectEditorController.AlarmClasses, out alarms, out textlist))
                    {
                        // The text list stays null when the file had no header line, so in that
                        // case nothing reaches the controller and only the remembered path is
                        // updated.
                        if (alarms != null && textlist != null)
                        {
                            // The controller takes the text list as text, so its content is first
                            // written through Dump into a string builder.
                            StringBuilder sb = new StringBuilder();
                            TextWriter writer = new StringWriter(sb);
                            textlist.Dump(writer);
                            string textlistContent = sb.ToString();
                            coAlarmGroupObjectEditorController.ImportAlarms(alarms, textlistContent);
                        }
                        // Remembered for the next file dialog, and only after Import succeeded.
                        LastAlarmImportFilePath = stImportFile;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the editor, the controller or the environment is reported as
                // a fatal error in the import messages instead of escaping the batch run.
                APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,new AlarmImportMessage(ex.Message,Severity.FatalError,UNDEFINED,UNDEFINED));
            }
        }

        public override string Name
        {
            get { return Strings.ImportAlarmsCommandName; }
        }

        public override Icon SmallIcon
        {
            get { return PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.GetIcon("ImportAlarmsSmall"); }
        }

        /// <summary>
        /// Builds the single batch argument for ExecuteBatch. A remembered path that is not
        /// syntactically valid is dropped so the dialog opens in the documents folder; when the
        /// user cancels, the array holds one null element, which ExecuteBatch ignores.
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            //show file open and get name of .csv file
            string sPath = LastAlarmImportFilePath;
            if (false == IsSyntacticallyValidPath(sPath))
            {
                sPath = null;
            }
            string stFilenameToImport = GetFilenameToImport(sPath);
            return new string[]{stFilenameToImport};
        }

        #endregion

        #region Import
        /// <summary>
        /// Reads the file in two phases inside one loop: the first non-empty, non-comment line is
        /// the header, and each later one is an alarm. On return, alarms holds one alarm per data
        /// line, and textlist holds one default row per accepted alarm ID plus one row per
        /// additional message. Messages of earlier imports are cleared first. The result is false
        /// after an exception or when the user answers No to the confirmation prompt.
        /// </summary>
        internal bool Import(string stFilePath, IAlarmClassObject[] alarmClasses, out IAlarm[] alarms, out ITextListObject textlist)
        {
            alarms = null;
            textlist = null;
            bool bReadSuccessful = true;

            ITextListObject3 textlist3 = null;
            // Clearing first makes the final message and the prompt reflect only this file.
            APEnvironment.MessageStorage.ClearMessages(ImportMessageCategory.Singleton);

            //if Final-Message should be printed as Warning or Error
            bool bErrorMessageExists = false;
            bool bWarningMessageExists = false;

            try
            {
                // The file is opened read-only but with ReadWrite sharing, so it can be read while
                // another program still holds it open for writing.
                using (AuthFileStream stream = new AuthFileStream(stFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The true argument lets the reader detect the encoding from a byte order
                    // mark; without one it reads UTF-8.
                    using (StreamReader sr = new StreamReader(stream, true)) //detects encoding
                    {
                        string[] delimiters = new string[] { AbstractAlarmsCommand.DELIMITER };
                        // Counts only header and data lines; zero means the next such line is the
                        // header.
                        int iLineCounterForHeaderAndValues = 0;
                        // Counts every line read, including empty and comment lines, and is the
                        // zero-based line index reported in import messages.
                        int iLineCounterIncludingCommentLines = 0;
                        IExportColumn[] alarmColumns = null;
                        // Holds the highest latch variable number found in the header; it starts
                        // at 2 because Latch1 and Latch2 are plain alarm properties.
                        int availableLanguages = 2;
                        // Highest message number found in the header; message 1 is the default
                        // message row, so additional messages start at 2.
                        int availableAdditionalMessages = 1;
                        IObservationType[] observationTypesInstances = APEnvironment.CreateObservationTypeFactory().SupportedInstances;
                        Dictionary<String, IObservationType> observationTypeNamesXinstances = new Dictionary<String, IObservationType>();
                        foreach (IObservationType config in observationTypesInstances)
                        {
                            // Keys are the observation type names as they must appear in the file;
                            // Dictionary.Add throws on a repeated key, and the outer catch turns
                            // that into a fatal error.
                            observationTypeNamesXinstances.Add(config.Type.ToString(), config);
                        }
                        Dictionary<String, IAlarmClassObject> alarmClassNamesXinstances = new Dictionary<String, IAlarmClassObject>();

                        // Without alarm classes an error is recorded but reading continues; each
                        // Class cell then fails the lookup and adds its own error.
                        if (null == alarmClasses)
                        {
                            bErrorMessageExists = true;
                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                new AlarmImportMessage(Strings.ImportNoAlarmClassesAvailable_Error, Severity.Error, UNDEFINED, UNDEFINED));
                        }
                        else
                        {
                            for (int i = 0; i < alarmClasses.Length; i++)
                            {
                                // Class cells are matched against the names of the alarm class
                                // objects; a repeated name makes Add throw, ending the import as a
                                // fatal error.
                                alarmClassNamesXinstances.Add(alarmClasses[i].MetaObject.Name, alarmClasses[i]);
                            }
                        }
                        // Used as a set of IDs already imported; only the keys matter.
                        Dictionary<String, Object> alarmIds = new Dictionary<String, Object>();
                        // Maps each language named in a main Message header column to its index in
                        // a text list row's LanguageTexts; filled while the header is read.
                        Dictionary<String, int> languageColumns = new Dictionary<String, int>();
                        // Counter passed by ref to ImportHeaderDataMessageColumn while the header
                        // is read. On data lines it is reused as the out target of the language
                        // lookups, because the counter is no longer needed then.
                        int defaultLanguageColumn = 0;
                        // Text list row of the current alarm's default message. It is null until a
                        // valid ID has been read, and a duplicate ID sets it back to null, which
                        // makes the Message cells of that line be skipped.
                        ITextListRow alarmDefaultMessageRow = null;
                        ITextListRow[] alarmAdditionalMessageRows = null;
                        // Index of the last row added to the text list. It starts at -1 so the
                        // first AddEmptyRow gives row 0. Example with additional messages up to 3:
                        // the first alarm gets rows 0, 1 and 2, the second alarm rows 3, 4 and 5.
                        int succesfullyAddedMessageIdCounter = -1;
                        List<IAlarm> alarmsList = new List<IAlarm>();

                        // Set only by the header checks; once set, the loop ends right after the
                        // header line, so no alarm lines are read.
                        bool bBreakAlarmLoop = false;
                        string stReadLine = null;
                        IAlarm coAlarm = null;
                        // A do-while so the null read at the end of the file still passes through
                        // the body; the null line fails the emptiness check and only advances the
                        // line counter.
                        do
                        {
                            stReadLine = sr.ReadLine();
                            // Empty lines and comment lines starting with '#' are skipped but
                            // still counted for message positions.
                            if (false == string.IsNullOrEmpty(stReadLine)
                                && false == stReadLine.StartsWith("#"))
                            {
                                // StringSplitOptions.None keeps the empty tokens between adjacent
                                // delimiters, so token positions keep lining up with the header
                                // columns.
                                string[] arr = stReadLine.Split(delimiters, StringSplitOptions.None);

                                if (0 == iLineCounterForHeaderAndValues)
                                {
                                    //Header data
                                    List<IExportColumn> coHeaderDataList = new List<IExportColumn>();
                                    // A fresh text list is created together with the header.
                                    // textlist3 is null when the object lacks the extended
                                    // interface, and that later disables additional messages.
                                    textlist = APEnvironment.CreateTextListObject();
                                    textlist3 = textlist as ITextListObject3;
                                    int iPosObservationTypeColumn = -1;
                                    int iPosDetailsColumn = -1;
                                    // One entry per additional message number, used to check the
                                    // order of that message's default and language columns.
                                    Dictionary<int, MessageColumnOrderCheck> htMessageColumnOrderChecks = new Dictionary<int, MessageColumnOrderCheck>();

                                    for (int i = 0; i < arr.Length; i++)
                                    {
                                        // Each header cell becomes a column description. Its
                                        // ColumnType drives the switch here and the per-token
                                        // switch on data lines.
                                        IExportColumn col = ExportColumnFactory.Instance.CreateInstance(arr[i], 6);
                                        // An unknown header cell is reported with its data, or an
                                        // empty placeholder when it carries none, and is left out
                                        // of the column list.
                                        if (EExportColumns.Unknown == col.ColumnType)
                                        {
                                            object oColData = col.Data;
                                            String stColData = null;
                                            if (null != oColData)
                                            {
                                                stColData = oColData.ToString();
                                            }
                                            bErrorMessageExists = true;
                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                                new AlarmImportMessage(String.Format(Strings.ImportUnknownColumn_Error, stColData), Severity.Error, iLineCounterIncludingCommentLines, i));
                                            continue;
                                        }
                                        coHeaderDataList.Add(col);
                                        switch (col.ColumnType)
                                        {
                                            case EExportColumns.Message:
                                                {
                                                    // Registers the column's language, if it has one,
                                                    // and returns the updated error flag, which becomes
                                                    // true on a repeated language.
                                                    bErrorMessageExists = ImportHeaderDataMessageColumn(textlist, col, languageColumns, bErrorMessageExists, iLineCounterIncludingCommentLines, i, ref defaultLanguageColumn);
                                                }
                                                break;
                                            case EExportColumns.ObservationType:
                                                iPosObservationTypeColumn = i;
                                                break;
                                            case EExportColumns.Details:
                                                iPosDetailsColumn = i;
                                                break;
                                            // All other known column types reach this branch; the
                                            // helper acts only on Message2 to Message10.
                                            default://Additional messages
                                                {
                                                    ImportHeaderDataAdditionalMessageColumns(col, htMessageColumnOrderChecks, i);
                                                }
                                                break;
                                        } //end of switch
                                    } //end of for
                                    // ObservationType and Details are required, and Details must
                                    // come after ObservationType because the Details tokens are
                                    // parsed by the observation type read earlier on the same
                                    // line. Each of these problems stops the import after the
                                    // header.
                                    if (iPosObservationTypeColumn < 0)
                                    {
                                        bErrorMessageExists = true;
                                        bBreakAlarmLoop = true;
                                        APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                            new AlarmImportMessage(String.Format(Strings.ImportRequiredColumnMissing_Error, EExportColumns.ObservationType.ToString()), Severity.Error, iLineCounterIncludingCommentLines, UNDEFINED));
                                    }
                                    if (iPosDetailsColumn < 0)
                                    {
                                        bErrorMessageExists = true;
                                        bBreakAlarmLoop = true;
                                        APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                            new AlarmImportMessage(String.Format(Strings.ImportRequiredColumnMissing_Error, EExportColumns.Details.ToString()), Severity.Error, iLineCounterIncludingCommentLines, UNDEFINED));
                                    }
                                    if (0 <= iPosObservationTypeColumn && 0 <= iPosDetailsColumn && iPosDetailsColumn < iPosObservationTypeColumn)
                                    {
                                        bErrorMessageExists = true;
                                        bBreakAlarmLoop = true;
                                        APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                            new AlarmImportMessage(String.Format(Strings.ImportWrongColumnOrder_Error, EExportColumns.ObservationType.ToString(), EExportColumns.Details.ToString()), Severity.Error, iLineCounterIncludingCommentLines, UNDEFINED));
                                    }
                                    // Holds only the known columns, in header order; token i of a
                                    // data line is interpreted by alarmColumns[i].
                                    alarmColumns = coHeaderDataList.ToArray();
                                    for (int i = 0; i < alarmColumns.Length; i++)
                                    {
                                        //Available latch variables
                                        if (EExportColumns.Latch3 <= alarmColumns[i].ColumnType
                                          && alarmColumns[i].ColumnType <= EExportColumns.Latch10)
                                        {
                                            // The offset from Latch3 gives the latch number: a
                                            // Latch5 column yields 2 + 1 + 2 = 5, so each extended
                                            // alarm later gets latch variables 3 to 5.
                                            int number = 2 + 1 + (alarmColumns[i].ColumnType - EExportColumns.Latch3);
                                            availableLanguages = Math.Max(availableLanguages, number);
                                        }
                                        //Available alarm messages
                                        else if (EExportColumns.Message2 <= alarmColumns[i].ColumnType
                                            && alarmColumns[i].ColumnType <= EExportColumns.Message10)
                                        {
                                            // Messages use the same scheme: a Message4 column
                                            // yields 1 + 1 + 2 = 4, so each extended alarm later
                                            // gets additional messages 2 to 4.
                                            int number = 1 + 1 + (alarmColumns[i].ColumnType - EExportColumns.Message2);
                                            availableAdditionalMessages = Math.Max(availableAdditionalMessages, number);
                                        }
                                    } //end of for
                                    // A message whose columns are in the wrong order is reported
                                    // at its default language position and stops the import.
                                    foreach (MessageColumnOrderCheck mcoc in htMessageColumnOrderChecks.Values)
                                    {
                                        if (false == mcoc.IsValid)
                                        {
                                            bErrorMessageExists = true;
                                            bBreakAlarmLoop = true;
                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                                new AlarmImportMessage(String.Format(Strings.ImportWrongColumnOrderAdditionalMessage_Error, mcoc.WhichMessage), Severity.Error, iLineCounterIncludingCommentLines, mcoc.DefaultLanguagePosition));
                                        }
                                    }
                                } //End of header
                                else
                                {
                                    //Alarm data
                                    if (null != coAlarm && null == coAlarm.ObservationType)
                                    {
                                        // Before the next alarm starts, the previous one gets a
                                        // placeholder observation type if its line set none.
                                        coAlarm.ObservationType = new UndefinedObservationType("???");
                                    }
                                    // The new alarm is added at once, so
                                    // alarmsList[alarmsList.Count - 1] below refers to the alarm
                                    // of this line.
                                    coAlarm = APEnvironment.CreateAlarm();
                                    IAlarm3 coAlarm3 = coAlarm as IAlarm3;
                                    alarmsList.Add(coAlarm);
                                    // Extra latch variables and messages exist only on alarms with
                                    // the extended interface. Their count comes from the header,
                                    // so every such alarm in the file gets the same number of
                                    // each.
                                    if (null != coAlarm3)
                                    {//Create additional messages and latch variables
                                        if (2 < availableLanguages)
                                        {
                                            for (int i = 3; i <= availableLanguages; i++)
                                            {
                                                coAlarm3.AddLatchVariable();
                                            }
                                        }
                                        if (1 < availableAdditionalMessages)
                                        {
                                            for (int i = 2; i <= availableAdditionalMessages; i++)
                                            {
                                                coAlarm3.AddMessage();
                                            }
                                        }
                                    }
                                    // Reset for each line. It stays null unless this line's
                                    // ObservationType cell named a known type, and Details parsing
                                    // depends on that.
                                    IObservationType coObservationType = null;
                                    int iStep = 1;
                                    // iStep is 1 except after Details, which consumes several
                                    // tokens in one step.
                                    for (int i = 0; i < arr.Length; i = i + iStep)
                                    {
                                        iStep = 1;
                                        // Tokens beyond the header columns bypass the switch and
                                        // reach the unused-token check at the end; every switch
                                        // case ends with continue.
                                        if (i < alarmColumns.Length)
                                        {
                                            switch (alarmColumns[i].ColumnType)
                                            {
                                                case EExportColumns.Class:
                                                    {
                                                        IAlarmClassObject alarmClassObject = null;
                                                        // An unknown class name is reported and leaves the
                                                        // alarm's class unset.
                                                        if (alarmClassNamesXinstances.TryGetValue(arr[i], out alarmClassObject))
                                                        {
                                                            alarmsList[alarmsList.Count - 1].SetAlarmClass(alarmClassObject);
                                                        }
                                                        else
                                                        {
                                                            bErrorMessageExists = true;
                                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                                                new AlarmImportMessage(String.Format(Strings.ImportUnknownAlarmClass_Error, arr[i]), Severity.Error, iLineCounterIncludingCommentLines, i));
                                                        }
                                                        continue; //Next
                                                    }
                                                case EExportColumns.Deactivation:
                                                    {
                                                        alarmsList[alarmsList.Count - 1].Deactivation = arr[i];
                                                        continue; //Next
                                                    }
                                                case EExportColumns.Details:
                                                    {
                                                        //Next line -> Normally observation type is already determined
                                                        //-> delegate Details creation to observation type
                                                        int startPos = i;
                                                        int length = 0;
                                                        /*It is important that the incoming ".csv" file has no more than 6 values in one alarm line
                                                         *The "Details" column is the last column
                                                         *and the longest number of comma separated values for an alarm line is the "time switching condition"
                                                         *with the maximum number of 6
                                                         *Example: arr[String[] type] => ["Testalarm1","Testalarm","SA_Alarm_Off_Delayed","GENINFO;Text;Text;;","false
                                                         *,16959310,5,10,0,0","0","1"]
                                                         */
                                                        if ((startPos + 6) < arr.Length)
                                                        {
                                                            length = 6;//Only a length of 6 is allowed (see details above)
                                                        }
                                                        else
                                                        {
                                                            // When fewer than six tokens remain, all of them are
                                                            // taken. Example: Details at position 3 with 12
                                                            // tokens takes tokens 3 to 8; with 7 tokens it takes
                                                            // tokens 3 to 6.
                                                            length = (arr.Length - startPos);
                                                        }
                                                        string[] copyPart = new string[length];
                                                        Array.Copy(arr, startPos, copyPart, 0, length);
                                                        // i then advances past all copied tokens in one
                                                        // step.
                                                        iStep = length;
                                                        ISupportSimpleCsvImport coScsi = alarmsList[alarmsList.Count - 1].ObservationType as ISupportSimpleCsvImport;
                                                        // The tokens are passed on only when this line named
                                                        // a known observation type. FillFromCsv returns
                                                        // messages, and their errors and warnings set the
                                                        // flags used for the final message and the prompt.
                                                        if (null != coObservationType)
                                                        {
                                                            ICollection<IMessage> messages = coScsi.FillFromCsv(copyPart, iLineCounterIncludingCommentLines, startPos);
                                                            if (null != messages)
                                                            {
                                                                foreach (IMessage message in messages)
                                                                {
                                                                    APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, message);
                                                                    if (Severity.Error == message.Severity)
                                                                    {
                                                                        bErrorMessageExists = true;
                                                                    }
                                                                    if (Severity.Warning == message.Severity)
                                                                    {
                                                                        bWarningMessageExists = true;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    continue; //Next
                                                case EExportColumns.HigherPrioAlarm:
                                                    {
                                                        alarmsList[alarmsList.Count - 1].HigherPrioAlarm = arr[i];
                                                    }
                                                    continue; //Next
                                                case EExportColumns.ID:
                                                    {
                                                        // A repeated ID is reported and gets no alarm ID and
                                                        // no text rows; clearing the default row makes this
                                                        // line's Message cells be skipped.
                                                        if (alarmIds.ContainsKey(arr[i]))
                                                        {
                                                            //ID allready imported -> error 
                                                            bErrorMessageExists = true;
                                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                                                new AlarmImportMessage(String.Format(Strings.ImportDuplicateAlarmID_Error, arr[i]), Severity.Error, iLineCounterIncludingCommentLines, i));
                                                            alarmDefaultMessageRow = null;
                                                        }
                                                        else //ID not allready imported -> success
                                                        {
                                                            // An ID that fails the syntax check is reported but
                                                            // still stored and registered, so it still gets its
                                                            // text rows and still counts as a duplicate on later
                                                            // lines.
                                                            if (false == PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.IsValidAlarmID(arr[i]))
                                                            {
                                                                bErrorMessageExists = true;
                                                                APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                                                    new AlarmImportMessage(String.Format(Strings.InvalidID_Error, arr[i]), Severity.Error, iLineCounterIncludingCommentLines, i));
                                                            }
                                                            alarmsList[alarmsList.Count - 1].ID = arr[i];
                                                            alarmIds.Add(arr[i], null);

                                                            //new text ID
                                                            textlist.AddEmptyRow();
                                                            // Each accepted ID adds a default message row whose
                                                            // ID is the alarm ID.
                                                            succesfullyAddedMessageIdCounter++;
                                                            alarmDefaultMessageRow = textlist.GetTextListRowAt(succesfullyAddedMessageIdCounter);
                                                            alarmDefaultMessageRow.ID = arr[i];

                                                            // Additional message rows are created only for
                                                            // alarms with the extended interface. Their IDs come
                                                            // from GetAdditionalTextID and are also set on the
                                                            // alarm by message number; element j - 2 holds
                                                            // message j.
                                                            if (1 < availableAdditionalMessages && null != coAlarm3)
                                                            {
                                                                alarmAdditionalMessageRows = new ITextListRow[availableAdditionalMessages - 1];
                                                                for (int j = 2; j <= availableAdditionalMessages; j = j + 1)
                                                                {//Additional Text IDs always the same
                                                                    string stRowId = PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.GetAdditionalTextID(coAlarm3, j);
                                                                    textlist.AddEmptyRow();
                                                                    succesfullyAddedMessageIdCounter++;
                                                                    alarmAdditionalMessageRows[j - 2] = textlist.GetTextListRowAt(succesfullyAddedMessageIdCounter);
                                                                    alarmAdditionalMessageRows[j - 2].ID = stRowId;
                                                                    coAlarm3.SetMessageID(j, stRowId);
                                                                }
                                                            }
                                                        }//end of create new Alarm-ID
                                                        continue; //Next
                                                    }
                                                case EExportColumns.Latch1:
                                                    {
                                                        alarmsList[alarmsList.Count - 1].LatchVariable1 = arr[i];
                                                    }
                                                    continue; //Next
                                                case EExportColumns.Latch2:
                                                    {
                                                        alarmsList[alarmsList.Count - 1].LatchVariable2 = arr[i];
                                                    }
                                                    continue; //Next
                                                case EExportColumns.Message:
                                                    {
                                                        // Without a default row for this alarm, the message
                                                        // text has nowhere to go.
                                                        if (null == alarmDefaultMessageRow)
                                                        {
                                                            continue; //Next
                                                        }
                                                        String stLanguage = (alarmColumns[i].Data as MessageSpecification).Language;
                                                        String setMessageText = UnmaskIECString(arr[i]);
                                                        // An empty language marks the default text. Any
                                                        // other language is written into LanguageTexts at
                                                        // the index registered from the header, and
                                                        // languages not registered there are ignored.
                                                        if (string.IsNullOrEmpty(stLanguage)) //Default translate
                                                        {
                                                            alarmDefaultMessageRow.Default = setMessageText;
                                                            continue; //Next
                                                        }
                                                        ArrayList alAlarmRowTranslations = alarmDefaultMessageRow.LanguageTexts;
                                                        if (!languageColumns.TryGetValue(stLanguage, out defaultLanguageColumn))
                                                        {
                                                            continue; //Next
                                                        }
                                                        alAlarmRowTranslations[defaultLanguageColumn] = setMessageText;
                                                    }
                                                    continue; //Next
                                                case EExportColumns.MinPendingTime:
                                                    {
                                                        alarmsList[alarmsList.Count - 1].MinPendingTime = arr[i];
                                                    }
                                                    continue; //Next
                                                case EExportColumns.ObservationType:
                                                    {
                                                        // Each alarm gets its own instance from NewInstance
                                                        // rather than the shared entry of the lookup table.
                                                        if (observationTypeNamesXinstances.TryGetValue(arr[i], out coObservationType))
                                                        {
                                                            coObservationType = coObservationType.NewInstance;
                                                            alarmsList[alarmsList.Count - 1].ObservationType = coObservationType;
                                                            // Only types implementing ISupportSimpleCsvImport
                                                            // can read their Details tokens; other types are
                                                            // reported as errors but stay on the alarm.
                                                            if (coObservationType is ISupportSimpleCsvImport)
                                                            {
                                                                continue; //Next
                                                            }
                                                            else
                                                            {
                                                                bErrorMessageExists = true;
                                                                APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                                                    new AlarmImportMessage("Class " + coObservationType.ToString()
                                                                        + " does not implement ISupportSimpleCsvImport", Severity.Error, iLineCounterIncludingCommentLines, i));
                                                                continue; //Next
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // An unknown name is reported and kept as an
                                                            // UndefinedObservationType carrying the name from
                                                            // the file. The failed lookup leaves
                                                            // coObservationType null, so this line's Details are
                                                            // not parsed.
                                                            bErrorMessageExists = true;
                                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                                                new AlarmImportMessage(String.Format(Strings.ImportUnknownObservationType_Error, arr[i]), Severity.Error, iLineCounterIncludingCommentLines, i));
                                                            alarmsList[alarmsList.Count - 1].ObservationType = new UndefinedObservationType(arr[i]);
                                                            continue; //Next
                                                        }
                                                    }
                                                default://Additional Messages and Latch variables (only additional latches are fetched)
                                                    {
                                                        // Additional latches and messages need both extended
                                                        // interfaces; otherwise these cells are ignored.
                                                        if (null == coAlarm3 || null == textlist3)
                                                        {
                                                            continue; //Next
                                                        }
                                                        if (EExportColumns.Latch3 <= alarmColumns[i].ColumnType
                                                          && alarmColumns[i].ColumnType <= EExportColumns.Latch10)
                                                        {//Latch variables (additional only)
                                                            // Uses the same mapping as the header: a Latch5
                                                            // column sets latch variable 5.
                                                            int latchnumber = 2 + 1 + (alarmColumns[i].ColumnType - EExportColumns.Latch3);
                                                            coAlarm3.SetLatchVariable(latchnumber, arr[i]);
                                                            continue; //Next
                                                        }
                                                        else if (EExportColumns.Message2 <= alarmColumns[i].ColumnType
                                                          && alarmColumns[i].ColumnType <= EExportColumns.Message10)
                                                        //Alarm messages (additional only)
                                                        {
                                                            MessageSpecification oMessageSpec = alarmColumns[i].Data as MessageSpecification;
                                                            String stLanguage = oMessageSpec.Language;
                                                            // WhichMessage 2 maps to element 0 of the rows
                                                            // created for this alarm's ID, because element j - 2
                                                            // holds message j.
                                                            int stTextNumber = oMessageSpec.WhichMessage - 2;
                                                            ITextListRow alarmAdditionalMessageRow = null;
                                                            // Message numbers beyond the rows created for this
                                                            // alarm are skipped.
                                                            if(stTextNumber < alarmAdditionalMessageRows.Length)
                                                            {
                                                                alarmAdditionalMessageRow = alarmAdditionalMessageRows[stTextNumber];
                                                            }
                                                            if (null == alarmAdditionalMessageRow)
                                                            {
                                                                continue;//Next
                                                            }
                                                            String setMessageText = UnmaskIECString(arr[i]);
                                                            // An empty language is the default text, as for the
                                                            // main message.
                                                            if ("".Equals(stLanguage)) //Default translate
                                                            {
                                                                alarmAdditionalMessageRow.Default = setMessageText; //Default translate
                                                            }
                                                            else
                                                            {
                                                                ArrayList alAlarmRowTranslations = alarmAdditionalMessageRow.LanguageTexts;
                                                                if (!languageColumns.TryGetValue(stLanguage, out defaultLanguageColumn))
                                                                {
                                                                    continue; //Next
                                                                }
                                                                alAlarmRowTranslations[defaultLanguageColumn] = setMessageText;
                                                            }
                                                            continue; //Next
                                                        }
                                                    }
                                                    continue; //Next
                                            }
                                        }
                                        //Check remaining items -> no errors
                                        if (false == string.IsNullOrEmpty(arr[i]))
                                        {
                                            bErrorMessageExists = true;
                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                                                new AlarmImportMessage(String.Format(Strings.ImportUnusedToken_Error, arr[i]), Severity.Error, iLineCounterIncludingCommentLines, i));
                                        }
                                    } //End of for through all columns of a line
                                } //End of alarms data (without header)

                                // Counted only for header and data lines, so the header branch
                                // runs for the first such line only.
                                ++iLineCounterForHeaderAndValues;
                            }//End of filled line (except comment lines)

                            // Advances for every line, including skipped ones and the final null
                            // read.
                            ++iLineCounterIncludingCommentLines;
                        }
                        while (false == bBreakAlarmLoop && null != stReadLine);
                        // On an exception this line is skipped, so alarms stays null.
                        alarms = alarmsList.ToArray();
                    } //End of using Stream ***reader***
                } //End of using stream
            } //End of try
            catch (Exception ex)
            {
                // Failures such as a missing file or a throwing Dictionary.Add end the reading as
                // a fatal error and make the result false.
                APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                    new AlarmImportMessage(ex.Message, Severity.FatalError, UNDEFINED, UNDEFINED));
                bReadSuccessful = false;
            }
            // Added after both success and exception; it reports whether warnings or errors were
            // seen.
            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                new AlarmImportFinalMessage(bWarningMessageExists, bErrorMessageExists));
            //user should be asked to confirm in the message view before writing data into rows
            if (bReadSuccessful
              && (bErrorMessageExists || bWarningMessageExists))
            {
                // With errors or warnings the user decides in a Yes/No prompt, which defaults to
                // No, whether the imported data is used, and No makes the result false. After an
                // exception no prompt is shown.
                if (PromptResult.No == APEnvironment.MessageService.Prompt(
                    Strings.ImportAlarmsPrompt_Text, PromptChoice.YesNo, PromptResult.No, "ImportAlarmsPrompt_Text"))
                {
                    bReadSuccessful = false;
                }
            }
            return bReadSuccessful;
        }
        #endregion

        #region import methods
        /// <summary>
        /// Registers the position of an additional message column
        /// so that the order of its language columns can be checked.
        /// </summary>
        /// <param name="column"></param>
        /// <param name="htMessageColumnOrderChecks"></param>
        /// <param name="iColumn"></param>
        private static void ImportHeaderDataAdditionalMessageColumns(IExportColumn column,
            Dictionary<int, MessageColumnOrderCheck> htMessageColumnOrderChecks, int iColumn)
        {
            // Only Message2 to Message10 are handled; other column types passed here change
            // nothing.
            if (EExportColumns.Message2 <= column.ColumnType
              && column.ColumnType <= EExportColumns.Message10) //At least one addidtional alarm message
            {
                MessageSpecification oMessageSpec = column.Data as MessageSpecification;
                string stLanguage = oMessageSpec.Language;
                int iMessageNumber = oMessageSpec.WhichMessage;
                MessageColumnOrderCheck coMessageColumnOrderChecks = null;

                // One check object per message number collects where that message's columns sit.
                // An empty language marks the default text column, and any other language a
                // language column.
                if (false == htMessageColumnOrderChecks.TryGetValue(iMessageNumber, out coMessageColumnOrderChecks))
                {
                    coMessageColumnOrderChecks = new MessageColumnOrderCheck(iMessageNumber);
                    htMessageColumnOrderChecks.Add(iMessageNumber, coMessageColumnOrderChecks);
                }
                if ("".Equals(stLanguage))
                {
                    coMessageColumnOrderChecks.SetDefaultLanguagePosition(iColumn);
                }
                else
                {
                    coMessageColumnOrderChecks.SetLanguagePosition(iColumn);
                }
            }
        }

        /// <summary>
        /// Handles a main Message header column. A language not seen before is mapped to the
        /// current iLanguageIndex, added to the text list, and the index is advanced, so languages
        /// A then B map to 0 and 1. A repeated language is reported and not added. An empty
        /// language is the default text and changes nothing. Returns bErrorFound, set to true on a
        /// repeat.
        /// </summary>
        private static bool ImportHeaderDataMessageColumn(ITextListObject textlist, IExportColumn column, Dictionary<String, int> htLanguages,
            bool bErrorFound, int iRowIndexIncludingCommentLines, int iColumn, ref int iLanguageIndex)
        {
            string stLanguage = (column.Data as MessageSpecification).Language;
            if (false == string.IsNullOrEmpty(stLanguage))
            {
                if (htLanguages.ContainsKey(stLanguage))
                {
                    bErrorFound = true;
                    APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton,
                        new AlarmImportMessage(String.Format(Strings.ImportDuplicateLanguage_Error, stLanguage), Severity.Error, iRowIndexIncludingCommentLines, iColumn));
                }
                else
                {
                    htLanguages.Add(stLanguage, iLanguageIndex); //Remind the underlying language column
                    textlist.AddLanguage(stLanguage);
                    iLanguageIndex++;
                }
            }
            return bErrorFound;
        }

        /// <summary>
        /// ELREVIA exports strings with dollar and replaces carriage return with "$R/$r" and line feed with "$N/$n".
        /// This must be done to prevent control issues for colunms in .csv.
        /// Therefore a re-import goes the other way around and replaces "$R/$r" with carriage return and "$N/$n" 
        /// with line feed.
        /// </summary>
        /// <param name="stSource"></param>
        /// <returns></returns>
        private static string UnmaskIECString(String stSource)
        {
            // Scans the string once. A '$' followed by N or n becomes a line feed, and one
            // followed by R or r a carriage return; both characters are consumed.
            StringBuilder result = new StringBuilder();
            int iIndex = 0;
            while (iIndex < stSource.Length)
            {
                if ('$' == stSource[iIndex])
                {
                    //Next char
                    if (iIndex + 1 < stSource.Length)
                    {
                        iIndex++;
                    }
                    else
                    {
                        // A '$' as the last character is kept as is.
                        result.Append(stSource[iIndex]);
                        break;
                    }
                    switch (stSource[iIndex])
                    {
                        case 'N':
                        //Fall-through
                        case 'n':
                            iIndex++;
                            result.Append('\n');
                            continue;
                        case 'R':
                        //Fall-through
                        case 'r':
                            iIndex++;
                            result.Append('\r');
                            continue;
                        // Any other character after '$' drops the '$' and is read again in the
                        // next pass. Examples: "a$Nb" gives a, line feed, b; "$X" gives "X"; "$$"
                        // gives "$", because the second '$' is the last character and is copied as
                        // is.
                        default:
                            //the character after the dollar is handled in the next pass
                            continue;
                    }
                }
                result.Append(stSource[iIndex]);
                iIndex++;
            }
            return result.ToString();
        }
        #endregion
        //End import

        #region private methods
        private string GetFilenameToImport(string stLastFilePath)
        {
            // Shows the open dialog, owned by the main frame form, and returns the chosen path, or
            // null when the user cancels.
            string stFilePathToImport = null;
            using (OpenFileDialog coOpenFileDialog = new OpenFileDialog())
            {
                coOpenFileDialog.Filter = Strings.AlarmExImportFileFilterCsv_Text;
                coOpenFileDialog.Title = Strings.AlarmImportTitle_Text;
                coOpenFileDialog.DefaultExt = "csv";
                // CheckFileExists makes the dialog refuse names of files that do not exist.
                coOpenFileDialog.CheckFileExists = true;
                // With no remembered path the dialog opens the documents folder, a remembered .csv
                // path preselects that file, and any other path opens its folder. The extension
                // comparison is case-sensitive, so a path ending in .CSV takes the last branch.
                if (null == stLastFilePath)
                {
                    coOpenFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
                else if (Path.GetExtension(stLastFilePath) == ".csv")
                {
                    coOpenFileDialog.FileName = stLastFilePath;
                }
                else
                {
                    coOpenFileDialog.InitialDirectory = Path.GetDirectoryName(stLastFilePath);
                }
                if (DialogResult.OK == coOpenFileDialog.ShowDialog(APEnvironment.FrameForm))
                {
                    stFilePathToImport = coOpenFileDialog.FileName;
                }
            }
            return stFilePathToImport;
        }

        /// <summary>
        /// Read and written through the base class under the key ALARM_IMPORT_FILE; shared by
        /// ExecuteBatch and CreateBatchArguments.
        /// </summary>
        private static string LastAlarmImportFilePath
        {
            get { return AbstractAlarmsCommand.GetLastFilePath(ImportAlarmsCommand.ALARM_IMPORT_FILE); }
            set { AbstractAlarmsCommand.SetLastFilePath(ImportAlarmsCommand.ALARM_IMPORT_FILE, value); }
        }
        #endregion

    }//End of class
}
