/*
 * Declares the shared id contract and the serializable enums that label visibility, type, assembly
 * and entry point kinds; each enum's first member, Unknown, is its default zero value.
 */
using System;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
  internal interface IHaveUniqueId
  {
    string Id
    {
      get;
    }
  }
}

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
  [Serializable]
  public enum ExplicitVisibility
  {
    Unknown,
    IncludeIntoScriptDocu,
    HideFromScriptDocu
  }

  [Serializable]
  public enum TypeKind
  {
    Unknown,
    Interface,
    Class,
    ValueType,
    Enum,
    Delegate,
  }

  [Serializable]
  public enum AssemblyKind
  {
    Unknown,
    Interface,
    Plugin,
    Framework,
    GAC,
  }

  [Serializable]
  public enum EntryPointKind
  {
    Unknown,
    Instance,
    Type,
    Enum,
    Function,
  }
}
