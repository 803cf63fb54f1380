/*
 * Builds trend recording support for one application in three stages. First it creates an
 * "AC_Trend" folder, then finds or creates a trend recording manager inside that folder, and then
 * creates one recording object per entry in TrendRecordings. Next it fills each recording with a
 * trace packet built from the grouped TrendVariables. Finally VisuCreator builds the visus from
 * this object's state. Callers must fill TrendRecordings and TrendVariables first and call
 * BuildTrendConfiguration before AddTrendVariables. Every object this class creates is registered
 * in TrendCleanup.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;

using System.Drawing;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class TrendCreator
    {
        /// <summary>
        /// Name of the folder created under the application to hold the generated objects.
        /// </summary>
        private static string STR_FOLDER = "AC_Trend";

        private IGeneratorArgs m_Args;

        private Guid m_gdApp;
        /// <summary>
        /// GUID of the trend recording manager; stays empty until FindOrCreateTrendManager
        /// succeeds. New recording objects are added under it.
        /// </summary>
        private Guid m_gdConfig;
        private Guid m_gdFolder;

        /// <summary>
        /// Keyed by the property that identifies each recording. The same key is used to find
        /// existing recording objects and later to look up the settings for each group of
        /// variables.
        /// </summary>
        private IDictionary<IObjectProperty, ITrendRecording> m_TrendRecordings;
        private IList<ITrendVariable> m_TrendVariables;

        private VisuCreator m_visuCreator;

        private TrendCleanup m_trendCleanup;

        public TrendCreator(IGeneratorArgs args, Guid gdToplevel, Guid gdApp)
        {
            m_Args = args;
            m_gdApp = gdApp;
            m_gdFolder = Guid.Empty;
            m_gdConfig = Guid.Empty;
            m_TrendRecordings = new Dictionary<IObjectProperty, ITrendRecording>();
            m_TrendVariables = new List<ITrendVariable>();
            // VisuCreator receives this instance and reads its state when building visus.
            m_visuCreator = new VisuCreator(this);
            // Created up front so that every object added in the later steps can be registered for
            // removal.
            m_trendCleanup = new TrendCleanup(args.ProjectHandle, gdApp, gdToplevel);
        }

        public IDictionary<IObjectProperty, ITrendRecording> TrendRecordings
        {
            get { return m_TrendRecordings; }
        }

        public IList<ITrendVariable> TrendVariables
        {
            get { return m_TrendVariables; }
        }

        public Guid AppGuid
        {
            get { return m_gdApp; }
        }

        public Guid FolderGuid
        {
            get { return m_gdFolder; }
        }

        public int ProjectHandle
        {
            get { return m_Args.ProjectHandle; }
        }

        public TrendCleanup TrendCleanup
        {
            get { return m_trendCleanup; }
        }

        /// <summary>
        /// The order of the steps matters: the manager lookup needs m_gdFolder, and the recording
        /// objects are added under m_gdConfig. It stops at the first failure with that step's
        /// resource message; objects created before the failure stay registered in TrendCleanup.
        /// </summary>
        public bool BuildTrendConfiguration(out string stError)
        {
            stError = string.Empty;

            if (!CreateFolder())
            {
                stError = Properties.Resources.Err_UnableToCreateFolder;
                return false;
            }

            if (!FindOrCreateTrendManager())
            {
                stError = Properties.Resources.Err_UnableToCreateTrendManager;
                return false;
            }

            if (!FindOrCreateTrendRecordingObjects())
            {
                stError = Properties.Resources.Err_UnableToCreateTrendRecordingObjects;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The generic resource message is used only when CreateAndAddVariables failed without
        /// supplying a more specific message.
        /// </summary>
        public bool AddTrendVariables(out string stError)
        {
            if (!CreateAndAddVariables(out stError))
            {
                if (stError == string.Empty)
                    stError = Properties.Resources.Err_UnableToCreateTrendVariables;
                return false;
            }

            return true;
        }

        public bool CreateVisus(out string stError)
        {
            if (!m_visuCreator.BuildTrendVisus(out stError))
            {
                return false;
            }

            return true;
        }

        private bool FindOrCreateTrendRecordingObjects()
        {
            foreach (KeyValuePair<IObjectProperty, ITrendRecording> kvpTrendRecording in this.TrendRecordings)
            {
                string stTrendRecordingName = GH.GetTrendRecordingName(GH.Resolve<IModuleInstance>(this.ProjectHandle, kvpTrendRecording.Value.ModuleInstanceGuid), kvpTrendRecording.Value);

                // Children are enumerated again for each recording, so objects created in earlier
                // iterations are seen as well.
                List<IMetaObjectStub> childObjs = new List<IMetaObjectStub>(GH.EnumChildren(this.ProjectHandle, m_gdConfig));
                //Check if TrendRecording already exists
                if (childObjs.Find(delegate(IMetaObjectStub x)
                {
                    TrendRecordingProperty prop = x.GetProperty(TrendRecordingProperty.GUID_TREND_RECORDING_PROPERTY) as TrendRecordingProperty;
                    return prop != null && prop == (kvpTrendRecording.Key as TrendRecordingProperty);
                }) == null)
                {
                    try
                    {
                        var obj = APEnvironment.CreateTrendRecordingObject();

                        obj.StoreEveryNMilliseconds = kvpTrendRecording.Value.CycleTime;
                        obj.Limit = kvpTrendRecording.Value.FileLimit;

                        Guid newObjGuid = APEnvironment.ObjectMgr.AddObject(this.ProjectHandle, m_gdConfig, Guid.NewGuid(), obj as IObject, stTrendRecordingName, -1);
                        GH.AddAutoGenProperty(this.ProjectHandle, newObjGuid);
                        GH.AddObjectProperty(this.ProjectHandle, newObjGuid, kvpTrendRecording.Key);
                        m_trendCleanup.AddObject(newObjGuid);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// An empty GUID means failure. Only a non-empty result is registered for cleanup.
        /// </summary>
        private bool CreateFolder()
        {
            m_gdFolder = GH.CreateAndAddFolder(this.ProjectHandle, this.AppGuid, STR_FOLDER);
            if (m_gdFolder != Guid.Empty)
            {
                m_trendCleanup.AddObject(m_gdFolder);
            }
            return m_gdFolder != Guid.Empty;
        }

        /// <summary>
        /// An existing manager found in the folder is reused and not registered for cleanup; only a
        /// manager created here is registered.
        /// </summary>
        private bool FindOrCreateTrendManager()
        {
            m_gdConfig = GH.FindSubObjectGuidOfType<ITrendRecordingManagerObject>(ProjectHandle, m_gdFolder);
            
            if (m_gdConfig != Guid.Empty)
            {
                return true;
            }

            try
            {
                // This provisional GUID is replaced by the GUID of the object actually added to
                // the folder.
                m_gdConfig = Guid.NewGuid();
                var obj = APEnvironment.CreateTrendRecordingMgrObject();

                obj = GH.AddObjToFolder<ITrendRecordingManagerObject>(this.ProjectHandle, m_gdFolder, "Trend Recording Manager", obj);
                m_gdConfig = obj.MetaObject.ObjectGuid;
                m_trendCleanup.AddObject(m_gdConfig);
            }
            catch
            {
                // Reset so that later steps do not use a GUID whose creation failed.
                m_gdConfig = Guid.Empty;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Groups the variables by recording. For each group it finds the recording object and
        /// builds a trace packet holding one trace variable per trend variable, including colour
        /// and optional min/max warnings. It then sets the condition, task, variable count and
        /// name, and assigns the packet. It returns false when a recording object or the packet
        /// factory is missing; groups handled before that keep their packets.
        /// </summary>
        private bool CreateAndAddVariables(out string stError)
        {
            IDictionary<IObjectProperty, IList<ITrendVariable>> miTrendVarList = SortVariablesToMi();
            bool isResultOk = true;
            stError = string.Empty;

            foreach (KeyValuePair<IObjectProperty, IList<ITrendVariable>> kvpMiTrendVarList in miTrendVarList)
            {
                var trendRecording = FindTrendRecordingObjectByProperty(ProjectHandle, FolderGuid, kvpMiTrendVarList.Key); // (this build: the manager lies in the folder, not the application)
                if (trendRecording == null)
                    return false;

                var packetCreator = APEnvironment.TryCreateTraceMgrPacket();
                ITraceMgrPacket packet;

                if (packetCreator != null)
                    packet = packetCreator.CreateDefaultInstance();
                else
                    return false;

                foreach (var trendVar in kvpMiTrendVarList.Value)
                {
                    ITraceMgrVariable5 traceVar = APEnvironment.CreateTraceMgrVariable();

                    traceVar.VariableName = trendVar.TrendVariableAccess;
                    // Convert.ToByte throws OverflowException for numeric values outside 0..255.
                    // Nothing here catches it, so it leaves AddTrendVariables as an exception.
                    traceVar.LineWidth = Convert.ToByte(trendVar.LineWidth);
                    traceVar.LineStyle = trendVar.LineStyle;
                    traceVar.GraphType = trendVar.GraphType;
                    traceVar.GraphColor = trendVar.Color;

                    INamedStyleColor2 namedStyleColor = APEnvironment.CreateNamedStyleColor();
                    // Color.FromArgb(int) reads the value as packed ARGB. The canonical name is
                    // then formatted from the OriginalColor components as "(A; R; G; B)", for
                    // example components 255, 255, 0, 0 give "(255; 255; 0; 0)".
                    namedStyleColor.SetFallbackColor(Color.FromArgb(trendVar.Color));
                    namedStyleColor.SetCanonicalName(string.Format(String.Format("({0}; {1}; {2}; {3})", namedStyleColor.OriginalColor.A, namedStyleColor.OriginalColor.R, namedStyleColor.OriginalColor.G, namedStyleColor.OriginalColor.B)));
                    
                    traceVar.GraphStyleColor = namedStyleColor;
                    // A warning band is switched on only when the variable defines a warning of
                    // that type; otherwise the trace variable keeps its defaults.
                    if (trendVar.TrendWarnings.ContainsKey(EWarningType.Maximum))
                    {
                        traceVar.ActivateMaxWarning = true;
                        traceVar.MaxWarningArea = trendVar.TrendWarnings[EWarningType.Maximum].Limit;
                        traceVar.MaxColor = trendVar.TrendWarnings[EWarningType.Maximum].Color;
                    }

                    if (trendVar.TrendWarnings.ContainsKey(EWarningType.Minimum))
                    {
                        traceVar.ActivateMinWarning = true;
                        traceVar.MinWarningArea = trendVar.TrendWarnings[EWarningType.Minimum].Limit;
                        traceVar.MinColor = trendVar.TrendWarnings[EWarningType.Minimum].Color;
                    }

                    packet.AddVariable(traceVar);
                }
                // The lookup depends on the grouping key from SortVariablesToMi comparing equal to
                // a key in TrendRecordings. A group without a matching entry makes the dictionary
                // indexer throw KeyNotFoundException.
                var trendRecordings = TrendRecordings[kvpMiTrendVarList.Key];

                packet.Condition = trendRecordings.RecordCondition;
                packet.TaskName = trendRecordings.Task;
                // Sized to the number of variables actually added. More than 255 variables would
                // throw OverflowException.
                trendRecording.MaxNumberOfVariables = Convert.ToByte(packet.Variables.Length);

                // The instance path rendered with "_" and the recording name are joined by "_".
                // For example, a path rendered as "A_B" and a recording named "Rec" give
                // "A_B_Rec".
                string stPacketName = string.Join("_", new string[] { GH.GetInstancePath(GH.Resolve<IModuleInstance>(ProjectHandle, trendRecordings.ModuleInstanceGuid)).ToString("_"), trendRecordings.Name });

                packet.PacketName = stPacketName;
                trendRecording.Packet = packet;
            }

            return isResultOk;
        }

        /// <summary>
        /// Returns the first recording under gdParent whose stored property, read through
        /// GetObjectToRead, equals prop. Returns null if none matches.
        /// </summary>
        private ITrendRecordingObject2 FindTrendRecordingObjectByProperty(int nProj, Guid gdParent, IObjectProperty prop)
        {
            foreach (ITrendRecordingObject2 trObj in GH.GetAllTrendRecordings(nProj, gdParent))
            {
                if (APEnvironment.ObjectMgr.GetObjectToRead(nProj, trObj.MetaObject.ObjectGuid).GetProperty(TrendRecordingProperty.GUID_TREND_RECORDING_PROPERTY) as TrendRecordingProperty == prop as TrendRecordingProperty)
                {
                    return trObj;
                }
            }

            return null;
        }
        /// <summary>
        /// sorts all TrendVariables defined in the UI to MIs (TrendRecordingModuleInstances) 
        /// The key in the returned dictionary is the TrendRecordingProperty who defines a TrendRecording
        /// </summary>
        /// <remarks>
        /// The assignment must be handled through a TrendRecordingProperty instead of the pure TrendRecordingModuleInstance ( all variables of a MI must belong to one or more TrendRecordings)
        /// To obtain such a TrendRecording, search by its Property
        /// </remarks>
        /// <returns>Dictionary with key = TrendRecordingProperty of each TrendRecording and Values = TrendVars of that TrendRecording</returns>
        private IDictionary<IObjectProperty, IList<ITrendVariable>> SortVariablesToMi()
        {
            Dictionary<IObjectProperty, IList<ITrendVariable>> returnValue = new Dictionary<IObjectProperty, IList<ITrendVariable>>();

            foreach (ITrendVariable trendVar in TrendVariables)
            {
                IList<ITrendVariable> workingList = new List<ITrendVariable>();
                // A new key is built for every variable, so grouping relies on
                // TrendRecordingProperty equality and hashing. For example, two variables for
                // (MI1, R1) and one for (MI1, R2) give two entries holding 2 and 1 variables.
                IObjectProperty keyTrendRecoridng = new TrendRecordingProperty(trendVar.TrendRecordingModuleInstance, trendVar.TrendRecording);

                if (returnValue.TryGetValue(keyTrendRecoridng, out workingList))
                {
                    workingList.Add(trendVar);
                }
                else
                {
                    workingList = new List<ITrendVariable>();
                    workingList.Add(trendVar);
                    returnValue.Add(keyTrendRecoridng, workingList);
                }
            }

            return returnValue;
        }
    }
}
