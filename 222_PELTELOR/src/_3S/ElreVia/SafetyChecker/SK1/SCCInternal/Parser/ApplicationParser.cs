/*
 * Parses an application byte image into one code object for each entry in the given object
 * positions. Each object is read through a fresh ObjectStreamReader that starts where the previous
 * object ended. The meta-info section and the meta string table come first and give the object's
 * length and type. The type then decides which tables and code sections GenericCodeObject reads in
 * stream order, after which trailing excess sections and the object CRC are read. Message
 * exceptions raised while reading are reported as fatal at the object's position and abort the
 * whole build.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    [ConditionalActivateMessages("AP.Safety")]
    internal class ApplicationParser
    {
        [ConditionalActivateMessages("AP.Safety")]
        private class GenericCodeObject : ICodeObject // -generic section access
        {
            private IFormatReport _formatreport;
            private SafetyStringTableReader   _sstr;
            private SafetyValueTableReader    _svtr;
            private SafetyDeclarationTableReader _sdtr;
            private List<Instruction>    _precode;
            private List<Instruction>    _taskcode;
            private List<Instruction>    _postcode;
            private List<Instruction>    _callcode;
            private ObjectMetaInfo _objectMetaInfo = new ObjectMetaInfo();
                // default instance; the MetaInfoSection is mandatory in all code objects

            internal GenericCodeObject(ObjectMetaInfo omi, IFormatReport formatreport)
            {
                _objectMetaInfo = omi;
                _formatreport = formatreport;
            }

            public virtual IObjectMetaInfo ObjectMetaInfo { get { return _objectMetaInfo; } }
            public IFormatReport FormatReport { get { return _formatreport; } }
            public IStringTable  StringTable  { get { return _sstr; } }
            public IValueTable   ValueTable   { get { return _svtr; } }
            /// <summary>
            /// When no declaration reader exists yet, an empty list is returned rather than null.
            /// </summary>
            public List<DeclarationEntry> DeclarationTable { get { return _sdtr==null ? new List<DeclarationEntry>() : _sdtr.GetDeclarations2(); } }
            /// <summary>
            /// Each code list stays null unless ReadCodeSection read that tag for a non-external
            /// object. For example, a GVL object has all four lists null.
            /// </summary>
            public List<Instruction> Precode  { get { return _precode; } }
            public List<Instruction> Taskcode { get { return _taskcode; } }
            public List<Instruction> Postcode { get { return _postcode; } }
            public List<Instruction> Callcode { get { return _callcode; } }

            /// <summary>
            /// The readers share scr and each consumes from its current position, so this order
            /// must match the layout of the sections in the stream.
            /// </summary>
            internal void ReadDeclarationRelatedTables(ObjectStreamReader scr)
            {
                _sstr = new SafetyStringTableReader(scr);
                _sstr.ReadSection(CodeSectionTags.ContentStringTable);
                _svtr = new SafetyValueTableReader (scr);
                _svtr.ReadSection(); // declare all types
                _sdtr = new SafetyDeclarationTableReader (scr);
                _sdtr.ReadSection();
            }

            /// <summary>
            /// Only the string table and the application parameters are actually read here. The
            /// parameters are read using the creator display from the meta info.
            /// </summary>
            internal CheckerParams ReadAppSections(ObjectStreamReader scr)
            {
                _sstr = new SafetyStringTableReader(scr);
                _sstr.ReadSection(CodeSectionTags.ContentStringTable);
                _svtr = new SafetyValueTableReader(scr); // empty dummy (is below element types table, so to be called first)
                _sdtr = new SafetyDeclarationTableReader(scr); // empty dummy

                SafetyAppParamsReader sapr = new SafetyAppParamsReader(scr);
                sapr.ReadAppSection(_objectMetaInfo.CreatorDisplay);
                CheckerParams cp = sapr.GetCheckerParams();
                return cp;
            }
            internal void ReadCodeSection(ObjectStreamReader scr, CodeSectionTags codetag)
            {
                List<Instruction> codesection = null;
                // For external-level objects nothing is read, so the matching code list stays
                // null.
                if (this.ObjectMetaInfo.Level == SafetyCodeLevel.External)
                {
                }
                else
                {
                    var scdsr = new SafetyCodeSectionReader(scr);
                    codesection = scdsr.ReadSection(codetag);
                    switch (codetag)
                    {
                        case CodeSectionTags.InstCallCode: _callcode = codesection; break;
                        case CodeSectionTags.ModPreCode: _precode = codesection; break;
                        case CodeSectionTags.ModPostCode: _postcode = codesection; break;
                        case CodeSectionTags.ModTaskCode: _taskcode = codesection; break;
                        // Only the four code tags above are valid here.
                        default: throw new InternalLogicErrorException(CodesClass.SectionTags);
                    }
                }
            }
        }


        private CrcHandling _crcHandler;
        private Reporter _rep;

        internal ApplicationParser(CrcHandling crcHandler, Reporter rep)
        {
            _crcHandler = crcHandler;
            _rep = rep;
        }

        /// <summary>
        /// For example, with a 100-byte image, three positions, and objects of 40 and 60 bytes, the
        /// loop ends after two objects because the bytes run out, and the flag comes back false.
        /// </summary>
        internal List<ICodeObject> BuildApplicationFromCode(byte[] abyApp, ApplicationPositions appPositions, out bool bAppPositionsObjectCountOk)
        {
            List<ICodeObject> codes = new List<ICodeObject>();
            long lBytesProcessed = 0L;
            for (int kObj = 0; lBytesProcessed < abyApp.Length && kObj<appPositions.ObjectPositions.Count; ++kObj)
            {
                try
                {
                    ObjectStreamReader scr = new ObjectStreamReader(abyApp, lBytesProcessed, _crcHandler, _rep, appPositions.ObjectPositions[kObj]);
                    ICodeObject code = MyBuildNextObjectFromCode(scr);
                    // The object is added and the offset advanced only after its CRC has been read
                    // and checked.
                    scr.ReadAndCheckObjectCrc();

                    codes.Add(code);
                    // The next object's reader starts where this one stopped.
                    lBytesProcessed = scr.Position;
                }
                catch (AbstractMessageException ame)
                {
                    // Only AbstractMessageException is turned into a fatal report, and other
                    // exceptions pass through. ReportedAbortException then ends the build, so no
                    // partial list is returned.
                    _rep.Fatal(new ObjGenericPosition(appPositions.ObjectPositions[kObj]), ame.Key, ame.GetArgs());
                    throw new ReportedAbortException();
                }
            }
            // True only when an object was built for every listed position.
            bAppPositionsObjectCountOk = codes.Count == appPositions.ObjectPositions.Count;
            return codes;
        }

        private ICodeObject MyBuildNextObjectFromCode(ObjectStreamReader scr)
        {
            ObjectFormatChecker ofc = scr.FormatChecker;
            ObjectMetaInfo omi = null;

            SafetyMetaInfoReader smr = new SafetyMetaInfoReader(scr);
            // The object length from the meta-info section is handed to the reader before any
            // further section is read.
            int lObjLength = smr.ReadSection();
            scr.SetObjectLength(lObjLength);

            SafetyStringTableReader mstr = new SafetyStringTableReader(scr);
            mstr.ReadSection(CodeSectionTags.MetaStringTable);
            // The meta info needs the meta string table, so it is built only after both sections
            // have been read.
            omi = smr.GetMetaInfoObject(mstr);

            // The object's format checker doubles as its format report.
            GenericCodeObject gco = new GenericCodeObject(omi, ofc);
            bool fCheckRestlenght = true;
            switch (omi.Type)
            {
                // The application object's checker parameters are stored on the reporter rather
                // than in the code object.
                case SafetyObjectType.App:   _rep.CheckerParams = gco.ReadAppSections(scr);           break;

                case SafetyObjectType.Task: 
                    gco.ReadDeclarationRelatedTables(scr);
                    var sttr = new SafetyTaskTimeReader(scr);
                    sttr.ReadSection(); // nur lesen, keine Weiterverarbeitung
                    gco.ReadCodeSection(scr, CodeSectionTags.ModTaskCode);
                    break;

                case SafetyObjectType.GVL:   
                    gco.ReadDeclarationRelatedTables(scr);                                            break;

                case SafetyObjectType.Program:
                case SafetyObjectType.FunctionBlock:   
                    gco.ReadDeclarationRelatedTables(scr);
                    gco.ReadCodeSection(scr, CodeSectionTags.InstCallCode);  
                    break;

                case SafetyObjectType.Mapping:
                    gco.ReadDeclarationRelatedTables(scr);
                    gco.ReadCodeSection(scr, CodeSectionTags.ModPreCode);  
                    gco.ReadCodeSection(scr, CodeSectionTags.ModPostCode);  
                    break;

                case SafetyObjectType.Config: 
                    gco.ReadDeclarationRelatedTables(scr);                                            break;

                // An unknown type is tolerated only if the format checker met forward-incompatible
                // new codes. In that case the rest-length check of the excess sections is turned
                // off.
                default:
                    if (!ofc.EncounteredIncompatFwdNewCodes)
                        throw new InternalLogicErrorException();
                    fCheckRestlenght = false;
                    break;
            }

            // Excess sections are read for every object type, with the rest-length check enabled
            // unless the type was unknown.
            SafetyExcessSectionsReader sesr = new SafetyExcessSectionsReader(scr);
            sesr.ReadExcessSections(fCheckRestlenght);
            ICodeObject codeRes = gco;
            return codeRes;
        }
    }
}
