/*
 * Finds the types that make a POU's instance data unsafe for a redundancy area and turns the
 * findings into messages. The detector starts from a signature and walks its base signature, its
 * instance-relative or constant-expression-referenced variables and, for action holders, the step
 * variables of sub-signatures. A variable type is unsafe if it is a pointer, reference or method,
 * an array of such, an interface, or a user-defined type with unsafe fields. Results are cached
 * per precompile id for the detector's lifetime, and each finding carries the findings that caused
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using ILanguageModelManager = PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// One finding holds the variable whose type is unsafe, the signature that declares it and, for
    /// user-defined types, the nested findings inside that type; Reasons is empty when the type is
    /// unsafe by itself.
    /// </summary>
    public class UnsafeTypeUsage
    {
        public _ISignature OwningSignature { get; }
        public IVariable DeclaringVariable { get; }
        public ISourcePosition IncompleteSourcePosition { get; }
        public ISourcePosition SourcePosition =>
            MySourcePosition.FromPositionAndSign(this.IncompleteSourcePosition, this.OwningSignature);
        public IType Type { get; }
        public IEnumerable<UnsafeTypeUsage> Reasons { get; }
        public UnsafeTypeUsage(_ISignature owningSignature, IVariable declaringVariable, IType type, IEnumerable<UnsafeTypeUsage> reasons)
        {
            this.OwningSignature = owningSignature;
            this.DeclaringVariable = declaringVariable;
            this.IncompleteSourcePosition = declaringVariable.SourcePosition;
            this.Type = type;
            this.Reasons = reasons;
        }
    }

    public class UnsafeTypeDetector
    {
        readonly ILanguageModelManager Lmm;

        /// <summary>
        /// Maps a signature's precompile id to its findings, and a null value marks a signature
        /// that is still being checked.
        /// </summary>
        readonly Dictionary<int, IEnumerable<UnsafeTypeUsage>> CheckedIds =
            new Dictionary<int, IEnumerable<UnsafeTypeUsage>>();

        public UnsafeTypeDetector()
        {
            this.Lmm = APEnvironment.LanguageModelMgr;
        }

        /// <summary>
        /// Pointers, references and method types count as unsafe by themselves, with no nested
        /// reason.
        /// </summary>
        static bool IsUnsafeBaseType(IType type)
        {
            return type.Class == TypeClass.Pointer ||
                type.Class == TypeClass.Reference ||
                type.Class == TypeClass.Method;
        }

        /// <summary>
        /// Returns null when the type is safe or when its user-defined target cannot be resolved.
        /// </summary>
        UnsafeTypeUsage CheckForUnsafe(IType type, _IVariable declaringField,
            _ISignature owningSignature,
            _IPrecompileScope scope)
        {
            // A user-defined type is unsafe if it resolves to an interface (a reference), or if
            // any of its fields are unsafe.
            if (type.Class == TypeClass.Userdef)
            {
                _ISignature targetSign = LmmUtils.FindSignatureAndScope(scope,
                    ((IUserdefType2)type).NameExpression, out _IPrecompileScope targetScope);
                // An unresolved type name is treated as safe and is not reported.
                if (targetSign == null)
                    return null;
                if (targetSign.POUType == Operator.INTERFACE)
                    return new UnsafeTypeUsage(owningSignature, declaringField,
                        type, Enumerable.Empty<UnsafeTypeUsage>());
                IEnumerable<UnsafeTypeUsage> recUnsafe = this.CheckForUnsafeFields(
                        targetSign, targetScope);
                // For example, a struct with one pointer field yields a finding for the struct
                // whose single reason is the finding for the pointer field.
                if (recUnsafe.Any())
                    return new UnsafeTypeUsage(owningSignature, declaringField,
                        type, recUnsafe);
                return null;
            }
            else if (type.Class == TypeClass.Array)
            {
                IType baseType = ((IArrayType)type).Base;
                // The base is expanded only in the same scope, regardless of the array's scope!
                return this.CheckForUnsafe(baseType, declaringField, owningSignature, scope);
            }
            else if (IsUnsafeBaseType(type))
            {
                return new UnsafeTypeUsage(owningSignature, declaringField, type,
                    Enumerable.Empty<UnsafeTypeUsage>());
            }
            return null;
        }

        /// <summary>
        /// Collects findings for the base signature first and the signature's own variables after,
        /// so base findings come first in the Concat-built sequence.
        /// </summary>
        IEnumerable<UnsafeTypeUsage> CheckForUnsafeFields_Uncached(_ISignature sign, _IPrecompileScope scope)
        {
            IEnumerable<UnsafeTypeUsage> unsafeTypes = Enumerable.Empty<UnsafeTypeUsage>();
            _ISignature baseSign = LmmUtils.FindSignatureAndScope(scope,
                ((ISignature2)sign).BaseExpression,
                out _IPrecompileScope baseScope);
            if (baseSign != null)
            {
                IEnumerable<UnsafeTypeUsage> unsafeTypesBase = this.CheckForUnsafeFields(
                    baseSign, baseScope);
                unsafeTypes = unsafeTypes.Concat(unsafeTypesBase);
            }
            foreach (_IVariable variable in sign.AllVariables)
            {
                // Only variables that live in the instance, or that are flagged as referenced by a
                // constant expression, are examined.
                if (LmmUtils.IsInstanceRelative(sign, variable) || variable.HasFlag(VarFlag.CONSTANTEXPRREFERENCED))
                {
                    IType type = variable.OriginalType;
                    UnsafeTypeUsage unsafeType = this.CheckForUnsafe(type, variable, sign, scope);
                    if (unsafeType != null)
                        unsafeTypes = unsafeTypes.Concat(new UnsafeTypeUsage[] { unsafeType });
                }
            }
            // Action holders also have the step variables of their sub-signatures checked, each in
            // a fresh scope from the precompile context and not the caller's scope.
            if (sign.POUType == Operator.ACTION_HOLDER)
            {
                _IPreCompileContext preComp = this.Lmm.GetPrecompileContextOfSignature(
                    (ISignature)sign) as _IPreCompileContext;
                foreach (_ISignature stepSign in
                    preComp._GetSubSignatures(((ISignature)sign).ObjectGuid))
                {
                    foreach (_IVariable stepVar in stepSign.AllVariables)
                    {
                        if (stepVar.HasFlag(VarFlag.FB_STEP))
                        {
                            UnsafeTypeUsage unsafeType = this.CheckForUnsafe(
                                stepVar.OriginalType, stepVar, stepSign,
                                (_IPrecompileScope)(preComp.CreatePrecompileScope(Guid.Empty)));
                            if (unsafeType != null)
                                unsafeTypes = unsafeTypes.Concat(new UnsafeTypeUsage[] { unsafeType });
                        }
                    }
                }
            }
            return unsafeTypes;
        }

        IEnumerable<UnsafeTypeUsage> CheckForUnsafeFields(_ISignature sign, _IPrecompileScope scope)
        {
            // On first sight the id is entered with null before recursing, so a type that reaches
            // itself again finds that entry and gets no findings instead of recursing forever.
            if (!this.CheckedIds.TryGetValue(sign.PrecompileId, out IEnumerable<UnsafeTypeUsage> unsafeTypes))
            {
                this.CheckedIds.Add(sign.PrecompileId, null);
                unsafeTypes = this.CheckForUnsafeFields_Uncached(sign, scope);
                this.CheckedIds[sign.PrecompileId] = unsafeTypes;
            }
            // A null entry for a signature still being computed is returned as an empty sequence.
            return unsafeTypes ?? Enumerable.Empty<UnsafeTypeUsage>();
        }

        /// <summary>
        /// Builds a scope from the signature's own precompile context and runs the check through
        /// the cache.
        /// </summary>
        public IEnumerable<UnsafeTypeUsage> CheckForUnsafeFields(_ISignature sign)
        {
            if (sign == null)
                throw new ArgumentNullException("sign");
            _IPrecompileScope scope = (_IPrecompileScope)(this.Lmm.GetPrecompileContextOfSignature(
                (ISignature)sign).CreatePrecompileScope(Guid.Empty));
            return this.CheckForUnsafeFields(sign, scope);
        }
    }

    public static class UnsafeTypeMessageFormatter
    {
        static IEnumerable<IMessage> FormatUnsafeReason(UnsafeTypeUsage unsafeType)
        {
            // The walk is depth-first, so each reason is followed at once by its own reasons and
            // the nesting order is kept.
            foreach (UnsafeTypeUsage reason in unsafeType.Reasons)
            {
                // A hidden variable is skipped together with every reason nested beneath it.
                if (APEnvironment.LanguageModelMgr.IsHiddenVariable((ISignature6)reason.OwningSignature,
                    reason.DeclaringVariable, GUIHidingFlags.AllKnownFlags))
                    continue;  // skip internal variables
                string stMsg = string.Format(Resources.WarningTypeUnsafeForRedundancyArea_Reason,
                    reason.Type.ToString());
                yield return new RedundancyMessage(reason.SourcePosition, stMsg, Severity.Information);
                foreach (IMessage recMsg in FormatUnsafeReason(reason))
                    yield return recMsg;
            }
        }

        /// <summary>
        /// Each top-level finding becomes a warning, followed by information messages for all its
        /// visible nested reasons.
        /// </summary>
        public static IEnumerable<IMessage> FormatUnsafeMessages(IEnumerable<UnsafeTypeUsage> unsafeTypes)
        {
            foreach (UnsafeTypeUsage unsafeType in unsafeTypes)
            {
                string stMsg = string.Format(Resources.WarningTypeUnsafeForRedundancyArea,
                    unsafeType.Type.ToString());
                yield return new RedundancyMessage(unsafeType.SourcePosition, stMsg, Severity.Warning);
                foreach (IMessage recMsg in FormatUnsafeReason(unsafeType))
                    yield return recMsg;
            }
        }
    }
}
