// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type StandardDeclSpec: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The standard sections: std.Toplevel (a module meant as toplevel instance, its tasks), std.Visu (its page visualizations), std.Io, std.Parameters and std.Slots (its IOs, parameters and slots).</summary>
    public class StandardDeclSpec : IDeclSpec
    {
        public IList<ISecSpec> SecSpecs
        {
            get
            {
                return new List<ISecSpec>
                {
                    new SecSpec("Toplevel", false, null, false, new IEntrySpec[]
                    {
                        new DefSpec("GVLName", false, null, new IdDefType()),
                        new DefSpec("DefaultHome", false, null, new QIdDefType()),
                        new DefSpec("Decoupled", false, null, new BoolFlagDefType()),
                        new SecSpec("StandardTask", false, null, true, new IEntrySpec[]
                        {
                            new DefSpec("Name", true, null, new IdDefType()),
                            new DefSpec("Description", false, null, new StringLiteralDefType()),
                            new DefSpec("UpdateIOs", false, null, new BoolFlagDefType()),
                            new DefSpec("CreateIfMissing", false, null, new BoolFlagDefType()),
                            new DefSpec("ReadOnly", false, null, new BoolFlagDefType()),
                        }, CheckStandardTask),
                        new SecSpec("CustomTask", false, null, true, new IEntrySpec[]
                        {
                            new DefSpec("Priority", true, null, new LiteralDefType()),
                            new DefSpec("Interval", true, null, new TimeLiteralDefType()),
                            new DefSpec("Shared", false, null, new BoolFlagDefType()),
                            new DefSpec("UpdateIOs", false, null, new BoolFlagDefType()),
                        }, null),
                    }, null),
                    new SecSpec("Meta", false, null, false, new IEntrySpec[]
                    {
                        new DefSpec("Description", false, null, new StringLiteralDefType()),
                        new DefSpec("Category", false, null, new StringLiteralDefType()),
                        new DefSpec("InstPrefix", false, null, new IdDefType()),
                        new DefSpec("DefaultInstName", false, null, new IdDefType()),
                        new DefSpec("DisableParams", false, null, new BoolFlagDefType()),
                        new DefSpec("DisableToplevel", false, null, new BoolFlagDefType()),
                    }, null),
                    new SecSpec("Io", false, null, false, new IEntrySpec[]
                    {
                        new SecSpec("Input", false, null, true, IoEntries(), CheckTarget),
                        new SecSpec("Output", false, null, true, IoEntries(), CheckTarget),
                    }, null),
                    new SecSpec("Parameters", false, null, false, new IEntrySpec[]
                    {
                        new SecSpec("Param", false, null, true, new IEntrySpec[]
                        {
                            new DefSpec("Variable", true, null, new InstancePathDefType()),
                            new DefSpec("Default", false, null, new LiteralDefType()),
                            new DefSpec("Name", false, null, new StringLiteralDefType()),
                            new DefSpec("Description", false, null, new StringLiteralDefType()),
                            new DefSpec("Type", false, null, new IdDefType()),
                            new DefSpec("Min", false, null, new LiteralDefType()),
                            new DefSpec("Max", false, null, new LiteralDefType()),
                            new DefSpec("Group", false, null, new IdDefType()),
                            new DefSpec("GroupName", false, null, new StringLiteralDefType()),
                            new DefSpec("Modifiers", false, null, new QIdListDefType()),
                        }, CheckTarget),
                    }, null),
                    new SecSpec("Slots", false, null, false, new IEntrySpec[]
                    {
                        new SecSpec("Slot", false, null, true, new IEntrySpec[]
                        {
                            new DefSpec("Variable", true, null, new InstancePathDefType()),
                            new DefSpec("ArraySize", false, null, new InstancePathDefType()),
                            new DefSpec("Role", false, null, new StringLiteralDefType()),
                            new DefSpec("Ownership", false, null, new IdDefType()),
                            new DefSpec("Type", false, null, new QIdDefType()),
                            new DefSpec("PointerType", false, null, new QIdDefType()),
                            new DefSpec("Min", false, null, new LiteralDefType()),
                            new DefSpec("Max", false, null, new LiteralDefType()),
                            new DefSpec("InstPrefix", false, null, new IdDefType()),
                            new DefSpec("DefaultInstName", false, null, new IdDefType()),
                            new DefSpec("Modifiers", false, null, new QIdListDefType()),
                        }, CheckTarget),
                    }, null),
                    new SecSpec("InstRefs", false, null, false, new IEntrySpec[]
                    {
                        new SecSpec("InstRef", false, null, true, new IEntrySpec[]
                        {
                            new DefSpec("Variable", true, null, new InstancePathDefType()),
                            new DefSpec("ArraySize", false, null, new InstancePathDefType()),
                            new DefSpec("Type", false, null, new QIdDefType()),
                            new DefSpec("Interface", false, null, new BoolFlagDefType()),
                            new DefSpec("Description", false, null, new StringLiteralDefType()),
                            new DefSpec("Min", false, null, new LiteralDefType()),
                            new DefSpec("Max", false, null, new LiteralDefType()),
                            new DefSpec("Modifiers", false, null, new QIdListDefType()),
                        }, CheckTarget),
                    }, null),
                    new SecSpec("VarArrays", false, null, false, new IEntrySpec[]
                    {
                        new SecSpec("VarArray", false, null, true, new IEntrySpec[]
                        {
                            new DefSpec("Variable", true, null, new InstancePathDefType()),
                            new DefSpec("ArraySize", false, null, new InstancePathDefType()),
                            new DefSpec("Type", false, null, new QIdDefType()),
                            new DefSpec("InstanceName", false, null, new IdDefType()),
                        }, CheckTarget),
                    }, null),
                    new SecSpec("Proxies", false, null, false, new IEntrySpec[]
                    {
                        new SecSpec("Proxy", false, null, true, new IEntrySpec[] { new DefSpec("FB", true, null, new QIdDefType()) }, CheckTarget),
                    }, null),
                    new SecSpec("Visu", false, null, false, new IEntrySpec[] { new DefSpec("PageVisus", false, null, new QIdListDefType()) }, null),
                };
            }
        }

        /// <summary>An IO, parameter or slot is named by the section's target.</summary>
        /// <summary>The definitions of an input or output of std.Io.</summary>
        static IEntrySpec[] IoEntries()
        {
            return new IEntrySpec[]
            {
                new DefSpec("Variable", true, null, new InstancePathDefType()),
                new DefSpec("Name", false, null, new StringLiteralDefType()),
                new DefSpec("Description", false, null, new StringLiteralDefType()),
                new DefSpec("Type", false, null, new IdDefType()),
                new DefSpec("Modifiers", false, null, new QIdListDefType()),
            };
        }

        static bool CheckTarget(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if (!string.IsNullOrEmpty(sec.SecSyn.Target))
                return true;
            args.Messages.Add(new Msg(ELogSeverity.Error, string.Format("The section '{0}' needs a target (its id).", sec.SecSyn.Name), sec.SecSyn.Pos));
            return false;
        }

        /// <summary>A standard task is HIGH, MEDIUM or LOW.</summary>
        static bool CheckStandardTask(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            EStandardTask task;
            if (System.Enum.TryParse(sec.SecSyn.Target, true, out task) && task <= EStandardTask.Low && !string.IsNullOrEmpty(sec.SecSyn.Target) && !char.IsDigit(sec.SecSyn.Target[0]))
                return true;
            args.Messages.Add(new Msg(ELogSeverity.Error, string.Format("'{0}' is no standard task (HIGH, MEDIUM, LOW).", sec.SecSyn.Target), sec.SecSyn.Pos));
            return false;
        }

        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return true;
        }

        public IList<IExtensionDeclCreator> DeclCreators
        {
            get { return new List<IExtensionDeclCreator> { new VisuDeclCreator() }; }
        }
    }
}
