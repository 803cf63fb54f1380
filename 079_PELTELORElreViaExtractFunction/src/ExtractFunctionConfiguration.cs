/*
 * Holds the data the extract-function flow passes between its steps. A parameter pairs a variable
 * name with its access flag. The configuration collects every choice, from validation through the
 * dialog to ExtractionPerformer.Perform. The two validation results report either a localized
 * failure message or the adjusted selection with its statements.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ExtractFunction {
    public class ExtractFunctionParameter {
        public readonly string Variable;
        public readonly AccessFlag Access;

        /// <summary>
        /// Both fields are readonly, so a parameter is fixed once built; reordering means
        /// reordering the array that holds it.
        /// </summary>
        public ExtractFunctionParameter(string variable, AccessFlag access) {
            this.Variable = variable;
            this.Access = access;
        }
    }
    public class ExtractFunctionConfiguration {

        public int ProjectHandle;
        public IPreCompileContext PreCom;

        public SourceRange SourceRange;
        public ISignature Signature;

        public string NewName;

        public ExtractFunctionParameter[] Parameters;

        /// <summary>
        /// CreateConfiguration does not set this field, so it stays 0 there.
        /// </summary>
        public int ReturnParameter;

        /// <summary>
        /// Derived from Signature on every read, so it throws a NullReferenceException while
        /// Signature is unset.
        /// </summary>
        public Guid PouGuid => Signature.ObjectGuid;

        public bool PlaceInPool;

        public bool FormalAssignParameters;

        /// <summary>
        /// Copies every field, and Parameters gets a new array, so reordering one copy's array
        /// leaves the other unchanged. PreCom, Signature and the parameter objects stay shared. A
        /// null Parameters makes ToArray throw ArgumentNullException.
        /// </summary>
        public ExtractFunctionConfiguration Duplicate() {
            return new ExtractFunctionConfiguration{
                ProjectHandle = this.ProjectHandle,
                PreCom = this.PreCom,
                Signature = this.Signature,
                SourceRange = this.SourceRange,
                NewName = this.NewName,
                Parameters = this.Parameters.ToArray(),
                ReturnParameter = this.ReturnParameter,
                PlaceInPool = this.PlaceInPool,
                FormalAssignParameters = this.FormalAssignParameters
            };
        }
    }

    public class ExtractionValidationResult_Failed : IExtractionValidationResult {
        public readonly string LocalicedMessage;

        public ExtractionValidationResult_Failed(string msg) {
            LocalicedMessage = msg;
        }

        /// <summary>
        /// The type's ToString text is inserted into the UnsupportedObjectType format resource.
        /// </summary>
        public static ExtractionValidationResult_Failed UnsupportedObjectType(Type type) {
            return new ExtractionValidationResult_Failed(string.Format(Resources.UnsupportedObjectType, type.ToString()));
        }

        public static ExtractionValidationResult_Failed UnsupportedLanguage() {
            return new ExtractionValidationResult_Failed(Resources.UnsupportedLanguage);
        }

        public static ExtractionValidationResult_Failed NoStatementsSelected() {
            return new ExtractionValidationResult_Failed(Resources.NoStatementSelected);
        }

        public static ExtractionValidationResult_Failed ExternalJump(IExprement exprement) {
            return new ExtractionValidationResult_Failed(Resources.SnippetContainsJump);
        }

        public static ExtractionValidationResult_Failed CannotAccessSource() {
            return new ExtractionValidationResult_Failed("Cannot access source code.");
        }
    }

    /// <summary>
    /// CreateConfiguration uses UpdatedSelection as the configuration's SourceRange and passes
    /// SelectedStatements to FindParameters.
    /// </summary>
    public class ExtractionValidationResult_Okay : IExtractionValidationResult {
        public readonly SourceRange UpdatedSelection;
        public readonly System.Collections.Generic.IEnumerable<IStatement> SelectedStatements;

        public ExtractionValidationResult_Okay(SourceRange selection, System.Collections.Generic.IEnumerable<IStatement> statements) {
            UpdatedSelection = selection;
            SelectedStatements = statements;
        }
    }
}
