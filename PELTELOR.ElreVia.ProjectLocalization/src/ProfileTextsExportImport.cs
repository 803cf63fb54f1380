// Written for this build: the project localization plug-in's (155) export and import of a visualization profile's element texts for translation (not shipped), plain: a profile keeps its texts in texts.csv (tab separated: Id, Default, one column per language); the contracts are the visual element repository's (282).
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Localization;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    static class ProfileTexts
    {
        internal static ProfileFolder Folder(IVisualizationProfile profile, IMessageConsumer consumer)
        {
            var folder = profile as ProfileFolder;
            if (folder == null)
                consumer.Consume(Severity.Error, "The profile is not one of a visual element repository.");
            return folder;
        }

        internal static string ExportFile(string stPath, ProfileFolder profile)
        {
            return Path.Combine(stPath, profile.Name + ".csv");
        }
    }

    /// <summary>
    /// Writes the profile's texts to &lt;path&gt;/&lt;profile&gt;.csv: with the localization all columns,
    /// else Id and Default, plus an empty column for the default language of the translation tool.
    /// </summary>
    [TypeGuid("{60D653EB-4AA4-42C6-9BCC-36D9CB315F0C}")]
    public class TextlistExporter : ITextlistExporter
    {
        public bool Export(IMessageConsumer consumer, IVisualizationProfile profile, string stPath, bool bExportLocalization, string stDefaultLanguage)
        {
            ProfileFolder folder = ProfileTexts.Folder(profile, consumer);
            if (folder == null)
                return false;
            string stTexts = folder.TextsFile;
            string[] rows = File.Exists(stTexts) ? File.ReadAllLines(stTexts) : new[] { "Id\tDefault" };
            if (!bExportLocalization)
                rows = rows.Select(r => string.Join("\t", r.Split('\t').Take(2))).ToArray();
            if (!string.IsNullOrEmpty(stDefaultLanguage) && !rows[0].Split('\t').Contains(stDefaultLanguage))
                rows = new[] { rows[0] + "\t" + stDefaultLanguage }.Concat(rows.Skip(1).Select(r => r + "\t")).ToArray();
            File.WriteAllLines(ProfileTexts.ExportFile(stPath, folder), rows);
            consumer.Consume(Severity.Information, string.Format("{0} texts of '{1}' exported.", rows.Length - 1, folder.Name));
            return true;
        }
    }

    /// <summary>Reads &lt;path&gt;/&lt;profile&gt;.csv (as written by the export) into the profile's texts.</summary>
    [TypeGuid("{5DEB3601-0B1C-4873-8AAA-18F78B6AE3D8}")]
    public class LocalizationImporter : ILocalizationImporter
    {
        public bool Import(IMessageConsumer consumer, IRepositorySource repository, IVisualizationProfile profile, string stPath)
        {
            ProfileFolder folder = ProfileTexts.Folder(profile, consumer);
            if (folder == null)
                return false;
            string stFile = ProfileTexts.ExportFile(stPath, folder);
            if (!File.Exists(stFile))
            {
                consumer.Consume(Severity.Error, string.Format("The file '{0}' does not exist.", stFile));
                return false;
            }
            string[] rows = File.ReadAllLines(stFile);
            if (rows.Length == 0 || !rows[0].StartsWith("Id\tDefault", StringComparison.Ordinal))
            {
                consumer.Consume(Severity.Error, string.Format("The file '{0}' has no header 'Id, Default'.", stFile));
                return false;
            }
            File.WriteAllLines(folder.TextsFile, rows);
            consumer.Consume(Severity.Information, string.Format("{0} texts imported into '{1}'.", rows.Length - 1, folder.Name));
            return true;
        }
    }
}
