/*
 * Static helpers for the editor that query the environment's language model and object manager.
 * They test whether an object is a POU, convert IEC literals to values, check that a lower and
 * upper literal form an ordered range, and pick an icon for an identifier. GetIcon dispatches on
 * identifier flags: variables get a resource icon by variable kind, and signatures are resolved to
 * their owning project so the frame can supply the object's icon.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core; // the frame's GetIconForObject (added for this build)
using Core = PELTELOR.ElreVia.Core;
using POUObject = PELTELOR.ElreVia.POUObject;
using TableObject = PELTELOR.ElreVia.TestTableObject;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

namespace PELTELOR.ElreVia.TestTableEditor
{
    using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;
    using Objects = PELTELOR.ElreVia.Core.Objects;
    public class Common
    {
        /// <summary>
        /// Looks up the object's stub in the given project and is true when the stub's object type
        /// implements IPOUObject.
        /// </summary>
        public static bool IsPouObject(int projectHandle, Guid objGuid)
        {
            Objects.IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
            return typeof(POUObject.IPOUObject).IsAssignableFrom(metaObjStub.ObjectType);
        }

        /// <summary>
        /// Convert an IEC literal to its value.
        /// </summary>
        /// <param name="stIec">Value in IEC.</param>
        /// <returns>The value of the literal.</returns>
        internal static object ConvertFromIec(string stIec, out LanguageModel.TypeClass typeClass)
        {
            object value;
            APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetLiteralValue(stIec, out value, out typeClass);
            return value;
        }

        /// <summary>
        /// Returns whether lower &lt;= upper, so "5" and "3" of the same integer class give false.
        /// A bound that fails to convert gives true, and bounds of different type classes throw
        /// InvalidOperationException.
        /// </summary>
        internal static bool IsInnerRange(string stLower, string stUpper)
        {
            LanguageModel.IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object lowerValue;
            LanguageModel.TypeClass lowerTypeClass;
            try
            {
                converter.GetLiteralValue(stLower, out lowerValue, out lowerTypeClass);
            }
            catch
            {
                // Any conversion failure of either bound returns true instead of propagating.
                return true;
            }
            object upperValue;
            LanguageModel.TypeClass upperTypeClass;
            try
            {
                converter.GetLiteralValue(stUpper, out upperValue, out upperTypeClass);
            }
            catch
            {
                return true;
            }

            LanguageModel.ITypeInfo4 ti = APEnvironment.LanguageModelMgr.TypeInfo as LanguageModel.ITypeInfo4;
            // Values are compared only when both literals have the same type class; otherwise the
            // final else throws.
            if (lowerTypeClass == upperTypeClass)
            {
                // Signed integer classes are compared as long and unsigned ones as ulong, so
                // unsigned values above long.MaxValue still order correctly.
                if (ti.IsInteger(lowerTypeClass))
                {
                    if (ti.IsSigned(lowerTypeClass))
                    {
                        return (long)lowerValue <= (long)upperValue;
                    }
                    else
                    {
                        return (ulong)lowerValue <= (ulong)upperValue;
                    }
                }
                else if (ti.IsReal(lowerTypeClass))
                {
                    // L-type reals are compared as double, other reals as float.
                    if (ti.IsLType(lowerTypeClass))
                    {
                        return (double)lowerValue <= (double)upperValue;
                    }
                    else
                    {
                        return (float)lowerValue <= (float)upperValue;
                    }
                }
                else if ((lowerValue is byte
                    || lowerValue is sbyte
                    || lowerValue is short
                    || lowerValue is ushort
                    || lowerValue is int
                    || lowerValue is uint
                    || lowerValue is long)
                    && (upperValue is byte
                    || upperValue is sbyte
                    || upperValue is short
                    || upperValue is ushort
                    || upperValue is int
                    || upperValue is uint
                    || upperValue is long))
                {
                    return (long)lowerValue <= (long)upperValue;
                }
                else if ((lowerValue is ulong || upperValue is ulong))
                {
                    // BigInteger widens both sides so ulong and signed values compare without
                    // wrapping: lower ulong.MaxValue against upper -1 gives false.
                    BigInteger lower =
                        lowerValue is ulong
                        ? new BigInteger((ulong)lowerValue)
                        : new BigInteger((long)lowerValue);
                    BigInteger upper =
                        upperValue is ulong
                        ? new BigInteger((ulong)upperValue)
                        : new BigInteger((long)upperValue);
                    return lower <= upper;
                }
                else if (lowerValue is DateTime)
                {
                    return (DateTime)lowerValue <= (DateTime)upperValue;
                }
                else if (lowerValue is TimeSpan)
                {
                    return (TimeSpan)lowerValue <= (TimeSpan)upperValue;
                }
                else
                {
                    // Any other value type gets the localized unhandled-type message.
                    throw new InvalidOperationException(Strings.UnhandledTypeForRangeCheck);
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public static Icon GetIcon(LanguageModel.IIdentifierInfo iii)
        {
            if (iii == null)
            {
                throw new ArgumentNullException("iii");
            }

            // The Variable flag is tested first, so an identifier that also has the Signature flag
            // gets the variable icon; with neither flag the result is null.
            if (0 != (iii.Flags & LanguageModel.IdentifierFlags.Variable))
            {
                return GetIcon(iii.Variable);
            }
            else if (0 != (iii.Flags & LanguageModel.IdentifierFlags.Signature))
            {
                return GetIcon(iii.Signature);
            }
            else
            {
                return null;
            }
        }

        private static Icon GetIcon(LanguageModel.ISignature signature)
        {
            if (signature == null)
            {
                return null;
            }
            LanguageModel.IPreCompileContext preCompile;
            // With no precompile context for the signature's object there is nothing to resolve,
            // and the result is null.
            APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out preCompile);
            if (preCompile == null)
            {
                return null;
            }

            // An empty library path means the signature belongs to the primary project; otherwise
            // the handle comes from the loaded project whose Id equals the path, ignoring case.
            // With no match the handle stays -1 and is passed on as is.
            int projectHandle = -1;
            string libraryPath = preCompile.LibraryPath;
            if (libraryPath == null || libraryPath.Length == 0)
            {
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                foreach (Core.IProject prj in APEnvironment.Engine.Projects.Projects)
                {
                    if (String.Compare(prj.Id, libraryPath, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        projectHandle = prj.Handle;
                        break;
                    }
                }
            }

            Objects.IMetaObjectStub pouStub;
            try
            {
                pouStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, signature.ObjectGuid);
                // The frame is asked with false first and with true only when that gives no icon.
                Icon icon = APEnvironment.Engine.Frame.GetIconForObject(pouStub, false);
                if (icon == null)
                {
                    icon = APEnvironment.Engine.Frame.GetIconForObject(pouStub, true);
                }
                return icon;
            }
            catch
            {
                // Any failure in the stub lookup or the icon queries gives null.
                return null;
            }
        }

        private static Icon GetIcon(LanguageModel.IVariable variable)
        {
            if (variable == null)
            {
                return null;
            }

            // Flags are tested in a fixed order and the first match wins: Input, Output, InOut,
            // Static, Temp, then Constant, which uses the enum icon.
            if (variable.GetFlag(LanguageModel.VarFlag.Input))
            {
                return Properties.Resources.VarInputSmall;
            }
            else if (variable.GetFlag(LanguageModel.VarFlag.Output))
            {
                return Properties.Resources.VarOutputSmall;
            }
            else if (variable.GetFlag(LanguageModel.VarFlag.InOut))
            {
                return Properties.Resources.VarInOutSmall;
            }
            else if (variable.GetFlag(LanguageModel.VarFlag.Static))
            {
                return Properties.Resources.VarStatSmall;
            }
            else if (variable.GetFlag(LanguageModel.VarFlag.Temp))
            {
                return Properties.Resources.VarTempSmall;
            }
            else if (variable.GetFlag(LanguageModel.VarFlag.Constant))
            {
                return Properties.Resources.EnumSmall;
            }

            // With none of those flags, the property attribute selects the transition or property
            // icon, and everything else gets the plain variable icon.
            if (variable.HasAttribute(LanguageModel.CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                if (variable.HasAttribute(LanguageModel.CompileAttributes.ATTRIBUTE_TRANSITION))
                {
                    return Properties.Resources.TransitionSmall;
                }
                else
                {
                    return Properties.Resources.PropertySmall;
                }
            }
            else
            {
                return Properties.Resources.VarSmall;
            }
        }
    }
}
