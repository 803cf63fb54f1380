/*
 * Helpers for generating CFC code from module instances. The lookup methods read CFC generator
 * settings from two places: per-instance data on the module instance, and the extension
 * declaration in the module's metadata. Where both apply, the instance data wins. The creation
 * methods add folders and GVL objects to a structured view chosen by GetSV. The IO-call FB methods
 * read and edit the GVL's declaration text through an undoable action. CreateGVL's initial text
 * gives DelcareIOCallFBinFBGVL the END_VAR it inserts before.
 */
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    public static class CGH
    {
        /// <summary>
        /// Picked by GetSV when an application guid is given.
        /// </summary>
        public static readonly Guid GUID_SV_DEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
        /// <summary>
        /// Picked by GetSV when the application guid is Guid.Empty.
        /// </summary>
        public static readonly Guid GUID_SV_POUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        /// <summary>
        /// Returns true only when the module declaration has a CFC program declaration matching
        /// cfcProgramID, since parentFolderID comes only from there. The call tasks come from
        /// instance data when it has a matching program entry, and from the declaration otherwise.
        /// </summary>
        public static bool GetCFCProgramData(IModuleInstanceObject mio, string cfcProgramID, out string standardCallTask, out string customCallTask, out string parentFolderID)
        {
            standardCallTask = null;
            customCallTask = null;
            parentFolderID = null;
            if (mio != null)
            {
                // Marks that instance data supplied the tasks, so the declaration's values do not
                // overwrite them.
                bool bStandardCallTaskFound = false;
                ICFCGeneratorInstanceData cfcGeneratorInstanceData = GetCFCGeneratorInstanceData(mio);
                if (cfcGeneratorInstanceData != null)
                {
                    ICFCProgramInstanceData cfcProgramInstanceData = cfcGeneratorInstanceData.GetProgramInstanceData(cfcProgramID);
                    if (cfcProgramInstanceData != null)
                    {
                        standardCallTask = cfcProgramInstanceData.StandardCallTask;
                        customCallTask = cfcProgramInstanceData.CustomCallTask;
                        bStandardCallTaskFound = true;
                    }
                }
                // Instance-data task values stay in the out parameters even if the method then
                // returns false because no declaration matches.
                if (mio.MetaData != null)
                {
                    ICFCGeneratorDecl cfcGeneratorDecl = GetCFCGeneratorDecl(mio);
                    if (cfcGeneratorDecl != null)
                    {
                        ICFCProgramDecl cfcProgramDecl = Fun.Find(pd => GH.StrEqI(pd.CFCProgramID, cfcProgramID), cfcGeneratorDecl.CFCProgramDecls);
                        if (cfcProgramDecl != null)
                        {
                            if (!bStandardCallTaskFound)
                            {
                                standardCallTask = cfcProgramDecl.StandardCallTask;
                                customCallTask = cfcProgramDecl.CustomCallTask;
                            }
                            parentFolderID = cfcProgramDecl.ParentFolderID;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Instance data wins over the declaration. Returns true as soon as either source has a
        /// module call entry, even if its PreferredCFCProgram is null.
        /// </summary>
        public static bool GetModuleCallData(IModuleInstanceObject mio, out string preferredCFCProgram)
        {
            if (mio != null)
            {
                ICFCGeneratorInstanceData cfcGeneratorInstanceData = GetCFCGeneratorInstanceData(mio);
                if (cfcGeneratorInstanceData != null)
                {
                    IModuleCallInstanceData moduleCallInstanceData = cfcGeneratorInstanceData.ModuleCallInstanceData;
                    if (moduleCallInstanceData != null)
                    {
                        preferredCFCProgram = moduleCallInstanceData.PreferredCFCProgram;
                        return true;
                    }
                }
                if (mio.MetaData != null)
                {
                    ICFCGeneratorDecl cfcGeneratorDecl = GetCFCGeneratorDecl(mio);
                    if (cfcGeneratorDecl != null)
                    {
                        IModuleCallDecl moduleCallDecl = cfcGeneratorDecl.ModuleCallDecl;
                        if (moduleCallDecl != null)
                        {
                            preferredCFCProgram = moduleCallDecl.PreferredCFCProgram;
                            return true;
                        }
                    }
                }
            }
            preferredCFCProgram = null;
            return false;
        }

        /// <summary>
        /// Needs metadata that declares the IO ioID, and takes direction from that declaration. The
        /// call data comes from instance data first, then from the generator declaration's
        /// IOCallDecls. On any false return, direction is reset to In and the other outputs are
        /// null.
        /// </summary>
        public static bool GetIOCallData(IModuleInstanceObject mio, string ioID, out IDecl fb, out string preferredCFCProgram, out string fbInstanceBaseName, out EModuleIo direction)
        {
            if (mio != null && mio.MetaData != null)
            {
                direction = EModuleIo.In;
                if (mio.MetaData != null)
                {
                    // The IO must appear in the metadata Ios list; otherwise there is nothing to
                    // call, and the method stops before looking at call data.
                    IModuleIoDecl moduleIoDecl = Fun.Find(mid => GH.StrEqI(mid.Id, ioID), mio.MetaData.Ios);
                    if (moduleIoDecl == null)
                    {
                        fb = null;
                        preferredCFCProgram = null;
                        fbInstanceBaseName = null;
                        return false;
                    }
                    direction = moduleIoDecl.Dir;
                }
                ICFCGeneratorInstanceData cfcGeneratorInstanceData = GetCFCGeneratorInstanceData(mio);
                if (cfcGeneratorInstanceData != null)
                {
                    IIOCallInstanceData ioCallInstanceData = cfcGeneratorInstanceData.GetIOCallInstanceData(ioID);
                    if (ioCallInstanceData != null)
                    {
                        // FBType is a name. It is looked up in the scope given by the project
                        // handle and object guid of the module declaration's position, so fb may
                        // be null while the method still returns true.
                        fb = ACH.CI.FindDeclaration(mio.MetaData.Declaration.DeclSyn.Pos.ProjectHandle, mio.MetaData.Declaration.DeclSyn.Pos.ObjectGuid, ioCallInstanceData.FBType);
                        preferredCFCProgram = ioCallInstanceData.PreferredCFCProgram;
                        fbInstanceBaseName = ioCallInstanceData.FBInstanceBaseName;
                        return true;
                    }
                }
                ICFCGeneratorDecl cfcGeneratorDecl = GetCFCGeneratorDecl(mio);
                if (cfcGeneratorDecl != null)
                {
                    IIOCallDecl ioCallDecl = Fun.Find(iod => GH.StrEqI(iod.IOID, ioID), cfcGeneratorDecl.IOCallDecls);
                    if (ioCallDecl != null)
                    {
                        fb = ACH.CI.FindDeclaration(mio.MetaData.Declaration.DeclSyn.Pos.ProjectHandle, mio.MetaData.Declaration.DeclSyn.Pos.ObjectGuid, ioCallDecl.FBType);
                        preferredCFCProgram = ioCallDecl.PreferredCFCProgram;
                        fbInstanceBaseName = ioCallDecl.FBInstanceBaseName;
                        return true;
                    }
                }
            }
            // Also reached when the IO is declared but neither source has call data; direction is
            // overwritten back to In here.
            fb = null;
            preferredCFCProgram = null;
            fbInstanceBaseName = null;
            direction = EModuleIo.In;
            return false;
        }

        /// <summary>
        /// Folders are read only from the declaration; instance data is not consulted.
        /// </summary>
        public static bool GetFolderData(IModuleInstanceObject mio, string folderID, out string parentFolderID)
        {
            if (mio != null && mio.MetaData != null)
            {
                ICFCGeneratorDecl cfcGeneratorDecl = GetCFCGeneratorDecl(mio);
                if (cfcGeneratorDecl != null)
                {
                    IFolderDecl folderDecl = Fun.Find(fd => GH.StrEqI(fd.FolderID, folderID), cfcGeneratorDecl.FolderDecls);
                    if (folderDecl != null)
                    {
                        parentFolderID = folderDecl.ParentFolderID;
                        return true;
                    }
                }
            }
            parentFolderID = null;
            return false;
        }

        public static ICFCGeneratorDecl GetCFCGeneratorDecl(IModuleInstanceObject mio)
        {
            if (mio != null && mio.MetaData != null)
            {
                // The "as" cast yields null if the extension is missing or of another type.
                return mio.MetaData.GetExtensionDecl(CFCGeneratorDeclCreator.EXTENSION_DECL_ID) as ICFCGeneratorDecl;
            }
            return null;
        }

        /// <summary>
        /// Resolves the module instance object by project handle and guid. Returns null if it
        /// cannot be resolved or has no metadata.
        /// </summary>
        public static ICFCGeneratorDecl GetCFCGeneratorDecl(int nProj, Guid gdModuleInstanceObject)
        {
            IModuleInstanceObject mio = GH.Resolve<IModuleInstanceObject>(nProj, gdModuleInstanceObject);
            if (mio == null || mio.MetaData == null)
            {
                return null;
            }
            return GetCFCGeneratorDecl(mio);
        }

        public static ICFCGeneratorInstanceData GetCFCGeneratorInstanceData(IModuleInstanceObject mio)
        {
            if (mio != null)
            {
                // Instance data is keyed by the generator extension prefix plus the factory's data
                // id; the "as" cast yields null when it is absent.
                return ((IModuleInstance)mio).GetInstanceData(CFCGeneratorExtension.PREFIX, CFCGeneratorInstanceDataFactory.INSTANCE_DATA_ID) as ICFCGeneratorInstanceData;
            }
            return null;
        }

        public static ICFCGeneratorInstanceData GetCFCGeneratorInstanceData(int nProj, Guid gdModuleInstanceObject)
        {
            IModuleInstanceObject mio = GH.Resolve<IModuleInstanceObject>(nProj, gdModuleInstanceObject);
            if (mio == null)
            {
                return null;
            }
            return GetCFCGeneratorInstanceData(mio);
        }

        /// <summary>
        /// Returns the guid made for the new folder. A Guid.Empty parent adds the folder at the top
        /// of the structured view; any other parent must be a node of that view.
        /// </summary>
        public static Guid CreateFolder(IGeneratorArgs args, Guid gdApp, Guid gdParent, string stName)
        {
            IFolderObject folder = APEnvironment.CreateFolderObject();
            Guid gdFolder = Guid.NewGuid();
            IStructuredView sv = CGH.GetSV(args.ProjectHandle, gdApp);
            if (gdParent == Guid.Empty)
            {
                sv.AddObject(gdFolder, folder, stName);
            }
            else
            {
                sv.GetNode(gdParent).AddObject(gdFolder, folder, stName, -1);
            }
            return gdFolder;
        }

        /// <summary>
        /// The folder guid must name a node in the view GetSV picks for gdApp; the object gets a
        /// fresh guid, which is returned.
        /// </summary>
        public static Guid AddObjToFolder(IGeneratorArgs args, Guid gdApp, Guid gdFolder, IObject o, string stName)
        {
            ISVNode svn = CGH.GetSV(args.ProjectHandle, gdApp).GetNode(gdFolder);
            Guid gdObject = Guid.NewGuid();
            svn.AddObject(gdObject, o, stName, -1);
            return gdObject;
        }

        public static IStructuredView GetSV(int nProj, Guid gdApp)
        {
            // Example: a non-empty gdApp selects GUID_SV_DEVICES, and Guid.Empty selects
            // GUID_SV_POUS.
            return GH.OM.GetStructuredView(nProj, gdApp != Guid.Empty ? GUID_SV_DEVICES : GUID_SV_POUS);
        }

        public static Guid CreateGVL(IGeneratorArgs args, Guid gdApp, Guid gdFolder, string stName)
        {
            // Starts the GVL with an empty VAR_GLOBAL block so later declarations can be spliced
            // in before END_VAR.
            IGVLObject gvl = APEnvironment.CreateGVLObject();
            ((ITextVarDeclObject)(object)gvl.Interface).TextDocument.Text = "VAR_GLOBAL\nEND_VAR";
            return AddObjToFolder(args, gdApp, gdFolder, gvl, stName);
        }

        /// <summary>
        /// Parses the GVL's current declaration text and requires both the variable name and the
        /// type's string form to match the IO call's FB name and type through GH.StrEqI.
        /// </summary>
        public static bool IOCallFBExistsInFBGVL(int nProj, CFCGenIOCall ioCall)
        {
            IGVLObject gvl = GH.Resolve<IGVLObject>(nProj, ioCall.FBGVLGuid);
            string decl = ((ITextVarDeclObject)(object)gvl.Interface).TextDocument.Text;
            foreach (IVariable v in GH.GetGlobalVariablesOfGVLInterface(decl))
            {
                if (GH.StrEqI(v.Name, ioCall.GetIOFBName()) && GH.StrEqI(v.Type.ToString(), ioCall.GetIOFBType()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the IO call's FB instance to its GVL as one undoable step. Both texts are captured
        /// now, so undo restores the text as it was at this call.
        /// </summary>
        public static void DelcareIOCallFBinFBGVL(IGeneratorArgs args, CFCGenIOCall ioCall)
        {
            IGVLObject gvl = GH.Resolve<IGVLObject>(args.ProjectHandle, ioCall.FBGVLGuid);
            string oldDecl = ((ITextVarDeclObject)(object)gvl.Interface).TextDocument.Text;
            // Example: name N and type T turn "VAR_GLOBAL\nEND_VAR" into "VAR_GLOBAL\n\tN :
            // T;\nEND_VAR". String.Replace does this before every END_VAR in the text.
            string newDecl = oldDecl.Replace("END_VAR", string.Format("\t{0} : {1};\nEND_VAR", ioCall.GetIOFBName(), ioCall.GetIOFBType()));
            // The first delegate applies the new text and the second restores the old one, each on
            // a freshly opened wrapper of the GVL.
            GenericAction action = new GenericAction(
                        () =>
                        {
                            using (MOWrapper<IGVLObject> w = new MOWrapper<IGVLObject>(args.ProjectHandle, ioCall.FBGVLGuid))
                            {
                                ((ITextVarDeclObject)(object)w.Object.Interface).TextDocument.Text = newDecl;
                            }
                            return;
                        },
                        () =>
                        {
                            using (MOWrapper<IGVLObject> w = new MOWrapper<IGVLObject>(args.ProjectHandle, ioCall.FBGVLGuid))
                            {
                                ((ITextVarDeclObject)(object)w.Object.Interface).TextDocument.Text = oldDecl;
                            }
                            return;
                        },
                        "Declare IO Call FB"
                    );
            // Redo performs the first change; the action is then registered so the undo manager
            // can reverse it.
            action.Redo();
            args.UndoManager.AddAction(action);
        }
    }
}
