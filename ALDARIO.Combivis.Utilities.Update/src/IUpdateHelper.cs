// Missing vendor code (ALDARIO.Combivis.Utilities.Update), written for parts 086 and 136: the update helper.
namespace ALDARIO.Combivis.Utilities.Update
{
    /// <summary>
    /// Downloads from the update server. Implemented by part 086 (UpdateHelper); reached through
    /// UpdateUtilities.UpdateHelper (part 136).
    /// </summary>
    public interface IUpdateHelper
    {
        /// <summary>Downloads the XML file at the url and deserializes it into a <typeparamref name="T"/>.</summary>
        T DownloadAndDeserializeXmlFile<T>(string url);

        /// <summary>Downloads the file in the background (written for part 091's update components; part 086 implements it).</summary>
        void DownloadFileFromServerAsync(string sourceUrl, string targetFilePath,
            System.Net.DownloadProgressChangedEventHandler progressChangedEventHandler,
            System.ComponentModel.AsyncCompletedEventHandler completedEventHandler);
    }
}
