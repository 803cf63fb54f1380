/*
 * Wraps the original type provider and forwards every interface call to it.
 * GetOperandDeclarationInfo also tries to put a per-element comment on the first identifier info
 * it returns. It does so only when the current object is shown in ladder view and the variable
 * behind the operand has a type the comment utility supports. The current object's guid is read by
 * reflection from the private _guidObject field of the wrapped provider. Any exception on the
 * comment path is logged, and the standard result is returned unchanged.
 */
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NWLObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;


namespace PelreLin.FenlaRex.NWLEditorExtension.ArrayComments
{
    [TypeGuid("{3567C762-5FB8-4535-98A5-E22951BA8C84}")]
    public class DiaNWLTypeProvider: INWLTypeProvider
    {
        private INWLTypeProvider _nwlTypeProvider;
        private IECCommentUtility _utility;
        /// <summary>
        /// Flags for setting a public instance property through InvokeMember. They are used to
        /// write Comment on the runtime type of the first identifier info.
        /// </summary>
        private readonly BindingFlags setPropertyFlags = (BindingFlags) Convert.ToInt32(BindingFlags.SetProperty) |
                                                         (BindingFlags) Convert.ToInt32(BindingFlags.Public) |
                                                         (BindingFlags) Convert.ToInt32(BindingFlags.Instance);
        /// <summary>
        /// Flags for reading a non-public instance field through InvokeMember. GetObjectGuid uses
        /// them to read _guidObject from the wrapped provider.
        /// </summary>
        private readonly BindingFlags flagsGetField = (BindingFlags) Convert.ToInt32(BindingFlags.NonPublic) |
                                                      (BindingFlags) Convert.ToInt32(BindingFlags.Instance) |
                                                      (BindingFlags) Convert.ToInt32(BindingFlags.GetField);
        /// <summary>
        /// Returns the standard declaration info and, when every check passes, puts the looked-up
        /// element comment on its first entry. Each failed check returns the standard array as it
        /// is.
        /// </summary>
        public IIdentifierInfo[] GetOperandDeclarationInfo(IOperand operand)
        {
            // The standard lookup runs first so that every early exit has a result to return.
            // Going through the lazy property also fills _nwlTypeProvider, which GetObjectGuid
            // then reads directly.
            IIdentifierInfo[] identifierInfoList = NWLTypeProvider.GetOperandDeclarationInfo(operand);

            try
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    return identifierInfoList;
                }
                // Workaround to get the objGuid
                Guid currentObjectGuid = GetObjectGuid();
                int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                if (!Utility.IsLadderView(projHandle, currentObjectGuid))
                {
                    return identifierInfoList;
                }

                if (identifierInfoList == null || identifierInfoList.Length == 0 || operand == null)
                {
                    return identifierInfoList;
                }

                // Only the first entry gets a comment, so it must carry both a variable and a
                // signature.
                if (identifierInfoList[0].Variable == null || identifierInfoList[0].Signature == null)
                {
                    return identifierInfoList;
                }

                ISignature signature;
                // Resolves the variable and signature behind the whole operand expression, not
                // just its first identifier. The signature comes back through the out parameter.
                IVariable variable = Utility.GetVariablefromCompoundExpression(currentObjectGuid, operand.OperandExpr, out signature);

                Guid appId = Utility.GetApplicationGuid(projHandle, currentObjectGuid);
                // Uses the precompile context of the application that contains the current object.
                // Without one, nothing can be resolved.
                IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appId);

                if (precompileContext == null)
                {
                    return identifierInfoList;
                }

                if (!Utility.IsSupportType(variable, signature, precompileContext))
                {
                    return identifierInfoList;
                }

                // Builds the lookup name from the resolved variable's name and the operand text.
                // An empty result stops the process.
                string variableName = Utility.GetRootVariableNameWithPrefix(variable.Name, operand.OperandExpr);

                if (string.IsNullOrEmpty(variableName))
                {
                    return identifierInfoList;
                }

                IIdentifierInfo[] elementInfo = precompileContext.GetIdentifierInfo(currentObjectGuid, variableName);

                if (elementInfo == null || elementInfo.Length == 0)
                {
                    return identifierInfoList;
                }

                IVariable grandparent = variable;
                // The comment is looked up with four inputs: the first matching identifier's
                // signature, the resolved variable, the full operand text and the object guid.
                string comment = APEnvironment.CommentService.GetVariableComment(projHandle, precompileContext, elementInfo[0].Signature, grandparent,
                    operand.OperandExpr, currentObjectGuid);

                if (string.IsNullOrWhiteSpace(comment))
                {
                    return identifierInfoList;
                }

                // Sets the property by reflection on the concrete object. Because of this, the
                // change is made to the same array the caller receives.
                identifierInfoList[0].GetType().InvokeMember("Comment", setPropertyFlags, null, identifierInfoList[0], new object[] {comment});
            }
            catch (Exception e)
            {
                // Only the exception message is logged. The method then falls through and returns
                // the array, whether or not it was changed.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
            }

            return identifierInfoList;
        }

        private Guid GetObjectGuid()
        {
            // The field value is turned into text and parsed. A null or unparsable value throws,
            // and GetOperandDeclarationInfo catches and logs that exception.
            return Guid.Parse(_nwlTypeProvider.GetType().InvokeMember("_guidObject", flagsGetField, null, _nwlTypeProvider, null).ToString());
        }

        public void Initialize(int projectHandle, Guid objGuid)
        {
            NWLTypeProvider.Initialize(projectHandle, objGuid);
        }

        public bool IsBoolean(IOperand operand, TypeHandlingMode mode)
        {
            return NWLTypeProvider.IsBoolean(operand, mode);
        }

        public bool IsPureLadder(IBoxTree ibt, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches)
        {
            return NWLTypeProvider.IsPureLadder(ibt, dm, mode, bFirst, legacyBranches);
        }

        public bool Wired(IBoxTreeBox ibtb, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches)
        {
            return NWLTypeProvider.Wired(ibtb, dm, mode, bFirst, legacyBranches);
        }

        /// <summary>
        /// The wrapped provider is fetched from APEnvironment on first use and cached.
        /// </summary>
        private INWLTypeProvider NWLTypeProvider
        {
            get
            {
                if (_nwlTypeProvider == null)
                {
                    _nwlTypeProvider = APEnvironment.OriginalNWLTypeProvider;
                }

                return _nwlTypeProvider;
            }
        }

        /// <summary>
        /// One comment utility is created lazily and reused for the lifetime of this provider.
        /// </summary>
        private IECCommentUtility Utility
        {
            get
            {
                if (_utility == null)
                {
                    _utility = new IECCommentUtility();
                }

                return _utility;
            }
        }
    }
}
