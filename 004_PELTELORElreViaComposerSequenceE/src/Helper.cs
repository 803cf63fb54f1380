/*
 * Static helpers for the sequence step editor, covering cell geometry, text fitting, module
 * instance data (parameters, I/O mappings, comments, paths, top-level parents) and matching
 * modules or instances to slots. The compatibility search runs from GetCompatibleModules, which
 * picks the slots to test from the step kind, into CompatibleModules. CompatibleModules uses
 * GetSlotType and DeclFromType to turn a slot type into a declaration and then tests which modules
 * implement it. SetReference removes an old reference, assigns the new one through SetRefInstance
 * inside an MSEEditWrapper, and records both changes as one undo group. Most lookups resolve
 * objects in the primary project, and the last compatibility result is kept in shared static
 * state.
 */
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

using ModuleStepExtension.ComposerH;
using System;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    public static class MSEH
    {
        /// <summary>
        /// Fixed identifiers exposed to other code; none of these four is read within this class.
        /// </summary>
        public static readonly System.Guid GUID_MSESUBEDITOR = new System.Guid("{5762785A-E63E-4CEF-BECA-B0007CFBC99E}");        
        public static readonly Guid GUID_COMPOSER_CMD_CATEGORY = new Guid("{42645D08-79C8-4c26-8194-D34A74605945}");
        public static readonly Guid GUID_MODULE_INSTANCE_EDITOR = new Guid("{9BE8AF98-9240-4be7-B11C-416E6165AD23}");
        public static readonly Guid GUID_MODULE_STRUCTURED_VIEW = new Guid("{1B602951-1910-457d-B59E-5453FF202F68}");
        /// <summary>
        /// Holds the result of the most recent public GetCompatibleModules call, shared by all
        /// callers because the class is static.
        /// </summary>
        static IEnumerable<IModule> m_CompatibleModules = null;
        /// <summary>
        /// Public switch that no member of this class reads.
        /// </summary>
        public static bool AllRefsVisible = false;

        /// <summary>
        /// Returns true as soon as one selected cell is a sequence cell whose instance is a root
        /// step; cells of any other kind are ignored, so an empty selection gives false.
        /// </summary>
        public static bool ContainsRoot(IEnumerable<GfxCell> selCells)
        {
            if (Fun.Exists(selCells, delegate(GfxCell gfxCell)
            {
                if (gfxCell is IMSECell && IsRoot((gfxCell as IMSECell).Sequence.Instance))
                    return true;
                else
                    return false;
            }))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the lowest bottom edge among the parents, not a sum. For example, parents ending at
        /// 120 and 200 with Scale 2 give 200 / 2 = 100 plus the vertical tile spacing. With no
        /// parents the result is just the spacing.
        /// </summary>
        public static int GetSummedCellHeightAfterParent(ISequenceStep mS, float Scale)
        {
            int height = 0;
            foreach (ISequenceStep iss in mS.Parents)
            {
                if (height < iss.Cell.Location.Y + iss.Cell.Size.Height)
                    height = iss.Cell.Location.Y + iss.Cell.Size.Height;
            }
            return (int)(height / Scale) + MSECellConstants.iTileVSpace;
        }

        /// <summary>
        /// Copies the cells into a new list in enumeration order, so the caller gets an indexable
        /// list that later changes to the collection do not alter.
        /// </summary>
        public static IList<GfxCell> GetGfxCellList(GfxCellCollection coll)
        {
            IList<GfxCell> iL = new List<GfxCell>();
            foreach (GfxCell cell in coll)
            {
                iL.Add(cell);
            }

            return iL;
        }


        /// <summary>
        /// Nothing happens unless the parent stub, the slot and the new instance are all given. An
        /// old reference is removed at once, and that removal is reversed if the new one cannot be
        /// assigned.
        /// </summary>
        public static void SetReference(IMetaObjectStub mosParent, IModuleSlotObject msoParent, IModuleInstanceObject mioRef, IModuleReferenceObject miOldRef, IModuleInstanceEditor MIE, IModuleStepEditor MSE)
        {
            if ((mosParent != null) && (msoParent != null) && (mioRef != null))
            {
                Guid gdMIParent = Guid.Empty;
                IUndoableAction undoRefAvailable = null;

                //remove old mio ref
                if (miOldRef != null)
                {
                    // The removal is executed right away through Redo so the slot is free before
                    // the compatibility test and the assignment run.
                    undoRefAvailable = RemoveModuleAction.GenAction(miOldRef.MetaObject.ObjectGuid, MSE, false);
                    undoRefAvailable.Redo();
                }

                // Assignment is only tried for an instance that fits the slot; otherwise
                // gdMIParent stays empty and the else branch rolls back.
                if (ModuleHelpers.IsCompatibleModuleInstance(true, msoParent, mioRef))
                {
                    //no entry in undomanager for this!
                    using (new MSEEditWrapper(MSE))
                    {
                        gdMIParent = SetRefInstance(mosParent, msoParent, mioRef, MIE);
                    }
                }

                // A non-empty guid means the reference was created; only then are undo entries
                // recorded.
                if (gdMIParent != Guid.Empty)
                {
                    IUndoableAction undoRefAssigned = RemoveModuleAction.GenAction(gdMIParent, MSE, true);
                    // Grouping both actions means a single undo restores the old reference and
                    // removes the new one together.
                    using (new CompoundUndoAction(MSE.UndoManager))
                    {
                        if (undoRefAvailable != null)
                        {
                            MSE.UndoManager.AddAction(undoRefAvailable);
                        }
                        MSE.UndoManager.AddAction(undoRefAssigned);
                    }
                }
                else
                {
                    // Reverts the earlier removal so a failed assignment leaves the old reference
                    // in place.
                    if (undoRefAvailable != null)
                        undoRefAvailable.Undo();
                }
            }
        }

        /// <summary>
        /// Adds the reference at the slot's own metadata index and returns the guid produced by
        /// AddReferenceToModule, which SetReference treats as failure when it is Guid.Empty.
        /// </summary>
        public static Guid SetRefInstance(IMetaObjectStub mosParent, IModuleSlotObject msoParent, IModuleInstanceObject mioRef, IModuleInstanceEditor MIE)
        {
            return ModuleHelpers.AddReferenceToModule(mioRef, msoParent.MetaObject.Index, msoParent, mosParent);
        }

        /// <summary>
        /// Shortens strings by adding "..." if necessary
        /// </summary>
        /// <param name="text">text string(s) to be formatted and measured</param>
        /// <param name="iMaxPixelLength">the maximum allowable length of the string measured in pixels</param>
        /// <param name="fFont">font on which the string(s) will be displayed on</param>
        /// <param name="sSize">the output size of the string(s)</param>
        /// <param name="bPrinting">checks if Scale should be disabled</param>
        /// <returns></returns>
        public static string FitString(string text, int iMaxPixelLength, Font fFont, out Size sSize, bool bPrinting, bool bReverseShortening)
        {
            // Uses 1.2 times the font size as the height limit, so a 10-point font allows 12 units
            // of height, which normally keeps the text to a single line.
            return FitString(text, iMaxPixelLength, (int)(fFont.Size * 1.2f), fFont, out sSize, bPrinting, bReverseShortening);   
        }

        /// <summary>
        /// Measures how many characters fit into the given box and, when not all do, trims the text
        /// to that count with "..." replacing three of the kept characters. sSize receives the
        /// measured size, or the full box size if measuring failed.
        /// </summary>
        public static string FitString(string text, int iMaxPixelLength, int iMaxPixelHeight, Font fFont, out Size sSize, bool bPrinting, bool bReverseShortening)
        {
            int characters = 0;
            int lines = 0;

            SizeF maxSize = new SizeF(iMaxPixelLength, iMaxPixelHeight);
            SizeF nextSize = new SizeF(iMaxPixelLength, iMaxPixelHeight);

            // Scratch bitmap used only to obtain a Graphics object for measuring; both sides are
            // at least 1 so an empty string or a tiny font still gives a valid bitmap.
            using (Bitmap btemp = new Bitmap(Math.Max(1, (int)(fFont.Size) * text.Length), Math.Max(1, (int)fFont.Size)))
            {
                using (Graphics gtemp = Graphics.FromImage(btemp))
                {
                    if (bPrinting)
                    {
                        //fix scaling
                        gtemp.PageUnit = GraphicsUnit.Millimeter;
                        // In printing mode the page unit becomes a tenth of a millimetre, so the
                        // limits and the returned size are in those units instead of pixels.
                        gtemp.PageScale = 0.1f;
                    }

                    using (StringFormat sf = new StringFormat())
                    {
                        try
                        {
                            // MeasureString reports through characters how many characters fit
                            // into maxSize. If it throws an ArgumentException, characters stays 0
                            // and the text is returned unchanged.
                            nextSize = gtemp.MeasureString(text, fFont, maxSize, sf, out characters, out lines);
                        }
                        catch (ArgumentException) {}
                    }
                }
            }

            // When text does not fit and only three or fewer characters fit, the full text is
            // returned untrimmed.
            sSize = nextSize.ToSize();
            //if atleast 3 chars must be shortened
            if (characters < text.Length && characters > 3)
            {
                // With 20 characters of text and 10 fitting, the reverse branch takes 7 characters
                // from index 13 and gives "..." plus the last 7. The other branch gives the first
                // 7 plus "...", so both results are 10 characters long.
                if (bReverseShortening) //shorten from the beginning
                    return "..." + text.Substring(Math.Max(0, text.Length - characters + 3), characters - 3);
                else //shorten from the end
                    return text.Substring(0, characters - 3) + "...";
            }
            return text;
        }


        /// <summary>
        /// Compares case-insensitively with invariant culture; two nulls compare equal and a single
        /// null does not.
        /// </summary>
        public static bool StrCmpIC(string st1, string st2)
        {
            return String.Compare(st1, st2, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        //Method is used to combine Substrings and decorate string with the total number of occurrences
        public static string CombineSubstrings(string str,string substr)
        {
            // Each pass removes the first match and searches again from the start, so matches
            // formed by a removal are also counted. For example, "aabb" with "ab" loses "ab" at
            // index 1, leaving "ab", which is removed too, giving 2 and the result "2x[ab]".
            int start = str.IndexOf(substr);
            int nrOccurences = 0;

            while (start != -1)
            {
                nrOccurences += 1;
                str = str.Remove(start, substr.Length);
                start = str.IndexOf(substr);
            }

            // With one occurrence, or none, the result is substr placed in front of the remaining
            // string, without a count.
            if (nrOccurences > 1)
                return nrOccurences.ToString()+"x["+substr+"]"+str;
            
            return substr + str;
        }


        /// <summary>
        /// Returns the guid of the parent top level application
        /// </summary>
        /// <param name="nProj">Project handle</param>
        /// <param name="mi">Module instance</param>
        /// <returns>
        /// guid of top level application if existing
        /// Guid.Empty otherwise
        /// </returns>
        public static Guid GetParentTopLevelApplicationGuid(int nProj, IModuleInstance mi)
        {
            // Walks upward until an instance carries top-level information or has no parent; the
            // instance reached is resolved.
            while (mi.Parent != null && mi.ToplevelInfo == null)
            {
                mi = mi.Parent; //go upwards until top level mio is reached
            }

            IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(nProj, mi.InstanceGuid);
            if (mio != null && mio.MetaData != null)
            {
                // The application is looked up by the name of the top-level object's home
                // location. An unresolved object or one without metadata gives Guid.Empty.
                return APEnvironment.LanguageModelMgr.GetApplicationGuidByName(GenH.GetHomeLocationTL(mio));
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns the qualified path of a module instance
        /// </summary>
        /// <param name="mi">Currently used module instance</param>
        /// <returns></returns>
        public static DPath GetQualifiedModuleInstancePath(IModuleInstance mi)
        {
            // Names are collected from the given instance up to the root, then reversed so the
            // root comes first. Leaf "C" under "B" under root "A" yields components A, B, C; a
            // null instance gives an empty path.
            DPath parentNames = new DPath();

            while (mi != null)
            {
                parentNames += mi.InstanceName;
                mi = mi.Parent;
            }

            return new DPath(Fun.Reversed<string>(parentNames.Components));
        }

        public static string GetCurrentIoMapping(IModuleInstanceObject mio, IModuleIoDecl midecl)
        {
            // The mapping is matched to the I/O declaration by id, ignoring case; when none exists
            // the display placeholder for a missing mapping is returned.
            IIoMapping ioM = Fun.Find(delegate(IIoMapping m) { return String.Compare(m.DeclId, midecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0; }, mio.IoMapping);

            if (ioM == null)
                return MSEStrings.MI_IoMissing_Display;

            return ioM.Connection.Display();
        }

        public static IIoConnection GetCurrentIoMappingConnection(IModuleInstanceObject mio, IModuleIoDecl midecl)
        {
            // Same lookup as GetCurrentIoMapping but returns the connection itself, or null when
            // no mapping exists for the declaration.
            IIoMapping ioM = Fun.Find(delegate(IIoMapping m) { return String.Compare(m.DeclId, midecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0; }, mio.IoMapping);

            if (ioM == null)
                return null;

            return ioM.Connection;
        }

        public static string GetCurrentParamValue(IModuleInstanceObject mIO, IModuleParamDecl pdecl)
        {
            // A parameter with no stored value falls back to the declaration's initial value, so
            // callers always get the effective value.
            IParamValue pv = Fun.Find(delegate(IParamValue p) { return String.Compare(p.DeclId, pdecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0; }, mIO.ParameterValues);
            if (null == pv)
                return pdecl.InitialValue;
            else
                return pv.Value;
        }

        /// <summary>
        /// Follows parent guids until a stub has Guid.Empty as its parent and returns that stub's
        /// guid; an object without a parent returns its own guid.
        /// </summary>
        public static Guid GetToplevelParent(int nProj, Guid gd)
        {
            IMetaObjectStub mos = OH.GetStub(nProj, gd);
            while (mos.ParentObjectGuid != Guid.Empty)
                mos = OH.GetStub(nProj, mos.ParentObjectGuid);
            return mos.ObjectGuid;
        }

        public static void SetCurrentParamValue(IModuleInstanceObject mIO, IModuleParamDecl pdecl, string Value)
        {
            // Any stored value for the same declaration id is removed first so the new value
            // replaces it instead of being set next to it.
            IParamValue pv = Fun.Find(delegate(IParamValue p) { return String.Compare(p.DeclId, pdecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0; }, mIO.ParameterValues);
            if (pv != null)
                mIO.RemoveParamValue(pv.DeclId);
            pv = new ParamValue(pdecl.Id, Value);
            mIO.SetParamValue(pv);
        }

        public static void SetCurrentComment(IModuleInstanceObject mio, Int32 x, Int32 y, string str)
        {
            // The comment and the cell position live in the editor's instance data block, fetched
            // by extension prefix and data id and cast to IMSEInstanceData, so the three fields
            // are stored together.
            IMSEInstanceData data = (IMSEInstanceData)mio.GetInstanceData(ModuleStepExtension.SPrefix, MSEInstanceDataFactory.m_sDataID);
            data.SequenceStepComment = str;
            data.XCellPosition = x;
            data.YCellPosition = y;
        }

        public static string GetCurrentComment(IModuleInstanceObject mio)
        {
            // Reads the comment back from the same instance data block that SetCurrentComment
            // writes.
            return ((IMSEInstanceData)mio.GetInstanceData(ModuleStepExtension.SPrefix, MSEInstanceDataFactory.m_sDataID)).SequenceStepComment;
        }
        public static IEnumerable<IModuleInstance> CompatibleModuleInstances(ISlotInstance sI, IEnumerable<IModuleInstanceObject> mIList, IModuleInstanceEditor MIE)
        {
            // The slot object is resolved from the slot instance guid in the primary project, and
            // each candidate instance is kept only when it is compatible with that slot.
            IModuleSlotObject mso = OH.Resolve<IModuleSlotObject>(Common.PrimaryProject().Handle, (sI as ISlotInstance2).InstanceGuid);
            IList<IModuleInstance> il = new List<IModuleInstance>();

            foreach (IModuleInstanceObject mIO in mIList)
            {
                if (ModuleHelpers.IsCompatibleModuleInstance(true, mso, mIO))
                    il.Add(mIO);
            }
            return il;
        }

        /// <summary>
        /// Gets all module instances from the primary project that match the given slots
        /// </summary>
        /// <param name="mSOI">IEnumerable of module slot instances</param>
        /// <param name="MIE">Current module instance editor</param>
        /// <returns>IEnumerable of IModules</returns>
        public static IEnumerable<IModuleInstance> GetCompatibleModuleInstances(IEnumerable<ISlotInstance> mSOI, IModuleInstanceEditor MIE)
        {
            // All module instance objects of the primary project are enumerated once and reused
            // for each slot; the per-slot results are then joined into one sequence.
            IEnumerable<IModuleInstanceObject> mIList = OH.EnumAllT<IModuleInstanceObject>(Common.PrimaryProject().Handle);
            return Fun.Join(Fun.Map<ISlotInstance, IEnumerable<IModuleInstance>>(delegate(ISlotInstance sI) { return CompatibleModuleInstances(sI, mIList, MIE); }, mSOI));
        }

        /// <summary>
        /// Gets all module instanes from the primary project that match the given slots
        /// </summary>
        /// <param name="mSOI">Module slot instance</param>
        /// <param name="MIE">Current module instance editor</param>
        /// <returns>IEnumerable of IModules</returns>
        public static IEnumerable<IModuleInstance> GetCompatibleModuleInstances(ISlotInstance mSOI, IModuleInstanceEditor MIE)
        {
            // Single-slot form of the search above, over the same enumeration of the primary
            // project.
            IEnumerable<IModuleInstanceObject> mIList = OH.EnumAllT<IModuleInstanceObject>(Common.PrimaryProject().Handle);
            return CompatibleModuleInstances(mSOI, mIList, MIE);
           
        }

        /// <summary>
        /// Adds new module instance to primary project if module type fits to current slot type
        /// </summary>
        /// <param name="md">Module type</param>
        /// <param name="mso">Module slot object</param>
        /// <param name="mos">Module instance object/name that new instance will be assigned to</param>
        /// <param name="nIndex">Index for new module. Used to make sure the items appear in correct order.</param>
        /// <returns></returns>
        public static System.Guid AddSubModule(IModule md, IModuleSlotObject mso, IMetaObjectStub mos, int nIndex)
        {
            // Adding only proceeds while a frame exists and its active view is a module instance
            // editor; otherwise Guid.Empty is returned and nothing is added.
            IFrame frm = APEnvironment.Engine.Frame;
            if (null == frm)
                return Guid.Empty;

            if (!(frm.ActiveView is IModuleInstanceEditor))
                return Guid.Empty;

            // The module is inserted at nIndex + 1, after the given position; nIndex 2 places it
            // at 3, named after the module itself.
            return ModuleHelpers.AddSubModuleAtIndex(md.ModuleName, md, nIndex + 1, mso, mos);
        }

        public static IModuleSlotDecl FindSlot(IModule md, string stSlotId)
        {
            // Both arguments are required; the slot is searched by id in the module's slot
            // declarations.
            if (md == null)
                throw new ArgumentNullException("md");
            if (stSlotId == null)
                throw new ArgumentNullException("stSlotId");

            return Fun.Find(delegate(IModuleSlotDecl sd) { return GenH.StrEqCI(stSlotId, sd.Id); }, md.Slots);
        }

        public static IIECType GetSlotType(IModuleSlotDecl slotDecl)
        {
            // The declared type is used when present; a pointer type from the extended declaration
            // is the fallback, and null results when the declaration is null or neither type is
            // set.
            IIECType slotType = (slotDecl != null && slotDecl.Type != null) ? slotDecl.Type : null;

            if (slotType == null && slotDecl is IModuleSlotDecl3 && (slotDecl as IModuleSlotDecl3).PointerType != null)
            {
                slotType = (slotDecl as IModuleSlotDecl3).PointerType;
            }
            return slotType;
        }

        /// <summary>
        /// Returns the first slot that can take the module. The search stops with null when a
        /// resolved slot has no declaration.
        /// </summary>
        public static ISlotInstance GetCompatibleSlot(IModule md, IEnumerable<ISlotInstance> slots)
        {
            foreach (ISlotInstance slot in slots)
            {
                IModuleSlotObject mso = OH.Resolve<IModuleSlotObject>(Common.PrimaryProject().Handle, (slot as ISlotInstance2).InstanceGuid);
                if (mso.Declaration == null)
                    return null;

                ICompileInfo ci = CompileHelpers.GetCompileInfo();

                bool bPtrType;
                // bPtrType decides the test below: a pointer slot requires the module to implement
                // the function block, any other slot requires it to implement the interface.
                IDecl declForSlot = DeclFromType(ci, GetSlotType(mso.Declaration), out bPtrType);
                if (declForSlot != null)
                {
                    // check if module is not a sub module and implements interface
                    if (md.ToplevelInfo == null || (md.ToplevelInfo is IModuleToplevelInfo2 && (md.ToplevelInfo as IModuleToplevelInfo2).IsDecoupledModule))
                    {
                        if (bPtrType ? ((ICompileInfo4)ci).ImplementsFB(md.FBDeclaration, declForSlot) : ci.ImplementsInterface(md.FBDeclaration, declForSlot))
                        {
                            // Slots that take the instance in, or leave ownership unspecified, are
                            // accepted.
                            if (mso.Declaration.Ownership == ESlotOwnership.In || mso.Declaration.Ownership == ESlotOwnership.Unspecified)
                            {
                                // A maximum of 0 means unlimited. With a maximum of 2, a slot
                                // holding 1 connection is chosen, while one holding 2 is skipped.
                                if (mso.Declaration.MaxConnections == 0 || mso.NumConnections < mso.Declaration.MaxConnections)
                                {
                                    return slot;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Filters the repository's modules for one slot. An empty list comes back for a missing
        /// slot or declaration, for any slot type other than a child list, or when no declaration
        /// can be built from the slot type.
        /// </summary>
        public static IEnumerable<IModule> CompatibleModules(ICompileInfo ci, IModuleRepository mr, IModuleSlotObject mso, IIECType slotType)
        {
            bool isPointerType = false;
            IDecl slotDecl = slotType != null ? DeclFromType(ci, slotType, out isPointerType) : null;
            List<IModule> mL = new List<IModule>();

            if (mso == null || mso.Declaration == null)
                return mL;

            if (mso.Declaration.SlotType != ESlotType.eChildList)
                return mL;

            foreach (IModule md in mr.AllModules)
            {
                // only check types that all sub module are top-level a fb. 
                // do not check main implements here because of empty sequences
                if (slotDecl != null)
                {
                    // Same top-level and implementation tests as in GetCompatibleSlot, without the
                    // ownership and connection-count checks.
                    if (md.ToplevelInfo == null || (md.ToplevelInfo is IModuleToplevelInfo2 && (md.ToplevelInfo as IModuleToplevelInfo2).IsDecoupledModule))
                    {
                        if (isPointerType ? ((ICompileInfo4)ci).ImplementsFB(md.FBDeclaration, slotDecl) : ci.ImplementsInterface(md.FBDeclaration, slotDecl))
                        {
                            mL.Add(md);
                        }
                    }
                }
            }
            return mL;
        }

        /// <summary>
        /// Handles two forms: a user-defined type, looked up by name in the project of its
        /// position, and a pointer to such a type, looked up by its base name with bPointerType
        /// set. Every other type, and null, gives null and false.
        /// </summary>
        public static IDecl DeclFromType(ICompileInfo ci, IIECType t, out bool bPointerType)
        {
            // build declaration from slot type
            // support user defined types and pointer to user defined types
            if (t != null)
            {
                int nProj = Common.PrimaryProject().Handle;
                if (t is IIECUserDefType)
                {
                    bPointerType = false;
                    nProj = ((IIECUserDefType)t).Pos.ProjectHandle;
                    return ci.FindDeclaration(nProj, Guid.Empty, t.Name);
                }
                else if (t is IIECPointerType && ((IIECPointerType)t).Base is IIECUserDefType)
                {
                    bPointerType = true;
                    nProj = ((IIECUserDefType)((IIECPointerType)t).Base).Pos.ProjectHandle;
                    return ci.FindDeclaration(nProj, Guid.Empty, ((IIECUserDefType)((IIECPointerType)t).Base).Name);
                }
            }
            bPointerType = false;
            return null;
        }

        /// <summary>
        /// Uses the slot that owns the instance, if it has a parent; without one, mso is null and
        /// CompatibleModules returns an empty list.
        /// </summary>
        static IEnumerable<IModule> GetCompatibleModules(IModuleInstanceObject mIO, IModuleInstanceEditor MIE)
        {
            IModuleSlotObject mso = (OH.HasParent(mIO)) ? OH.GetSlot(mIO) : null;
            IIECType slotType = (mso != null) ? GetSlotType(mso.Declaration) : null;

            return CompatibleModules(CompileHelpers.GetCompileInfo(), ModuleHelpers.GetModuleRepository(), mso, slotType);
        }

        /// <summary>
        /// For each slot instance, the type comes from the slot declaration in the instance's
        /// module metadata, while the resolved slot object supplies the slot-kind checks. A missing
        /// module gives an empty list.
        /// </summary>
        static IEnumerable<IModule> GetCompatibleModules(IModuleInstanceObject mIO, IEnumerable<ISlotInstance> mSOI, IModuleInstanceEditor MIE)
        {
            IModule md = mIO.MetaData;
            
            if (md == null)
                return new List<IModule>();

            return Fun.Join(Fun.Map<ISlotInstance, IEnumerable<IModule>>(delegate(ISlotInstance sI)
            {
                IModuleSlotDecl rawslot = FindSlot(md, sI.SlotId);
                IIECType slotType = GetSlotType(rawslot);
                IModuleSlotObject mso = OH.Resolve<IModuleSlotObject>(Common.PrimaryProject().Handle, (sI as ISlotInstance2).InstanceGuid);
                return CompatibleModules(CompileHelpers.GetCompileInfo(), ModuleHelpers.GetModuleRepository(), mso, slotType);
            }, mSOI));
        }

        /// <summary>
        /// Chooses which slots to search from the step kind. Parallel, branch and root steps search
        /// their own slots, steps inside a branch or parallel search the slot of that parent, and
        /// all other steps search the slot that owns them. The result also replaces
        /// m_CompatibleModules.
        /// </summary>
        public static IList<IModule> GetCompatibleModules(IModuleInstance mI, IModuleInstanceEditor MIE, bool bSequenceWise)
        {
            if (mI == null)
                return null;

            if ((IsParallel(mI) || IsBranch(mI) || IsRoot(mI)) && bSequenceWise)
            {//via right click on wire to (new) parallel sequence branch
                IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, mI.InstanceGuid);
                m_CompatibleModules = GetCompatibleModules(mio, mio.Slots, MIE);
            }
            else if ((IsBranch(mI.Parent) || IsParallel(mI.Parent)) && bSequenceWise)
            {//via right click on new step within sequence branch
                m_CompatibleModules = GetCompatibleModules(OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, mI.Parent.InstanceGuid), MIE);
            }
            else
            {//right click on autodeclaration for instances and method call    
                m_CompatibleModules = GetCompatibleModules(OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, mI.InstanceGuid), MIE);
            }
            return m_CompatibleModules as IList<IModule>;
        }

        /// <summary>
        /// A step counts as parallel only when its module carries a step extension declaration with
        /// IsParallel set; a null instance or one without module metadata gives false.
        /// </summary>
        public static bool IsParallel(IModuleInstance mI)
        {
            if (mI == null)
                return false;
            else
            {
                IModule mio = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, mI.InstanceGuid).MetaData;
                if (mio == null)
                    return false;
                IModuleStepDecl msd = (IModuleStepDecl)mio.GetExtensionDecl(ModuleStepDeclCreator.ID);
                return msd != null && msd.IsParallel;
            }
        }

        /// <summary>
        /// Same lookup as IsParallel, reading the IsBranch flag of the step extension declaration.
        /// </summary>
        public static bool IsBranch(IModuleInstance mI)
        {
            if (mI == null)
                return false;
            else
            {
                IModule mio = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, mI.InstanceGuid).MetaData;
                if (mio == null)
                    return false;
                IModuleStepDecl msd = (IModuleStepDecl)mio.GetExtensionDecl(ModuleStepDeclCreator.ID);
                return msd != null && msd.IsBranch;
            }
        }

        /// <summary>
        /// Same lookup as IsParallel, reading the IsRoot flag; ContainsRoot and
        /// GetCompatibleModules rely on it.
        /// </summary>
        public static bool IsRoot(IModuleInstance mI)
        {
            if (mI == null)
                return false;
            else
            {
                IModule mio = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, mI.InstanceGuid).MetaData;
                if (mio == null)
                    return false;
                IModuleStepDecl msd = (IModuleStepDecl)mio.GetExtensionDecl(ModuleStepDeclCreator.ID);
                return msd != null && msd.IsRoot;
            }

        }

        /// <summary>
        /// Returns null when no frame exists or its active view is of another kind.
        /// </summary>
        public static IModuleInstanceEditor GetActiveModuleInstanceEditor()
        {
            IFrame frm = APEnvironment.Engine.Frame;
            if (null != frm)
                return frm.ActiveView as IModuleInstanceEditor;
            return null;
        }

    }

    /// <summary>
    /// used for getting rid of unnecessary method call of step state change that would set document as dirty
    /// e.g. when adding a mi reference
    /// 
    /// wird nicht im UndoManager aufgezeichnet - keine intendierte Modifizierung des Dokuments
    /// deshalb modifiziert sich dokument auch nicht mehr
    /// 
    /// code receives stepchange event for first time, but STILL UNDO WORKS (because real action of slot connection was recorded, not filling out of sequence agent ports ...)
    /// </summary>
    class MSEEditWrapper : IDisposable
    {
        /// <summary>
        /// Editor whose MSEEdit flag is set for the lifetime of this wrapper.
        /// </summary>
        IModuleStepEditor m_MSE;

        /// <summary>
        /// Sets the flag at construction, so the wrapper is meant for a using block that ends with
        /// Dispose.
        /// </summary>
        public MSEEditWrapper(IModuleStepEditor MSE)
        {
            if (MSE == null)
            {
                throw new ArgumentNullException("MESEditWrapper");
            }
            this.m_MSE = MSE;
            this.m_MSE.MSEEdit = true;
        }
        
        public void Dispose()
        {
            // Clears the flag unconditionally, so nested wrappers on the same editor would clear
            // it when the inner one ends.
            this.m_MSE.MSEEdit = false;
        }
    }
}
