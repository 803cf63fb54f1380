/*
 * Static helpers for visualizations used by trend generation. FindVisu locates a visualization by
 * its qualified path, and CopyVisuObj makes an independent copy by writing it to a binary archive
 * in memory and reading it back. IsValidTrendTemplate and CheckVisuAdditionalElements look up a
 * template by name and inspect its elements by instance name, compared case-insensitively. The
 * check method reports problems as CMsg entries added to the caller's list.
 */
using System;
using System.IO;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class VH
    {
        /// <summary>
        /// FindVisualization also reports the project and object GUID where the match was found,
        /// and the visu is resolved there, which may be a different project than nProj. Returns
        /// null when nothing is found.
        /// </summary>
        public static IVisualObject FindVisu(int nProj, Guid gdApp, string stPath)
        {
            int nFoundProj;
            Guid gdFoundApp;
            if (APEnvironment.CreateVisualizationAlgorithmHelper().FindVisualization(stPath, nProj, gdApp, out nFoundProj, out gdFoundApp))
            {
                return GH.Resolve<IVisualObject>(nFoundProj, gdFoundApp);
            }

            return null;
        }

        /// <summary>
        /// The round trip through the archive writer and reader yields a new object graph rather
        /// than the same instance.
        /// </summary>
        public static IVisualObject CopyVisuObj(IVisualObject vo)
        {
            using (MemoryStream mem = new MemoryStream())
            {
                var copier = APEnvironment.CreateNewBinaryArchiveWriter();
                copier.Initialize(mem, System.Text.UTF8Encoding.UTF8);
                copier.Save(vo);
                mem.Flush();
                // The stream is rewound because the writer leaves the position at the end; the
                // reader would otherwise start with nothing to read.
                mem.Seek(0, SeekOrigin.Begin);

                var loader = APEnvironment.CreateNewBinaryArchiveReader();
                loader.Initialize(mem);

                return (IVisualObject)loader.Load();
            }
        }

        /// <summary>
        /// Returns true as soon as any element carries the trend placeholder instance name. Returns
        /// false when the template is not found or has no such element.
        /// </summary>
        public static bool IsValidTrendTemplate(int nProj, string stQualifiedVisuTemplate)
        {
            var visu = FindVisu(nProj, Guid.Empty, stQualifiedVisuTemplate);
            if (visu == null)
                return false;

            foreach (IVisualElem ve in visu.VisualElemList)
            {
                if (GH.StrEqCI(ve.InstanceName, VisuCreator.STR_TRENDPLACEHOLDER))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the same check for the legend, the date range selector and the time range selector.
        /// An element with the expected instance name and the right type is counted, and every
        /// match after the first adds a warning. A matching name with the wrong type adds an error
        /// that names the expected kind. A missing element or a missing visu produces no message.
        /// For example, two correct legends plus one wrongly typed element named as a legend give
        /// one warning and one error.
        /// </summary>
        public static void CheckVisuAdditionalElements(int nProj, string stQualifiedVisuName, IList<IMsg> messages, ISourcePos pos)
        {
            var visu = FindVisu(nProj, Guid.Empty, stQualifiedVisuName);
            if (visu == null)
                return;

            // Only elements of the right type are counted, so wrongly typed elements never cause
            // the duplicate warning.
            int nLegendCount = 0;
            foreach (IVisualElem ve in visu.VisualElemList)
            {
                if (GH.StrEqCI(ve.InstanceName, VisuCreator.STR_TRENDLEGEND))
                {
                    if (GH.StrEqCI(ve.TypeName, VisuCreator.STR_LEGENDTYPE))
                    {
                        nLegendCount++;
                        if (nLegendCount > 1)
                            messages.Add(new CMsg(ELogSeverity.Warning, String.Format(Properties.Resources.Warn_TooManyVisuElem, stQualifiedVisuName, ve.TypeName), pos));
                    }
                    else
                        messages.Add(new CMsg(ELogSeverity.Error, String.Format(Properties.Resources.Err_WrongTypeVisuElem, stQualifiedVisuName, ve.InstanceName, Properties.Resources.Legend, ve.TypeName), pos));
                }
            }

            // Separate counter and pass for date range selectors, following the same rules as the
            // legend check.
            int nDateRangeCount = 0;
            foreach (IVisualElem ve in visu.VisualElemList)
            {
                if (GH.StrEqCI(ve.InstanceName, VisuCreator.STR_TRENDDATERANGESELECTOR))
                {
                    if (GH.StrEqCI(ve.TypeName, VisuCreator.STR_DATERANGETYPE))
                    {
                        nDateRangeCount++;
                        if (nDateRangeCount > 1)
                            messages.Add(new CMsg(ELogSeverity.Warning, String.Format(Properties.Resources.Warn_TooManyVisuElem, stQualifiedVisuName, ve.TypeName), pos));
                    }
                    else
                        messages.Add(new CMsg(ELogSeverity.Error, String.Format(Properties.Resources.Err_WrongTypeVisuElem, stQualifiedVisuName, ve.InstanceName, Properties.Resources.DateRangePicker, ve.TypeName), pos));
                }
            }

            // Separate counter and pass for time range selectors, following the same rules.
            int nTimeRangeCount = 0;
            foreach (IVisualElem ve in visu.VisualElemList)
            {
                if (GH.StrEqCI(ve.InstanceName, VisuCreator.STR_TRENDTIMERANGESELECTOR))
                {
                    if (GH.StrEqCI(ve.TypeName, VisuCreator.STR_TIMESELECTORTYPE))
                    {
                        nTimeRangeCount++;
                        if (nTimeRangeCount > 1)
                            messages.Add(new CMsg(ELogSeverity.Warning, String.Format(Properties.Resources.Warn_TooManyVisuElem, stQualifiedVisuName, ve.TypeName), pos));
                    }
                    else
                        messages.Add(new CMsg(ELogSeverity.Error, String.Format(Properties.Resources.Err_WrongTypeVisuElem, stQualifiedVisuName, ve.InstanceName, Properties.Resources.TimeRangePicker, ve.TypeName), pos));
                }
            }
        }
    }
}
