/*
 * Turns the typed text of a variable declaration into a value object, and turns a watched online
 * value back into IEC literal text. It also walks the object tree to find a variable's
 * application, that application's byte order and a dotted signature path. GetIECType maps a
 * lower-cased type name to a TypeClass through the static TypeNameDictionary.
 * ConvertLiteralToObject uses that class to pick between string quoting, real parsing, keeping
 * enum text and generic literal parsing. GetOnlineVarLiteral branches on the watched value and its
 * declared type, and for enums uses GetAncestorApplicationGuid and DeriveAppByteOrder to decode
 * the raw bytes.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.OnlineWrite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
	public static class OnlineCommandHelper
	{
		#region Public Method
		/// <summary>
		/// Returns null when the declaration is null, when its type name is not known, or when
		/// parsing throws FormatException. REAL text is parsed with the type as a hint, and a
		/// result typed BOOL is turned down. Text naming a value of a non-constant enum variable is
		/// returned as the string itself. Anything else goes through the generic literal parser.
		/// Example: type "STRING" and value abc become "'abc'" in HandleStrInput before parsing.
		/// </summary>
		public static object ConvertLiteralToObject(VarDeclaration var, Guid appGuid)
		{
			if (var is null)
			{
				return null;
			}
			TypeClass typeClass = GetIECType(var.Type);
			if (typeClass == TypeClass.None)
			{ return null; }
			string stValue = HandleStrInput(var.Value, typeClass);
			IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			IConverterFromIEC2 converter = conv as IConverterFromIEC2;
			// Only REAL uses the IConverterFromIEC2 overload that takes the expected type class;
			// LREAL and the other numeric types fall through to the generic path below.
			if (!(converter is null) && typeClass == TypeClass.Real)
			{
				try
				{
					converter.GetLiteralValue(stValue, out object retVal, out TypeClass resultType, typeClass);
					if (resultType == TypeClass.Bool)
					{
						return null;
					}
					return retVal;
				}
				catch (FormatException)
				{
					return null;
				}
			}
			// An enum member name such as "Red" is kept as text, because the literal parser would
			// not resolve it in this application's context.
			if (CheckStrInput(stValue, var, appGuid))
			{
				return stValue;
			}
			else
			{
				try
				{
					conv.GetLiteralValue(stValue, out object retVal, out TypeClass _);
					return retVal;
				}
				catch (FormatException)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// True only when the text is non-empty, does not start with a digit, and the variable
		/// resolves in the application to a non-constant reference whose watch type is an enum. The
		/// empty check also guards the stValue[0] index.
		/// </summary>
		private static bool CheckStrInput(string stValue, IVarDeclaration var, Guid appGuid)
		{
			if (stValue != string.Empty 
				&& !char.IsNumber(stValue[0])
				&& APEnvironment.LanguageModelMgr.GetVarReference(appGuid, var.Name) is IVarRef varref)
			{
				if (!varref.GetFlag(VarRefFlag.Constant))
				{
					if (varref.WatchExpression.Type != null && varref.WatchExpression.Type.Class == TypeClass.Enum)
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region Private Method
		/// <summary>
		/// Quotes the raw value so the literal parser sees a string literal. STRING gets single
		/// quotes and WSTRING gets double quotes, each added only on a side that lacks one, so
		/// "'abc" becomes "'abc'". An empty value returns early without masking: "''" for STRING,
		/// and "\"\"" for every other type, WSTRING included. Values of other types are not quoted
		/// before masking.
		/// </summary>
		private static string HandleStrInput(string str, TypeClass typeClass)
		{
			string formattedStr = str;
			if (typeClass == TypeClass.String)
			{
				if (str == "")
				{
					return "''";
				}
				if (!formattedStr.Trim().StartsWith("'", StringComparison.Ordinal))
				{
					formattedStr = "'" + formattedStr;
				}

				if (!formattedStr.Trim().EndsWith("'", StringComparison.Ordinal))
				{
					formattedStr += "'";
				}
			}
			else
			{
				if (str == "")
				{
					return "\"\"";
				}
				if (typeClass == TypeClass.WString)
				{
					if (!formattedStr.Trim().StartsWith("\"", StringComparison.Ordinal))
					{
						formattedStr = "\"" + formattedStr;
					}

					if (!formattedStr.Trim().EndsWith("\"", StringComparison.Ordinal))
					{
						formattedStr += "\"";
					}
				}
			}
			formattedStr = StringMaskHelper.MaskString(formattedStr, true);
			return formattedStr;
		}
		#endregion

		/// <summary>
		/// Get the literal text of the online value of a variable
		/// </summary>
		/// <param name="varWatch">Online var watch</param>
		/// <returns>Literal text of the value</returns>
		public static string GetOnlineVarLiteral(IOnlineVarRef varWatch)
		{
			// The watch expression's Type and BaseType are dereferenced below without null checks,
			// so callers must pass a fully resolved watch.
			if (varWatch is null)
			{
				return null;
			}

			IConverterToIEC4 converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Value) as IConverterToIEC4;

			// A string value on a type whose base is an integral class is read as an enum shown by
			// name, so its text comes from decoding RawValue rather than from Value.
			if (varWatch.Value is string && IsNumericIntegralType(varWatch.Expression.Type.BaseType.Class))
			{
				// Enum from raw value
				return GetEnumVarLiteral(varWatch);
			}
			else if (varWatch.Expression.Type.Class == TypeClass.String)
			{
				IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				// The value is wrapped in single quotes so GetSingleByteString gets a STRING
				// literal. If that conversion throws, the unquoted value text is returned instead.
				string formattedStr = $"'{varWatch.Value}'";
				try
				{
					formattedStr = conv.GetSingleByteString(formattedStr);
				}
				catch (FormatException)
				{
					return varWatch.Value.ToString();
				}
				return formattedStr;
			}

			// A subrange is rendered with its base type's class, so an INT subrange is formatted
			// as an INT.
			TypeClass typeClass = varWatch.Expression.Type.Class;
			if (typeClass == TypeClass.SubRange)
				typeClass = varWatch.Expression.Type.BaseType.Class;

			return converter.GetLiteralText(varWatch.Value, typeClass);
		}

		/// <summary>
		/// The application is taken from the object open in the active editor view, not from the
		/// watch itself. The result is null when no editor view is active or when the raw bytes
		/// cannot be converted to the base type.
		/// </summary>
		private static string GetEnumVarLiteral(IOnlineVarRef varWatch)
		{
			if (varWatch is null)
			{
				return null;
			}

			IEditorView currentView = APEnvironment.Engine.Frame.ActiveView as IEditorView;
			if (currentView is null)
			{
				return null;
			}
			var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(currentView.Editor.ProjectHandle, currentView.Editor.ObjectGuid);
			Guid appGuid = GetAncestorApplicationGuid(metaObj);
			ByteOrder bo = DeriveAppByteOrder(appGuid);
			if (!APEnvironment.LanguageModelMgr.CanConvertRaw(varWatch.RawValue, varWatch.Expression.Type.BaseType, appGuid, bo))
			{
				return null;
			}
			object convRes = APEnvironment.LanguageModelMgr.ConvertRaw(varWatch.RawValue, varWatch.Expression.Type.BaseType, appGuid, bo);
			return convRes?.ToString();
		}

		/// <summary>
		/// The check relies on the declaration order of TypeClass: each of the two inclusive
		/// ranges, Word..ULInt and XWord..XInt, must hold only integral classes.
		/// </summary>
		private static bool IsNumericIntegralType(TypeClass tc)
		{
			return ((tc >= TypeClass.Word && tc <= TypeClass.ULInt) ||
				(tc >= TypeClass.XWord && tc <= TypeClass.XInt));
		}

		#region Complexed Variable Helper
		/// <summary>
		/// Swapped Motorola order is chosen only when a reference compile context exists and its
		/// code generator reports Motorola order. Otherwise, including when no context is
		/// available, Intel order is used.
		/// </summary>
		public static ByteOrder DeriveAppByteOrder(Guid applicationGuid)
		{
			ICompileContext cc = ((ILanguageModelManager21)(APEnvironment.LanguageModelMgr as ILanguageModelManager22))
				.GetReferenceContextIfAvailable(applicationGuid);
			if (cc != null && cc.Codegenerator != null && cc.Codegenerator.MotorolaByteOrder)
			{
				return ByteOrder.MotorolaByteOrderSwapWords;
			}
			return ByteOrder.IntelByteOrder;
		}

		/// <summary>
		/// The starting object itself is never tested; only its ancestors are. The result is the
		/// first application found above it, or Guid.Empty if the chain ends, a parent stub is
		/// missing, or the input is null.
		/// </summary>
		public static Guid GetAncestorApplicationGuid(IMetaObjectStub metaObject)
		{
			if (metaObject is null)
			{
				return Guid.Empty;
			}
			while (metaObject.ParentObjectGuid != Guid.Empty)
			{
				metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
				if (metaObject is null)
				{
					return Guid.Empty;
				}
				Type objType = metaObject.ObjectType;
				if (typeof(IApplicationObject).IsAssignableFrom(objType))
				{
					return metaObject.ObjectGuid;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Get signature name from specified project and object guid,
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project holding the object with guid "gdObject"</param>
		/// <param name="gdObject">Guid of app or device object</param>
		/// <returns>Signature name if found, otherwise null</returns>
		private static string GetSignatureNameByObjectGuid(int nProjectHandle, Guid gdObject)
		{
			// A null result tells GetSignatureName to fall back to the object's own name.
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
			if (project is null)
			{
				return null;
			}
			// Look for signature in compile context, for device and application of the current project
			foreach (IPreCompileContext compileContext in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true))
			{
				// A context matches when its library path equals the project id. For the primary
				// project, a context with an empty library path also matches. The first context
				// that yields a signature wins.
				if (compileContext.LibraryPath == project.Id || (project.Handle == APEnvironment.Engine.Projects.PrimaryProject.Handle && compileContext.LibraryPath == ""))
				{
					var sig = compileContext.GetSignature(gdObject);
					if (sig != null)
						return sig.OrgName;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks up from the application's parent and returns the first device ancestor, or
		/// Guid.Empty. The starting stub and each parent stub are used without null checks.
		/// </summary>
		private static Guid GetDeviceObjectGuid(int nProjectHandle, Guid appObjectGuid)
		{
			var om = APEnvironment.ObjectMgr;
			IMetaObjectStub startObj = om.GetMetaObjectStub(nProjectHandle, appObjectGuid);
			while (startObj.ParentObjectGuid != Guid.Empty)
			{
				startObj = om.GetMetaObjectStub(nProjectHandle, startObj.ParentObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(startObj.ObjectType))
				{
					return startObj.ObjectGuid;
				}
			}

			return Guid.Empty;
		}
		/// <summary>
		/// Try to find the signature name for a given object.
		/// Path is made of object name and all the obj parents up to the root.
		/// If an application is meet, the path is stopped and the following parent are ignored
		/// </summary>
		/// <param name="mos">Metaobject</param>
		/// <returns>Signature name</returns>
		public static string GetSignatureName(IMetaObjectStub mos)
		{
			// Only the leaf part can come from a compile-context signature; the parent segments
			// always use plain object names.
			if (mos == null)
				throw new ArgumentNullException(nameof(mos));
			string objName = GetSignatureNameByObjectGuid(mos.ProjectHandle, mos.ObjectGuid);
			if (objName == null)
			{
				objName = mos.Name;
			}

			StringBuilder resultTemp = new(objName);
			// An application is prefixed with its device's name: "App" under device "Dev" gives
			// "Dev.App".
			if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
			{
				Guid deviceObjectGuid = GetDeviceObjectGuid(mos.ProjectHandle, mos.ObjectGuid);
				IMetaObjectStub deviceObjectMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, deviceObjectGuid);
				resultTemp.Insert(0, string.Concat(deviceObjectMetaObject.Name, "."));
			}
			else
			{
				// Any other object is prefixed with each ancestor name up to, but not including,
				// the first device or application. A POU in folder "F" under an application gives
				// "F.POU".
				while (mos.ParentObjectGuid != Guid.Empty)
				{
					mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
					if ((mos is null) || typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) ||
						typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)) { break; }
					resultTemp.Insert(0, mos.Name + ".");
				}
			}
			return resultTemp.ToString();
		}
		#endregion

		public static TypeClass GetIECType(string str)
		{
			if (str is null)
			{
				return TypeClass.None;
			}
			// The name is lower-cased with the current culture to match the lower-case keys. An
			// unknown name leaves typeClass at the default value of TypeClass.
			TypeNameDictionary.TryGetValue(str.ToLower(CultureInfo.CurrentCulture), out TypeClass typeClass);
			return typeClass;
		}

		/// <summary>
		/// Keys are lower-case type names. This table is the only source GetIECType uses to resolve
		/// a declaration's type text.
		/// </summary>
		private static Dictionary<string, TypeClass> TypeNameDictionary = new()
		{
			{ "any",              TypeClass.Any },
			{ "anybit",           TypeClass.AnyBit },
			{ "anydate",          TypeClass.AnyDate },
			{ "anyint",           TypeClass.AnyInt },
			{ "anynum",           TypeClass.AnyNum },
			{ "anyreal",          TypeClass.AnyReal },
			{ "anystring",        TypeClass.AnyString },
			{ "array",            TypeClass.Array },
			{ "bit",              TypeClass.Bit },
			{ "bitconst",         TypeClass.BitConst },
			{ "bool",             TypeClass.Bool },
			{ "byte",             TypeClass.Byte },
			{ "date",             TypeClass.Date },
			{ "dateandtime",      TypeClass.DateAndTime },
			{ "dint",             TypeClass.DInt },
			{ "dword",            TypeClass.DWord },
			{ "enum",             TypeClass.Enum },
			{ "int",              TypeClass.Int },
			{ "lazy",             TypeClass.Lazy },
			{ "ldate",            TypeClass.LDate },
			{ "ldateandtime",     TypeClass.LDateAndTime },
			{ "lint",             TypeClass.LInt },
			{ "lreal",            TypeClass.LReal },
			{ "ltime",            TypeClass.LTime },
			{ "ltimeofday",       TypeClass.LTimeOfDay },
			{ "lword",            TypeClass.LWord },
			{ "none",             TypeClass.None },
			{ "params",           TypeClass.Params },
			{ "pointer",          TypeClass.Pointer },
			{ "real",             TypeClass.Real },
			{ "reference",        TypeClass.Reference },
			{ "sint",             TypeClass.SInt },
			{ "string",           TypeClass.String },
			{ "subrange",         TypeClass.SubRange },
			{ "time",             TypeClass.Time },
			{ "timeofday",        TypeClass.TimeOfDay },
			{ "udint",            TypeClass.UDInt },
			{ "uint",             TypeClass.UInt },
			{ "ulint",            TypeClass.ULInt },
			{ "userdef",          TypeClass.UserDef },
			{ "usint",            TypeClass.USInt },
			{ "varlenarray",      TypeClass.VarLenArray },
			{ "word",             TypeClass.Word },
			{ "wstring",          TypeClass.WString },
			{ "xint",             TypeClass.XInt },
			{ "xstring",          TypeClass.XString },
			{ "xword",            TypeClass.XWord },
			{ "__vector",         TypeClass.Vector }
		};
	}
}
