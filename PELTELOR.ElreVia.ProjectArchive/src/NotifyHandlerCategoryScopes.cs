// Written for this build from their caller (ProjectArchiveService.ExtractArchiveFile): while one kind of content is
// extracted, a notify handler that can hear it is told its name, and the name before is given back at the end (not shipped).
namespace PELTELOR.ElreVia.ProjectArchive
{
    using System;
    using PELTELOR.ElreVia.ProjectArchive.Properties;

    class NotifyHandlerSetCurrentCategory : IDisposable
    {
        readonly IExtractProjectArchiveNotifyHandler2 _notifyHandler;
        readonly string _stPreviousCategory;

        public NotifyHandlerSetCurrentCategory(IExtractProjectArchiveNotifyHandler notifyHandler, IProjectArchiveCategory category)
            : this(notifyHandler, category.GetType().Name)
        {
        }

        protected NotifyHandlerSetCurrentCategory(IExtractProjectArchiveNotifyHandler notifyHandler, string stCategory)
        {
            _notifyHandler = notifyHandler as IExtractProjectArchiveNotifyHandler2;
            if (_notifyHandler != null)
            {
                _stPreviousCategory = _notifyHandler.CurrentCategory;
                _notifyHandler.CurrentCategory = stCategory;
            }
        }

        public void Dispose()
        {
            if (_notifyHandler != null)
                _notifyHandler.CurrentCategory = _stPreviousCategory;
        }
    }

    class NotifyHandlerSetProjectAsCurrentCategory : NotifyHandlerSetCurrentCategory
    {
        public NotifyHandlerSetProjectAsCurrentCategory(IExtractProjectArchiveNotifyHandler notifyHandler)
            : base(notifyHandler, Resources.ProjectFileCategory)
        {
        }
    }

    class NotifyHandlerSetAdditionalFilesAsCurrentCategory : NotifyHandlerSetCurrentCategory
    {
        public NotifyHandlerSetAdditionalFilesAsCurrentCategory(IExtractProjectArchiveNotifyHandler notifyHandler)
            : base(notifyHandler, Resources.AdditionalFilesCategory)
        {
        }
    }
}
