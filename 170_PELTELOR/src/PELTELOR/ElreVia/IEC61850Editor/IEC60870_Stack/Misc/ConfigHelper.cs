/*
 * Opens the input assistant for choosing a variable. InvokeInputAssistant builds the assistant
 * service and a one-element category array holding a variables category, then hands them to the
 * service's Invoke with the project number, application GUID and owner window, and returns the
 * string it yields. The service and the category both come from the component manager by GUID
 * through CreateInst, so no concrete type is referenced here.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc {

  internal static class ConfigHelper {

    public static string InvokeInputAssistant(int nProj, Guid gdApp, string stCategoryName, IEnumerable<TypeClass> typeClasses, bool bIncludeParams, IWin32Window owner) {
      // The five null arguments leave those Invoke parameters unset; only the category array,
      // project, application and owner are supplied.
      return CreateInputAssistantService().Invoke(
        CreateCategories(stCategoryName, typeClasses),
        null, null, null, null, null, nProj, gdApp, owner);
    }

    private static IInputAssistantCategory[] CreateCategories(string stCategoryName, IEnumerable<TypeClass> typeClasses) {
      return new IInputAssistantCategory[] {
        CreateVarInputCategory(stCategoryName, typeClasses)
      };
    }

    public static IVariablesInputAssistantCategory CreateVarInputCategory(string stCategoryName, IEnumerable<TypeClass> typeClasses) {
      Fun.FindFirstEqIdx(TypeClass.TIME, typeClasses);
      var variablesCat = CreateInst<IVariablesInputAssistantCategory>(GUID_CATEGORY_VARIABLES);
      variablesCat.Name = stCategoryName;
      variablesCat.SetFlag(CategoryFlags.ALWAYS_USED_FB_ONLY, false);
      // The category receives its own array of the allowed type classes.
      variablesCat.typeClasses = Fun.ToArr(typeClasses);
      variablesCat.SetFlag(CategoryFlags.LOCAL, false);
      return variablesCat;
    }

    private static IInputAssistantService CreateInputAssistantService() {
      return CreateInst<IInputAssistantService>(GUID_INPUTASSISTANTSERVICE);
    }

    public readonly static Guid GUID_INPUTASSISTANTSERVICE = new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");
    public readonly static Guid GUID_CATEGORY_VARIABLES = new Guid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");
    /// <summary>
    /// The elementary type classes in one fixed list of 25 entries, from NONE through POINTER.
    /// </summary>
    public static readonly TypeClass[] PrimitiveTypeClasses = {
      TypeClass.NONE, TypeClass.BOOL, TypeClass.BYTE, TypeClass.WORD,
      TypeClass.DWORD, TypeClass.LWORD, TypeClass.SINT, TypeClass.INT,
      TypeClass.DINT, TypeClass.LINT, TypeClass.USINT, TypeClass.UINT,
      TypeClass.UDINT, TypeClass.ULINT, TypeClass.REAL, TypeClass.LREAL,
      TypeClass.ENUM, TypeClass.SUBRANGE, TypeClass.DATE, TypeClass.DATE_AND_TIME,
      TypeClass.TIME, TypeClass.TIME_OF_DAY, TypeClass.STRING, TypeClass.WSTRING,
      TypeClass.POINTER
    };

    /// <summary>
    /// Casts whatever the component manager creates for the GUID to T; a component that does not
    /// implement T makes the cast throw InvalidCastException.
    /// </summary>
    public static T CreateInst<T>(Guid gdType) {
      return (T)ComponentManager.Singleton.CreateInstance(gdType);
    }
  }

}
