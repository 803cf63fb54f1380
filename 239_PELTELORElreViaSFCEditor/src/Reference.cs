/*
 * Walks an SFC chart as a visitor and collects references to the named step actions and
 * transitions it finds, each tied to the project object that owns the chart. A caller builds the
 * collector with a project handle, owner guid, flag mask and embedded-only switch, passes it to
 * Accept on a chart element, then reads References. Segments, branches and macros only recurse
 * into their children, while steps and transitions produce entries. Each entry is looked up as a
 * project sub-object to fill in its guid and embedded flag, then filtered by the embedded-only
 * switch.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCEditor
{
    /// <summary>
    /// Flag mask that chooses which kinds of names the collector records. Composite values are ORs
    /// of the single bits: StepInternal is 0x0007 for main, entry and exit actions, AllActions is
    /// 0x000F, and All is 0x001F.
    /// </summary>
    [Flags]
    enum ObjectsCollectorMode
    {
        None = 0x0,

        StepMain = 0x0001,
        StepEntry = 0x0002,
        StepExit = 0x0004,

        StepInternal = StepMain | StepEntry | StepExit,

        Association = 0x0008,

        Transition = 0x0010,

        AllActions = StepInternal | Association,
        All = AllActions | Transition
    }

    /// <summary>
    /// Kind of one collected reference; unlike the mask, each value names exactly one kind.
    /// </summary>
    enum SFCReferencedObjectType
    {
        StepMain,
        StepEntry,
        StepExit,
        Association,
        Transition
    }

    /// <summary>
    /// One collected name. ObjectGuid and Embedded keep Guid.Empty and false when no matching
    /// project sub-object is found; Step is set for action kinds and Transition for transitions.
    /// </summary>
    class SFCObjectReference
    {
        public string Name { get; set; }
        public Guid ObjectGuid { get; set; }
        public Guid OwnerObjectGuid { get; set; }
        public SFCReferencedObjectType RefType { get; set; }
        public ISFCAttribute Attribute { get; set; }
        public ISFCTransition Transition { get; set; }
        public ISFCStep Step { get; set; }
        public bool Embedded { get; set; }
    }

    class SFCEmbeddedObjectsReferenceCollector : ISFCElementVisitor
    {
        private ObjectsCollectorMode _mode;
        private bool _bEmbeddedOnly;
        private int _nProjectHandle = -1;
        private Guid _guidObjectOwner = Guid.Empty;

        private LList<SFCObjectReference> _objReferences = new LList<SFCObjectReference>();

        public SFCEmbeddedObjectsReferenceCollector(int nProjectHandle,
            Guid guidObject, ObjectsCollectorMode collectorMode, bool bEmbeddedOnly)
        {
            _nProjectHandle = nProjectHandle;
            _guidObjectOwner = guidObject;
            _mode = collectorMode;
            _bEmbeddedOnly = bEmbeddedOnly;
            _objReferences = new LList<SFCObjectReference>();
        }

        public SFCObjectReference[] References
        {
            get
            {
                return _objReferences.ToArray();
            }
        }

        /// <summary>
        /// A blank or whitespace-only identifier becomes null so Process skips it; any other
        /// identifier is returned untrimmed.
        /// </summary>
        private string GetAction(ISFCAttribute attributeAction)
        {
            String sAction = Common.GetIdentifier(attributeAction);
            if (!String.IsNullOrWhiteSpace(sAction))
            {
                return sAction;
            }
            return null;
        }

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; i++)
                sfcsegment.GetElement(i).Accept(this);
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
            // The transition name is trimmed first, so a name made only of spaces gives length 0
            // and adds no entry.
            if ((_mode & ObjectsCollectorMode.Transition) != 0)
            {
                string sTransition = sfctrans.Name.Value.Value.Trim();
                if (sTransition.Length > 0)
                {
                    SFCObjectReference objRef = new SFCObjectReference();
                    objRef.Name = sTransition;
                    objRef.Step = null;
                    objRef.Transition = sfctrans;
                    objRef.RefType = SFCReferencedObjectType.Transition;
                    objRef.Attribute = sfctrans.Name;
                    objRef.OwnerObjectGuid = _guidObjectOwner;

                    IMetaObjectStub subObjectOfProject =
                        Common.GetTransitionSubObject(
                            _nProjectHandle, _guidObjectOwner, sfctrans.Name);

                    if (subObjectOfProject != null)
                    {
                        objRef.ObjectGuid = subObjectOfProject.ObjectGuid;
                        objRef.Embedded = Common.IsTransitionObjectEmbedded(subObjectOfProject);
                    }

                    // With embedded-only set, an entry whose sub-object was not found keeps
                    // Embedded false and is dropped as well.
                    if (!_bEmbeddedOnly || objRef.Embedded)
                        _objReferences.Add(objRef);
                }
            }
        }

        /// <summary>
        /// Shared by every step action kind: it builds an entry from the attribute's identifier,
        /// resolves the sub-object through the owner guid and applies the same embedded-only filter
        /// as VisitTransition.
        /// </summary>
        void Process(ISFCStep sfcStep, ISFCAttribute sfcActionAttribute, SFCReferencedObjectType refType)
        {
            string sAction = GetAction(sfcActionAttribute);
            if (sAction != null)
            {
                SFCObjectReference objRef = new SFCObjectReference();
                objRef.Name = sAction;
                objRef.Step = sfcStep;
                objRef.Transition = null;
                objRef.RefType = refType;
                objRef.Attribute = sfcActionAttribute;
                objRef.OwnerObjectGuid = _guidObjectOwner;

                IMetaObjectStub subObjectOfProject =
                    Common.GetActionSubObject(_nProjectHandle,
                        _guidObjectOwner, sfcActionAttribute);

                if (subObjectOfProject != null)
                {
                    objRef.ObjectGuid = subObjectOfProject.ObjectGuid;
                    objRef.Embedded = Common.IsActionObjectEmbedded(subObjectOfProject);
                }

                if (!_bEmbeddedOnly || objRef.Embedded)
                    _objReferences.Add(objRef);
            }
        }

        public void VisitStep(ISFCStep sfcStep)
        {
            // Each bit is tested on its own, so one step can yield up to three entries plus one
            // per association. For example, mask 0x0003 processes the main and entry actions but
            // never the exit action or the associations.
            if ((_mode & ObjectsCollectorMode.StepMain) != 0)
            {
                Process(sfcStep, sfcStep.MainAction, SFCReferencedObjectType.StepMain);
            }

            if ((_mode & ObjectsCollectorMode.StepEntry) != 0)
            {
                Process(sfcStep, sfcStep.EntryAction, SFCReferencedObjectType.StepEntry);
            }

            if ((_mode & ObjectsCollectorMode.StepExit) != 0)
            {
                Process(sfcStep, sfcStep.ExitAction, SFCReferencedObjectType.StepExit);
            }

            if ((_mode & ObjectsCollectorMode.Association) != 0)
            {
                // Associations are read here straight from the step, which is why
                // VisitActionAssociation does nothing.
                for (int i = 0; i < sfcStep.ActionCount; i++)
                {
                    ISFCActionAssociation actionAssociation = sfcStep.GetActionAssociation(i);
                    Process(sfcStep, actionAssociation.Name, SFCReferencedObjectType.Association);
                }
            }
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
                sfcbranch.GetSegment(i).Accept(this);
        }

        /// <summary>
        /// Jumps are not searched, so nothing is collected from them.
        /// </summary>
        public void VisitJump(ISFCJump sfcjump)
        {
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            // A macro holds one inner segment, which is visited like any other segment.
            sfcmacro.GetSegment().Accept(this);
        }

        public void VisitActionAssociation(PELTELOR.ElreVia.SFCObject.ISFCActionAssociation sfcaa)
        {
        }
    }
}
