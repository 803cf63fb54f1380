/*
 * Holds the editor's process-wide state as static members: feature switches and limits, the
 * current project name, norm and edition, the configured data set, report and GOOSE lists, and the
 * shared pipe state. The static constructor hooks the object manager's project-closed event, so
 * closing the primary project runs Reset, which empties those lists and restores defaults. Setting
 * ProjectChanged stores the flag and raises ProjectChangedEvent, and the first and third
 * CheckNewTextboxValue overloads set it on every call. The validation helpers read a TextBox and
 * report errors through message boxes whose texts are looked up by key. When allowed to blame the
 * input, they rewrite the box with a corrected or default value.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc
{
    public partial class CGlobal
    {
        #region "Konstanten"

        /// <summary>
        /// These are const bool switches, so code that branches on them is fixed at build time, and
        /// changing one needs a rebuild of every assembly that reads it.
        /// </summary>
        public const bool C_SUPPORT_STATISTICAL_INFO = false;               // Report Statistics
        public const bool C_SUPPORT_OPTIONAL_NODE_INFO = false;             // OptionalNodeInfo folder
        public const bool C_SUPPORT_USERTRACE = false;                      // Debug stuff after COMPILE (serverinstalled,...)
        public const bool C_SUPPORT_GOOSE = true;

        /// <summary>
        /// Edition codes; gsCurrentEdition defaults to C_EDITION_V2.
        /// </summary>
        public const string C_EDITION_V1 = "E1";
        public const string C_EDITION_V2 = "E2";

        /// <summary>
        /// Norm identifiers; gsCurrentNorm defaults to C_NORM_7_4.
        /// </summary>
        public const string C_NORM_7_4 = "IEC61850-7-4";
        public const string C_NORM_7_420 = "IEC61850-7-420";
        public const string C_NORM_61400 = "IEC61400";

        public const int C_MAX_DATASET_ENTRIES = 300;   // max. tial applied entries per buffered dataset
        public const int C_MAX_DATASETS = 100;          // max. number of buffered datasets
        /// <summary>
        /// Upper bound for ChangeArrayLen, which accepts counts from 1 up to this value.
        /// </summary>
        public const int C_MAX_ARRAY_COUNT = 32;

        public const bool C_DEBUG_WITHOUT_INSTANCES = false;
        public const bool C_DEBUG_SHOW_EXTENDET_OPTIONS = false;

        public const bool C_PICS_SUBST = true;
        public const bool C_SETTINGS_SUPPORT = false;

        public const string C_VERSION = "V2.0.0";
        public const string C_VERSION_DATE = "2013-10-14";
        public const string C_PROGRAM_NAME = " IEC61850 Konfigurator V2.0.0 - ";
        internal static Guid C_APP_GUID = new Guid("0265784D-55EC-4942-B257-4C42D74CA701");

        /// <summary>
        /// Backing value for DeviceName, read through the property and written by SetDeviceName.
        /// </summary>
        static string _stDeviceName = "LogicalDevice";
        public static Guid CUSTOMER_CODE_GENERATOR = new Guid("{3B3A54BC-322C-4700-BB0B-19862C411C89}");
        public static Guid STANDARD_CODE_GENERATOR = new Guid("{8AD410CB-E50D-4B43-8751-8FEEB280C24F}");

        /// <summary>
        /// Reset does not touch these save and export properties, so a reader gets whatever the
        /// last writer left.
        /// </summary>
        public static bool SaveProjectDialogResult
        {
            get;
            set;
        }

        /// <summary>
        /// To hold reference to any thrown exception in the file save dialog.
        /// </summary>
        public static Exception SaveProjectDialogException
        {
            get;
            set;
        }

        /// <summary>
        /// Returns if the export has encountered an error during the process.
        /// </summary>
        public static bool ExportHasError
        {
            get;
            set;
        }

        public static string DeviceName
        {
            get { return _stDeviceName; }
        }

        /// <summary>
        /// Takes any string, including null or empty, without checking it.
        /// </summary>
        public static void SetDeviceName(string stName)
        {
            _stDeviceName = stName;
        }
        #endregion

        #region "Globale Variablen"
        /// <summary>
        /// Created when the type initializes; the manager and form references below start null
        /// until assigned.
        /// </summary>
        public static CdataExchangePipe gclsPipe = new CdataExchangePipe();
        public static CplausibilityCheck gclsPlausibiltyCheck;

        public static CXMLManager gclsXMLManager;
        public static CsclManager gclsSCLManager;

        /// <summary>
        /// Text settings start empty, except gsLanguage, which starts as "en".
        /// </summary>
        public static string gsXMLDevDescVersion = "";
        public static string gsXMLPrgConfigVersion = "";
        public static string gsProjectName = "";
        public static string gsLanguage = "en";
        public static string gsVendor = "";
        public static string gsKonfigFilePath = "";

        public static bool gxSupportGOOSE = false;
        
        public static frmOptions gframeOptions;

        public static OpenFileDialog OpenProjectDialog;
        public static SaveFileDialog SaveProjectDialog;
 
        public static string gsCurrentDirectory = "";
        public static string gsTempPath = "";
        public static int gnMaxClients = 1;
        /// <summary>
        /// Sizes are kept as text; Reset restores gsDynamicDSSize from gsDynamicDSSizeDefault, but
        /// it leaves gsReportBufferSize as it is.
        /// </summary>
        public static string gsReportBufferSize = "5000";
        public static string gsDynamicDSSize = "2";
        public static string gsDynamicDSSizeDefault = "2";
        public static string gsCurrentNorm = C_NORM_7_4;
        public static string gsCurrentEdition = C_EDITION_V2;

        // configurable datasets and reports
        public static List<CreportBlock> glReportBlock = new List<CreportBlock>();
        /// <summary>
        /// Reset clears these three lists in place, so references held elsewhere see them emptied
        /// rather than replaced.
        /// </summary>
        public static List<CdataSet> glDataSet = new List<CdataSet>();
        public static List<CgooseBlock> glGooseBlock = new List<CgooseBlock>();

        /// <summary>
        /// Backing flag for ProjectChanged; writing it directly skips ProjectChangedEvent.
        /// </summary>
        public static bool gxProjectWasChanged = false;
        public static int gnCurrentNormEdition = 0;

        public static bool gxElreviaOnline = false;
        public static bool bCodeEditable = false;

        /// <summary>
        /// Property templates keyed and sorted by class name; GetMyProperties hands out clones
        /// built from these entries.
        /// </summary>
        public static SortedList<string, List<CiecClassProperty>> gslPropertyList = new SortedList<string, List<CiecClassProperty>>();

        /// <summary>
        /// Plain holder for one control block's communication settings; every value, including the
        /// times and VLAN settings, is kept as a string.
        /// </summary>
        public class cCommunicationProfile
        {
            public string sCBName = "";
            public string sInstID = "";
            public string sMAC = "";
            public string sMinTime { get; set; }
            public string sMaxTime { get; set; }
            public string sVLAN_ID = "";
            public string sVLAN_Prio = "";
            public string sAPPL_ID = "";
            public bool xEnableVLAN;
        }
        #endregion

        #region "Enumerationen"

        /// <summary>
        /// Shared pipe status. As a static field of struct type, its members can be assigned in
        /// place through CGlobal.tyPipeDataExchange, but a copy taken into a local variable no
        /// longer follows it.
        /// </summary>
        public static CGlobal.stcPipeDataExchange tyPipeDataExchange;


        public enum ENUM_PIPE_TX_STATE
        {
            IDLE = 0,
            BUSY = 1,
            CODE = 2,
            CLOSE = 3,
            SAVE = 4
        }

        public enum ENUM_PIPE_RX_STATE
        {
            IDLE = 0,
            READ_FILE = 1,
            CLOSE = 2
        }

        /// <summary>
        /// Flags enum whose values combine bitwise: ENUM_VA_INITVAR | ENUM_VA_PROCESSVAR_IN gives
        /// 0x03, and ENUM_VA_NONE (0) means no bit is set.
        /// </summary>
        [Flags]
        public enum ENUM_VALUE_ACCESS
        {
            ENUM_VA_NONE = 0x00,
            ENUM_VA_INITVAR = 0x01,
            ENUM_VA_PROCESSVAR_IN = 0x02,
            ENUM_VA_PROCESSVAR_OUT = 0x04
        }

        /// <summary>
        /// Selects the rule in CheckNewTextboxValue. The first overload has no case for
        /// ENUM_VC_OBJECTNAME, and the second has none for ENUM_VC_SPECIAL or ENUM_VC_TIMEZONE, so
        /// those return false there.
        /// </summary>
        public enum ENUM_VALUE_CHECK
        {
            ENUM_VC_NONE = 0,
            ENUM_VC_STRING = 1,
            ENUM_VC_INT = 2,
            ENUM_VC_IP = 3,
            ENUM_VC_SPECIAL = 4,
            ENUM_VC_TIMEZONE = 5,
            ENUM_VC_OBJECTNAME = 6
        }

        #endregion

        public static event ProjectChangedEventHandler ProjectChangedEvent;

        /// <summary>
        /// Runs once, on first use of CGlobal. The subscription sits in an empty catch because an
        /// exception escaping a static constructor would leave the whole class unusable. If the
        /// object manager is not reachable then, project close simply never triggers Reset.
        /// </summary>
        static CGlobal()
        {
            try
            {
                SystemInstances.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the primary project closing triggers Reset; closing any other project, or closing
        /// while no primary project is set, leaves the global state alone.
        /// </summary>
        static void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject != null && e.ProjectHandle == SystemInstances.Engine.Projects.PrimaryProject.Handle)
            {
                Reset();
            }
        }

        /// <summary>
        /// Every write, even of an unchanged value, stores the value and raises ProjectChangedEvent
        /// with it; the null check skips raising when no handler is attached.
        /// </summary>
        public static bool ProjectChanged
        {
            set
            {
                gxProjectWasChanged = value;
                if (ProjectChangedEvent != null)
                {
                    ProjectChangedEvent(gxProjectWasChanged);
                }
            }

            get
            {
                return gxProjectWasChanged;
            }
        }

        public delegate void ProjectChangedEventHandler(bool xChanged);

        #region "Struct"

        /// <summary>
        /// Unassigned fields start zeroed, which gives the IDLE states (value 0), null strings and
        /// false.
        /// </summary>
        public struct stcPipeDataExchange
        {
            public ENUM_PIPE_TX_STATE eTxPipeState;
            public ENUM_PIPE_RX_STATE eRxPipeState;
            public string sReadFilePath;
            public string sRxDebugText;
            public bool xConnected;
        }

        /// <summary>
        /// Werte aus CXMLDataPoint.paVarList auf dem Datenblatt
        /// </summary>
        public struct stcDataObject
        {
            public bool xAltTypeEnable;
            public string sName;
            public string sAttribute;
            public string sOption;
            public string sExpandOption;
            public int nSortIx;
        }

        /// <summary>
        /// Werte von CXMLTypeAttribut
        /// </summary>
        public struct stcDataAttribute
        {
            public string sName;
            public string sType;
            public string sAltType;
            public string sFC;
            public string sTrgOp;
            public string sValueRange;
            public string sOption;
            public int nValueAccess;
            public string sAccess;
            public string sInitValue;
        }

        /// <summary>
        /// Werte von CXMLInitVar.paInitAttributes
        /// </summary>
        public struct stcAttributeValue
        {
            public string sAttributName;
            public string sMonInitValue;
            public string sMonVarName;
            public string sCtlVarName;
            public string sVarType;
            public string sVarAltType;
            public bool xMonCreateVar;
            public bool xCtlCreateVar;
            public bool xWriteable;
            public string sInitValue;
        }

        #endregion


        #region "Hilfsfunktionen"

        /// <summary>
        /// Returns the spaces that pad sText to 30 characters. For "abc" the loop runs from 3 to 29
        /// and yields 27 spaces, and text of 30 or more characters yields an empty string.
        /// </summary>
        public static string GetTab(string sText)
        {
            string sTab = "";
            for (int nCount = sText.Length; nCount < 30; nCount++)
                sTab = sTab + " ";

            return sTab;
        }

        /// <summary>
        /// copy properties into new list, because clone could not be used in this context
        /// </summary>
        /// <param name="sClass"></param>
        /// <returns></returns>
        public static List<CiecClassProperty> GetMyProperties(string sClass)
        {
            // Always returns a new list, empty when sClass has no entry, so callers need no null
            // check. Each item is the result of Clone on a stored property, and the stored list
            // itself is never handed out.
            List<CiecClassProperty> lReturn = new List<CiecClassProperty>();

            if (gslPropertyList.ContainsKey(sClass))
            {
                foreach (CiecClassProperty clsProp in gslPropertyList[sClass])
                {
                    lReturn.Add((CiecClassProperty)clsProp.Clone());
                }
                return lReturn;
            }
            else
            {
                return lReturn;
            }
        }

        /// <summary>
        /// Validates the box text by the chosen rule and marks the project changed first, whatever
        /// the outcome. On failure it shows a message only for the INT, SPECIAL, TIMEZONE, STRING
        /// and IP rules, and it never alters the box text.
        /// </summary>
        public static bool CheckNewTextboxValue(TextBox tbxValue, ENUM_VALUE_CHECK eValueCheck)
        {
            bool xDataCheckOK = false;
            String sInputString = tbxValue.Text;

            ProjectChanged = true;

            switch (eValueCheck)
            {
                case ENUM_VALUE_CHECK.ENUM_VC_NONE:
                    xDataCheckOK = true;
                    break;

                case ENUM_VALUE_CHECK.ENUM_VC_STRING:
                    // The limit is fixed at 80 characters, the same number put in place of "###"
                    // in the error message.
                    xDataCheckOK = tbxValue.Text.Length <= 80;
                    break;

                case ENUM_VALUE_CHECK.ENUM_VC_INT:
                    // A '-' is accepted only at position 0, and every other character must be a
                    // digit. "-12" passes, "1-2" fails at index 1, and an empty text never sets
                    // the flag, so it stays false.
                    int nPos = 0;
                    foreach (char cTemp in tbxValue.Text)
                    {
                        if (cTemp == '-' & nPos == 0)
                            xDataCheckOK = true;
                        else
                            if (cTemp >= '0' & cTemp <= '9')
                                xDataCheckOK = true;
                            else
                            {
                                xDataCheckOK = false;
                                break;
                            }
                        nPos++;
                    }
                    break;

                case ENUM_VALUE_CHECK.ENUM_VC_IP:
                    // Needs exactly four dot-separated decimal octets, each between 0 and 255; an
                    // octet of 256, or fewer than four octets, fails.
                    xDataCheckOK = Regex.IsMatch(sInputString, @"^\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b");
                    break;

                case ENUM_VALUE_CHECK.ENUM_VC_SPECIAL:
                    // Only the exact texts "0" or "1" pass; " 1" or "01" fail.
                    xDataCheckOK = tbxValue.Text == "0" | tbxValue.Text == "1";
                    break;

                // Convert.ToInt16 throws on non-numeric text and on values outside the Int16
                // range, and both land in the catch as a failure. A parsed value must lie between
                // -12 and 14 inclusive.
                case ENUM_VALUE_CHECK.ENUM_VC_TIMEZONE:                 
                    try
                    {
                        //(GMT-12:00) International Date Line West
                        //(GMT+14:00) Kiritimati Island	
                        Int16 iValue = Convert.ToInt16(tbxValue.Text);
                        xDataCheckOK = iValue >= -12 & iValue <= 14;
                    }
                    catch
                    {
                        xDataCheckOK = false;
                    }
                    break;

            }

            // Messages are chosen by rule and their texts come from CXMLPrgDescription by key; the
            // string message has its "###" placeholder replaced with 80.
            if (xDataCheckOK == false)
            {
                if (eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_INT | eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_SPECIAL | eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_TIMEZONE)
                    MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_STRING)
                    MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_StringError").Replace("###", "80"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_IP)
                    MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_IPStringError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return xDataCheckOK;
        }


        /// <summary>
        /// Stricter variant with a caller-given length limit. Names must start with a letter and
        /// hold only ASCII letters, digits and underscores, object names may also contain '/' and
        /// '.', and integers must be all digits with no sign. With blame false it only returns the
        /// result, showing nothing and leaving the box untouched. Unlike the other overloads, it
        /// does not set ProjectChanged.
        /// </summary>
        public static bool CheckNewTextboxValue(TextBox tbxValue, ENUM_VALUE_CHECK eValueCheck, int nMaxStringLen, bool blame = true)
        {
            bool xDataCheckOK = false;
            bool xStringLenOK = false;
            bool xStringCheckOK = false;
            String sInputString = tbxValue.Text;
            bool xRequired = false;

            switch (eValueCheck)
            {
                case ENUM_VALUE_CHECK.ENUM_VC_NONE:
                    xDataCheckOK = true;
                    break;

                case ENUM_VALUE_CHECK.ENUM_VC_STRING:
                case ENUM_VALUE_CHECK.ENUM_VC_OBJECTNAME:
                    xStringCheckOK = true;
                    // Length is checked apart from the characters so that the two failures can
                    // produce different messages below.
                    xStringLenOK = (tbxValue.Text.Length <= nMaxStringLen);

                    if (tbxValue.Text.Length > 0)
                    {
                        // Char.IsLetter also accepts non-ASCII letters, but the loop below counts
                        // only ASCII letters, so "Äb" still fails.
                        xDataCheckOK = Char.IsLetter(tbxValue.Text[0]);
                    }
                    else
                    {
                        xDataCheckOK = false;
                    }

                    // nPos counts accepted characters and is above 0 after the first one, which is
                    // what lets digits in later. As an object name "LD0/LLN0.Mod" passes, while as
                    // a plain string it fails at '/'.
                    int nPos = 0;
                    if (xDataCheckOK)
                    {
                        foreach (char cTemp in tbxValue.Text)
                        {
                            if ((cTemp >= 'A' & cTemp <= 'Z') |
                                (cTemp >= 'a' & cTemp <= 'z'))
                                nPos++;

                            else if ((nPos != 0) &&
                                (cTemp >= '0' & cTemp <= '9'))
                                nPos++;

                            else if (cTemp == '_')
                                nPos++;

                            else if (cTemp == '/' && eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_OBJECTNAME)
                                nPos++;

                            else if (cTemp == '.' && eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_OBJECTNAME)
                                nPos++;

                            else
                            {
                                xDataCheckOK = false;
                                break;
                            }
                        }
                    }

                    // Empty input with blame set is remembered so that the box can be filled with
                    // "defaultTxt" at the end.
                    if (tbxValue.Text.Length == 0 & blame)
                        xRequired = true;
                    break;

                case ENUM_VALUE_CHECK.ENUM_VC_INT:
                    // Unlike the first overload, no '-' is accepted; "12" passes, while "-12" and
                    // an empty text fail.
                    foreach (char cTemp in tbxValue.Text)
                    {
                        if (cTemp >= '0' & cTemp <= '9')
                            xDataCheckOK = true;
                        else
                        {
                            xDataCheckOK = false;
                            break;
                        }
                    }
                    break;

                case ENUM_VALUE_CHECK.ENUM_VC_IP:
                    xDataCheckOK = Regex.IsMatch(sInputString, @"^\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b");
                    break;
            }
            
            // All messages and all rewrites of the box happen only inside this block.
            if (blame)
            {
                if (xDataCheckOK == false)
                {
                    // Character errors get a message only for INT, STRING and IP. An object name
                    // with bad characters shows a message only when it is also too long.
                    if (eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_INT)
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else if (eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_STRING)
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else if (eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_IP)
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_IPStringError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Shown for STRING or OBJECTNAME text that is too long, with nMaxStringLen put in
                // place of "###".
                if (xStringCheckOK && xStringLenOK == false)
                {
                    MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_StringError").Replace("###", nMaxStringLen.ToString()), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Length only counts for the string and object-name checks.
                xDataCheckOK = xStringCheckOK ? xDataCheckOK & xStringLenOK : xDataCheckOK;

                // Rewrites a rejected plain string: it keeps ASCII letters and underscores, keeps
                // digits except at the first position of the original text, drops everything else,
                // then cuts the result to nMaxStringLen. For "1ab-c" the '1' and '-' are dropped,
                // giving "abc".
                if (eValueCheck == ENUM_VALUE_CHECK.ENUM_VC_STRING && xDataCheckOK == false)
                {
                    StringBuilder sError = new StringBuilder();
                    bool xFirst = true;
                    foreach (char cTemp in tbxValue.Text)
                    {
                        if ((cTemp >= 'A' & cTemp <= 'Z') |
                            (cTemp >= 'a' & cTemp <= 'z'))
                            sError.Append(cTemp);
                        else if (!xFirst && (cTemp >= '0' & cTemp <= '9'))
                            sError.Append(cTemp);
                        else if (cTemp == '_')
                            sError.Append(cTemp);

                        xFirst = false;
                    }

                    // Remove cuts from index nMaxStringLen to the end, so with a limit of 4
                    // "abcdef" becomes "abcd".
                    if (sError.Length > nMaxStringLen)
                    {
                        sError.Remove(nMaxStringLen, sError.Length - nMaxStringLen);
                    }

                    tbxValue.Text = sError.ToString();
                }

                // Applied last, so an empty required STRING or OBJECTNAME field ends with
                // "defaultTxt" whatever the sanitizing step left.
                if (xRequired)
                {
                    tbxValue.Text = "defaultTxt";
                }
            }

            return xDataCheckOK;
        }



        /// <summary>
        /// Check Value if there are already any changes made and show message for false inputs
        /// </summary>
        /// <param name="tbxValue">textbox where value to check is stored, also box to change on incorrect values</param>
        /// <param name="nMinValue">minimum accepted value</param>
        /// <param name="nMaxValue">maximum accepted value</param>
        /// <returns></returns>
        public static bool CheckNewTextboxValue(TextBox tbxValue, int nMinValue, UInt32 nMaxValue, bool blame = true)
        {
            // xValueCheckOK marks a number that parsed but lay outside the range, and xParsing
            // marks text that did not parse at all; together they decide how the box is corrected.
            bool xDataCheckOK = false;
            bool xValueCheckOK = false;
            bool xParsing = false;

            // Set before validation, so even a rejected value marks the project changed.
            ProjectChanged = true;

            Int64 nTemp = 0;
            try
            {
                // Parsing to Int64 lets an int minimum and a UInt32 maximum both be compared
                // without overflow. Empty, non-numeric or out-of-Int64 text throws and counts as a
                // parse failure.
                nTemp = Convert.ToInt64(tbxValue.Text);
                if (nTemp >= nMinValue & nTemp <= nMaxValue)
                {
                    xDataCheckOK = true;
                }
                else
                {
                    xValueCheckOK = true;
                }
            }
            catch
            {
                xParsing = true;
            }

            // With blame set, a rejected value is clamped. For a range of 1 to 100, "250" becomes
            // "100", "-5" becomes "1", and "abc" or an empty box becomes "1".
            if (blame && !xDataCheckOK)
            {
                MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                if (xValueCheckOK == true)
                {
                    if (nTemp < nMinValue)
                        tbxValue.Text = nMinValue.ToString();
                    else if (nTemp > nMaxValue)
                        tbxValue.Text = nMaxValue.ToString();
                }
                if (tbxValue.Text.Length == 0)
                {
                    tbxValue.Text = nMinValue.ToString();
                }
                if (xParsing)
                {
                    tbxValue.Text = nMinValue.ToString();
                }
            }

            return xDataCheckOK;
        }



        /// <summary>
        /// Check Value if there are already any changes made and show message for false inputs
        /// </summary>
        /// <param name="tbxValue">textbox where value to check is stored, also box to change on incorrect values</param>
        /// <param name="nMinValue">minimum accepted value</param>
        /// <param name="nMaxValue">maximum accepted value</param>
        /// <returns></returns>
        public static bool CheckNewHexValue(TextBox tbxValue, int nMinValue, UInt32 nMaxValue, bool blame = true)
        {
            // Accepts hex written as "16#" followed by hex digits. Whenever the box text is longer
            // than three characters it is uppercased first, even with blame false. Text without
            // the prefix is parsed as bare hex; with blame set it gets the prefix added and, if it
            // failed, is checked again through a recursive call.
            bool xDataCheckOK = false;
            int nTemp = 0;
            bool xValueCheckOK = false;
            bool xParsing = false;
            String sText;

            // Text of three characters or fewer, including empty text, can hold at most the
            // prefix, so it skips parsing and is treated as unprefixed.
            if (!string.IsNullOrEmpty(tbxValue.Text) && tbxValue.Text.Length > 3)
            {
                tbxValue.Text = tbxValue.Text.ToUpper();

                if (tbxValue.Text.Length >= 4)
                {
                    if (tbxValue.Text.Substring(0, 3) == "16#")
                    {
                        sText = tbxValue.Text.Remove(0, 3);
                    }
                    else
                    {
                        sText = tbxValue.Text;
                        xDataCheckOK = false;
                        // Unprefixed text is still parsed as hex below; xParsing only records that
                        // the prefix must be added later.
                        xParsing = true;
                    }
                }
                else
                {
                    sText = tbxValue.Text;
                    xDataCheckOK = false;
                    xParsing = true;
                }

                if (CheckHexString(sText))
                {
                    try
                    {
                        // Int32.Parse with HexNumber takes up to eight hex digits, and more digits
                        // overflow into the catch. The result is compared against the int minimum
                        // and the UInt32 maximum.
                        nTemp = Int32.Parse(sText, System.Globalization.NumberStyles.HexNumber);
                        if (nTemp >= nMinValue & nTemp <= nMaxValue)
                        {
                            xDataCheckOK = true;
                        }
                        else
                        {
                            xValueCheckOK = true;
                        }
                    }
                    catch
                    {
                        xDataCheckOK = false;
                    }
                }
                else
                {
                    xDataCheckOK = false;
                }
            }
            else
            {
                xDataCheckOK = false;
                xParsing = true;
            }

            if (blame)
            {
                if (xDataCheckOK == false)
                {
                    // A failure on unprefixed text retries once with "16#" prepended, and the
                    // recursive call shows its own message. "12" becomes "16#12" and is checked as
                    // 0x12 = 18.
                    if (xParsing && tbxValue.Text.Length > 0)
                    {
                        tbxValue.Text = "16#" + tbxValue.Text;
                        if (CheckNewHexValue(tbxValue, nMinValue, nMaxValue) == true)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_ValueError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Also reached after a failed retry, so the outer call writes the box again.
                    // An out-of-range value is clamped and any other failure becomes the minimum,
                    // written as "16#" plus at least four uppercase hex digits: a minimum of 0
                    // gives "16#0000" and a maximum of 65535 gives "16#FFFF".
                    if (xValueCheckOK)
                    {
                        if (nTemp < nMinValue)
                            tbxValue.Text = "16#" + nMinValue.ToString("X4");
                        else if (nTemp > nMaxValue)
                            tbxValue.Text = "16#" + nMaxValue.ToString("X4");
                    }
                    else
                    {
                        tbxValue.Text = "16#" + nMinValue.ToString("X4");
                    }
                }
                else if (xParsing)
                {
                    tbxValue.Text = "16#" + tbxValue.Text;
                }
            }
            return xDataCheckOK;
        }



        /// <summary>
        /// Datenattribut wird als Array definiert, jedoch nur auf einer Seite des Datenknotens.
        /// Durch Betätigen des 'Ändern'-Buttons wird die Seite ebenfalls eine Arraystruktur angelegt.
        /// </summary>
        /// <param name="sArrayCount"></param>
        /// <param name="clsSelectedDA"></param>
        public static void ChangeArrayLen(string sArrayCount, CdataAttribute clsSelectedDA)
        {
            // Parses the new length and rebuilds the element nodes of every sibling declared as an
            // ARRAY of the selected attribute. Non-numeric input returns silently, and counts
            // outside 1 to C_MAX_ARRAY_COUNT show a message and change nothing.
            int nArrayCount = 0;

            try
            {
                nArrayCount = Convert.ToInt32(sArrayCount);
                if (nArrayCount > C_MAX_ARRAY_COUNT || nArrayCount < 1)
                {
                    MessageBox.Show("array is limited to " + C_MAX_ARRAY_COUNT, CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch
            {
                return;
            }

            // Only siblings under the selected attribute's parent are searched, and only nodes
            // whose exact runtime type is CdataAttribute, not a derived type, are considered.
            foreach (TreeNode clsNode in clsSelectedDA.Parent.Nodes)
            {
                if (clsNode.GetType() == typeof(CdataAttribute))
                {
                    CdataAttribute clsDA = (CdataAttribute)clsNode;
                    // Matches when the first type attribute is "ARRAY" and the second names the
                    // selected attribute, both compared ignoring case.
                    if (clsDA.aTypeAttributes.Length >= 2 && clsDA.aTypeAttributes[0].ToUpper() == "ARRAY".ToUpper() && clsDA.aTypeAttributes[1].ToUpper() == clsSelectedDA.sName.ToUpper())
                    {
                        // Existing elements are dropped first, so shrinking and growing both end
                        // with exactly nArrayCount children. For a count of 3, an attribute "val"
                        // gets "val[0]", "val[1]" and "val[2]", each copying its FC, types,
                        // option, trigger option, access and initial value.
                        clsDA.Nodes.Clear();
                        for (int i = 0; i < nArrayCount; i++)
                        {
                            CdataAttribute clsNewDA = new CdataAttribute();
                            clsNewDA.SetNewAttribute(clsDA.sName + "[" + i + "]", clsDA.sFC, clsDA.sType, clsDA.sAltType, clsDA.sOption, 3, clsDA.sTrgOpt, clsDA.sAccess, clsDA.xAltTypeEnable, clsDA.sIntValue);

                            clsDA.Nodes.Add(clsNewDA);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the whole string is one or more hex digits; empty text, a "0x" or "16#"
        /// prefix, spaces or signs make it fail.
        /// </summary>
        public static bool CheckHexString(string sValue)
        {
            return Regex.IsMatch(sValue, @"\A\b[0-9a-fA-F]+\b\Z");
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, which fails to parse. NumberStyles.Any
        /// with the invariant culture also accepts forms such as "1,000", "(5)" or "1e3".
        /// </summary>
        public static Boolean IsNumeric(Object Expression)
        {
            double retNum = 0;
            return double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
        }

        #endregion

        /// <summary>
        /// Restores project-level defaults after the primary project closes: it clears the project
        /// name, resets the dynamic data set size and empties the data set, report and GOOSE lists
        /// in place.
        /// </summary>
        static void Reset()
        {
            gsProjectName = "";
            gsDynamicDSSize = gsDynamicDSSizeDefault;
            CServer server = new CServer();
            server.Text = "Server";
            server.sName = "Server";
            glDataSet.Clear();
            glReportBlock.Clear();
            glGooseBlock.Clear();
        }
    }
}
