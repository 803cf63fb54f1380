// Stand-in of the host (IDE core) type ProjectArchiveItemRequiredUserAttentionCallback: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>An OEM hook (an OEM customization value) that gives the attention text for a library item of a project archive; bHandled: its text is used.</summary>
    public delegate string ProjectArchiveItemRequiredUserAttentionCallback(string stLibName, string stLibFilename, bool bSelected, bool bSaveArchive, out bool bHandled);
}
