/*
 * Adds a menu item to message number 521, when that message has no details handler yet, that
 * raises the project's compiler version to the newest available one. On a click, the handler
 * snapshots the World options, sets the exact compiler version, then compares a fresh snapshot
 * with the first. If they differ, it writes the new bytes into the workspace object, or loads the
 * old snapshot back when that object can't be fetched for modification. The newest version is
 * computed once and cached.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.MessageDetailsHandlers;
using PelreLin.FenlaRex.Core.Resources;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.WorkspaceObject;
using System.IO;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace PelreLin.FenlaRex.Core.MessageDetailsHandlers
{
    [TypeGuid("{983494EE-6210-4469-A648-86F216391226}")]
    internal class UnknownCompilerVersionLibDetailsHandler : IDiaMessageDetailsHandler
    {
        private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        private byte[] OptionData { get; set; }

        protected virtual ICompilerVersionManager7 CompilerVersionMgr => APEnvironment.CompilerVersionMgr as ICompilerVersionManager7;

        private Version _newestCompilerVersion = null;
        /// <summary>
        /// Filled on the first read and reused afterwards, by both the click handler and the enable
        /// check.
        /// </summary>
        protected virtual Version NewestCompilerVersion => _newestCompilerVersion ?? (_newestCompilerVersion = GetNewestCompilerVersion());

        public MatchCode GetMatch(IMessage message)
        {
            if (!(message is IMessage4 message4)) { return MatchCode.Unknown; }
            // Messages without number 521, or that already carry a details handler, are left
            // alone.
            if (!message4.Number.HasValue || !message4.Number.Value.Equals(521u) || message4.DetailsHandler != null) { return MatchCode.Unknown; }
            return MatchCode.Common;
        }

        public bool TryReplaceMessageWithHandler(IMessage message, out IMessage3 newMessage)
        {
            newMessage = DiaCustomizedMessageFactory.Create(message);
            (newMessage as IDiaCustomizedMessage).AddDetailHandlerItem(Resource.ERR_UNKNOWN_COMPILER_VER_LIB_MENU_ITEM, DetailHandlerItemDelegate, CanDetailHandlerItemExecute);
            return newMessage.DetailsHandler != null;
        }

        private EventHandler DetailHandlerItemDelegate
        {
            get
            {
                return new EventHandler((s, e) =>
                {
                    try
                    {
                        // The snapshot must be taken before the version change, so SaveOptionData
                        // can tell whether anything changed.
                        OptionData = LoalOptionData();
                        (APEnvironment.CompilerVersionMgr as ICompilerVersionManager7).SetCompilerVersionExact(NewestCompilerVersion);
                        SaveOptionData();
                    }
                    catch (Exception)
                    {
                        // An exception from any of the three steps is reported through the message
                        // service instead of leaving the click handler.
                        APEnvironment.Engine.MessageService.Error(Resource.FAILED_UPDATE_COMPILER_VER_TO_NEWEST);
                    }
                });
            }
        }

        private void SaveOptionData()
        {
            MemoryStream buffer = new MemoryStream();
            APEnvironment.OptionStorage.Save(OptionRoot.World, buffer);
            buffer.Close();
            byte[] newOptionData = buffer.GetBuffer();
            // Byte-identical options mean nothing is written and the workspace object is not
            // touched.
            if (!ArrayHelper.Equals(OptionData, newOptionData))
            {
                IMetaObject metaObject = GetObjectToModify();
                if (metaObject == null)
                {
                    // With no modifiable workspace object, the earlier snapshot is loaded back,
                    // returning the World options to their state before the click.
                    buffer = new MemoryStream(OptionData);
                    APEnvironment.OptionStorage.Load(OptionRoot.World, buffer);
                    buffer.Close();
                }
                else
                {
                    var wsObj = metaObject.Object as IWorkspaceObject;
                    wsObj.OptionData = buffer.GetBuffer();
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, false);
                }
            }
        }
        private IMetaObject GetObjectToModify()
        {
            try
            {
                // Any exception becomes null, which sends SaveOptionData down its restore path.
                return APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.PSHelper.GetCurrentProjectHandle(), GUID_WORKSPACEOBJECT);
            }
            catch
            {
                return null;
            }
        }

        private byte[] LoalOptionData()
        {
            MemoryStream buffer = new MemoryStream();
            APEnvironment.OptionStorage.Save(OptionRoot.World, buffer);
            buffer.Close();
            return buffer.GetBuffer();
        }

        /// <summary>
        /// Sorts descending and takes the first, so an empty version list throws from First.
        /// </summary>
        private Version GetNewestCompilerVersion() => (CompilerVersionMgr as ICompilerVersionManager5).AvailableCompilerVersionsOEMFilteredNotReplaced.ToList().OrderByDescending(ver => ver).First();
        private bool CanDetailHandlerItemExecute() => !(CompilerVersionMgr as ICompilerVersionManager6).CompilerVersionGreaterEq((ushort)NewestCompilerVersion.Major, (ushort)NewestCompilerVersion.Minor, (ushort)NewestCompilerVersion.Build, (ushort)NewestCompilerVersion.Revision);
    }
}
