/*
 * Converts between live fieldbuses and fieldbus archives in both directions. A null input list
 * gives an empty list. ConvertFrom drops null and duplicate archives, and ConvertTo skips null
 * archives and null results.
 */
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    public class FieldbusArchivesConverter : IFieldbusArchivesConverter
    {
        public List<IFieldbusArchive> ConvertFrom(List<IFieldbus> fieldbusList)
        {
            var list = new List<IFieldbusArchive>();

            if (fieldbusList == null)
            {
                return list;
            }

            foreach (var fieldbus in fieldbusList)
            {
                // A new archive is created for each fieldbus, and a null result is not added.
                var archive = new FieldbusArchive().ConvertFrom(fieldbus);

                // Contains uses the archive type's equality, so an equal archive already in the
                // list is not added again.
                if (archive != null && !list.Contains(archive))
                {
                    list.Add(archive);
                }
            }

            return list;
        }

        public List<IFieldbus> ConvertTo(List<IFieldbusArchive> fieldbusArchiveList)
        {
            var fieldbusList = new List<IFieldbus>();

            if (fieldbusArchiveList == null)
            {
                return fieldbusList;
            }

            foreach (var archive in fieldbusArchiveList)
            {
                if (archive == null)
                {
                    continue;
                }

                // Each archive rebuilds its own fieldbus; null results are dropped, so the output
                // can be shorter than the input.
                var fieldbus = archive.ConvertTo();
                if (fieldbus != null)
                {
                    fieldbusList.Add(fieldbus);
                }
            }

            return fieldbusList;
        }
    }
}
