using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>
    /// Generates alarm visualizations in the project. Each one starts as a copied template visu
    /// whose element named by STR_ALARMTABLEPLACEHOLDER is swapped for an alarm table or alarm
    /// banner element at the same position. The result is then registered with
    /// VisuGeneratorExtender so the extender interfaces can return it later.
    /// </summary>
    public class VisuCreator
    {
        public static readonly Guid GUID_VISUOBJ = new Guid("{C351E8A2-C063-47de-A429-EE0BED555955}");
        public static readonly string STR_VISU_DEFAULT = "AC_AlarmVisu";
        public static readonly string STR_VISUTABLEPATH_DEFAULT = @"AC_Alarming.GenAlarm_VisuTable";

        public static readonly string STR_ALARMTABLEELEM = "AlarmTable";
        public static readonly string STR_ALARMBANNERELEM = "AlarmBanner";
        /// <summary>
        /// Instance name of the template element that gets replaced. Both replacement routines
        /// match it case-insensitively and take only the first match.
        /// </summary>
        public static readonly string STR_ALARMTABLEPLACEHOLDER = "Placeholder_AlarmTable";
        /// <summary>
        /// The member paths below belong to the alarm table or banner element. Each acknowledgement
        /// member is set to the matching STR_VAR_* name, which binds the element to that visu
        /// interface variable.
        /// </summary>
        public static readonly string STR_MEM_APP = "m_sApplication";
        public static readonly string STR_MEM_ACK_SELECTED = "m_AcknowledgementConfiguration.pAcknowledgeSelectedVariable";
        public static readonly string STR_MEM_ACK_ALL = "m_AcknowledgementConfiguration.pAcknowledgeAllVisibleVariable";
        public static readonly string STR_MEM_ACK_HISTORY = "m_AcknowledgementConfiguration.pHistoryVariable";
        public static readonly string STR_MEM_ACK_FREEZE = "m_AcknowledgementConfiguration.pFreezeScrollPosVariable";
        private static readonly string STR_MEM_LINEBREAK = "GeneralTableConfiguration.AutomaticLineBreak";
        private static readonly string STR_ALARMCONFIG_PRIO_FROM = "AlarmConfiguration.PriorityFrom";
        private static readonly string STR_ALARMCONFIG_PRIO_TO = "AlarmConfiguration.PriorityTo";
        private static readonly string STR_ALARMCONFIG_CLASSES = "AlarmConfiguration.AlarmClasses";
        private static readonly string STR_ALARMCONFIG_BANNER_FILTERCRITERION = "GeneralTableConfiguration.FilterCriterion";
        /// <summary>
        /// Names of the interface variables that ApplySettings looks for. A name only counts if it
        /// is declared IN_OUT and typed BOOL.
        /// </summary>
        public static readonly string STR_VAR_ACK_SELECTED = "bAckSel";
        public static readonly string STR_VAR_ACK_ALL = "bAckVisible";
        public static readonly string STR_VAR_ACK_HISTORY = "bHistory";
        public static readonly string STR_VAR_ACK_FREEZE = "bFreezeScrlPos";
        /// <summary>
        /// Function block types for the generated element. A banner uses STR_ALARMBANNERFB and a
        /// table uses STR_VISUALARMTABLEFB.
        /// </summary>
        public static readonly string STR_VISUALARMTABLEFB = "VisuFbElemAlarmTable";
        public static readonly string STR_ALARMBANNERFB = "VisuFbElemAlarmBanner";

        /// <summary>
        /// Shared generator context: project handle, application guid, target folder guid,
        /// generation settings and the cleanup list for created objects.
        /// </summary>
        private AlarmCreator m_AC = null;
        /// <summary>
        /// Keeps the guid of the page visu between runs, so BuildAlarmVisu can reuse or remove a
        /// visu created earlier.
        /// </summary>
        private VisuCreatorGenData m_VisuData = null;

        public VisuCreator(AlarmCreator alarmC, VisuCreatorGenData visuData)
        {
            m_AC = alarmC;
            m_VisuData = visuData;
        }

        /// <summary>
        /// For every embedded alarm visu requested by the module instances, this finds the
        /// template, copies it, adds the copy to the project and replaces its placeholder. It then
        /// registers the result per (application, module instance). The first failure stops the
        /// loop and returns false. Visus added before that stay registered and stay on the cleanup
        /// list. On success stError is empty.
        /// </summary>
        public bool CreateEmbeddedAlarmVisus(out string stError)
        {
            stError = string.Empty;

            foreach (IEmbeddedAlarmVisu embeddedAlarmVisu in m_AC.EmbeddedAlarmVisus)
            {
                // The template is looked up in the project that holds the module instance's
                // declaration, which need not be m_AC.ProjectHandle.
                IVisualObject visuObj = VH.FindVisu(GH.Resolve<IModuleInstanceObject>(m_AC.ProjectHandle, embeddedAlarmVisu.ModuleInstance.InstanceGuid).MetaData.Declaration.DeclSyn.Pos.ProjectHandle,
                                                    embeddedAlarmVisu.AppGuid,
                                                    embeddedAlarmVisu.VisuTemplatePath);
                // The template is copied through an archive round trip, so later edits change only
                // the copy and never the template.
                IVisualObject embeddedVisu = CopyVisuObj(visuObj);

                Guid gdNewVisu;
                string stName;
                if (false == AddEmbeddedAlarmVisuToProject(embeddedVisu, embeddedAlarmVisu, out gdNewVisu, out stName, out stError))
                {
                    return false;
                }

                IDictionary<string, string> frameVariableAssignments;
                // Editing happens on the object now stored in the project, found through
                // gdNewVisu, and not on the detached copy.
                if (false == PrepareEmbeddedAlarmVisu(gdNewVisu, embeddedAlarmVisu, out frameVariableAssignments))
                {
                    stError = string.Format(Strings.Err_CouldNotPrepareAlarmVisu, embeddedAlarmVisu.ModuleInstance.InstanceName);
                    return false;
                }
                // The frame variable assignments map each visu interface parameter to a path in
                // the module instance. Together with the placeholder, they tell the consumer where
                // to embed the visu and how to wire it.
                IAdditionalEmbeddedVisuInfo eai = new EmbeddedAlarmVisuInfo(stName, embeddedAlarmVisu.AppGuid, frameVariableAssignments);

                ITargetEmbeddedVisuInfo teai = new TargetEmbeddedVisu(embeddedAlarmVisu.Placeholder, eai);
                // Appended under (AppGuid, InstanceGuid), which is the key GetEmbeddedVisus later
                // queries.
                VisuGeneratorExtender.AddEmbeddedVisu(embeddedAlarmVisu.AppGuid, embeddedAlarmVisu.ModuleInstance.InstanceGuid, teai);
            }
            return true;
        }

        /// <summary>
        /// Adds the copied visu to the generated folder under a unique name. It records the new
        /// object for cleanup and then checks that the object really exists. A null vo leaves the
        /// guid empty and produces Err_UnableToCreateVisu.
        /// </summary>
        private bool AddEmbeddedAlarmVisuToProject(IVisualObject vo, IEmbeddedAlarmVisu embeddedAlarmVisu, out Guid gdCreatedVisu, out string stName, out string stError)
        {
            stError = string.Empty;
            stName = string.Empty;
            gdCreatedVisu = Guid.Empty;

            if (vo != null)
            {
                // For an instance named Pump1 the requested name is "AlarmVisu_Pump1".
                // MakeNameUnique may change it if that name is already in use in the application.
                stName = GH.MakeNameUnique(m_AC.ProjectHandle, embeddedAlarmVisu.AppGuid, "AlarmVisu_" + embeddedAlarmVisu.ModuleInstance.InstanceName);
                vo = GH.AddObjToFolder<IVisualObject>(m_AC.ProjectHandle, FindOrCreateFolder(), stName, vo);
                gdCreatedVisu = vo.MetaObject.ObjectGuid;
                // Registered for deletion as soon as it is added, before the existence check
                // below.
                m_AC.AlarmCleanup.AddDeletion(gdCreatedVisu);
            }

            if (gdCreatedVisu == Guid.Empty || !(APEnvironment.ObjectMgr.ExistsObject(m_AC.ProjectHandle, gdCreatedVisu)))
            {
                stError = Strings.Err_UnableToCreateVisu;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the generated folder lazily and caches its guid in m_AC.FolderGuid, so later
        /// calls reuse the same folder. If creation returns Guid.Empty, the cache stays empty and
        /// the next call tries again.
        /// </summary>
        private Guid FindOrCreateFolder()
        {
            if (m_AC.FolderGuid == Guid.Empty)
            {
                Guid createdFolder = GH.CreateAndAddObjectOfType<IFolderObject>(m_AC.ProjectHandle, m_AC.AppGuid, STCreator.STR_FOLDER, APEnvironment.CreateFolderObject);
                if (createdFolder != Guid.Empty)
                {
                    GH.AddAutoGenProperty(m_AC.ProjectHandle, createdFolder);
                    m_AC.AlarmCleanup.AddDeletion(createdFolder);
                }
                m_AC.FolderGuid = createdFolder;
            }

            return m_AC.FolderGuid;
        }

        /// <summary>
        /// Opens the visu for modification and locates the placeholder. It records the
        /// placeholder's id and rectangle and removes it. A generic element of the banner or table
        /// function block is built with that id and rectangle, configured by ApplySettings and
        /// inserted. If no placeholder exists, it returns false with an empty frameVars.
        /// </summary>
        private bool PrepareEmbeddedAlarmVisu(Guid gdVisu, IEmbeddedAlarmVisu embeddedAlarmVisu, out IDictionary<string, string> frameVars)
        {
            IVisualObject5 devo5 = GH.Resolve<IVisualObject5>(m_AC.ProjectHandle, gdVisu);
            // The using block disposes the wrapper on every exit, including the early returns
            // inside it.
            using (ModifyObjectWrapper<IVisualObject5> voW = new ModifyObjectWrapper<IVisualObject5>(devo5))
            {
                IVisualElem15 ovePlaceHolder = null;
                foreach (IVisualElem ve in voW.Obj.VisualElemList)
                {
                    if (GH.StrEqIC(ve.InstanceName, STR_ALARMTABLEPLACEHOLDER))
                    {
                        ovePlaceHolder = (IVisualElem15)ve;
                        break;
                    }
                }

                if (ovePlaceHolder == null)
                {
                    frameVars = new Dictionary<string, string>();
                    return false;
                }

                Rectangle rcPlaceHolder = new Rectangle();
                int nPlaceHolderID = ovePlaceHolder.Id;
                // The bounds must be read before the placeholder is removed from the list.
                ovePlaceHolder.GetRect(ref rcPlaceHolder, true, false);
                voW.Obj.VisualElemList.Remove(ovePlaceHolder);

                IVisualElem15 ove = APEnvironment.CreateGenericVisualElem();
                IAvailableHotkeysProvider hotkeyProvider = APEnvironment.CreateUnifiingHotkeysProvider();

                // The placeholder's id is reused for the new element, and CreateAlarmBanner
                // selects both the function block type and the element name.
                IVisualElemInitData5 ieidFB = new VisualElemInitData(null, embeddedAlarmVisu.CreateAlarmBanner ? STR_ALARMBANNERFB : STR_VISUALARMTABLEFB, 
                    embeddedAlarmVisu.CreateAlarmBanner ? STR_ALARMBANNERELEM : STR_ALARMTABLEELEM, 
                    nPlaceHolderID, 
                    devo5.MetaObject.ObjectGuid, 
                    true, 
                    null, 
                    hotkeyProvider, 
                    devo5.Hotkeys, 
                    m_AC.ProjectHandle);

                ove.Init(ieidFB);
                ove.SetRect(rcPlaceHolder.X, rcPlaceHolder.Y, rcPlaceHolder.Width, rcPlaceHolder.Height);

                // The new element is inserted only if ApplySettings succeeds.
                if (false == ApplySettings(voW.Obj, ove, embeddedAlarmVisu, out frameVars))
                {
                    return false;
                }

                // Goes in at the head of the element list, not at the placeholder's old index.
                voW.Obj.VisualElemList.Insert(0, ove);
            }
            return true;
        }

        /// <summary>
        /// Parses the visu's interface declaration and returns false if it reports any error. For
        /// each matching IN_OUT BOOL variable, it binds the corresponding element member and adds a
        /// frame assignment. It then applies the priority range, the class filter and, for banners,
        /// the filter criterion.
        /// </summary>
        bool ApplySettings(IVisualObject vo, IVisualElem15 alarmTableElem, IEmbeddedAlarmVisu embeddedAlarmVisu, out IDictionary<string, string> frameVars)
        {
            frameVars = new Dictionary<string, string>();
            // This is the instance path of the module's function block, used as the prefix of
            // every frame assignment value.
            string stPath = ACH.Helpers.GeneratorHelpers.GetInstFBPath(ACH.MH.GetModuleRepository(), embeddedAlarmVisu.ModuleInstance, true);

            IVisualInterfaceErrorMessage[] ErrMetas;
            IList<IVisualInterfaceVariable2> visuVariables = VH.ParseDeclaration(vo, out ErrMetas);

            if(ErrMetas.Length > 0)
            {
                return false;
            }

            foreach(IVisualInterfaceVariable2 visuVariable in visuVariables)
            {
                // Example: if the interface declares bAckSel as IN_OUT BOOL, stPath is "A.B" and
                // AcknowledgeVar prints as "Ack", the member is bound to "bAckSel". The assignment
                // then maps the variable's OrgName to "A.B.Ack".
                if (embeddedAlarmVisu.AcknowledgeVar != null 
                    && GH.StrEqIC(visuVariable.Name, STR_VAR_ACK_SELECTED) 
                    && visuVariable.VariableType == Operator.InputOutput
                    && GH.StrEqIC("BOOL", visuVariable.Type))
                {
                    (alarmTableElem).GetVisualElemMember(STR_MEM_ACK_SELECTED, true, STR_VAR_ACK_SELECTED).Value = STR_VAR_ACK_SELECTED;

                    // The member binding above happens even when the variable text is blank. Only
                    // the frame assignment is skipped.
                    if(!string.IsNullOrWhiteSpace(embeddedAlarmVisu.AcknowledgeVar.ToString()))
                    {
                        frameVars.Add(new KeyValuePair<string, string>(visuVariable.OrgName, string.Join(".", stPath, embeddedAlarmVisu.AcknowledgeVar)));
                    }
                }

                // A banner gets only the acknowledge-selected binding. The acknowledge-all and
                // history checks below apply to tables only.
                if(true == embeddedAlarmVisu.CreateAlarmBanner)
                {
                    continue;
                }

                if (embeddedAlarmVisu.AcknowledgeVisible != null 
                    && GH.StrEqIC(visuVariable.Name, STR_VAR_ACK_ALL) 
                    && visuVariable.VariableType == Operator.InputOutput
                    && GH.StrEqIC("BOOL", visuVariable.Type))
                {
                    (alarmTableElem).GetVisualElemMember(STR_MEM_ACK_ALL, true, STR_VAR_ACK_ALL).Value = STR_VAR_ACK_ALL;

                    if (!string.IsNullOrWhiteSpace(embeddedAlarmVisu.AcknowledgeVisible.ToString()))
                    {
                        frameVars.Add(new KeyValuePair<string, string>(visuVariable.OrgName, string.Join(".", stPath, embeddedAlarmVisu.AcknowledgeVisible)));
                    }
                }

                if (embeddedAlarmVisu.ShowHistory != null 
                    && GH.StrEqIC(visuVariable.Name, STR_VAR_ACK_HISTORY) 
                    && visuVariable.VariableType == Operator.InputOutput
                    && GH.StrEqIC("BOOL", visuVariable.Type))
                {
                    (alarmTableElem).GetVisualElemMember(STR_MEM_ACK_HISTORY, true, STR_VAR_ACK_HISTORY).Value = STR_VAR_ACK_HISTORY;
                    if (!string.IsNullOrWhiteSpace(embeddedAlarmVisu.ShowHistory.ToString()))
                    {
                        frameVars.Add(new KeyValuePair<string, string>(visuVariable.OrgName, string.Join(".", stPath, embeddedAlarmVisu.ShowHistory)));
                    }
                }
            }

            // The range's Minimum and Maximum become PriorityFrom and PriorityTo. Without a range,
            // neither member is touched.
            if(embeddedAlarmVisu.PriorityRange != null)
            {
                alarmTableElem.GetVisualElemMember(STR_ALARMCONFIG_PRIO_FROM, true, embeddedAlarmVisu.PriorityRange.Minimum).Value = embeddedAlarmVisu.PriorityRange.Minimum;
                alarmTableElem.GetVisualElemMember(STR_ALARMCONFIG_PRIO_TO, true, embeddedAlarmVisu.PriorityRange.Maximum).Value = embeddedAlarmVisu.PriorityRange.Maximum;
            }

            // The filter classes are joined with ", " through DPath. An empty or blank result
            // leaves AlarmClasses unset.
            string stAlarmClassListString = new DPath(embeddedAlarmVisu.FilterAlarmClasses).ToString(", ");
            if (!string.IsNullOrWhiteSpace(stAlarmClassListString))
            {
                alarmTableElem.GetVisualElemMember(STR_ALARMCONFIG_CLASSES, true, stAlarmClassListString).Value = stAlarmClassListString;
            }

            if(embeddedAlarmVisu.CreateAlarmBanner == true)
            {
                // The default is MOST_IMPORTANT. Only EFilterCriteria.Latest switches to NEWEST,
                // and any other value keeps the default.
                string stFilterCriterion = @"VisuEnumAlarmBannerFilterCriterion.MOST_IMPORTANT";
                if(embeddedAlarmVisu.FilterCriteria == EFilterCriteria.Latest)
                {
                    stFilterCriterion = @"VisuEnumAlarmBannerFilterCriterion.NEWEST";
                }

                alarmTableElem.GetVisualElemMember(STR_ALARMCONFIG_BANNER_FILTERCRITERION, true, stFilterCriterion).Value = stFilterCriterion;
            }
            return true;
        }

        /// <summary>
        /// Handles the page visu in three cases. If page visus are disabled, it deletes any earlier
        /// visu and succeeds. If the earlier visu still exists, it only re-registers it. Otherwise
        /// it copies the template and inserts the alarm table, using IGeneratorHelpers2.CopyVisu
        /// when available and an archive copy otherwise. On success stError stays null.
        /// </summary>
        public bool BuildAlarmVisu(out string stError)
        {
            stError = null;

            if (!m_AC.AlarmGenSettings.CreatePageVisu)
            {
                // Removal happens only when the stored guid still names an existing object.
                if (m_VisuData.VisuGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(m_AC.ProjectHandle, m_VisuData.VisuGuid))
                {
                    APEnvironment.ObjectMgr.RemoveObject(m_AC.ProjectHandle, m_VisuData.VisuGuid);
                }
                return true;
            }

            if (m_VisuData.VisuGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(m_AC.ProjectHandle, m_VisuData.VisuGuid))
            {
                // An existing visu is reused as it is: no new copy and no new table element.
                if (m_AC.AlarmGenSettings.CreateToplevelTab)
                {
                    VisuGeneratorExtender.AddVisu(m_AC.AppGuid, m_AC.ProjectHandle, m_VisuData.VisuGuid);
                }
                return true;
            }

            // The template is searched with Guid.Empty as the application.
            IVisualObject visuObj = VH.FindVisu(m_AC.ProjectHandle, Guid.Empty, m_AC.AlarmGenSettings.TemplatePath);
            if (visuObj == null)
            {
                stError = string.Format(Strings.Err_CouldNotFindVisu_1, m_AC.AlarmGenSettings.TemplatePath);
                return false;
            }

            IGeneratorHelpers2 gh2 = ACH.Helpers.GeneratorHelpers as IGeneratorHelpers2;
            if (gh2 != null)
            {
                string stErrorInternal = string.Empty;
                // The callback reports through stErrorInternal. It starts empty, AddAlarmTableElem
                // fills it on failure, and it is reset to empty on success. After CopyVisu, only a
                // non-empty message counts as failure.
                m_VisuData.VisuGuid = gh2.CopyVisu(m_AC.ProjectHandle,
                                                    m_AC.AppGuid,
                                                    m_AC.FolderGuid,
                                                    GH.MakeNameUnique(m_AC.ProjectHandle, m_AC.AppGuid, m_AC.AlarmGenSettings.ToplevelTabName),
                                                    true,
                                                    false,
                                                    visuObj.MetaObject.ProjectHandle,
                                                    visuObj.MetaObject.ObjectGuid,
                                                    delegate (IVisualObject vo)
                                                    {
                                                        if (AddAlarmTableElem(vo, out stErrorInternal))
                                                        {
                                                            stErrorInternal = string.Empty;
                                                        }
                                                    });

                if (!string.IsNullOrEmpty(stErrorInternal))
                {
                    stError = stErrorInternal;
                    return false;
                }
            }
            else
            {
                // Fallback when the helpers do not implement IGeneratorHelpers2. The copy is added
                // directly under the application and then edited in place.
                IVisualObject copiedVisuObj = CopyVisuObj(visuObj);
                if (false == AddVisuToProject(copiedVisuObj, out stError))
                {
                    return false;
                }

                // AddVisuToProject has just stored the new guid in m_VisuData.VisuGuid, which is
                // what gets resolved here.
                if (false == AddAlarmTableElem(GH.Resolve<IVisualObject>(m_AC.ProjectHandle, m_VisuData.VisuGuid), out stError))
                {
                    return false;
                }
            }

            // Registration happens only when a top-level tab is requested.
            // GetAdditionalToblevelTabVisu returns visus registered this way.
            if (m_AC.AlarmGenSettings.CreateToplevelTab)
            {
                VisuGeneratorExtender.AddVisu(m_AC.AppGuid, m_AC.ProjectHandle, m_VisuData.VisuGuid);
            }
            return true;
        }

        /// <summary>
        /// Gives the visu a fresh guid, stores it in m_VisuData.VisuGuid and adds it under the
        /// application with a unique name based on ToplevelTabName. Success requires the stored
        /// guid to name an existing object afterwards.
        /// </summary>
        private bool AddVisuToProject(IVisualObject visu, out string stError)
        {
            stError = null;
            if (visu != null)
            {
                m_VisuData.VisuGuid = Guid.NewGuid();
                string uniqueName = GH.MakeNameUnique(m_AC.ProjectHandle, m_AC.AppGuid, m_AC.AlarmGenSettings.ToplevelTabName);
                APEnvironment.ObjectMgr.AddObject(m_AC.ProjectHandle, m_AC.AppGuid, m_VisuData.VisuGuid, visu, uniqueName, -1);
            }

            if (m_VisuData.VisuGuid == Guid.Empty || !(APEnvironment.ObjectMgr.ExistsObject(m_AC.ProjectHandle, m_VisuData.VisuGuid)))
            {
                stError = Strings.Err_UnableToCreateVisu;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Performs the same placeholder swap as PrepareEmbeddedAlarmVisu, but always builds a
        /// table. It binds all four acknowledgement members and enables automatic line breaks. The
        /// caller must pass an object that is open for modification.
        /// </summary>
        private bool AddAlarmTableElemInner(IVisualObject4 visu, out string stError)
        {
            stError = null;
            IVisualElem15 ovePlaceHolder = null;
            foreach (IVisualElem ve in visu.VisualElemList)
            {
                if (GH.StrEqIC(ve.InstanceName, STR_ALARMTABLEPLACEHOLDER))
                {
                    ovePlaceHolder = (IVisualElem15)ve;
                    break;
                }
            }

            if (ovePlaceHolder == null)
            {
                // Without a placeholder nothing is changed, and the visu stays as copied.
                stError = Strings.Err_PlaceholderForTableNotFound;
                return false;
            }

            Rectangle rcPlaceHolder = new Rectangle();
            int nPlaceHolderID = ovePlaceHolder.Id;
            ovePlaceHolder.GetRect(ref rcPlaceHolder, true, false);
            visu.VisualElemList.Remove(ovePlaceHolder);

            IVisualElem15 ove = APEnvironment.CreateGenericVisualElem();
            IAvailableHotkeysProvider hotkeyProvider = APEnvironment.CreateUnifiingHotkeysProvider();

            IVisualElemInitData5 ieidFB = new VisualElemInitData(null, VisuCreator.STR_VISUALARMTABLEFB, VisuCreator.STR_ALARMTABLEELEM, nPlaceHolderID, visu.MetaObject.ObjectGuid, true, null, hotkeyProvider, visu.Hotkeys, m_AC.ProjectHandle);
            ove.Init(ieidFB);
            ove.SetRect(rcPlaceHolder.X, rcPlaceHolder.Y, rcPlaceHolder.Width, rcPlaceHolder.Height);

            ove.GetVisualElemMember(STR_MEM_ACK_SELECTED, true, STR_VAR_ACK_SELECTED).Value = STR_VAR_ACK_SELECTED;
            ove.GetVisualElemMember(STR_MEM_ACK_ALL, true, STR_VAR_ACK_ALL).Value = STR_VAR_ACK_ALL;
            ove.GetVisualElemMember(STR_MEM_ACK_HISTORY, true, STR_VAR_ACK_HISTORY).Value = STR_VAR_ACK_HISTORY;
            ove.GetVisualElemMember(STR_MEM_ACK_FREEZE, true, STR_VAR_ACK_FREEZE).Value = STR_VAR_ACK_FREEZE;
            // The line-break member takes a boolean, not a variable name.
            ove.GetVisualElemMember(STR_MEM_LINEBREAK, true, true).Value = true;

            visu.VisualElemList.Insert(0, ove);
            return true;
        }

        /// <summary>
        /// Accepts only an IVisualObject4. An object already open for modification is edited
        /// directly. Otherwise it is resolved for writing and edited inside a ModifyObjectWrapperW
        /// scope.
        /// </summary>
        private bool AddAlarmTableElem(IVisualObject visu, out string stError)
        {
            stError = null;

            if (visu == null || !(visu is IVisualObject4))
            {
                stError = Strings.Err_UnableToCreateVisu;
                return false;
            }

            IVisualObject4 vo = visu as IVisualObject4;

            bool bResult;

            if (!vo.MetaObject.IsToModify)
            {
                // The writable instance is resolved through the visu's own project handle and
                // guid.
                vo = GH.ResolveW<IVisualObject4>(visu.MetaObject.ProjectHandle, visu.MetaObject.ObjectGuid);
                using (ModifyObjectWrapperW<IVisualObject4> voW = new ModifyObjectWrapperW<IVisualObject4>(vo))
                {
                    bResult = AddAlarmTableElemInner(voW.Obj, out stError);

                }
            }
            else
            {
                return AddAlarmTableElemInner(vo, out stError);
            }
            return bResult;
        }

        /// <summary>
        /// Copies a visual object by writing it into a memory stream with a binary archive writer,
        /// using UTF-8, and reading it back as a new instance.
        /// </summary>
        private IVisualObject CopyVisuObj(IVisualObject vo)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                IArchiveWriter w = APEnvironment.CreateNewBinaryArchiveWriter();
                w.Initialize(ms, Encoding.UTF8);
                w.Save(vo);
                ms.Flush();
                // The reader must start at the beginning of the stream, so the position is rewound
                // after writing.
                ms.Seek(0, SeekOrigin.Begin);

                IArchiveReader r = APEnvironment.CreateNewBinaryArchiveReader();
                r.Initialize(ms);

                return (IVisualObject)r.Load();
            }
        }
    }

    /// <summary>
    /// Holds the visus created by VisuCreator in static tables. The visualization generator reads
    /// them back through the extender interfaces. The tables are shared by every instance and
    /// persist until ClearVisus.
    /// </summary>
    [TypeGuid("{DB7F746A-6A76-47D9-BB3B-772919B46799}")]
    public class VisuGeneratorExtender : IVisuGeneratorExtender3, IVisuGeneratorExtender2, IVisuGeneratorExtender
    {
        /// <summary>
        /// Maps an application guid to (project handle, visu guid). Only one page visu is kept per
        /// application.
        /// </summary>
        private static IDictionary<Guid, Tuple<int, Guid>> s_CreatedVisus = new Dictionary<Guid, Tuple<int, Guid>>();
        /// <summary>
        /// Maps (application guid, module instance guid) to all embedded visus created for that
        /// instance. Tuple keys compare by value.
        /// </summary>
        private static IDictionary<Tuple<Guid, Guid>, ICollection<ITargetEmbeddedVisuInfo>> s_createdEmbeddedVisus = new Dictionary<Tuple<Guid, Guid>, ICollection<ITargetEmbeddedVisuInfo>>();
        /// <summary>
        /// A later call for the same application replaces the earlier entry.
        /// </summary>
        public static void AddVisu(Guid gdApp, int nProjVisu, Guid gdVisu)
        {
            s_CreatedVisus[gdApp] = new Tuple<int, Guid>(nProjVisu, gdVisu);
        }
        /// <summary>
        /// Appends to the existing collection for the key, or creates it. The same info added twice
        /// is stored twice.
        /// </summary>
        public static void AddEmbeddedVisu(Guid gdApp, Guid gdModuleInstance, ITargetEmbeddedVisuInfo visuInfo)
        {
            if (s_createdEmbeddedVisus.ContainsKey(new Tuple<Guid, Guid>(gdApp, gdModuleInstance)))
            {
                s_createdEmbeddedVisus[new Tuple<Guid, Guid>(gdApp, gdModuleInstance)].Add(visuInfo);
            }
            else
            {
                s_createdEmbeddedVisus[new Tuple<Guid, Guid>(gdApp, gdModuleInstance)] = new List<ITargetEmbeddedVisuInfo> { visuInfo };
            }
        }
        /// <summary>
        /// Empties both tables.
        /// </summary>
        public static void ClearVisus()
        {
            s_CreatedVisus.Clear();
            s_createdEmbeddedVisus.Clear();
        }
        /// <summary>
        /// Always returns false with no visu, so no per-instance page visu is ever offered.
        /// </summary>
        public bool GetPageVisuForInstance(IModuleInstance mi, out IVisualObject vo, out bool bResizePageVisu)
        {
            vo = null;
            bResizePageVisu = false;
            return false;
        }

        /// <summary>
        /// Resolves the registered visu each time it is called. It returns null when the
        /// application has no entry or when resolving throws, for example after the object was
        /// deleted.
        /// </summary>
        public IVisualObject GetAdditionalToblevelTabVisu(Guid gdApp)
        {
            IVisualObject visu;

            if (s_CreatedVisus.ContainsKey(gdApp))
            {
                try
                {
                    visu = GH.Resolve<IVisualObject>(s_CreatedVisus[gdApp].Item1, s_CreatedVisus[gdApp].Item2);
                }
                catch
                {
                    visu = null;
                }
            }
            else
            {
                return null;
            }

            return visu;
        }

        /// <summary>
        /// Returns the stored collection itself, or a new empty list when the pair was never
        /// registered.
        /// </summary>
        public ICollection<ITargetEmbeddedVisuInfo> GetEmbeddedVisus(Guid gdApp, IModuleInstance moduleInstance)
        {
            if (s_createdEmbeddedVisus.ContainsKey(new Tuple<Guid, Guid>(gdApp, moduleInstance.InstanceGuid)))
            {
                return s_createdEmbeddedVisus[new Tuple<Guid, Guid>(gdApp, moduleInstance.InstanceGuid)];
            }
            return new List<ITargetEmbeddedVisuInfo>();
        }
    }
}
