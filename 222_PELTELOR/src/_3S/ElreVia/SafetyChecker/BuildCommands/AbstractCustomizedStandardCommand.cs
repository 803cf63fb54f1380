/*
 * Customizations that stand in for standard active-application commands, each naming the command
 * it replaces through OriginalCommandGuid. A base class forwards each of its members to the
 * original command, and subclasses override only the enabled state or batch execution. The build
 * customization runs the original build and then, if the primary project's active application is
 * both a safety application object and a safety code provider, reads its safety code and passes it
 * to a code checker. It also sends online help for safety applications to a fixed topic. The
 * rebuild, generate-code, hex-file and ExtLibM4 customizations disable the original command while
 * a safety application is active.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SafetyChecker.BuildCommands
{
    #region internal class AbstractCustomizedStandardCommand ................
    /// <summary>
    /// Every member receives the original command and delegates to it unchanged; only GetEnabled
    /// and ExecuteBatch are virtual, so those are the two points where subclasses change behavior.
    /// </summary>
    internal abstract class AbstractCustomizedStandardCommand
    {
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }

        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public virtual bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        public virtual void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }
    }
    #endregion


    #region internal class SafetyCustomizedBuildActiveAppCommand ...................
    [TypeGuid("{EF2C259C-8573-4401-9798-BB968B12C6B3}")]
    internal class SafetyCustomizedBuildActiveAppCommand : AbstractCustomizedStandardCommand, ICustomizedStandardCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {
        #region Constants .......................................................
        /// <summary>
        /// GUID of the original build command; returned by OriginalCommandGuid and used to look
        /// that command up for its help URL.
        /// </summary>
        private static readonly Guid CMDGUID_ACTAPP_BUILD = new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}");
        /// <summary>
        /// Help topic returned instead of the original command's help when the active application
        /// is a safety application object.
        /// </summary>
        private static readonly string CMD_BUILD = "ELREVIA_Safety.chm::/sil3_online_build.htm";
        #endregion

        #region ICustomizedStandardCommand Members
        public Guid OriginalCommandGuid
        {
            get { return CMDGUID_ACTAPP_BUILD; }
        }
        #endregion

        #region AbstractCustomizedStandardCommand Members
        /// <summary>
        /// The original build always runs first; the safety check follows it regardless of outcome,
        /// as ExecuteBatch returns nothing to inspect.
        /// </summary>
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);

            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            // With no primary project there is no application to check, and the original build has
            // already run.
            if (proj == null)
            {
                return;
            }
            Guid applicationGuid = proj.ActiveApplication;
            // Guid.Empty means no application is active, so no safety check is done.
            if (applicationGuid != Guid.Empty)
            {
                // Only the stub's ObjectType is tested here; the object itself is fetched with
                // GetObjectToRead after both type checks pass.
                IMetaObjectStub applicationObj = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, applicationGuid);
                if (typeof(ISafetyApplicationObject).IsAssignableFrom(applicationObj.ObjectType))
                {
                    // Both interfaces are required: a type implementing only one of them is
                    // skipped without checking.
                    if (typeof(ISafetyCodeProvider).IsAssignableFrom(applicationObj.ObjectType))
                    {
                        ISafetyCodeProvider applObj = (ISafetyCodeProvider)APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, applicationGuid).Object;
                        byte[] safetyCodeData = null; uint safetyCodeSize = 0; IApplicationPositions appPos = null;
                        // GetSafetyCode fills the three ref locals, which start as null, 0 and
                        // null.
                        applObj.GetSafetyCode(ref safetyCodeData, ref safetyCodeSize, ref appPos);
                        // A new CheckerService is made for each build; it receives the code bytes,
                        // their size and the application positions, and reports success plus CRC
                        // extension elements through out.
                        ICheckerService checkerService = new CheckerService();
                        byte[] crcExtElements;
                        bool successed = checkerService.CheckApplicationCode(safetyCodeData, safetyCodeSize, appPos, out crcExtElements);
                    }
                }
            }
        }
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members ...........................
        public string GetOnlineHelpKeyword()
        {
            // Dummy
            string strUrl = null;
            return strUrl;
        }

        /// <summary>
        /// Returns the fixed safety topic when the active application is a safety application
        /// object, otherwise whatever help the original build command yields, which may be an empty
        /// string.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            // Short-circuit evaluation keeps ActiveApplication from being read on a null project.
            if (proj != null && proj.ActiveApplication != Guid.Empty)
            {
                Guid applicationGuid = proj.ActiveApplication;
                IMetaObjectStub applicationObj = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, applicationGuid);
                if (typeof(ISafetyApplicationObject).IsAssignableFrom(applicationObj.ObjectType))
                {
                    return CMD_BUILD;
                }
            }
            return GetOriginalCommandOnlineHelpUrl(this.OriginalCommandGuid);
        }

        /// <summary>
        /// Looks up the original command through the command manager and tries three sources in
        /// order: its own GetOnlineHelpUrl if it implements IHasAssociatedOnlineHelpTopic, then a
        /// topic attribute on its type, then a default-topic attribute on its assembly. A missing
        /// command or no source gives string.Empty.
        /// </summary>
        private static string GetOriginalCommandOnlineHelpUrl(Guid originalCmdGuid)
        {
            ICommand originalCmd = APEnvironment.Engine.CommandManager.GetCommand(originalCmdGuid);
            if (originalCmd != null && originalCmd is IHasAssociatedOnlineHelpTopic)
            {
                return ((IHasAssociatedOnlineHelpTopic)originalCmd).GetOnlineHelpUrl();
            }
            else if (originalCmd != null)
            {
                // Passing true also searches the base classes of the command's type.
                object[] objAttributes = originalCmd.GetType().GetCustomAttributes(typeof(AssociatedOnlineHelpTopicAttribute), true);
                if (objAttributes != null && objAttributes.Length > 0)
                {
                    if (objAttributes.Length == 1)
                    {
                        return ((AssociatedOnlineHelpTopicAttribute)objAttributes[0]).Url;
                    }
                    else
                    {
                        // GetCustomAttributes was filtered by type, so the first element already
                        // matches and this loop returns the same URL the single-element branch
                        // would.
                        foreach (object objAttrib in objAttributes)
                        {
                            if (objAttrib is AssociatedOnlineHelpTopicAttribute)
                            {
                                return ((AssociatedOnlineHelpTopicAttribute)objAttrib).Url;
                            }
                        }
                    }
                }
                // Reached only when the type has no topic attribute; the first assembly-level
                // default topic is used.
                objAttributes = originalCmd.GetType().Assembly.GetCustomAttributes(typeof(AssociatedOnlineHelpDefaultTopicAttribute), true);
                if (objAttributes != null && objAttributes.Length > 0)
                {
                    return ((AssociatedOnlineHelpDefaultTopicAttribute)objAttributes[0]).Url;
                }
            }
            return string.Empty;
        }
        #endregion

    }
    #endregion

    #region internal class AbstractDisableIfSafetyAppActive ..................
    /// <summary>
    /// Base for customizations that keep everything from the original command except its enabled
    /// state.
    /// </summary>
    internal abstract class AbstractDisableIfSafetyAppActive : AbstractCustomizedStandardCommand
    {
        #region AbstractCustomizedStandardCommand Members ........................
        /// <summary>
        /// Returns false when the active application's type implements ISafetyApplicationObject or
        /// ISafetyCodeProvider; either alone suffices, whereas the build customization needs both.
        /// With no project or no active application, the original command's Enabled is passed
        /// through.
        /// </summary>
        public override bool GetEnabled(ICommand originalCommand)
        {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
            {
                return base.GetEnabled(originalCommand);
            }
            Guid applicationGuid = proj.ActiveApplication;
            if (applicationGuid != Guid.Empty)
            {
                IMetaObjectStub applicationObj = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, applicationGuid);
                if (typeof(ISafetyApplicationObject).IsAssignableFrom(applicationObj.ObjectType))
                {
                    // originaler Befehl muß deaktiviert werden
                    return false;
                }
                else if (typeof(ISafetyCodeProvider).IsAssignableFrom(applicationObj.ObjectType))
                {
                    // originaler Befehl muß deaktiviert werden
                    return false;
                }
            }
            return base.GetEnabled(originalCommand);
        }
        #endregion

    }
    #endregion

    #region internal class SafetyDisabledRebuildActiveAppCommand ...................
    /// <summary>
    /// Only supplies the GUID of the original rebuild command; the disabling comes from the base
    /// class.
    /// </summary>
    [TypeGuid("{D5488DF3-45A9-4f3b-851C-2745FC90364B}")]
    internal class SafetyDisabledRebuildActiveAppCommand : AbstractDisableIfSafetyAppActive, ICustomizedStandardCommand, IIsTightCommandCustomization
    {
        #region Constants .......................................................
        private static readonly Guid CMDGUID_ACTAPP_REBUILD = new Guid("{50dc8f97-9e21-4b15-a504-ea2549ab61e0}");
        #endregion

        #region ICustomizedStandardCommand Members
        public Guid OriginalCommandGuid
        {
            get { return CMDGUID_ACTAPP_REBUILD; }
        }
        #endregion
    }
    #endregion

    #region internal class SafetyDisabledGenerateCodeForActiveApplicationCommand ...................
    /// <summary>
    /// Only supplies the GUID of the original generate-code command; the base class decides when it
    /// is disabled.
    /// </summary>
    [TypeGuid("{AB5B1EB7-CB9D-406a-811E-20C1301374F8}")]
    internal class SafetyDisabledGenerateCodeForActiveApplicationCommand : AbstractDisableIfSafetyAppActive, ICustomizedStandardCommand, IIsTightCommandCustomization
    {
        #region Constants .......................................................
        private static readonly Guid CMDGUID_ACTAPP_GENERATE_CODE = new Guid("{095EB048-7E69-4a49-8C7C-3B3EFB494BC5}");
        #endregion

        #region ICustomizedStandardCommand Members
        public Guid OriginalCommandGuid
        {
            get { return CMDGUID_ACTAPP_GENERATE_CODE; }
        }
        #endregion
    }
    #endregion

    #region internal class SafetyDisabledGenerateHexFileForActiveApplicationCommand ...................
    /// <summary>
    /// Only supplies the GUID of the original hex-file command; the base class decides when it is
    /// disabled.
    /// </summary>
    [TypeGuid("{C3B34B42-6AFC-4073-B5CE-BAB560E7CD72}")]
    internal class SafetyDisabledGenerateHexFileForActiveApplicationCommand : AbstractDisableIfSafetyAppActive, ICustomizedStandardCommand, IIsTightCommandCustomization
    {
        #region Constants .......................................................
        private static readonly Guid CMDGUID_ACTAPP_GENERATE_HEXFILE = new Guid("{A5283C89-09B8-4e4b-A920-CC80F1F2ADB8}");
        #endregion

        #region ICustomizedStandardCommand Members ..............................
        public Guid OriginalCommandGuid
        {
            get { return CMDGUID_ACTAPP_GENERATE_HEXFILE; }
        }
        #endregion
    }
    #endregion

    #region internal class SafetyDisabledGenerateExtLibM4 ...................
    /// <summary>
    /// Only supplies the GUID of the original ExtLibM4 command; the base class decides when it is
    /// disabled.
    /// </summary>
    [TypeGuid("{7045E9DF-602C-48a0-99C4-4DA9AADF44FF}")]
    internal class SafetyDisabledGenerateExtLibM4 : AbstractDisableIfSafetyAppActive, ICustomizedStandardCommand, IIsTightCommandCustomization
    {
        #region Constants .......................................................
        private static readonly Guid CMDGUID_ACTAPP_GENERATE_EXTLIBM4 = new Guid("{5EC8443B-9818-42dd-A488-C56CEAA16835}");
        #endregion

        #region ICustomizedStandardCommand Members
        public Guid OriginalCommandGuid
        {
            get { return CMDGUID_ACTAPP_GENERATE_EXTLIBM4; }
        }
        #endregion
    }
    #endregion

}
