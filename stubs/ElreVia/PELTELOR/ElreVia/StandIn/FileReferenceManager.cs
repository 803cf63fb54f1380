// Stand-in of the host (IDE core) type FileReferenceManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The engine's file references: a reference holds the file's full path (the stand-in watches no files).</summary>
    internal class FileReferenceManager : IFileReferenceManager2
    {
        public IFileReference CreateExternalFile(Guid ownerObjectGuid, string stPath, int nProjectHandle, Guid parentObjectGuid, bool bCopyIntoProject, Guid fileTypeGuid, object data)
        {
            if (stPath == null)
                throw new ArgumentNullException("stPath");
            return new FileReference(System.IO.Path.GetFullPath(stPath));
        }

        /// <summary>Null and the failure when the path is not a valid file path or the file does not exist.</summary>
        public IFileReference TryCreateExternalFile(Guid ownerObjectGuid, string stPath, int nProjectHandle, Guid parentObjectGuid, bool bCopyIntoProject, Guid fileTypeGuid, object data, out Exception exception)
        {
            exception = null;
            try
            {
                if (!System.IO.File.Exists(stPath))
                    throw new System.IO.FileNotFoundException("The file does not exist.", stPath);
                return CreateExternalFile(ownerObjectGuid, stPath, nProjectHandle, parentObjectGuid, bCopyIntoProject, fileTypeGuid, data);
            }
            catch (Exception ex)
            {
                exception = ex;
                return null;
            }
        }

        class FileReference : IFileReference
        {
            readonly string _stPath;

            internal FileReference(string stPath)
            {
                _stPath = stPath;
            }

            public string GetAbsolutePath(bool bResolveEnvironment)
            {
                return bResolveEnvironment ? Environment.ExpandEnvironmentVariables(_stPath) : _stPath;
            }

            /// <summary>The stand-in's reference holds only the path: nothing to read again.</summary>
            public void Update()
            {
            }
        }
    }
}
