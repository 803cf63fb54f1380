/*
 * Walks an SFC chart as a visitor and, for each step, gathers the steps and transitions found
 * before and after it. It then turns the gathered data into Structured Text declaration and
 * implementation snippets. VisitBranch, VisitSegment, VisitStep and VisitTransition share the last
 * visited transition, a reached flag for TargetStep and two branch stacks. _dictAllMetaData
 * persists across walks, because the TargetStep setter clears only the flag and the stacks. Result
 * snapshots the dictionary together with the largest list sizes, which size the declared arrays,
 * and both snippet methods return an empty string once a parallel branch has marked the result
 * invalid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Neighbourhood of one step as collected by MetaStepsCollector: the step itself plus the steps
    /// and transitions found before and after it.
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "Using the 'SFC' prefix is common sense for all items that belong to this kind of Object")]
    internal class SFCStepMetaData
    {
        internal ISFCStep OwnStep { get; set; }
        /// <summary>
        /// Filled only after the collector's TargetStep has been reached while this step is the
        /// target, and only with steps that were already registered on an earlier visit.
        /// </summary>
        internal List<ISFCStep> FollowingSteps = new List<ISFCStep>();
        /// <summary>
        /// Can contain null when the step is visited before any transition has been seen, which is
        /// why ToString and WriteSingleMetaImplementation guard against null entries here.
        /// </summary>
        internal List<ISFCTransition> PreviousTransitions = new List<ISFCTransition>();
        /// <summary>
        /// Receives every transition visited after the reached flag is set while this step is
        /// TargetStep.
        /// </summary>
        internal List<ISFCTransition> FollowingTransitions = new List<ISFCTransition>();


        /// <summary>
        /// Debug text: the step name, then each list as names with ", " after every entry, for
        /// example "Following Steps: S2, S3, ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sbResult = new StringBuilder();

            sbResult.AppendLine(OwnStep.Name.Value.Value);

            StringBuilder sbFollowingSteps = new StringBuilder();
            foreach (ISFCStep step in FollowingSteps)
            {
                sbFollowingSteps.Append(step.Name.Value.Value + ", ");
            }
            sbResult.AppendLine("Following Steps: " + sbFollowingSteps.ToString());


            StringBuilder sbPreviousTransitions = new StringBuilder();
            foreach (ISFCTransition trans in PreviousTransitions)
            {
                // The null-conditional yields a null name for a null entry, so that entry appears
                // as a bare ", ".
                sbPreviousTransitions.Append(trans?.Name.Value.Value + ", ");
            }
            sbResult.AppendLine("Previous Transistions: " + sbPreviousTransitions.ToString());

            StringBuilder sbFollowingTransitions = new StringBuilder();
            foreach (ISFCTransition trans in FollowingTransitions)
            {
                sbFollowingTransitions.Append(trans.Name.Value.Value + ", ");
            }
            sbResult.AppendLine("Following Transistions: " + sbFollowingTransitions.ToString());

            return sbResult.ToString();

        }
    }


    /// <summary>
    /// Snapshot handed out by MetaStepsCollector.Result: the per-step data plus the largest list
    /// sizes over all steps, which become the upper array bounds in the generated declarations.
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "Using the 'SFC' prefix is common sense for all items that belong to this kind of Object")]
    [TypeGuid("{0168A871-8F89-46E2-88E0-A7E9168D0909}")]
    [StorageVersion("4.3.0.0")]
    internal class SFCStepMetaDataResult
    {
        /// <summary>
        /// Leaves DictResultData null, all counts zero and IsValid false.
        /// </summary>
        internal SFCStepMetaDataResult()
        {

        }

        internal SFCStepMetaDataResult(Dictionary<ISFCStep, SFCStepMetaData> dictResultData,
                int maxCountSteps,
                int maxCountPrevTrans,
                int maxCountFollowingTrans)
        {
            this.DictResultData = dictResultData;
            this.MaxCountSteps = maxCountSteps;
            this.MaxCountPrevTrans = maxCountPrevTrans;
            this.MaxCountFollowingTrans = maxCountFollowingTrans;
            // Result overwrites this right after construction with the collector's own validity
            // flag.
            this.IsValid = true;
        }

        internal Dictionary<ISFCStep, SFCStepMetaData> DictResultData { get; private set; }
        internal int MaxCountSteps { get; private set; }
        internal int MaxCountPrevTrans { get; private set; }
        internal int MaxCountFollowingTrans { get; private set; }
        /// <summary>
        /// StepType and TransType hold the types of whichever step UpdateTypes handled last, since
        /// every call overwrites them.
        /// </summary>
        internal string StepType { get; set; }
        internal string TransType { get; set; }
        internal bool IsValid { get; set; }
    }

    internal class MetaStepsCollector : ISFCElementVisitor
    {
        private readonly string _stNamespace;
        private readonly IObject _ownerObj;
        /// <summary>
        /// Most recent transition seen anywhere in the walk; neither branches nor the TargetStep
        /// setter reset it, so a step with no transition before it inherits whatever transition
        /// came last.
        /// </summary>
        private ISFCTransition _lastVisitedTransistion;
        private ISFCStep _targetStep;
        /// <summary>
        /// Becomes true only when a step already in _dictAllMetaData is revisited and equals
        /// TargetStep; until TargetStep is set again, every known step and every transition visited
        /// afterwards is appended to the target's lists.
        /// </summary>
        private bool _targetStepReached = false;

        private readonly Dictionary<ISFCStep, SFCStepMetaData> _dictAllMetaData = new Dictionary<ISFCStep, SFCStepMetaData>();
        /// <summary>
        /// One list per finished branch, holding the last transition seen in each segment walked;
        /// VisitStep drains all pending lists into the next newly registered step.
        /// </summary>
        private readonly Stack<List<ISFCTransition>> _branchTransitionStack = new Stack<List<ISFCTransition>>();
        /// <summary>
        /// The top list collects the steps visited directly in the branch currently being walked,
        /// so VisitBranch can stop after the segment that contains TargetStep.
        /// </summary>
        private readonly Stack<List<ISFCStep>> _branchISFCStepStack = new Stack<List<ISFCStep>>();

        /// <summary>
        /// Generated variable names are prefix + step name + suffix, e.g. step "Fill" gives
        /// "__Fill_OwnStep" and "__Fill_FollowerSteps".
        /// </summary>
        private const string METASTEPS_VAR_PREFIX = "__";
        internal const string OWN_STEP_NAME = "OwnStep";
        internal const string FOLLOWER_STEPS_NAME = "FollowerSteps";
        internal const string PREV_TRANS_NAME = "PreTransitions";
        internal const string FOLLOWER_TRANS_NAME = "FollowerTransitions";
        /// <summary>
        /// Cleared by the first parallel branch and never set back to true in this class.
        /// </summary>
        private bool _isValidResult = true;

        public MetaStepsCollector(string stNamespace, IObject ownerObj)
        {
            _stNamespace = stNamespace;
            _ownerObj = ownerObj;
        }


        /// <summary>
        /// Resets the reached flag and both branch stacks but keeps the collected meta data, so a
        /// new walk for another target adds to the same dictionary.
        /// </summary>
        internal ISFCStep TargetStep
        {
            get => _targetStep;
            set
            {
                _targetStep = value;
                _targetStepReached = false;
                _branchTransitionStack.Clear();
                _branchISFCStepStack.Clear();
            }
        }

        internal SFCStepMetaDataResult Result
        {
            get
            {
                // Each read recomputes the maxima, builds a new result object and re-runs
                // UpdateMetaStepHelper; the snippet methods read Result several times. Example:
                // steps with 1, 3 and 2 following steps give MaxCountSteps = 3.
                int maxCountSteps = 0;
                int maxCountPrevTrans = 0;
                int maxCountFollowingTrans = 0;

                foreach (SFCStepMetaData smd in _dictAllMetaData.Values)
                {
                    maxCountSteps = Math.Max(maxCountSteps, smd.FollowingSteps.Count);
                    maxCountPrevTrans = Math.Max(maxCountPrevTrans, smd.PreviousTransitions.Count);
                    maxCountFollowingTrans = Math.Max(maxCountFollowingTrans, smd.FollowingTransitions.Count);
                }

                // The result holds a reference to the collector's dictionary, so later visits also
                // change a result returned earlier.
                SFCStepMetaDataResult result = new SFCStepMetaDataResult(_dictAllMetaData, maxCountSteps, maxCountPrevTrans, maxCountFollowingTrans)
                {
                    IsValid = _isValidResult
                };
                UpdateMetaStepHelper(result, _ownerObj.MetaObject);
                return result;
            }
        }

        /// <summary>
        /// Debug.WriteLine calls are compiled only in DEBUG builds, so this prints nothing
        /// otherwise.
        /// </summary>
        public void PrintStructure()
        {
            Debug.WriteLine("Printout of the collected datastructure:");
            Debug.WriteLine("----------------------------------------");
            foreach (KeyValuePair<ISFCStep, SFCStepMetaData> value in Result.DictResultData)
            {
                Debug.WriteLine(value.Value.ToString());
                Debug.WriteLine("----------------------------------------");
            }
        }

        public string GetDeclarationSnippetExtension()
        {
            StringBuilder sb = new StringBuilder();
            // A parallel branch anywhere in the walk yields no declarations at all.
            if (!Result.IsValid)
            {
                return string.Empty;
            }
            // A new MetaStepsType is built on every call, initialized with a fresh Guid and the
            // owner's meta object, and passed to the language model manager.
            SFCMetaStepsType = new MetaStepsType(Result);
            if (SFCMetaStepsType != null)
            {
                if (Result.IsValid)
                {
                    SFCMetaStepsType.Initialize(Guid.NewGuid(), _ownerObj.MetaObject);
                    APEnvironment.LanguageModelMgr.PutLanguageModel(SFCMetaStepsType, false);
                }
                else
                {
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_ownerObj.MetaObject.ProjectHandle, SFCMetaStepsType.POUGuid);
                }
            }
            // One declaration block per step; an empty dictionary produces an empty string.
            foreach (KeyValuePair<ISFCStep, SFCStepMetaData> entry in Result.DictResultData)
            {
                sb.AppendLine(WriteSingleMetaDeclaration(entry.Value, Result));
            }
            return sb.ToString();
        }
        private void WriteMetaStepDeclatationAttriubutes(StringBuilder sb)
        {
            sb.AppendLine("\t{attribute 'hide'}");
            sb.Append("\t{attribute 'sfc-variable'}\r\n");
            sb.AppendLine("\t{attribute 'ignore-duplicate'}");
        }
        /// <summary>
        /// Array upper bounds come from the maxima across all steps, not from this step's own
        /// counts, so all steps share the same array shapes. ARRAY[0..n] holds n + 1 elements: a
        /// MaxCountSteps of 2 gives three slots, and a bound of 0 still yields one element.
        /// </summary>
        private string WriteSingleMetaDeclaration(SFCStepMetaData data, SFCStepMetaDataResult result)
        {
            StringBuilder sb = new StringBuilder();
            string stepName = data.OwnStep.Name.Value.Value;
            WriteMetaStepDeclatationAttriubutes(sb);
            sb.AppendLine("\t" + METASTEPS_VAR_PREFIX + stepName + "_OwnStep : STEPMETADATA_FOR_BASIC_TYPE_WITH_DETAILS; ");
            WriteMetaStepDeclatationAttriubutes(sb);
            sb.Append("\t" + METASTEPS_VAR_PREFIX + stepName + "_FollowerSteps : ARRAY[0.." + result.MaxCountSteps + "] OF STEPMETADATA_FOR_BASIC_TYPE_WITH_DETAILS;\r\n");
            WriteMetaStepDeclatationAttriubutes(sb);
            sb.Append("\t" + METASTEPS_VAR_PREFIX + stepName + "_PreTransitions : ARRAY[0.." + result.MaxCountPrevTrans + "] OF STEPMETADATA_FOR_BASIC_TRANSITION_WITH_DETAILS;\r\n");
            WriteMetaStepDeclatationAttriubutes(sb);
            sb.Append("\t" + METASTEPS_VAR_PREFIX + stepName + "_FollowerTransitions : ARRAY[0.." + result.MaxCountFollowingTrans + "] OF STEPMETADATA_FOR_BASIC_TRANSITION_WITH_DETAILS;\r\n");
            // The _MetaSteps element type is built from the owner object's name in upper case,
            // e.g. an object named "Main" gives STEPMETADATA_FOR_MAIN.
            string declTypeName = _ownerObj.MetaObject.Name;
            WriteMetaStepDeclatationAttriubutes(sb);
#pragma warning disable S1121 // Assignments should not be made from within sub-expressions
            // Emitted once per step, so with several steps the same _MetaSteps declaration
            // repeats; its bound is count - 1, e.g. 3 steps give ARRAY[0..2].
            sb.Append("\t _MetaSteps : ARRAY[0.." + (result.DictResultData.Count - 1) + "] of STEPMETADATA_FOR_" + declTypeName.ToUpper() + ";\r\n");
#pragma warning restore S1121 // Assignments should not be made from within sub-expressions
            return sb.ToString();
        }

        /// <summary>
        /// mainListIndex follows the enumeration order of DictResultData, the same order in which
        /// GetDeclarationSnippetExtension walks it.
        /// </summary>
        public string GetImplementationSnippetExtension()
        {
            if (!Result.IsValid)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            int mainListIndex = 0;
            foreach (KeyValuePair<ISFCStep, SFCStepMetaData> stepData in Result.DictResultData)
            {
                sb.AppendLine(WriteSingleMetaImplementation(stepData.Value, mainListIndex));
                mainListIndex++;
            }
            return sb.ToString();
        }
        /// <summary>
        /// Emits assignments that store each referenced variable's address and its name. Indices
        /// follow list order and stay within the declared bounds, because those bounds are the
        /// maxima of the same lists.
        /// </summary>
        private string WriteSingleMetaImplementation(SFCStepMetaData data, int mainListindex)
        {
            StringBuilder sb = new StringBuilder();
            string stepName = data.OwnStep.Name.Value.Value;
            string ownStepName = METASTEPS_VAR_PREFIX + stepName + "_OwnStep";
            sb.AppendLine("\t" + ownStepName + ".pValue := ADR(" + stepName + ");" + "");
            sb.AppendLine("\t" + ownStepName + ".Name := '" + stepName + "';" + "");

            string followingStepsName = METASTEPS_VAR_PREFIX + stepName + "_" + FOLLOWER_STEPS_NAME;
            for (int i = 0; i < data.FollowingSteps.Count; i++)
            {
                ISFCStep fstep = data.FollowingSteps[i];
                sb.AppendLine("\t" + followingStepsName + "[" + i + "].pValue := ADR(" + fstep.Name.Value.Value + ");");
                sb.AppendLine("\t" + followingStepsName + "[" + i + "].Name := '" + fstep.Name.Value.Value + "';");
            }

            string prevTransName = METASTEPS_VAR_PREFIX + stepName + "_" + PREV_TRANS_NAME;
            for (int i = 0; i < data.PreviousTransitions.Count; i++)
            {
                ISFCTransition trans = data.PreviousTransitions[i];
                // Null entries are skipped, which leaves that array slot unassigned; later entries
                // keep their list positions as indices.
                if (trans != null)
                {
                    // The address uses the transition's VariableName, while the stored name is its
                    // Name.
                    sb.AppendLine("\t" + prevTransName + "[" + i + "].pValue := ADR(" + trans.VariableName + ");");
                    sb.AppendLine("\t" + prevTransName + "[" + i + "].Name := '" + trans.Name.Value.Value + "';");
                }
            }

            string followerTransName = METASTEPS_VAR_PREFIX + stepName + "_" + FOLLOWER_TRANS_NAME;
            for (int i = 0; i < data.FollowingTransitions.Count; i++)
            {
                ISFCTransition fTrans = data.FollowingTransitions[i];
                sb.AppendLine("\t" + followerTransName + "[" + i + "].pValue := ADR(" + fTrans.VariableName + ");");
                sb.AppendLine("\t" + followerTransName + "[" + i + "].Name := '" + fTrans.Name.Value.Value + "';");
            }


            // These four lines use Append with no line break, so they end up on one line, which
            // the caller's AppendLine terminates.
            sb.Append("\t _MetaSteps[" + mainListindex + "].OwnStep := " + ownStepName + ";" + "");
            sb.Append("\t _MetaSteps[" + mainListindex + "].FollowerSteps := ADR(" + followingStepsName + ");" + "");
            sb.Append("\t _MetaSteps[" + mainListindex + "].PreTransitions := ADR(" + prevTransName + ");" + "");
            sb.Append("\t _MetaSteps[" + mainListindex + "].FollowerTransitions := ADR(" + followerTransName + ");" + "");
            return sb.ToString();
        }

        /// <summary>
        /// Calls UpdateTypes for every step, so StepType and TransType end up holding the values of
        /// the last step enumerated.
        /// </summary>
        internal void UpdateMetaStepHelper(SFCStepMetaDataResult resultData, IMetaObject mo)
        {
            foreach (KeyValuePair<ISFCStep, SFCStepMetaData> singleResultData in resultData.DictResultData)
            {
                UpdateTypes(singleResultData.Value, resultData);
            }
        }

        [DefaultSerialization("SFCMetaStepsType")]
        [StorageVersion("4.3.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Skip)]
        protected MetaStepsType SFCMetaStepsType { get; set; }

        private void UpdateTypes(SFCStepMetaData data, SFCStepMetaDataResult result)
        {
            result.StepType = data.OwnStep.GetVariableType(_stNamespace);
            string trans = null;
            // The transition type comes from the first previous transition, else the first
            // following one, else "BOOL"; a null first entry also falls back to "BOOL".
            if (data.PreviousTransitions.Any())
            {
                trans = data.PreviousTransitions[0]?.GetVariableType(_stNamespace);
            }
            else if (data.FollowingTransitions.Any())
            {
                trans = data.FollowingTransitions[0]?.GetVariableType(_stNamespace);
            }
            if (trans == null)
            {
                trans = "BOOL";
            }
            result.TransType = trans;
        }

        // Steps and actions can only be visited through branches or segments
        public void VisitBranch(ISFCBranch sfcbranch)
        {
            // this metainformation does not work with parallel branches, so the result is marked invalid
            if (sfcbranch.Parallel)
            {
                _isValidResult = false;
                return;
            }
            List<ISFCTransition> trs = new List<ISFCTransition>();
            List<ISFCStep> steps = new List<ISFCStep>();
            // Pushed before the segments are walked, so VisitStep records this branch's direct
            // steps here; nested branches push their own list on top.
            _branchISFCStepStack.Push(steps);

            // sfcBranch without segments doesnt count
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
            {
                ISFCSegment seg = sfcbranch.GetSegment(i);
                seg.Accept(this);
                // _lastVisitedTransistion now holds the last transition of this segment, or an
                // earlier one if the segment had none.
                trs.Add(_lastVisitedTransistion);
                // Add has to be made before the break, because it is also the information that the segment is used
                if (steps.Contains(TargetStep))
                {
                    break;
                }
            }
            // Pushed only after all segments are walked, so this list is consumed by the first new
            // step after the branch, not by steps inside it.
            _branchTransitionStack.Push(trs);
            _branchISFCStepStack.Pop();
        }

        // Can only be visited with the help of the segments method
        public void VisitTransition(ISFCTransition sfctrans)
        {
            // Once TargetStep is reached, the transition is also recorded as following the target.
            _lastVisitedTransistion = sfctrans;
            if (_targetStepReached && _dictAllMetaData.TryGetValue(TargetStep, out SFCStepMetaData meta))
            {
                meta.FollowingTransitions.Add(sfctrans);
            }
        }

        // Is basically the only point where the branch method should call when it needs segments
        public void VisitSegment(ISFCSegment sfcsegment)
        {
            // Elements are visited in segment order, and that order decides what counts as
            // previous and following.
            for (int i = 0; i < sfcsegment.ElementCount; i++)
            {
                ISFCElement elem = sfcsegment.GetElement(i);
                elem.Accept(this);
            }
        }


        public void VisitStep(ISFCStep sfcstep)
        {
            // Steps are recorded only in the innermost open branch.
            if (_branchISFCStepStack.Any())
            {
                _branchISFCStepStack.Peek().Add(sfcstep);
            }
            if (!_dictAllMetaData.TryGetValue(sfcstep, out SFCStepMetaData meta))  //if StepMeta is YET NOT in the Meta-Result
            {
                meta = new SFCStepMetaData
                {
                    OwnStep = sfcstep
                };


                //previously handled branch transitions are added on the first step they occurr in, all other occurrences can be identified by adding them to a set
                while (_branchTransitionStack.Any())
                {
                    // Example: a branch whose two segments end in T1 and T2, followed by new step
                    // S5, gives S5 the previous transitions T1 and T2, plus the last visited
                    // transition if it is neither of them.
                    List<ISFCTransition> branchTransitions = _branchTransitionStack.Pop();
                    meta.PreviousTransitions.AddRange(branchTransitions);
                }
                meta.PreviousTransitions = meta.PreviousTransitions.Distinct().ToList();

                //add the transition (last visited one), which leads to the current step, here in case of it no branch has been visited before the step
                if (!meta.PreviousTransitions.Contains(_lastVisitedTransistion))
                {
                    meta.PreviousTransitions.Add(_lastVisitedTransistion);
                }

                _dictAllMetaData[sfcstep] = meta;
                // A new step returns here, so on its first visit it can neither join
                // FollowingSteps nor set the reached flag.
                return;
            }
            else //else StepMeta is already in the Meta-Result
            {
                if (_targetStepReached && _dictAllMetaData.TryGetValue(TargetStep, out meta))
                {
                    meta.FollowingSteps.Add(sfcstep);
                    _dictAllMetaData[TargetStep] = meta;
                }
            }

            // Reached only for a step that is already registered, so the flag is set when
            // TargetStep is revisited; after that, later known steps are recorded as its
            // followers.
            if (sfcstep == TargetStep)
            {
                _targetStepReached = true;
            }
        }


        /// <summary>
        /// Action associations, jumps and macros contribute nothing to the collected data.
        /// </summary>
        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {

        }

        public void VisitJump(ISFCJump sfcjump)
        {

        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {

        }
    }
}
