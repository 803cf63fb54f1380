/*
 * Holds the parsed DXF structure that DXFTranslator reads: a document made of a header, the named
 * blocks and the ENTITIES section. Each block is a list of entities, and each entity is a list of
 * records. The ENTITIES section is stored as a DXFBlock without start and end records.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    /// <summary>
    /// The first record gives the entity type; for POLYLINE the vertex records follow it in the
    /// same list.
    /// </summary>
    public class DXFEntity
    {
        private List<DXFRecord> m_records;
        public DXFEntity(List<DXFRecord> records)
        {
            m_records = records;
        }
        public List<DXFRecord> Records
        {
            get { return m_records; }
        }
    }
    /// <summary>
    /// The start record carries the block name (group 2), the base point and the flags that are
    /// read during translation.
    /// </summary>
    public class DXFBlock
    {
        private DXFRecord m_recStart;
        private DXFRecord m_recEnd;
        private List<DXFEntity> m_entities;

        public DXFBlock(DXFRecord recStart, DXFRecord recEnd, List<DXFEntity> entities)
        {
            m_recStart = recStart;
            m_recEnd = recEnd;
            m_entities = entities;
        }

        /// <summary>
        /// Null, if this object does not represent a block, but some other element (e.g. the ENTITIES section gets mapped to a DXFBlock)
        /// </summary>
        public DXFRecord StartRecord
        {
            get { return m_recStart; }
        }

        /// <summary>
        /// Null, if this object does not represent a block, but some other element (e.g. the ENTITIES section gets mapped to a DXFBlock)
        /// </summary>
        public DXFRecord EndRecord
        {
            get { return m_recEnd; }
        }

        public List<DXFEntity> Entities
        {
            get { return m_entities; }
        }
    }

    public class DXFDocument
    {
        private DXFHeader m_header;
        private List<DXFBlock> m_blocks;
        private DXFBlock m_entities;


        /// <summary>
        /// Keeps the passed lists as they are; the translator asserts that entities is not null.
        /// </summary>
        public DXFDocument(DXFHeader header, List<DXFBlock> blocks, DXFBlock entities)
        {
            m_header = header;
            m_blocks = blocks;
            m_entities = entities;
        }

        public DXFHeader Header
        {
            get { return m_header; }
        }

        public List<DXFBlock> Blocks
        {
            get { return m_blocks; }
        }

        public DXFBlock Entities
        {
            get { return m_entities; }
        }
    }
}
