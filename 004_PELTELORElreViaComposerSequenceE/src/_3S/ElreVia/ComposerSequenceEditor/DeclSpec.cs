/*
 * Holds the declaration specifications of the sequence editor. DeclSpec bundles a check delegate
 * with section specs and extension declaration creators. InsertDeclSpec is a fixed spec with no
 * entries, a check that always passes and an empty parent path. EntrySpec records an entry's name,
 * whether it is mandatory and its allowed modifiers. DefSpecDeclRefList extends EntrySpec with
 * go-to-definition lookup: given an identifier token, it searches a declaration's sections for
 * another definition or a section bearing that name and returns that entry's source position.
 */
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// DeclSpec.Check forwards its three arguments unchanged to a delegate of this signature and
    /// returns its result.
    /// </summary>
    delegate bool CheckDecl(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull);

    /// <summary>Specification of declarations of SequenceEditor</summary>
    internal class DeclSpec : IDeclSpec
    {
        private CheckDecl m_check;
        private List<ISecSpec> m_specs;
        private List<IExtensionDeclCreator> m_extDeclCreators;

        public DeclSpec(
            CheckDecl check,
            IEnumerable<ISecSpec> specs,
            IEnumerable<IExtensionDeclCreator> extDeclCreators)
        {
            // Null arguments, and null elements inside either sequence as tested by Fun.Exists,
            // are rejected with ArgumentNullException before any field is set.
            if (check == null ||
                specs == null ||
                extDeclCreators == null ||
                Fun.Exists(specs, s => s == null) ||
                Fun.Exists(extDeclCreators, e => e == null))
            {
                throw new ArgumentNullException("DeclSpec");
            }
            this.m_check = check;
            this.m_specs = ListH.Create(specs);
            this.m_extDeclCreators = ListH.Create(extDeclCreators);
        }

        public IList<ISecSpec> SecSpecs
        {
            get
            {
                return this.m_specs;
            }
        }

        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return this.m_check(args, mdcl, mdclFull);
        }

        public IList<IExtensionDeclCreator> DeclCreators
        {
            get
            {
                return this.m_extDeclCreators;
            }
        }
    }
    
    internal class InsertDeclSpec : IInsertDeclSpec
    {
        public System.Collections.Generic.IList<IEntrySpec> EntrySpecs
        {
            get
            {
                // A new empty list is built on each read, so callers adding to it change nothing
                // held here.
                return new List<IEntrySpec>();
            }
        }
        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return true;
        }

        public string ParentSecPath
        {
            get
            {
                return string.Empty;
            }
        }
    }
    /// <summary>Specification of declaration entries</summary>
    internal class EntrySpec : IEntrySpec
    {
        private string m_stName;
        private bool m_bIsMandatory;
        private IList<string> m_allowedModifiers;

        public EntrySpec(string stName, bool bIsMandatory, IList<string> allowedModifiers)
        {
            // A null or empty name, or a null modifier list, throws ArgumentException; an empty
            // modifier list is allowed and is what the two-argument constructor passes.
            if (String.IsNullOrEmpty(stName) || allowedModifiers == null)
            {
                throw new ArgumentException("EntrySpec");
            }
            this.m_stName = stName;
            this.m_bIsMandatory = bIsMandatory;
            this.m_allowedModifiers = allowedModifiers;
        }

        public EntrySpec(string stName, bool bIsMandatory)
            : this(stName, bIsMandatory, new List<string>())
        {
        }

        public string Name
        {
            get
            {
                return this.m_stName;
            }
        }

        public bool IsMandatory
        {
            get
            {
                return this.m_bIsMandatory;
            }
        }

        public IList<string> AllowedModifiers
        {
            get
            {
                return this.m_allowedModifiers;
            }
        }
    }

    internal class DefSpecDeclRefList : EntrySpec, IDefSpec, IGotoDefinition
    {
        /// <summary>
        /// Chooses the search mode of FindEntryNotBelongingToTok: false matches definitions, true
        /// matches sections by target.
        /// </summary>
        bool m_SearchSec = false;

        public DefSpecDeclRefList(string stName, bool bIsMandatory, IList<string> allowedModifiers, bool SearchSec)
            : base(stName, bIsMandatory, allowedModifiers)
        {
            this.m_SearchSec = SearchSec;
        }
        public DefSpecDeclRefList(string stName, bool bIsMandatory, bool SearchSec)
            : this(stName, bIsMandatory, new List<string>(), SearchSec)
        {
        }

        public IDefType Type
        {
            get { return DTVarList.Instance; }
        }
                #region IGotoDefinition Members

        /// <summary>
        /// Compares only IMTokenId tokens, by exact ordinal name match; other token kinds are
        /// skipped.
        /// </summary>
        bool ValTokenIdsContainString(IList<IMToken> tokList, string str)
        {
            foreach (IMToken t in tokList)
            {
                IMTokenId tokId = t as IMTokenId;
                if (tokId != null)
                {
                    if (str.Equals(tokId.Name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        IEntry FindEntryNotBelongingToTok(IEnumerable<IEntry> entries, IMTokenId idTok)
        {
            foreach (IEntry entry in entries)
            {
                IDef def = null;
                ISec sec = null;
                // Only one of def and sec can be set, so in definition mode section entries are
                // skipped rather than searched, and in section mode definitions are ignored.
                if (!m_SearchSec)
                {
                    def = entry as IDef;                
                }
                else
                {
                    sec = entry as ISec;
                }
                if (def != null)
                {
                    // A definition matches when some value token has the same name as idTok but
                    // idTok itself is not among its value tokens, which excludes the definition
                    // the token came from.
                    if (ValTokenIdsContainString(def.DefSyn.ValTokens, idTok.Name) &&
                        !def.DefSyn.ValTokens.Contains(idTok))
                    {
                        return def;
                    }
                }
                else if (sec != null)
                {
                    if (sec.SecSyn.Target.Equals(idTok.Name))
                    {
                        return sec;
                    }
                    // With no direct target match, the search recurses into the section's entries,
                    // and the first hit at any depth is returned.
                    IEntry secEntry = this.FindEntryNotBelongingToTok(sec.Entries, idTok);
                    if (secEntry != null)
                    {
                        return secEntry;
                    }
                }
            }
            return null;
        }

        public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
        {
            // Lookup only runs for definition entries; otherwise, and when no entry matches, the
            // result is null.
            if (!(ent is IDef))
            {
                return null;
            }

            IEntry entry = this.FindEntryNotBelongingToTok(declMd.Sections, idTok);
            if (entry == null)
            {
                return null;
            }

            return entry.EntrySyn.Pos;
        }

        #endregion
    }
}
