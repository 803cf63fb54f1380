#define CODE_ANALYSIS

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.TestDrvDebugging.Properties
{
    /// <summary>Strongly typed resource class for looking up localized strings</summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.TestDrvDebugging.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ApplicationDoesNotExist
        {
            get { return ResourceManager.GetString("ApplicationDoesNotExist", resourceCulture); }
        }

        internal static string ApplicationRequired
        {
            get { return ResourceManager.GetString("ApplicationRequired", resourceCulture); }
        }

        internal static string ApplicationStateNotReached
        {
            get { return ResourceManager.GetString("ApplicationStateNotReached", resourceCulture); }
        }

        internal static string BreatpointDoesNotExist
        {
            get { return ResourceManager.GetString("BreatpointDoesNotExist", resourceCulture); }
        }

        internal static string CannotPickCurrentStatement
        {
            get { return ResourceManager.GetString("CannotPickCurrentStatement", resourceCulture); }
        }

        internal static string ConfigurationEntryMustBeBoolean
        {
            get { return ResourceManager.GetString("ConfigurationEntryMustBeBoolean", resourceCulture); }
        }

        internal static string ConfigurationEntryMustBeEnum
        {
            get { return ResourceManager.GetString("ConfigurationEntryMustBeEnum", resourceCulture); }
        }

        internal static string ConfigurationEntryMustBeGuid
        {
            get { return ResourceManager.GetString("ConfigurationEntryMustBeGuid", resourceCulture); }
        }

        internal static string ConfigurationEntryMustBeInt
        {
            get { return ResourceManager.GetString("ConfigurationEntryMustBeInt", resourceCulture); }
        }

        internal static string ConfigurationEntryMustBeLong
        {
            get { return ResourceManager.GetString("ConfigurationEntryMustBeLong", resourceCulture); }
        }

        internal static string ConfigurationEntryRequired
        {
            get { return ResourceManager.GetString("ConfigurationEntryRequired", resourceCulture); }
        }

        internal static string CouldNotObtainCurrentStatement
        {
            get { return ResourceManager.GetString("CouldNotObtainCurrentStatement", resourceCulture); }
        }

        internal static string CurrentCallstack_0
        {
            get { return ResourceManager.GetString("CurrentCallstack_0", resourceCulture); }
        }

        internal static string CurrentStatement
        {
            get { return ResourceManager.GetString("CurrentStatement", resourceCulture); }
        }

        internal static string CurrentStatementMismatch
        {
            get { return ResourceManager.GetString("CurrentStatementMismatch", resourceCulture); }
        }

        internal static string DeleteAllBreakpoints
        {
            get { return ResourceManager.GetString("DeleteAllBreakpoints", resourceCulture); }
        }

        internal static string DeleteBreakpoint
        {
            get { return ResourceManager.GetString("DeleteBreakpoint", resourceCulture); }
        }

        internal static string DisableAllBreakpoints
        {
            get { return ResourceManager.GetString("DisableAllBreakpoints", resourceCulture); }
        }

        internal static string DisableBreakpoint
        {
            get { return ResourceManager.GetString("DisableBreakpoint", resourceCulture); }
        }

        internal static string EnableAllBreakpoints
        {
            get { return ResourceManager.GetString("EnableAllBreakpoints", resourceCulture); }
        }

        internal static string EnableBreakpoint
        {
            get { return ResourceManager.GetString("EnableBreakpoint", resourceCulture); }
        }

        internal static string FullNameRequired
        {
            get { return ResourceManager.GetString("FullNameRequired", resourceCulture); }
        }

        internal static string HitCountInvalid
        {
            get { return ResourceManager.GetString("HitCountInvalid", resourceCulture); }
        }

        internal static string HitCountRequired
        {
            get { return ResourceManager.GetString("HitCountRequired", resourceCulture); }
        }

        internal static string InstancePathRequired
        {
            get { return ResourceManager.GetString("InstancePathRequired", resourceCulture); }
        }

        internal static string LibraryNotLoaded
        {
            get { return ResourceManager.GetString("LibraryNotLoaded", resourceCulture); }
        }

        internal static string NamespaceGuidInvalid
        {
            get { return ResourceManager.GetString("NamespaceGuidInvalid", resourceCulture); }
        }

        internal static string NamespaceGuidRequired
        {
            get { return ResourceManager.GetString("NamespaceGuidRequired", resourceCulture); }
        }

        internal static string NewBreakpoint
        {
            get { return ResourceManager.GetString("NewBreakpoint", resourceCulture); }
        }

        internal static string NoApplicationPresent
        {
            get { return ResourceManager.GetString("NoApplicationPresent", resourceCulture); }
        }

        internal static string NoPrimaryProjectAvailable
        {
            get { return ResourceManager.GetString("NoPrimaryProjectAvailable", resourceCulture); }
        }

        internal static string ObjectDoesNotExist
        {
            get { return ResourceManager.GetString("ObjectDoesNotExist", resourceCulture); }
        }

        internal static string OnlineApplicationDoesNotExist
        {
            get { return ResourceManager.GetString("OnlineApplicationDoesNotExist", resourceCulture); }
        }

        internal static string PositionInvalid
        {
            get { return ResourceManager.GetString("PositionInvalid", resourceCulture); }
        }

        internal static string PositionRequired
        {
            get { return ResourceManager.GetString("PositionRequired", resourceCulture); }
        }

        internal static string ProjectRequired
        {
            get { return ResourceManager.GetString("ProjectRequired", resourceCulture); }
        }

        internal static string SingleCycle
        {
            get { return ResourceManager.GetString("SingleCycle", resourceCulture); }
        }

        internal static string StepInto
        {
            get { return ResourceManager.GetString("StepInto", resourceCulture); }
        }

        internal static string StepOut
        {
            get { return ResourceManager.GetString("StepOut", resourceCulture); }
        }

        internal static string StepOver
        {
            get { return ResourceManager.GetString("StepOver", resourceCulture); }
        }

        internal static string TaskRequired
        {
            get { return ResourceManager.GetString("TaskRequired", resourceCulture); }
        }

        internal static string TasksRequired
        {
            get { return ResourceManager.GetString("TasksRequired", resourceCulture); }
        }

        internal static string TestRunnerDescription
        {
            get { return ResourceManager.GetString("TestRunnerDescription", resourceCulture); }
        }

        internal static string UnknownCommand
        {
            get { return ResourceManager.GetString("UnknownCommand", resourceCulture); }
        }

        internal static string UnknownPosition
        {
            get { return ResourceManager.GetString("UnknownPosition", resourceCulture); }
        }

        internal static string UnsupportedOperation_0
        {
            get { return ResourceManager.GetString("UnsupportedOperation_0", resourceCulture); }
        }
    }
}
