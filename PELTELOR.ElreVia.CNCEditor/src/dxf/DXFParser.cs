// Written for this build: the DXF reader's parser (119's own, not shipped), from its caller (the DXF import) and the DXF data model.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    /// <summary>
    /// Builds a DXF document from the group code/value pairs of a DXF file: the header variables (a record per
    /// "9 $NAME" variable), the blocks (BLOCK, its entities, ENDBLK) and the entities of the ENTITIES section; other
    /// sections are skipped. An entity is its record with, for a POLYLINE, its VERTEX records and, for an INSERT, its
    /// ATTRIB records (the closing SEQEND is dropped). A record's groups are those after its "0 TYPE" group.
    /// </summary>
    public static class DXFParser
    {
        /// <summary>The document, or null (the error logged) when the file's structure is broken or the user aborted.</summary>
        public static DXFDocument Parse(IDXFStorage storage, Logger log, IProgressCallback cb)
        {
            if (storage == null)
                throw new ArgumentNullException("storage");
            if (cb != null)
                cb.NextTask("Parsing", -1, "");

            List<DXFRecord> records = new List<DXFRecord>();
            List<DXFRecord> headerVars = new List<DXFRecord>();
            DXFRecord current = null;
            bool bInHeader = false;
            string stSection = null;
            bool bExpectSectionName = false;
            bool bEof = false;
            List<DXFBlock> blocks = new List<DXFBlock>();
            DXFBlock entities = null;
            int nGroups = 0;

            foreach (DXFGroup g in storage)
            {
                if (cb != null && (++nGroups & 0x3FF) == 0 && cb.Aborting)
                    return null;
                if (bEof)
                    break;
                if (bExpectSectionName)
                {
                    if (g.GroupCode != 2 || g.Value.Type != DXFType.TEXT)
                    {
                        Log(log, LogEntry.ERROR, g.Pos, "Section name expected");
                        return null;
                    }
                    stSection = ((DXFValueText)g.Value).Value;
                    bInHeader = stSection == "HEADER";
                    bExpectSectionName = false;
                    continue;
                }
                if (g.GroupCode == 0)
                {
                    string stType = g.Value.Type == DXFType.TEXT ? ((DXFValueText)g.Value).Value : g.Value.ToString();
                    if (stType == "SECTION")
                    {
                        if (stSection != null)
                        {
                            Log(log, LogEntry.ERROR, g.Pos, "Section " + stSection + " not closed by ENDSEC");
                            return null;
                        }
                        current = null;
                        records.Clear();
                        bExpectSectionName = true;
                        continue;
                    }
                    if (stType == "ENDSEC")
                    {
                        if (stSection == null)
                        {
                            Log(log, LogEntry.ERROR, g.Pos, "ENDSEC outside a section");
                            return null;
                        }
                        if (stSection == "BLOCKS")
                        {
                            if (!ReadBlocks(records, blocks, log))
                                return null;
                        }
                        else if (stSection == "ENTITIES")
                        {
                            List<DXFEntity> list = ReadEntities(records, 0, records.Count, log);
                            if (list == null)
                                return null;
                            entities = new DXFBlock(null, null, list);
                        }
                        stSection = null;
                        bInHeader = false;
                        current = null;
                        records.Clear();
                        continue;
                    }
                    if (stType == "EOF")
                    {
                        bEof = true;
                        continue;
                    }
                    if (stSection == null)
                    {
                        Log(log, LogEntry.ERROR, g.Pos, "'" + stType + "' outside a section");
                        return null;
                    }
                    current = new DXFRecord(stType, g.Pos, new List<DXFGroup>());
                    if (!bInHeader)
                        records.Add(current);
                    continue;
                }
                if (stSection == null)
                {
                    Log(log, LogEntry.ERROR, g.Pos, "Group outside a section");
                    return null;
                }
                if (bInHeader && g.GroupCode == 9)
                {
                    string stName = g.Value.Type == DXFType.TEXT ? ((DXFValueText)g.Value).Value : g.Value.ToString();
                    current = new DXFRecord(stName, g.Pos, new List<DXFGroup>());
                    headerVars.Add(current);
                    continue;
                }
                if (current != null)
                    current.Groups.Add(g);
            }

            if (stSection != null)
            {
                Log(log, LogEntry.ERROR, -1, "Section " + stSection + " not closed by ENDSEC");
                return null;
            }
            if (entities == null)
            {
                Log(log, LogEntry.WARNING, -1, "No ENTITIES section");
                entities = new DXFBlock(null, null, new List<DXFEntity>());
            }
            return new DXFDocument(new DXFHeader(headerVars), blocks, entities);
        }

        static bool ReadBlocks(List<DXFRecord> records, List<DXFBlock> blocks, Logger log)
        {
            int i = 0;
            while (i < records.Count)
            {
                DXFRecord start = records[i];
                if (start.Type != "BLOCK")
                {
                    Log(log, LogEntry.ERROR, start.Pos, "BLOCK expected, found '" + start.Type + "'");
                    return false;
                }
                int iEnd = records.FindIndex(i + 1, r => r.Type == "ENDBLK");
                if (iEnd < 0)
                {
                    Log(log, LogEntry.ERROR, start.Pos, "BLOCK without ENDBLK");
                    return false;
                }
                List<DXFEntity> entities = ReadEntities(records, i + 1, iEnd, log);
                if (entities == null)
                    return false;
                blocks.Add(new DXFBlock(start, records[iEnd], entities));
                i = iEnd + 1;
            }
            return true;
        }

        /// <summary>The entities of the records [iFrom, iTo): a POLYLINE takes the VERTEX records after it, an INSERT its ATTRIB
        /// records, up to their SEQEND.</summary>
        static List<DXFEntity> ReadEntities(List<DXFRecord> records, int iFrom, int iTo, Logger log)
        {
            List<DXFEntity> entities = new List<DXFEntity>();
            int i = iFrom;
            while (i < iTo)
            {
                DXFRecord r = records[i++];
                List<DXFRecord> rs = new List<DXFRecord> { r };
                string stSub = r.Type == "POLYLINE" ? "VERTEX" : (r.Type == "INSERT" ? "ATTRIB" : null);
                if (stSub != null)
                {
                    while (i < iTo && records[i].Type == stSub)
                        rs.Add(records[i++]);
                    if (i < iTo && records[i].Type == "SEQEND")
                        i++;
                    else if (r.Type == "POLYLINE")
                        Log(log, LogEntry.WARNING, r.Pos, "POLYLINE without SEQEND");
                }
                else if (r.Type == "SEQEND")
                {
                    Log(log, LogEntry.WARNING, r.Pos, "SEQEND without POLYLINE or INSERT");
                    continue;
                }
                entities.Add(new DXFEntity(rs));
            }
            return entities;
        }

        static void Log(Logger log, LogEntry type, int iPos, string stMsg)
        {
            if (log != null)
                log(type, iPos, stMsg);
        }
    }
}
