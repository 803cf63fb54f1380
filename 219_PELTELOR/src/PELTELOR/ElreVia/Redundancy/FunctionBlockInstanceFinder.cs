/*
 * Lists the dotted paths of function block instances reachable from one variable by walking its
 * type: user-defined types resolve to signatures, function block and struct signatures have their
 * members walked recursively, and arrays of them expand element by element. Type lookup uses a
 * precompile scope when one is given, else a compile context by signature id. Both classes cache,
 * per type key built from library path and object GUID, member paths relative to an instance, so a
 * repeated type is only re-prefixed rather than walked again. The static class holds that cache
 * for one top-level call and passes it by ref; the instance class holds it for the finder's
 * lifetime.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
    #region Before_SP16

    /// <summary>
    /// This class provides a method to find all function block instances.
    /// </summary>
    public class FunctionBlockInstanceFinder_BeforeSP16
    {
        /// <summary>
        /// Static entry point: returns the instance paths found under var, with var's own path
        /// first when its type is a function block. Paths come out in walk order. Elementary types,
        /// unresolved signatures and a call with both pccscope and comcon null all give an empty
        /// array.
        /// </summary>
        internal static string[] GetFunctionBlockInstances(IPrecompileScope2 pccscope, ICompileContext comcon, IMetaObjectStub mos, IVariable3 var)
        {
            // Collects full paths for this call; converted to an array only at the end.
            LList<string> lstFunctionBlockInstances = new LList<string>();
            // Cache for this one call, passed by ref to every helper below so all levels of the
            // walk share it. Keys identify a type; values are instance paths relative to an
            // instance of that type.
            LDictionary<string, string[]> fbs = new LDictionary<string, string[]>();

            // Variables of a POU object are prefixed with the object name, e.g. object "Prog" and
            // variable "m" give "Prog.m"; for any other object kind the path is just "m".
            string stNamespace = typeof(PELTELOR.ElreVia.POUObject.IPOUObject).IsAssignableFrom(mos.ObjectType) ?
                String.Format("{0}.{1}", mos.Name, var.OrgName) :
                var.OrgName;
            // Only user-defined and array types can hold instances; every other type class leaves
            // the result empty.
            if (var.Type.Class == TypeClass.UserDefined)
            {
                IUserdefType2 udt = var.Type as IUserdefType2;
                ISignature signature = null;
                // The precompile scope wins when present and looks the type up by name; otherwise
                // the compile context looks it up by signature id. With neither, signature stays
                // null and nothing is added.
                if (pccscope != null)
                {
                    signature = pccscope.FindSignatureGlobal(udt.NameExpression);
                }
                else if (comcon != null)
                {
                    signature = comcon.GetSignatureById(udt.SignatureId);
                }
                if (signature != null)
                {
                    // A variable of function block type is an instance itself, so its own path is
                    // added before anything nested in it.
                    if (signature.POUType == Operator.FunctionBlockDeclaration)
                    {
                        lstFunctionBlockInstances.Add(stNamespace);
                        // The type key is "<library path> <GUID>" when the type comes from a
                        // library and the bare GUID otherwise, so the same GUID under different
                        // library paths gets different entries.
                        string libraryPath;
                        if (!String.IsNullOrEmpty(signature.LibraryPath))
                        {
                            libraryPath = String.Format("{0} {1}", signature.LibraryPath, signature.ObjectGuid);
                        }
                        else
                        {
                            libraryPath = signature.ObjectGuid.ToString();
                        }
                        // On a cache hit the stored relative paths are prefixed with this
                        // variable's path instead of walking the type again.
                        if (fbs.ContainsKey(libraryPath))
                        {
                            foreach (string s in fbs[libraryPath])
                            {
                                lstFunctionBlockInstances.Add(String.Format("{0}.{1}", stNamespace, s));
                            }
                        }
                        else
                        {
                            // The helper returns full paths under stNamespace; they are then
                            // turned into relative form for the cache and the full form goes into
                            // the result.
                            string[] fbinstances = GetFunctionBlockInstancesFB(pccscope, comcon, signature, stNamespace, ref fbs);
                            LList<string> fbsList = new LList<string>();
                            foreach (string fbinstance in fbinstances)
                            {
                                // Strips the prefix and its dot, e.g. stNamespace "Prog.m" (6
                                // characters) and "Prog.m.s.t" become "s.t" via Remove(0, 7). This
                                // relies on every returned path starting with stNamespace plus
                                // ".", which the helpers ensure by building each path from that
                                // prefix.
                                fbsList.Add(fbinstance.Remove(0, stNamespace.Length + 1));
                            }
                            // Stored only after the recursion returns, so types met while walking
                            // this one are already cached by then.
                            fbs.Add(libraryPath, fbsList.ToArray());
                            // The result takes the full paths, not the relative ones kept in the
                            // cache.
                            lstFunctionBlockInstances.AddRange(fbinstances);
                        }
                    }
                    else if (signature.POUType == Operator.structdefine)
                    {
                        // A struct variable is not an instance itself, so unlike the function
                        // block branch its own path is not added, only the instances found inside
                        // it.
                        string libraryPath;
                        if (!String.IsNullOrEmpty(signature.LibraryPath))
                        {
                            libraryPath = String.Format("{0} {1}", signature.LibraryPath, signature.ObjectGuid);
                        }
                        else
                        {
                            libraryPath = signature.ObjectGuid.ToString();
                        }
                        if (fbs.ContainsKey(libraryPath))
                        {
                            foreach (string s in fbs[libraryPath])
                            {
                                lstFunctionBlockInstances.Add(String.Format("{0}.{1}", stNamespace, s));
                            }
                        }
                        else
                        {
                            // The struct walker lists function block members of the struct
                            // themselves, not just what they contain.
                            string[] fbinstances = GetFunctionBlockInstancesStruct(pccscope, comcon, signature, stNamespace, ref fbs);
                            LList<string> fbsList = new LList<string>();
                            foreach (string fbinstance in fbinstances)
                            {
                                fbsList.Add(fbinstance.Remove(0, stNamespace.Length + 1));
                            }
                            fbs.Add(libraryPath, fbsList.ToArray());
                            lstFunctionBlockInstances.AddRange(fbinstances);
                        }
                    }
                }
            }
            else if (var.Type.Class == TypeClass.Array)
            {
                // The array helper builds element paths and lists function block elements itself,
                // so nothing else is added for arrays here.
                lstFunctionBlockInstances.AddRange(GetFunctionBlockInstancesArray(pccscope, comcon, var, stNamespace, ref fbs));
            }
            return lstFunctionBlockInstances.ToArray();
        }

        /// <summary>
        /// Walks the members of a function block signature and returns full paths under
        /// stNamespace. A member of function block type is not listed itself here, only the
        /// instances found inside it; struct members are walked by the struct variant and array
        /// members by the array helper. A signature with no members yields an empty array.
        /// </summary>
        internal static string[] GetFunctionBlockInstancesFB(IPrecompileScope2 pccscope, ICompileContext comcon, ISignature signature, string stNamespace, ref LDictionary<string, string[]> fbs)
        {
            LList<string> lstFunctionBlockInstances = new LList<string>();
            foreach (IVariable3 variable in signature.All)
            {
                // An empty prefix gives the bare member name, so no path starts with a dot.
                string stName = String.IsNullOrEmpty(stNamespace) ? variable.OrgName : String.Format("{0}.{1}", stNamespace, variable.OrgName);
                if (variable.Type.Class == TypeClass.UserDefined)
                {
                    IUserdefType2 udt = variable.Type as IUserdefType2;
                    ISignature usignature = null;
                    // Same lookup order as the entry point: name in the precompile scope first, id
                    // in the compile context otherwise.
                    if (pccscope != null)
                    {
                        usignature = pccscope.FindSignatureGlobal(udt.NameExpression);
                    }
                    else if (comcon != null)
                    {
                        usignature = comcon.GetSignatureById(udt.SignatureId);
                    }
                    if (usignature != null)
                    {
                        // A nested function block member contributes only its descendants, taken
                        // from the cache or from a recursive walk of its own members.
                        if (usignature.POUType == Operator.FunctionBlockDeclaration)
                        {
                            string libraryPath;
                            if (!String.IsNullOrEmpty(usignature.LibraryPath))
                            {
                                libraryPath = String.Format("{0} {1}", usignature.LibraryPath, usignature.ObjectGuid);
                            }
                            else
                            {
                                libraryPath = usignature.ObjectGuid.ToString();
                            }
                            if (fbs.ContainsKey(libraryPath))
                            {
                                foreach (string s in fbs[libraryPath])
                                {
                                    // Cached relative paths are re-prefixed with this member's
                                    // path, e.g. cached "s.t" under member "Prog.m.x" gives
                                    // "Prog.m.x.s.t".
                                    lstFunctionBlockInstances.Add(String.Format("{0}.{1}", stName, s));
                                }
                            }
                            else
                            {
                                // Recursion with the member path as the new prefix; the shared fbs
                                // gains entries for every type met below.
                                string[] fbinstances = GetFunctionBlockInstancesFB(pccscope, comcon, usignature, stName, ref fbs);
                                LList<string> fbsList = new LList<string>();
                                foreach (string fbinstance in fbinstances)
                                {
                                    // Removes stName and its dot so the cache holds paths that fit
                                    // any instance of the same type.
                                    fbsList.Add(fbinstance.Remove(0, stName.Length + 1));
                                }
                                fbs.Add(libraryPath, fbsList.ToArray());
                                lstFunctionBlockInstances.AddRange(fbinstances);
                            }
                        }
                        else if (usignature.POUType == Operator.structdefine)
                        {
                            // Struct members follow the same key, cache and strip steps, but are
                            // walked by the struct variant.
                            string libraryPath;
                            if (!String.IsNullOrEmpty(usignature.LibraryPath))
                            {
                                libraryPath = String.Format("{0} {1}", usignature.LibraryPath, usignature.ObjectGuid);
                            }
                            else
                            {
                                libraryPath = usignature.ObjectGuid.ToString();
                            }
                            if (fbs.ContainsKey(libraryPath))
                            {
                                foreach (string s in fbs[libraryPath])
                                {
                                    lstFunctionBlockInstances.Add(String.Format("{0}.{1}", stName, s));
                                }
                            }
                            else
                            {
                                string[] fbinstances = GetFunctionBlockInstancesStruct(pccscope, comcon, usignature, stName, ref fbs);
                                LList<string> fbsList = new LList<string>();
                                foreach (string fbinstance in fbinstances)
                                {
                                    fbsList.Add(fbinstance.Remove(0, stName.Length + 1));
                                }
                                fbs.Add(libraryPath, fbsList.ToArray());
                                lstFunctionBlockInstances.AddRange(fbinstances);
                            }
                        }
                    }
                }
                else if (variable.Type.Class == TypeClass.Array)
                {
                    // An array member is expanded element by element under the member's path.
                    lstFunctionBlockInstances.AddRange(GetFunctionBlockInstancesArray(pccscope, comcon, variable, stName, ref fbs));
                }
            }
            return lstFunctionBlockInstances.ToArray();
        }

        /// <summary>
        /// Same walk as the function block variant, with one difference: a member of function block
        /// type sitting directly in the struct is listed itself before its nested instances. Struct
        /// members and arrays recurse as before, and a struct without members yields an empty
        /// array.
        /// </summary>
        internal static string[] GetFunctionBlockInstancesStruct(IPrecompileScope2 pccscope, ICompileContext comcon, ISignature signature, string stNamespace, ref LDictionary<string, string[]> fbs)
        {
            LList<string> lstFunctionBlockInstances = new LList<string>();
            foreach (IVariable3 variable in signature.All)
            {
                // An empty prefix gives the bare member name without a leading dot.
                string stName = String.IsNullOrEmpty(stNamespace) ? variable.OrgName : String.Format("{0}.{1}", stNamespace, variable.OrgName);
                if (variable.Type.Class == TypeClass.UserDefined)
                {
                    IUserdefType2 udt = variable.Type as IUserdefType2;
                    ISignature usignature = null;
                    if (pccscope != null)
                    {
                        usignature = pccscope.FindSignatureGlobal(udt.NameExpression);
                    }
                    else if (comcon != null)
                    {
                        usignature = comcon.GetSignatureById(udt.SignatureId);
                    }
                    if (usignature != null)
                    {
                        if (usignature.POUType == Operator.FunctionBlockDeclaration)
                        {
                            // Listed because it is a function block directly inside a struct.
                            lstFunctionBlockInstances.Add(stName);
                            string libraryPath;
                            if (!String.IsNullOrEmpty(usignature.LibraryPath))
                            {
                                libraryPath = String.Format("{0} {1}", usignature.LibraryPath, usignature.ObjectGuid);
                            }
                            else
                            {
                                libraryPath = usignature.ObjectGuid.ToString();
                            }
                            if (fbs.ContainsKey(libraryPath))
                            {
                                foreach (string s in fbs[libraryPath])
                                {
                                    lstFunctionBlockInstances.Add(String.Format("{0}.{1}", stName, s));
                                }
                            }
                            else
                            {
                                // Its nested instances come from the function block walker, which
                                // in turn does not list its own function block members themselves.
                                string[] fbinstances = GetFunctionBlockInstancesFB(pccscope, comcon, usignature, stName, ref fbs);
                                LList<string> fbsList = new LList<string>();
                                foreach (string fbinstance in fbinstances)
                                {
                                    // Same prefix strip as elsewhere: stName plus one dot is
                                    // removed to get the path relative to the member.
                                    fbsList.Add(fbinstance.Remove(0, stName.Length + 1));
                                }
                                fbs.Add(libraryPath, fbsList.ToArray());
                                lstFunctionBlockInstances.AddRange(fbinstances);
                            }
                        }
                        else if (usignature.POUType == Operator.structdefine)
                        {
                            string libraryPath;
                            if (!String.IsNullOrEmpty(usignature.LibraryPath))
                            {
                                libraryPath = String.Format("{0} {1}", usignature.LibraryPath, usignature.ObjectGuid);
                            }
                            else
                            {
                                libraryPath = usignature.ObjectGuid.ToString();
                            }
                            if (fbs.ContainsKey(libraryPath))
                            {
                                foreach (string s in fbs[libraryPath])
                                {
                                    lstFunctionBlockInstances.Add(String.Format("{0}.{1}", stName, s));
                                }
                            }
                            else
                            {
                                // A nested struct recurses into this method with the member path
                                // as prefix.
                                string[] fbinstances = GetFunctionBlockInstancesStruct(pccscope, comcon, usignature, stName, ref fbs);
                                LList<string> fbsList = new LList<string>();
                                foreach (string fbinstance in fbinstances)
                                {
                                    fbsList.Add(fbinstance.Remove(0, stName.Length + 1));
                                }
                                fbs.Add(libraryPath, fbsList.ToArray());
                                lstFunctionBlockInstances.AddRange(fbinstances);
                            }
                        }
                    }
                }
                else if (variable.Type.Class == TypeClass.Array)
                {
                    // Arrays inside the struct are expanded under the member's path.
                    lstFunctionBlockInstances.AddRange(GetFunctionBlockInstancesArray(pccscope, comcon, variable, stName, ref fbs));
                }
            }
            return lstFunctionBlockInstances.ToArray();
        }

        /// <summary>
        /// Expands an array variable whose element type is a function block or struct into one path
        /// per element. The element type is read from var.OriginalType.BaseType, while dimensions
        /// and bounds come from var.Type. Element types that are not user-defined, do not resolve,
        /// or are neither function block nor struct give an empty array.
        /// </summary>
        internal static string[] GetFunctionBlockInstancesArray(IPrecompileScope2 pccscope, ICompileContext comcon, IVariable3 var, string stNamespace, ref LDictionary<string, string[]> fbs)
        {
            LList<string> lstFunctionBlockInstancesArray = new LList<string>();
            // Dimensions and bounds are read from this array type below.
            IArrayType arrayType = var.Type as IArrayType;
            if (var.OriginalType.BaseType.Class == TypeClass.UserDefined)
            {
                var udtType = var.OriginalType.BaseType as IUserdefType2;
                ISignature udtSignature = null;
                if (pccscope != null)
                {
                    udtSignature = pccscope.FindSignatureGlobal(udtType.NameExpression);
                }
                else if (comcon != null)
                {
                    udtSignature = comcon.GetSignatureById(udtType.SignatureId);
                }
                if (udtSignature != null)
                {
                    if (udtSignature.POUType == Operator.FunctionBlockDeclaration ||
                        udtSignature.POUType == Operator.structdefine)
                    {
                        string stMemberName;
                        // Decides per element whether the element path itself is listed (function
                        // block elements) or only the instances inside it (struct elements).
                        bool bisStructName = false;
                        if (udtSignature.POUType == Operator.structdefine)
                        {
                            bisStructName = true;
                        }

                        // An array type with no dimensions produces no elements.
                        if (arrayType.Dimensions.Length > 0)
                        {
                            // Only the first three dimensions are enumerated, as nested loops; an
                            // element name gets one index per enumerated dimension.
                            ILiteralExpression lowerBorder = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;
                            ILiteralExpression upperBorder = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
                            // Bounds must be literal expressions to be read here; if any bound of
                            // an enumerated dimension is not a literal, no element paths are
                            // produced for it.
                            if (lowerBorder != null && upperBorder != null)
                            {
                                // Bounds are inclusive: ARRAY[1..3] gives i = 1, 2, 3, and a lower
                                // bound above the upper gives no elements.
                                for (long i = lowerBorder.LongValue; i <= upperBorder.LongValue; i++)
                                {
                                    if (arrayType.Dimensions.Length > 1)
                                    {
                                        ILiteralExpression lowerBorderSecond = arrayType.Dimensions[1].LowerBorder as ILiteralExpression;
                                        ILiteralExpression upperBorderSecond = arrayType.Dimensions[1].UpperBorder as ILiteralExpression;
                                        if (lowerBorderSecond != null && upperBorderSecond != null)
                                        {
                                            for (long j = lowerBorderSecond.LongValue; j <= upperBorderSecond.LongValue; j++)
                                            {
                                                if (arrayType.Dimensions.Length > 2)
                                                {
                                                    ILiteralExpression lowerBorderThird = arrayType.Dimensions[2].LowerBorder as ILiteralExpression;
                                                    ILiteralExpression upperBorderThird = arrayType.Dimensions[2].UpperBorder as ILiteralExpression;
                                                    if (lowerBorderThird != null && upperBorderThird != null)
                                                    {
                                                        for (long k = lowerBorderThird.LongValue; k <= upperBorderThird.LongValue; k++)
                                                        {
                                                            // Three indices joined by ", ", e.g. "Prog.a[1, 2,
                                                            // 3]".
                                                            stMemberName = String.Format(stNamespace + "[{0}, {1}, {2}]", i, j, k);
                                                            if (bisStructName)
                                                            {
                                                                string libraryPath;
                                                                if (!String.IsNullOrEmpty(udtSignature.LibraryPath))
                                                                {
                                                                    libraryPath = String.Format("{0} {1}", udtSignature.LibraryPath, udtSignature.ObjectGuid);
                                                                }
                                                                else
                                                                {
                                                                    libraryPath = udtSignature.ObjectGuid.ToString();
                                                                }
                                                                // The key depends only on the element type, so the
                                                                // first element fills the cache and every later
                                                                // element hits it. Example: a struct element type
                                                                // with function block member f gives "Prog.a[1, 1,
                                                                // 1].f" from the walk, cached as "f", then
                                                                // "Prog.a[1, 1, 2].f" from the cache.
                                                                if (fbs.ContainsKey(libraryPath))
                                                                {
                                                                    foreach (string s in fbs[libraryPath])
                                                                    {
                                                                        lstFunctionBlockInstancesArray.Add(String.Format("{0}.{1}", stMemberName, s));
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // The struct walker lists function block members of
                                                                    // each struct element as well as their nested
                                                                    // instances.
                                                                    string[] fbinstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udtSignature, stMemberName, ref fbs);
                                                                    LList<string> fbList = new LList<string>();
                                                                    foreach (string fbinstance in fbinstances)
                                                                    {
                                                                        // Strips the element name plus its dot, e.g.
                                                                        // "Prog.a[1, 1, 1]" is 15 characters, so Remove(0,
                                                                        // 16) turns "Prog.a[1, 1, 1].f" into "f".
                                                                        fbList.Add(fbinstance.Remove(0, stMemberName.Length + 1));
                                                                    }
                                                                    fbs.Add(libraryPath, fbList.ToArray());
                                                                    lstFunctionBlockInstancesArray.AddRange(fbinstances);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // A function block element is an instance itself and
                                                                // is listed before its contents.
                                                                lstFunctionBlockInstancesArray.Add(stMemberName);
                                                                string libraryPath;
                                                                if (!String.IsNullOrEmpty(udtSignature.LibraryPath))
                                                                {
                                                                    libraryPath = String.Format("{0} {1}", udtSignature.LibraryPath, udtSignature.ObjectGuid);
                                                                }
                                                                else
                                                                {
                                                                    libraryPath = udtSignature.ObjectGuid.ToString();
                                                                }
                                                                if (fbs.ContainsKey(libraryPath))
                                                                {
                                                                    foreach (string s in fbs[libraryPath])
                                                                    {
                                                                        lstFunctionBlockInstancesArray.Add(String.Format("{0}.{1}", stMemberName, s));
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // The contents of a function block element come from
                                                                    // the function block walker under the element path.
                                                                    string[] fbinstances = GetFunctionBlockInstancesFB(pccscope, comcon, udtSignature, stMemberName, ref fbs);
                                                                    LList<string> fbList = new LList<string>();
                                                                    foreach (string fbinstance in fbinstances)
                                                                    {
                                                                        fbList.Add(fbinstance.Remove(0, stMemberName.Length + 1));
                                                                    }
                                                                    fbs.Add(libraryPath, fbList.ToArray());
                                                                    lstFunctionBlockInstancesArray.AddRange(fbinstances);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Two-dimensional element name, e.g. "Prog.a[1, 2]".
                                                    stMemberName = String.Format(stNamespace + "[{0}, {1}]", i, j);
                                                    if (bisStructName)
                                                    {
                                                        string libraryPath;
                                                        if (!String.IsNullOrEmpty(udtSignature.LibraryPath))
                                                        {
                                                            libraryPath = String.Format("{0} {1}", udtSignature.LibraryPath, udtSignature.ObjectGuid);
                                                        }
                                                        else
                                                        {
                                                            libraryPath = udtSignature.ObjectGuid.ToString();
                                                        }
                                                        // Same per-type cache as in the three-dimensional
                                                        // case; only the first element of the array walks
                                                        // the type.
                                                        if (fbs.ContainsKey(libraryPath))
                                                        {
                                                            foreach (string s in fbs[libraryPath])
                                                            {
                                                                lstFunctionBlockInstancesArray.Add(String.Format("{0}.{1}", stMemberName, s));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            string[] fbinstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udtSignature, stMemberName, ref fbs);
                                                            LList<string> fbList = new LList<string>();
                                                            foreach (string fbinstance in fbinstances)
                                                            {
                                                                fbList.Add(fbinstance.Remove(0, stMemberName.Length + 1));
                                                            }
                                                            fbs.Add(libraryPath, fbList.ToArray());
                                                            lstFunctionBlockInstancesArray.AddRange(fbinstances);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Function block element listed itself, then its
                                                        // nested instances.
                                                        lstFunctionBlockInstancesArray.Add(stMemberName);
                                                        string libraryPath;
                                                        if (!String.IsNullOrEmpty(udtSignature.LibraryPath))
                                                        {
                                                            libraryPath = String.Format("{0} {1}", udtSignature.LibraryPath, udtSignature.ObjectGuid);
                                                        }
                                                        else
                                                        {
                                                            libraryPath = udtSignature.ObjectGuid.ToString();
                                                        }
                                                        if (fbs.ContainsKey(libraryPath))
                                                        {
                                                            foreach (string s in fbs[libraryPath])
                                                            {
                                                                lstFunctionBlockInstancesArray.Add(String.Format("{0}.{1}", stMemberName, s));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            string[] fbinstances = GetFunctionBlockInstancesFB(pccscope, comcon, udtSignature, stMemberName, ref fbs);
                                                            LList<string> fbList = new LList<string>();
                                                            foreach (string fbinstance in fbinstances)
                                                            {
                                                                fbList.Add(fbinstance.Remove(0, stMemberName.Length + 1));
                                                            }
                                                            fbs.Add(libraryPath, fbList.ToArray());
                                                            lstFunctionBlockInstancesArray.AddRange(fbinstances);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // One-dimensional element name, e.g. "Prog.a[1]" for i =
                                        // 1.
                                        stMemberName = String.Format(stNamespace + "[{0}]", i);
                                        if (bisStructName)
                                        {
                                            string libraryPath;
                                            if (!String.IsNullOrEmpty(udtSignature.LibraryPath))
                                            {
                                                libraryPath = String.Format("{0} {1}", udtSignature.LibraryPath, udtSignature.ObjectGuid);
                                            }
                                            else
                                            {
                                                libraryPath = udtSignature.ObjectGuid.ToString();
                                            }
                                            // Cache hit after the first element: stored relative
                                            // paths are appended to this element's name.
                                            if (fbs.ContainsKey(libraryPath))
                                            {
                                                foreach (string s in fbs[libraryPath])
                                                {
                                                    lstFunctionBlockInstancesArray.Add(String.Format("{0}.{1}", stMemberName, s));
                                                }
                                            }
                                            else
                                            {
                                                string[] fbinstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udtSignature, stMemberName, ref fbs);
                                                LList<string> fbList = new LList<string>();
                                                foreach (string fbinstance in fbinstances)
                                                {
                                                    fbList.Add(fbinstance.Remove(0, stMemberName.Length + 1));
                                                }
                                                fbs.Add(libraryPath, fbList.ToArray());
                                                lstFunctionBlockInstancesArray.AddRange(fbinstances);
                                            }
                                        }
                                        else
                                        {
                                            // Function block element listed itself, then its
                                            // contents from the cache or the walker.
                                            lstFunctionBlockInstancesArray.Add(stMemberName);
                                            string libraryPath;
                                            if (!String.IsNullOrEmpty(udtSignature.LibraryPath))
                                            {
                                                libraryPath = String.Format("{0} {1}", udtSignature.LibraryPath, udtSignature.ObjectGuid);
                                            }
                                            else
                                            {
                                                libraryPath = udtSignature.ObjectGuid.ToString();
                                            }
                                            if (fbs.ContainsKey(libraryPath))
                                            {
                                                foreach (string s in fbs[libraryPath])
                                                {
                                                    lstFunctionBlockInstancesArray.Add(String.Format("{0}.{1}", stMemberName, s));
                                                }
                                            }
                                            else
                                            {
                                                string[] fbinstances = GetFunctionBlockInstancesFB(pccscope, comcon, udtSignature, stMemberName, ref fbs);
                                                LList<string> fbList = new LList<string>();
                                                foreach (string fbinstance in fbinstances)
                                                {
                                                    fbList.Add(fbinstance.Remove(0, stMemberName.Length + 1));
                                                }
                                                fbs.Add(libraryPath, fbList.ToArray());
                                                lstFunctionBlockInstancesArray.AddRange(fbinstances);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Elements appear in index order, the last dimension varying fastest.
            return lstFunctionBlockInstancesArray.ToArray();
        }
    }
    #endregion  
    /// <summary>
    /// This class provides a method to find all function block instances.
    /// </summary>
    public class FunctionBlockInstanceFinder
    {
        /// <summary>
        /// Exactly one of PreComScope and ComCon is set by the Instance factories; the other stays
        /// null and the lookup path follows from which one it is.
        /// </summary>
        private readonly IPrecompileScope2 PreComScope;
        private readonly ICompileContext ComCon;
        /// <summary>
        /// Maps a type key to instance paths relative to an instance of that type, and lives as
        /// long as the finder. A null value marks a type whose expansion is still in progress
        /// further up the current walk.
        /// </summary>
        private readonly LDictionary<string, string[]> FBInstanceCache;

        /// <summary>
        /// Private so finders are only made through the Instance factories, each supplying one
        /// lookup source.
        /// </summary>
        private FunctionBlockInstanceFinder(IPrecompileScope2 preComScope, ICompileContext comCon)
        {
            PreComScope = preComScope;
            ComCon = comCon;
            FBInstanceCache = new LDictionary<string, string[]>();
        }

        /// <summary>
        /// Each call returns a new finder with an empty cache; reusing one finder for several
        /// variables lets later calls use cached expansions.
        /// </summary>
        public static FunctionBlockInstanceFinder Instance(IPrecompileScope2 preComScope)
        {
            return new FunctionBlockInstanceFinder(preComScope, null);
        }

        /// <summary>
        /// Finder that resolves user-defined types by signature id through the compile context
        /// only.
        /// </summary>
        public static FunctionBlockInstanceFinder Instance(ICompileContext comcon)
        {
            return new FunctionBlockInstanceFinder(null, comcon);
        }

        /// <summary>
        /// Returns every instance path under var, prefixed by stNamespace combined with var's name.
        /// The walk starts with isInsideStruct true, so a variable of function block type is listed
        /// itself. The result is the list filled in walk order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GetFunctionBlockInstances(IVariable3 var, string stNamespace)
        {
            LList<string> lstFunctionBlockInstances = new LList<string>();
            // When the finder was made from a compile context, PreComScope is null and the cast
            // yields null, which sends every lookup below to ComCon.
            GetFunctionBlockInstances(
                (PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IPrecompileScope)PreComScope,
                var.OriginalType,
                LmmUtils.CombineInstanceNames(stNamespace, var.OrgName),
                true,
                lstFunctionBlockInstances);
            return lstFunctionBlockInstances;
        }

        /// <summary>
        /// Dispatches on the type class; elementary and other type classes contribute nothing.
        /// </summary>
        private void GetFunctionBlockInstances(
            PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IPrecompileScope scope,
            IType type,
            string stNamespace,
            bool isInsideStruct,
            LList<string> lstFunctionBlockInstances)
        {
            if (type.Class == TypeClass.UserDefined)
            {
                GetFunctionBlockInstancesUserdef(scope, (IUserdefType2)type, stNamespace, isInsideStruct, lstFunctionBlockInstances);
            }
            else if (type.Class == TypeClass.Array)
            {
                GetFunctionBlockInstancesArray(scope, (IArrayType)type, stNamespace, isInsideStruct, lstFunctionBlockInstances);
            }
        }

        /// <summary>
        /// Core step shared by user-defined types and array elements: lists stNamespace itself when
        /// the signature is a function block and the context allows it, then appends the nested
        /// paths from the cache or by walking the signature's members.
        /// </summary>
        private void GetFunctionBlockInstances_Cached(
            PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IPrecompileScope scope,
            ISignature signature,
            string stNamespace,
            bool isInsideStruct,
            LList<string> lstFunctionBlockInstances)
        {
            // isInsideStruct is true at the top level and for struct members, false for function
            // block members, and passed unchanged to array elements; so a function block member of
            // a function block is not listed itself, only its contents.
            bool isStruct = signature.POUType == Operator.structdefine;
            if (!isStruct && isInsideStruct)
            {
                lstFunctionBlockInstances.Add(stNamespace);
            }

            // Type key from library path and GUID; it does not depend on the context flag.
            string usignatureId = LmmUtils.CombineInstanceNames(signature.LibraryPath, signature.ObjectGuid.ToString());
            string[] fbsList;
            if (FBInstanceCache.TryGetValue(usignatureId, out fbsList))
            {
                // A null entry means this type is already being expanded higher up in the same
                // walk; nothing is added under it, which keeps a type reached through its own
                // members from recursing without end.
                if (fbsList != null)
                {
                    foreach (string fb in fbsList)
                    {
                        lstFunctionBlockInstances.Add(LmmUtils.CombineInstanceNames(stNamespace, fb));
                    }
                    return;
                }
            }
            else
            {
                // The null placeholder goes in before the members are walked, so a nested
                // occurrence of the same type finds it.
                FBInstanceCache.Add(usignatureId, null);
                // The shared list already holds paths added by callers; cnt marks where this
                // type's paths begin.
                int cnt = lstFunctionBlockInstances.Count;
                foreach (IVariable3 variable in signature.All)
                {
                    string childName = LmmUtils.CombineInstanceNames(stNamespace, variable.OrgName);
                    // Members get isStruct as their context, not the caller's flag, so the cached
                    // result depends only on this signature; that is why the caller's flag is
                    // applied only to stNamespace itself, before the lookup.
                    GetFunctionBlockInstances(scope, variable.OriginalType, childName, isStruct, lstFunctionBlockInstances);
                }
                // Slices this type's new entries out of the shared list.
                int fbCount = lstFunctionBlockInstances.Count - cnt;
                string[] fbs = new string[fbCount];
                for (int cntFb = 0; cntFb < fbCount; cntFb++)
                {
                    // Removes stNamespace plus one separator character, e.g. stNamespace "Prog.fb"
                    // (7 characters) turns "Prog.fb.s.inner" into "s.inner" via Remove(0, 8). This
                    // assumes every child path starts with stNamespace followed by one separator,
                    // as built by CombineInstanceNames.
                    fbs[cntFb] = lstFunctionBlockInstances[cnt + cntFb].Remove(0, stNamespace.Length + 1);
                }
                // Replaces the placeholder with the finished relative paths for later hits.
                FBInstanceCache[usignatureId] = fbs;
            }
        }

        private void GetFunctionBlockInstancesUserdef(
            PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IPrecompileScope scope,
            IUserdefType2 udt,
            string stNamespace,
            bool isInsideStruct,
            LList<string> lstFunctionBlockInstances)
        {
            // scope is passed by ref and may be replaced by the scope in which the signature was
            // found; that updated scope is then used to resolve the type's members.
            var udtSignature = LookupUserdefType(ref scope, udt);
            if (udtSignature != null)
            {
                // Other user-defined kinds, and types that do not resolve, contribute nothing.
                if (udtSignature.POUType == Operator.FunctionBlockDeclaration ||
                    udtSignature.POUType == Operator.structdefine)
                {
                    GetFunctionBlockInstances_Cached(scope, udtSignature, stNamespace, isInsideStruct, lstFunctionBlockInstances);
                }
            }
        }

        private void GetFunctionBlockInstancesArray(
            PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IPrecompileScope scope,
            IArrayType array,
            string stNamespace,
            bool isInsideStruct,
            LList<string> lstFunctionBlockInstances)
        {
            // An element type that is not user-defined, including a nested array type, contributes
            // nothing.
            if (array.Base.Class != TypeClass.UserDefined)
                return;
            // The lookup may replace scope, and the replaced scope is the one used for the array
            // indices below.
            var udtSignature = LookupUserdefType(ref scope, (IUserdefType2)array.Base);
            if (udtSignature != null)
            {
                if (udtSignature.POUType == Operator.FunctionBlockDeclaration ||
                    udtSignature.POUType == Operator.structdefine)
                {
                    // Index strings for every element come from LmmUtils; a null result produces
                    // no elements.
                    var indices = LmmUtils.AllArrayIndices(array, scope);
                    if (indices != null)
                    {
                        foreach (string idx in indices)
                        {
                            // Each index string goes inside brackets, e.g. "Prog.a" and index "1"
                            // give "Prog.a[1]".
                            string childName = stNamespace + "[" + idx + "]";
                            // The caller's isInsideStruct passes through unchanged, so function
                            // block elements are listed only when the array itself sits in a
                            // context that lists instances. The first element fills the type's
                            // cache entry, and later elements re-prefix it.
                            GetFunctionBlockInstances_Cached(scope, udtSignature, childName, isInsideStruct, lstFunctionBlockInstances);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a user-defined type to its signature, by name in the precompile scope when
        /// there is one, otherwise by id in the compile context.
        /// </summary>
        private PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature LookupUserdefType(
            ref PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IPrecompileScope scope, IUserdefType2 udt)
        {
            if (scope != null)
            {
                // The out argument writes the scope that holds the signature back into the
                // caller's scope variable.
                return LmmUtils.FindSignatureAndScope(scope, udt.NameExpression, out scope);
            }
            else
            {
                // On this path scope stays null, so every later lookup in the walk also goes by
                // signature id.
                return (PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature)ComCon.GetSignatureById(udt.SignatureId);
            }
        }
    }
}
