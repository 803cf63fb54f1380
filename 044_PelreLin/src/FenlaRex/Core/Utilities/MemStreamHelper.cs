/*
 * Copies project-structure nodes into a MemoryStream and pastes such a stream back, either at the
 * root of the primary project's structure or under a given parent node. Nodes are resolved by GUID
 * through the structure returned for the primary project's handle, and that structure is looked up
 * again on every access. PasteFromStream and CanPasteFromStream each rewind the stream before use,
 * so a stream from CopyToStream can be passed to them without repositioning.
 */
using System;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Core.Utilities
{
    internal class MemStreamHelper : IMemStreamHelper, IUtility
    {
        /// <summary>
        /// This is the single shared instance, reached through Instance.
        /// </summary>
        private static readonly MemStreamHelper _instance = new MemStreamHelper();

        #region private

        internal static MemStreamHelper Instance
        {
            get { return _instance; }
        }

        #region Property

        /// <summary>
        /// Read from APEnvironment on each access, so the helper always uses the current object
        /// manager.
        /// </summary>
        protected IObjectManager8 ObjectManager
        {
            get { return APEnvironment.ObjectMgr; }
        }

       
        /// <summary>
        /// Re-resolved on every use from the primary project's handle. If the primary project
        /// changes, later calls work on the new project.
        /// </summary>
        protected IProjectStructure ProjectStructure
        {
            get { return ObjectManager.GetProjectStructure(ProjectHandle); }
        }
        protected int ProjectHandle
        {
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        #endregion

        #endregion

        #region public
        /// <summary>
        /// 复制到MemoryStream
        /// </summary>
        /// <param name="objGuidList">节点Guid列表</param>
        /// <returns></returns>
        public System.IO.MemoryStream CopyToStream(IList<Guid> objGuidList)
        {
            // A null GUID list yields an empty stream rather than null.
            MemoryStream memStream = new MemoryStream();

            if (null == objGuidList)
            {
                return memStream;
            }

            List<IPSNode> ndList = new List<IPSNode>();
            // GUIDs that match no node are skipped silently. If none match, an empty node array is
            // passed on.
            foreach (Guid gId in objGuidList)
            {
                IPSNode ndo = ProjectStructure.FindNode(gId, true);
                if (null != ndo)
                {
                    ndList.Add(ndo);
                }
            }

            ProjectStructure.CopyToStream(ndList.ToArray(), memStream, true);

            return memStream;
        }

        /// <summary>
        /// 将MemoryStream中的对象复制到 parentGuid 节点下
        /// (仿照APCommand2.PasteFromStreamExec中的代码)
        /// </summary>
        /// <param name="streamObj">文件流</param>
        /// <param name="parentGuid">为空表示Application节点下, </param>
        /// <param name="pasteEventHandler">粘贴事件触发Handler,可为空</param>
        /// <param name="pasteConflictEventHandler">粘贴冲突事件触发Handler,可为空</param>
        /// <returns></returns>
        public bool PasteFromStream(MemoryStream streamObj, Guid parentGuid, EventHandler<PSPasteEventArgs> pasteEventHandler, EventHandler<PSPasteConflictEventArgs> pasteConflictEventHandler)
        {
            if (null == streamObj)
            {
                return false;
            }

            try
            {
                // Rewinding here lets the caller pass a stream that was just written, without
                // resetting its position.
                streamObj.Position = 0;

                // An empty GUID pastes at the root of the project structure. This branch has no
                // node-count check, so success depends only on no exception being thrown.
                if (parentGuid == Guid.Empty)
                {                     
                    if (!ProjectStructure.CanPasteFromStream(streamObj))
                    {
                        return false;
                    }

                    ProjectStructure.PasteFromStream(streamObj, pasteEventHandler, pasteConflictEventHandler);
                }
                else
                {
                    IPSNode parentNd = ProjectStructure.FindNode(parentGuid, true);
                    if (null == parentNd || !parentNd.CanPasteFromStream(streamObj))
                    {
                        return false;
                    }

                    // The child count is taken before pasting. A paste that adds no new direct
                    // child, such as one where a conflict handler skips every item, is reported as
                    // false.
                    int nPreSize = parentNd.GetNodes().Length;

                    parentNd.PasteFromStream(streamObj, pasteEventHandler, pasteConflictEventHandler);
                    
                    //数量不变表示没有成功
                    if (nPreSize == parentNd.GetNodes().Length)
                    {
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Paste errors are shown through the message service and reported as false instead
                // of being propagated.
                APEnvironment.Engine.MessageService.Error(ex.Message);

                return false;
            }
 
            return true;

        }

        /// <summary>
        /// 校验streamObj中的对象是否可以粘贴到parentGuid节点
        /// </summary>
        /// <param name="parentGuid"></param>
        /// <param name="streamObj"></param>
        /// <returns></returns>
        public bool CanPasteFromStream(Guid parentGuid, MemoryStream streamObj)
        {
            if (null == streamObj)
            {
                return false;
            }

            // The stream is rewound here as well, so a check followed by PasteFromStream reads the
            // same data both times.
            streamObj.Position = 0;
            //根节点
            if (parentGuid == Guid.Empty)
            {                
                return ProjectStructure.CanPasteFromStream(streamObj);
            }
            else
            {
                IPSNode parentNd = ProjectStructure.FindNode(parentGuid, true);

                return (null != parentNd && parentNd.CanPasteFromStream(streamObj)); 
            }
        }

        #endregion
    }
}
