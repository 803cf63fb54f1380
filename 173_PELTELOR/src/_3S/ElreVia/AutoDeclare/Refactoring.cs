/*
 * Declares that the auto-declare context offers two automatic refactoring operations: add/remove
 * variable and rename variable. Static flags read and write whether each operation is enabled in
 * the refactoring service configuration. The Try methods forward rename, add and move requests to
 * the IAutomaticRefactoringHelper3, and they require that helper to be non-null. Both enabled
 * getters return false when the helper is null, so checking them first keeps that precondition.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    [TypeGuid("{e4ab0975-5ffc-4164-af12-d2d7a3e5ba39}")]
    class Refactoring : IAutomaticRefactoringOperationDefiner
    {
        /// <summary>
        /// Resolved through ContextByGuid in s_context and passed as the context to every Try call.
        /// The two GUIDs below identify the operations.
        /// </summary>
        internal static readonly Guid ConfigContext_Autodeclare = new("{7EE2F968-962F-40AA-9698-18718AFEC41C}"); 
        internal static readonly Guid ConfigDesc_AddRemoveVar = new("{593FBCFF-4939-4CAB-B5EE-DAB377B884A6}");
        internal static readonly Guid ConfigDesc_RenameVar = new("{0A695B9E-82A0-4756-8DE3-714931EE2CF1}");

        /// <summary>
        /// The null-conditional plus the `as` cast yield null if there is no refactoring service or
        /// its helper lacks IAutomaticRefactoringHelper3. Lazy caches that first result, including
        /// null, for the process lifetime.
        /// </summary>
        static readonly Lazy<IAutomaticRefactoringHelper3> s_autoRefactoringHelper3 = new(() =>
        {
            return APEnvironment.RefactoringService?.AutomaticRefactoringHelper as IAutomaticRefactoringHelper3;
        });


        /// <summary>
        /// These lookups dereference RefactoringService without a null check. The enabled
        /// properties touch them only after AutomaticRefactoringHelper3 proved non-null, which
        /// implies the service existed.
        /// </summary>
        static readonly Lazy<IAutomaticRefactoringOperationContext> s_context = new(() =>
        {
            return APEnvironment.RefactoringService.Configuration.ContextByGuid(ConfigContext_Autodeclare);
        });
        static readonly Lazy<IAutomaticRefactoringOperationInfo> s_addRemoveVariable = new(() =>
        {
            return APEnvironment.RefactoringService.Configuration.OperationByGuid(ConfigDesc_AddRemoveVar);
        });
        static readonly Lazy<IAutomaticRefactoringOperationInfo> s_RenameVariable = new(() =>
        {
            return APEnvironment.RefactoringService.Configuration.OperationByGuid(ConfigDesc_RenameVar);
        });


        internal static IAutomaticRefactoringHelper3 AutomaticRefactoringHelper3 => s_autoRefactoringHelper3.Value;


        /// <summary>
        /// This definer adds no contexts or operations of its own and only reports pairings through
        /// AvailableOperations.
        /// </summary>
        public IEnumerable<KeyValuePair<Guid, string>> DefinedContexts
        {
            get
            {
                yield break;
            }
        }

        public IEnumerable<KeyValuePair<Guid, string>> DefinedOperations
        {
            get
            {
                yield break;
            }
        }

        public IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations
        {
            get
            {
               // Each pair is (context GUID, operation GUID), making both operations available
               // under the auto-declare context.
               yield return new(ConfigContext_Autodeclare, ConfigDesc_AddRemoveVar);
               yield return new(ConfigContext_Autodeclare, ConfigDesc_RenameVar);
            }
        }

        internal static bool AutoAddRemoveVariableEnabled
        {
            get
            {
                // Short-circuit evaluation means IsEnabled and the lazy lookups run only when the
                // helper exists; otherwise the result is false.
                return AutomaticRefactoringHelper3 != null &&
                       APEnvironment.RefactoringService.Configuration.IsEnabled(s_context.Value, s_addRemoveVariable.Value);
            }
            set
            {
                // Without a helper the assignment is silently ignored, so reading the property
                // afterwards still returns false.
                if (AutomaticRefactoringHelper3 != null)
                {
                    APEnvironment.RefactoringService.Configuration.SetEnabled(s_context.Value, s_addRemoveVariable.Value, value);
                }
            }
        }

        internal static bool AutoRenameVariableEnabled
        {
            get
            {
                return AutomaticRefactoringHelper3 != null &&
                       APEnvironment.RefactoringService.Configuration.IsEnabled(s_context.Value, s_RenameVariable.Value);
            }
            set
            {
                if (AutomaticRefactoringHelper3 != null)
                {
                    APEnvironment.RefactoringService.Configuration.SetEnabled(s_context.Value, s_RenameVariable.Value, value);
                }
            }
        }

        internal static AutomaticRefactoringQueryResult TryRename(IAutoDeclareObject selectedObject, string oldName, string newName)
        {
            // selectedObject.ObjectGuid fills two consecutive GUID parameters. The result reports
            // what the helper did; no exception is caught here.
            return AutomaticRefactoringHelper3.TryQueryAndPerformRenameOfVariable(ConfigContext_Autodeclare, ConfigDesc_RenameVar, AutoDeclare.ProjectHandle, selectedObject.ObjectGuid, selectedObject.ObjectGuid, oldName, newName, true);
        }

        internal static AutomaticRefactoringQueryResult TryAdd(IAutoDeclareObject selectedObject, VarDeclaration declaration)
		{ 
            // Adding uses the add/remove operation identifier, so it is governed by
            // AutoAddRemoveVariableEnabled.
            return AutomaticRefactoringHelper3.TryQueryAndPerformAdditionOfVariable(ConfigContext_Autodeclare, ConfigDesc_AddRemoveVar, AutoDeclare.ProjectHandle, selectedObject.ObjectGuid, selectedObject.ObjectGuid, declaration, true);
        }
		
		public static AutomaticRefactoringQueryResult TryMove(Guid oldGuid, string oldName, IAutoDeclareObject selectedObject, VarDeclaration declaration)
        {
			// Moving also uses the add/remove operation rather than rename. The source is given by
			// oldGuid, repeated twice, and oldName; the target is selectedObject's ObjectGuid,
			// repeated twice, plus the new declaration.
			return AutomaticRefactoringHelper3.TryQueryAndPerformMoveOfVariable(ConfigContext_Autodeclare, ConfigDesc_AddRemoveVar, AutoDeclare.ProjectHandle, oldGuid, oldGuid, oldName, selectedObject.ObjectGuid, selectedObject.ObjectGuid, declaration, true);
        }
    }
}
