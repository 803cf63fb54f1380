/*
 * Produces an indented JSON description of the scripting surface by initializing a Root model
 * built over this instance and serializing it to the caller's writer. The constructor gathers
 * filters, extra entry points, extra assemblies, a log and a script executor, which the model
 * reaches through internal members. Helpers classify types and assemblies to decide what counts as
 * exportable, and assembly results are cached per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Utilities;
using IronPython.Runtime;
using IronPython.Runtime.Types;
using Microsoft.Scripting;
using Microsoft.Scripting.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
  /// <summary>
  /// Receives each log message with its severity; the constructor wraps it in a Log.
  /// </summary>
  internal delegate void LogCallback(PELTELOR.ElreVia.Core.Messages.Severity severity, string message);

  internal sealed class DocuDumper
  {
    public DocuDumper(LogCallback logCallback,
        DriverFilter allowedDrivers, Predicate<object> allowedObjects,
        IEnumerable<KeyValuePair<string, object>> additionalEntryPoints,
        IEnumerable<Assembly> additionalAssemblies,
        IScriptExecutor4 speciallyPreparedExecutor)
    {
      // Null filters become accept-all, so later checks can call them without testing for null.
      _allowedDrivers = allowedDrivers ?? new DriverFilter(d => true);
      _allowedObjects = allowedObjects ?? (o => true);

      if (additionalEntryPoints != null)
      {
        foreach (KeyValuePair<string, object> entryPoint in additionalEntryPoints)
        {
          // Assigning through the indexer lets a repeated key overwrite the earlier value instead
          // of throwing.
          _additionalEntryPoints[entryPoint.Key] = entryPoint.Value;
        }
      }

      if (additionalAssemblies != null)
      {
        _additionalAssemblies.AddRange(additionalAssemblies);
      }

      Log = new Log(logCallback);
      // Without a supplied executor, a new one is created with the engine's default flags; either
      // way it must be a ScriptExecutor or the cast throws.
      _executor = (ScriptExecutor)(speciallyPreparedExecutor
          ?? APEnvironment.ScriptEngine.CreateScriptExecutor(
              APEnvironment.ScriptEngine.DefaultExecutorFlags, null));
      _model = new Root(this);
    }

    internal Log Log
    {
      get;
    }

    public void DumpTo(TextWriter textWriter)
    {
      // The model is filled here, just before serialization, rather than in the constructor.
      _model.Initialize();

      JsonSerializer jsonSerializer = new JsonSerializer()
      {
        Formatting = Formatting.Indented,
        NullValueHandling = NullValueHandling.Include,
        Culture = System.Globalization.CultureInfo.InvariantCulture,
        DateFormatHandling = DateFormatHandling.IsoDateFormat
      };
      // Enum values are written by name rather than by number.
      jsonSerializer.Converters.Add(new StringEnumConverter());

      // Disposing the JsonTextWriter also closes the caller's writer, because Newtonsoft closes
      // its output by default.
      using (JsonTextWriter textJsonWriter = new JsonTextWriter(textWriter))
      {
        jsonSerializer.Serialize(textJsonWriter, _model);
      }
    }

    // SYSTEM

    internal static TypeKind GetTypeKind(Type type)
    {
      // Order matters: enums are value types, so Enum is tested before ValueType, and delegates
      // are classes, so Delegate is tested before Class.
      if (type.IsEnum) { return TypeKind.Enum; }
      if (type.IsInterface) { return TypeKind.Interface; }
      if (type.IsValueType) { return TypeKind.ValueType; }
      if (typeof(Delegate).IsAssignableFrom(type)) { return TypeKind.Delegate; }
      if (type.IsClass) { return TypeKind.Class; }
      return TypeKind.Unknown;
    }

    internal AssemblyKind GetAssemblyKind(Assembly assembly)
    {
      AssemblyKind result;
      if (_assemblyTypeCache.TryGetValue(assembly, out result))
      {
        return result;
      }

      // Dynamic assemblies are reported as Unknown and are not cached.
      if (assembly.IsDynamic) { return AssemblyKind.Unknown; }

      AssemblyName name = assembly.GetName();
      if (InstallerAppDomainManager.IsProbablyFrameworkAssembly(name))
      {
        result = AssemblyKind.Framework;
      }
      else
      {
        byte[] publicKeyToken = name.GetPublicKeyToken();
        // Unsigned assemblies are split by name: for example, 'Tools.PLUGIN' ends in '.plugin'
        // when case is ignored, so it is Plugin, and any other unsigned one is Interface. Signed
        // non-framework assemblies are GAC.
        if (publicKeyToken == null || publicKeyToken.Length == 0)
        {
          if (name.Name.EndsWith(".plugin", StringComparison.OrdinalIgnoreCase))
          {
            result = AssemblyKind.Plugin;
          }
          else
          {
            result = AssemblyKind.Interface;
          }
        }
        else
        {
          result = AssemblyKind.GAC;
        }
      }

      _assemblyTypeCache[assembly] = result;
      return result;
    }

    internal bool IsExportableInterface(Type type)
    {
      // The object filter runs first, so it can reject a type even when its assembly is listed
      // below.
      if (!_allowedObjects(type))
      {
        return false;
      }

      if (GetAssemblyKind(type.Assembly) == AssemblyKind.Interface)
      {
        return true;
      }

      if (_additionalAssemblies.Contains(type.Assembly))
      {
        return true;
      }

      return false;
    }

    internal readonly Dictionary<string, object> _additionalEntryPoints = new Dictionary<string, object>();
    internal readonly HashSet<Assembly> _additionalAssemblies = new HashSet<Assembly>();

    private readonly Dictionary<Assembly, AssemblyKind> _assemblyTypeCache = new Dictionary<Assembly, AssemblyKind>();

    internal readonly DriverFilter _allowedDrivers;
    internal readonly Predicate<object> _allowedObjects;

    private Root _model;
    internal ScriptExecutor _executor;
  }
}
