/*
 * Builds and maintains the diagnostics GVLs of the active application from the diagnostic variable
 * sources registered through Add. On every WinForms idle tick it checks whether any expected
 * diagnostics GVL is missing and, if so or if NeedUpdate was called, runs Update. Update maps each
 * diagnostic kind to a GVL name, gathers that kind's variables from all sources, creates missing
 * GVLs and rewrites each GVL's whole text with aligned declarations. Which GVL names are expected
 * depends on a project option for separated diagnostics, on an existing Module_Diagnostics GVL and
 * on target settings.
 */
namespace Protocols.Diagnostic
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Windows.Forms;

  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Device;
  using PELTELOR.ElreVia.Core.Messages;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Options;
  using PELTELOR.ElreVia.GVLObject;
  using PELTELOR.ElreVia.UserManagement;
  using PELTELOR.ElreVia.VarDeclObject;
  using CodeBase.Helper;
  using CodeBase.Messages;
  using Message = CodeBase.Messages.Message;
  using NetExtensions;

  [TypeGuid(StoreDiagnosticVariableGuidValue)]
  [SystemInterface("Protocols.Diagnostic.IStoreDiagnosticVariable")]
  [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible.")]
  public class StoreDiagnosticVariable : IStoreDiagnosticVariable
  {
    private const string StoreDiagnosticVariableGuidValue = "{05d1bc0e-eafc-4b2c-9c59-f13f888478a8}";
    /// <summary>
    /// Name of the bool value under the project option subkey named by the class GUID;
    /// SetIsSeparateDiagnosticVariablesToProject writes it and IsSeparateDiagnosticVariablesFrom
    /// reads it.
    /// </summary>
    private const string SeparateDiagnosticVariablesValueName = "IsSeparateDiagnosticVariables";
    /// <summary>
    /// The kinds Update asks every source for, in this order.
    /// </summary>
    private static readonly IList<DiagnosticKind> DiagnosticKinds = new[]
    {
      DiagnosticKind.System,
      DiagnosticKind.Module,
      DiagnosticKind.Client,
      DiagnosticKind.Server,
    };

    // This regex is used to trim the starting "GVLName." prefix from variables
    // stored into a GVL.
    private readonly Regex _expectedVariableName = new Regex(
      @"(?<GVL>[\w]+)\.(?<Variable>[\w]+)",
      RegexOptions.IgnoreCase);

    /// <summary>
    /// Sources in registration order; Add keeps out entries already contained.
    /// </summary>
    private List<IDiagnosticVariable> _diagnosticVariableList;
    /// <summary>
    /// Pending-update flag: NeedUpdate sets it, the idle handler also sets it when an expected GVL
    /// is missing, and the idle handler clears it after calling Update.
    /// </summary>
    [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
    private bool _isNeedUpdate;
    /// <summary>
    /// Guard against nested Update calls; it is reset in finally so an exception does not leave
    /// updates blocked.
    /// </summary>
    private bool _isUpdating;

    public StoreDiagnosticVariable()
    {
      this._diagnosticVariableList = new List<IDiagnosticVariable>();
      // Checks therefore run on the UI thread whenever the application goes idle.
      Application.Idle += this.OnApplicationIdle;
    }

    public string[] GetDiagnosticVariablesGvlNamesFrom(IMetaObjectStub referenceStub)
    {
      // Materialized so the yield-based enumeration runs once per call.
      string[] names = this.EnumerateDiagnosticVariablesGvlNamesFrom(referenceStub).ToArray();
      return names;
    }

    private IEnumerable<string> EnumerateDiagnosticVariablesGvlNamesFrom(IMetaObjectStub referenceStub)
    {
      IMetaObjectStub targetStub = CodeObject.Finder.GetPlcDeviceFrom(referenceStub);
      IDeviceIdentification targetDeviceIdentification = CodeObject.Devicer.GetDeviceIdentification(referenceStub);

      // Order matters because callers take the first or last name: System_Diagnostics can only be
      // first and Diagnostics is always last.
      if (this.IsSeparateDiagnosticVariablesFrom(targetStub))
      {
        yield return "System_Diagnostics";
      }

      // Module_Diagnostics is expected if that GVL already exists, if the device identification is
      // unknown, or if the target settings ask for it.
      if (GetDiagnosticGvlGuidFrom(referenceStub, "Module_Diagnostics") != Guid.Empty
          || targetDeviceIdentification == null
          || LocalTargetSettings.ShouldInstallGvlModuleDiagnostics(targetDeviceIdentification))
      {
        yield return "Module_Diagnostics";
      }

      yield return "Diagnostics";
    }

    public string GetDiagnosticVariableGvlNameFrom(IMetaObjectStub referenceStub, DiagnosticKind diagnosticKind)
    {
      IMetaObjectStub targetStub = CodeObject.Finder.GetPlcDeviceFrom(referenceStub);

      bool isSystemDiagnostic = this.IsSystemDiagnostic(targetStub, diagnosticKind);
      string[] diagnosticVariablesGvlNames = this.GetDiagnosticVariablesGvlNamesFrom(targetStub);
      // System kinds take the first name and others the last, e.g. with System_Diagnostics,
      // Module_Diagnostics and Diagnostics a Client variable goes to System_Diagnostics and a
      // Module variable to Diagnostics; with only Diagnostics every kind lands there.
      string name = isSystemDiagnostic ? diagnosticVariablesGvlNames.FirstOrDefault() : diagnosticVariablesGvlNames.LastOrDefault();

      return name;
    }

    public bool IsSeparateDiagnosticVariablesFrom(IMetaObjectStub referenceStub)
    {
      IDeviceIdentification targetDeviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom(referenceStub);

      // Fails loudly because the default below needs the target identification.
      if (targetDeviceIdentification == null)
      {
        throw new InvalidOperationException("There is no target device available.");
      }

      IOptionKey settings = SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).OpenSubKey(StoreDiagnosticVariableGuidValue);

      // A stored bool in the project options overrides the default, and the type check keeps the
      // cast below from failing on a value of another type.
      if (settings != null && settings.HasValue(SeparateDiagnosticVariablesValueName, typeof(bool)))
      {
        var result = settings[SeparateDiagnosticVariablesValueName];
        return (bool)result;
      }

      // Without a stored value, separation applies only when the target matches and the
      // old-project check also holds.
      return Protocols.AP.SeparatedDiagnosticVariable.IsMatch(targetDeviceIdentification)
             && Protocols.AP.SeparatedDiagnosticVariable.IsOldProjectsSeparatedDiagnosticVariable();
    }

    public void Add(IDiagnosticVariable diagnosticVariable)
    {
      if (!this._diagnosticVariableList.Contains(diagnosticVariable))
      {
        this._diagnosticVariableList.Add(diagnosticVariable);
      }
    }

    [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
    public void NeedUpdate()
    {
      this._isNeedUpdate = true;
    }

    [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
    public void Update()
    {
      if( this._isUpdating)
      {
        return;
      }

      IMetaObjectStub appStub = CodeObject.Finder.GetActiveApplication();

      // With no active application there is nothing to update.
      if( appStub == null)
      {
        return;
      }

      try
      {
        this._isUpdating = true;

        int projectHandle = appStub.ProjectHandle;
        Guid applicationGuid = appStub.ObjectGuid;

        // True if any setting for the project is supported, false for an empty list, so projects
        // without supported diagnostics skip all GVL work.
        bool diagnosticProviderNeedUpdate =
          Protocols.AP.GetDiagnosticVariableSettingsByProject(projectHandle).Aggregate(
            false,
            (a, s) => a || s.IsSupported);

        if (!diagnosticProviderNeedUpdate)
        {
          return;
        }

        var infos = new Dictionary<string, List<IVarDeclaration>>();

        IMetaObjectStub targetStub = CodeObject.Finder.GetPlcDeviceFrom(appStub);

        // Kinds that resolve to the same GVL name have their variables collected under one key, so
        // each GVL is written once with all of them.
        foreach (DiagnosticKind diagnosticKind in DiagnosticKinds)
        {
          string diagnosticGvlName = this.GetDiagnosticVariableGvlNameFrom(targetStub, diagnosticKind);
          IEnumerable<IVarDeclaration> variables = this.GetVariables(targetStub, diagnosticKind, diagnosticGvlName);
          infos.GetValueOrNew(diagnosticGvlName).AddRange(variables);
        }

        foreach (var keyValue in infos)
        {
          string gvlName = keyValue.Key;
          List<IVarDeclaration> variables = keyValue.Value;

          // Looks the GVL up by name under the application and creates it only when missing.
          Guid diagnosticGvGuid = GetOrCreateDiagnosticGvlGuid(appStub, gvlName);

          // Replaces the GVL's whole text, so variables no source returns any more disappear from
          // it.
          this.SetGvlContent(projectHandle, diagnosticGvGuid, GetVariablesOrdered(variables));
        }
      }
      catch (PermissionNotGrantedException)
      {
        // A missing permission is reported as an error compilation message on the application
        // instead of being thrown.
        Message message = new Message(appStub.ProjectHandle, appStub.ObjectGuid,
                                      string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.MetaObjectExtension_PermissionNotGrantedException, "GVL"),
                                      Severity.Error, true);
        CompilationMessageStore.AddMessage(message);
      }
      finally
      {
        this._isUpdating = false;
      }
    }

    public bool IsGvlDiagnosticVariable(IMetaObjectStub mos)
    {
      // Only GVL objects count, and only when their name is one of the names expected for that
      // object's PLC.
      if (typeof(IGVLObject).IsAssignableFrom(mos.ObjectType))
      {
        string[] gvlNames = this.GetDiagnosticVariablesGvlNamesFrom(mos);
        return gvlNames.Contains(mos.Name);
      }

      return false;
    }

    [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
    public void SetIsSeparateDiagnosticVariablesToProject(bool value)
    {
      // CreateSubKey rather than OpenSubKey, so writing works even before the subkey exists.
      SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(StoreDiagnosticVariableGuidValue)[SeparateDiagnosticVariablesValueName] = value;
    }

    private bool IsSystemDiagnostic(IMetaObjectStub targetStub, DiagnosticKind diagnosticKind)
    {
      // Client and System go to the system GVL, Module never does, Server depends on the server
      // providers, and any other value throws.
      switch (diagnosticKind)
      {
        case DiagnosticKind.Client:
        case DiagnosticKind.System:
          return true;
        case DiagnosticKind.Module:
          return false;
        case DiagnosticKind.Server:
          return this.IsServerSystemDiagnostic(targetStub);
        default:
          throw new InvalidOperationException($"Unexpected diagnostic kind '{diagnosticKind}'");
      }
    }

    private bool IsServerSystemDiagnostic(IMetaObjectStub targetStub)
    {
      var serverDiagnosticProviders = Protocols.AP.CreateServerDiagnosticProviders();

      // True if any provider reports system diagnostics for the target; no providers gives false.
      bool isSystemDiagnostic = serverDiagnosticProviders
                               .Where(p => p.IsSystemDiagnostic(targetStub))
                               .Any();

      return isSystemDiagnostic;
    }

    private static Guid GetOrCreateDiagnosticGvlGuid(IMetaObjectStub appStub, string name)
    {
      var id = GetDiagnosticGvlGuidFrom(appStub, name);
      if (id != Guid.Empty)
      {
        return id;
      }

      IGVLObject gvlObject = GvlHelper.CreateGvl(appStub.ProjectHandle, appStub.ObjectGuid, name);
      return gvlObject.MetaObject.ObjectGuid;
    }

    private static Guid GetDiagnosticGvlGuidFrom(IMetaObjectStub referenceStub, string name)
    {
      IMetaObjectStub gvlStub = CodeObject.Finder.GetGvlFrom(referenceStub, name);

      if (gvlStub == null)
      {
        return Guid.Empty;
      }

      return gvlStub.ObjectGuid;
    }

    private static IEnumerable<IVarDeclaration> GetVariablesOrdered(IEnumerable<IVarDeclaration> variables)
    {
      // Null and empty addresses sort before others, so addressless variables come first, then
      // ties break by name and type.
      return variables.OrderBy(var => var.Address).ThenBy(var => var.Name).ThenBy(var => var.Type);
    }

    private void SetGvlContent(int projectHandle, Guid objectGuid, IEnumerable<IVarDeclaration> variables)
    {
      // First pass measures names with the GVL prefix stripped as in the second pass, keeping
      // addressed and addressless widths apart so both layouts can share one colon column.
      int maxNameLength = 0;
      int maxNameLengthWithoutAddress = 0;
      int maxAddressLength = 0;

      var vars = variables.ToArray();

      foreach (IVarDeclaration v in vars)
      {
        string n = v.Name;
        Match m = this._expectedVariableName.Match(n);

        if (m.Success)
        {
          // The regex is unanchored and keeps the part after the first dot, e.g.
          // Diagnostics.ModuleState becomes ModuleState.
          n = m.Groups["Variable"].ToString();
        }

        if (string.IsNullOrEmpty(v.Address))
        {
          maxNameLengthWithoutAddress = Math.Max(maxNameLengthWithoutAddress, n.Length);
        }
        else
        {
          maxNameLength = Math.Max(maxNameLength, n.Length);
          maxAddressLength = Math.Max(maxAddressLength, v.Address.Length);
        }
      }

      // Worked example: addressed names up to 10 and addresses up to 8 give 10 + 4 + 8 = 22; with
      // addressless names up to 15, the addressless lines pad 7 and addressed lines pad 0.
      int maxVariableLength = maxNameLength + " AT ".Length + maxAddressLength;
      int differenceInNameLength = Math.Max(0, maxVariableLength - maxNameLengthWithoutAddress);
      int maxStartIndexOfType = Math.Max(0, maxNameLengthWithoutAddress - maxVariableLength);

      // Argument 3 is an empty string padded to a computed width, so in the example both formats
      // put the colon 23 characters after the tab.
      string formatForVarWithAddress = string.Join(string.Empty, "\t{0,-", maxNameLength, "} AT {1,-", maxAddressLength, "} {3,", maxStartIndexOfType, "}: {2};\n");

      string formatForVarWithoutAddress = string.Join(string.Empty, "\t{0,-", maxNameLengthWithoutAddress, "} {3,", differenceInNameLength, "}: {2};\n");

      StringBuilder text = new StringBuilder();

      text.AppendLine("VAR_GLOBAL");

      foreach (IVarDeclaration var in vars)
      {
        string format = string.IsNullOrEmpty(var.Address) ? formatForVarWithoutAddress : formatForVarWithAddress;

        string n = var.Name;

        Match m = this._expectedVariableName.Match(n);

        if (m.Success)
        {
          n = m.Groups["Variable"].ToString();
        }

        // Uses the declaration's own comment when it is a GvlVarDeclaration with a non-null
        // comment, otherwise writes a generic one from the stripped name.
        string comment = (var as CodeBase.Gvl.GvlVarDeclaration)?.Comment ?? string.Format(CultureInfo.InvariantCulture, "{0} diagnostics variable", n);

        text.AppendFormat(CultureInfo.InvariantCulture, "\t//{0}\n", comment);

        text.AppendFormat(CultureInfo.InvariantCulture, format, n, var.Address, var.Type, string.Empty);
      }

      text.AppendLine("END_VAR");

      // Passes callbacks that suspend and resume modification prevention for this GVL's GUID.
      GvlHelper.UpdateGvlContent(projectHandle, objectGuid, text.ToString(),
        () => Protocols.AP.PreventObjectModification.Suspend(objectGuid),
        () => Protocols.AP.PreventObjectModification.Resume(objectGuid));
    }

    private void OnApplicationIdle(object sender, EventArgs e)
    {
      IMetaObjectStub appStub = CodeObject.Finder.GetActiveApplication();

      if (appStub != null)
      {
        int projectHandle = appStub.ProjectHandle;

        // Yields true for each expected GVL name that has no GVL yet, e.g. Module_Diagnostics
        // expected but absent.
        var diagnosticVariablesNeedUpdate =
        this.GetDiagnosticVariablesGvlNamesFrom(appStub)
            .Select(diagGvlName => new { diagGvlName, diagGvlGuid = GetDiagnosticGvlGuidFrom(appStub, diagGvlName) })
            .Select(a => a.diagGvlGuid == Guid.Empty);

        // True if any expected GVL is missing; an empty sequence gives false.
        bool diagnosticVariablesNeededUpdate =
          diagnosticVariablesNeedUpdate.Aggregate(false, (accumulate, source) => accumulate || source);

        // OR keeps a pending NeedUpdate request even when every GVL exists.
        this._isNeedUpdate |= diagnosticVariablesNeededUpdate;

        if (this._isNeedUpdate)
        {
          this.Update();

          // Cleared even when Update returned early, so a skipped request waits for the next
          // NeedUpdate or missing GVL.
          this._isNeedUpdate = false;
        }
      }
    }

    private IEnumerable<IVarDeclaration> GetVariables(IMetaObjectStub targetStub, DiagnosticKind diagnosticKind, string gvlName)
    {
      // Concatenates every source's variables for this kind and GVL, in registration order.
      return this._diagnosticVariableList.SelectMany(list => list.GetVariables(targetStub, diagnosticKind, gvlName));
    }
  }
}
