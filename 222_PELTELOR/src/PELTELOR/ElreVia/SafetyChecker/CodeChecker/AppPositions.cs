/*
 * Holds the positions a caller supplies for a safety check. ApplicationPositions names the
 * application by project handle and GUID and carries a list of CodeObjectPositions. Each
 * CodeObjectPositions gives a containing project and object plus position values for that object.
 * Both types are filled through SetData, which validates every argument and stores copies of the
 * collections it receives.
 */
using System;
using System.Collections;
using System.Collections.Generic;	// IList, IDictionary

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Messages;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker 
{
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    public class ApplicationPositions : IApplicationPositions 
    {
	// internal variables
		internal int ApplicationProject;
		/// <summary>
		/// Set only by SetData; a fresh instance keeps 0, Guid.Empty and null until then.
		/// </summary>
		internal Guid Application;
		internal IList<CodeObjectPositions> ObjectPositions;
	// default ctor
		public ApplicationPositions() {
		}
	// methods of facade
		public void SetData(int handleApplicationProject, Guid guidApplication, 
			IList<ICodeObjectPositions> objectPositions)
        {
            // A handle of 0 is accepted; only negative handles are rejected, and an empty GUID is
            // rejected as well.
            if (handleApplicationProject < 0) {
                throw new ArgumentOutOfRangeException("handleApplicationProject");
            }
            if (guidApplication == Guid.Empty) {
                throw new ArgumentOutOfRangeException("guidApplication");
            }
            if (objectPositions == null) {
                throw new ArgumentNullException("objectPositions");
            }
			// Assignment starts after the three argument checks, but the element checks in the
			// loop can still throw after ApplicationProject and Application are replaced, leaving
			// ObjectPositions with only the elements added so far.
			ApplicationProject = handleApplicationProject;
			Application = guidApplication;
			// A new list is built, so later changes to the caller's list do not affect this
			// object; the element objects themselves are shared.
			ObjectPositions = new List<CodeObjectPositions>(objectPositions.Count);
			foreach (ICodeObjectPositions codepos in objectPositions) {
                if (codepos == null) {
                    throw new ArgumentException("objectPositions");
                }
                // Each element must be the concrete CodeObjectPositions because the stored list is
                // typed to it.
                if (!(codepos is CodeObjectPositions)) {
                    throw new ArgumentException("objectPositions");
                }
                ObjectPositions.Add((CodeObjectPositions)codepos);
			}
        }
    }

    [ConditionalActivateMessagesAttribute("AP.Safety")]
    public class CodeObjectPositions : ICodeObjectPositions 
    {
	// internal variables
		internal int ContainingProject;
		internal Guid ContainingObject;
		/// <summary>
		/// These position values are zero or greater; SetData rejects negatives.
		/// </summary>
		internal long SafetyProperties;
		internal long Declpart;
		internal long Implpart;
		internal long[] DeclarationPositions;
		internal IDictionary<long, long> CallcodePositions;
	// default ctor
		public CodeObjectPositions() {
		}
	// methods of facade
        public void SetData(int handleContainingProject, Guid guidContainingObject,
            long posSafetyProperties, long posDeclpart, long posImplpart,
            long[] declarationtablePositions, IDictionary<long, long> callcodePositions)
        {
            // Every check comes before the first assignment, so a rejected call leaves all fields
            // as they were.
            if (handleContainingProject < 0) {
                throw new ArgumentOutOfRangeException("handleContainingProject");
            }
            if (guidContainingObject == Guid.Empty) {
                throw new ArgumentOutOfRangeException("guidContainingObject");
            }
            if (posSafetyProperties < 0) {
                throw new ArgumentOutOfRangeException("posSafetyProperties");
            }
            if (posDeclpart < 0) {
                throw new ArgumentOutOfRangeException("posDeclpart");
            }
            if (posImplpart < 0) {
                throw new ArgumentOutOfRangeException("posImplpart");
            }
            if (declarationtablePositions == null) {
                throw new ArgumentNullException("declarationtablePositions");
            }
            ContainingProject = handleContainingProject;
            ContainingObject = guidContainingObject;
            SafetyProperties = posSafetyProperties;
            Declpart = posDeclpart;
            Implpart = posImplpart;
            // Clone copies the array of longs, so the caller may change or reuse its array
            // afterwards.
            DeclarationPositions = (long[])declarationtablePositions.Clone();
            // Unlike declarationtablePositions, a null map is allowed and stored as null; a
            // non-null map is copied into a new Dictionary.
            if (callcodePositions == null) {
                CallcodePositions = null;
            } else {
                CallcodePositions = new Dictionary<long,long>(callcodePositions);
            }
        }
    }
}
