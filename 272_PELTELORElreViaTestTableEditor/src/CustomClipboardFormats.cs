/*
 * Packs a test table element into a Windows Forms DataObject for the clipboard or drag and drop,
 * and unpacks it again. ToDataObject wraps the element in a TestTableElementDragData together with
 * the current process id, the source object's Guid and the types of the variables the element
 * uses. FromArchivable then serializes that with the environment's archive writer into a byte
 * array stored under a custom format name. FromDataObject and ToArchivable reverse this with the
 * archive reader, and IsForeignData compares the stored origin against the receiving editor. The
 * cell data list classes are archivable containers for lists of input or check cell data.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal static class DataObjectHelper
    {
        /// <summary>
        /// Custom format names: FromArchivable stores its bytes under exactly one of these, and
        /// ToArchivable must be given the same name to find them again.
        /// </summary>
        public const string ELEMENT_FORMAT = "PELTELOR.ElreVia.TestTable.Element";
        public const string CALL_FORMAT = "PELTELOR.ElreVia.TestTable.Call";

        public const string INPUTCELLDATA_FORMAT = "PELTELOR.ElreVia.TestTable.InputCellData";
        public const string CHECKCELLDATA_FORMAT = "PELTELOR.ElreVia.TestTable.CheckCellData";

        public static DataObject ToDataObject(ITestTableObject tableObject, ITestTableElement element)
        {
            TestTableElementDragData elementDragData = new TestTableElementDragData();
            elementDragData.SourceProcessHandle = System.Diagnostics.Process.GetCurrentProcess().Id;
            // The SourceObject setter throws ArgumentNullException here if the table object's Guid
            // is Guid.Empty.
            elementDragData.SourceObject = tableObject.MetaObject.ObjectGuid;
            elementDragData.Element = element;

            // The finder's set already holds each name once. Only variables that also have an
            // entry in the table's type mapping are copied along, so the receiving side can learn
            // their types; a variable whose GetType result is null is left out.
            var variables = VariableFinder.FindAll(element);
            if (variables.Count > 0)
            {
                foreach (string variable in variables)
                {
                    string type = tableObject.VariableTypeMapping.GetType(variable);
                    if (type != null)
                    {
                        elementDragData.VariableMapping.AddVariable(variable, type);
                    }
                }
            }

            return FromArchivable(ELEMENT_FORMAT, elementDragData);
        }

        public static DataObject FromArchivable(string stFormat, IArchivable arc)
        {
            byte[] data;

            // The archive is written Unicode-encoded into the memory stream, and the resulting
            // bytes are all the DataObject carries, so a reader needs only those bytes and the
            // format name.
            IArchiveWriter writer = APEnvironment.CreateArchiveWriter();
            using (ChunkedMemoryStream mem = new ChunkedMemoryStream())
            {
                writer.Initialize(mem, System.Text.Encoding.Unicode);
                writer.Save(arc);
                mem.Close();
                data = mem.ToArray();
            }

            var dataobj = new DataObject(stFormat, data);
            return dataobj;
        }

        public static ITestTableElementDragData FromDataObject(IDataObject dataobj)
        {
            // The as-cast yields null, not an exception, when the archive loads as some other
            // type.
            return ToArchivable(ELEMENT_FORMAT, dataobj) as ITestTableElementDragData;
        }

        public static IArchivable ToArchivable(string stFormat, IDataObject dataobj)
        {
            // There are two distinct failures: a missing format gives InvalidDataException with a
            // user message, while a format whose payload is not a non-empty byte array gives
            // InvalidOperationException.
            if (!dataobj.GetDataPresent(stFormat))
            {
                throw new System.IO.InvalidDataException(Strings.IncompatibleClipboardData);
            }

            byte[] data = dataobj.GetData(stFormat) as byte[];
            IArchivable arc;
            if (data != null && data.Length > 0)
            {
                using (var mem = new ChunkedMemoryStream(data))
                {
                    IArchiveReader reader = APEnvironment.CreateArchiveReader();
                    reader.Initialize(mem);
                    // A loaded object that is not IArchivable comes back as null because of the
                    // as-cast.
                    arc = reader.Load() as IArchivable;
                }
            }
            else
            {
                throw new InvalidOperationException();
            }

            return arc;
        }

        /// <summary>
        /// True when the data came from another process or from a different editor object in this
        /// process; for example, the same process id paired with a different Guid still counts as
        /// foreign.
        /// </summary>
        public static bool IsForeignData(TestTableEditor editor, ITestTableElementDragData dragData)
        {
            return (System.Diagnostics.Process.GetCurrentProcess().Id != dragData.SourceProcessHandle
                || editor.ObjectGuid != dragData.SourceObject);
        }
    }

    /// <summary>
    /// Archivable payload for ELEMENT_FORMAT. Each field is persisted under the name in its
    /// DefaultSerialization attribute; on duplication the element and the variable mapping are
    /// deep-copied, while the id and the Guid are copied shallow.
    /// </summary>
    [TypeGuid("{D9894E58-CD3D-420D-8983-CBCDDCA74ECC}")]
    [StorageVersion("0.0.9.1")]
    public class TestTableElementDragData : GenericObject2, ITestTableElementDragData
    {
        [DefaultSerialization("Element")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal ITestTableElement _element;

        /// <summary>
        /// Holds the process id that ToDataObject assigns; IsForeignData compares it with the
        /// current process.
        /// </summary>
        [DefaultSerialization("SourceProcessHandle")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        internal int _sourceProcessHandle;

        [DefaultSerialization("SourceObject")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        internal Guid _sourceObjectGuid;

        /// <summary>
        /// Created inline, so VariableMapping, which has no setter, is never null on a new
        /// instance.
        /// </summary>
        [DefaultSerialization("VariableMapping")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        internal IVariableTypeMapping _mapping = APEnvironment.CreateVariableTypeMapping();

        #region ITestTableElementDragData Members

        public ITestTableElement Element
        {
            get { return this._element; }
            set { this._element = value; }
        }

        public int SourceProcessHandle
        {
            get { return this._sourceProcessHandle; }
            set { this._sourceProcessHandle = value; }
        }

        public IVariableTypeMapping VariableMapping { get { return this._mapping; } }

        public Guid SourceObject
        {
            get { return this._sourceObjectGuid; }
            set
            {
                // Rejecting Guid.Empty keeps an unset identity from being stored as the source
                // object.
                if (value == Guid.Empty)
                {
                    throw new ArgumentNullException("value", "Requires a real Guid");
                }
                this._sourceObjectGuid = value;
            }
        }

        #endregion ITestTableElementDragData Members
    }

    /// <summary>
    /// Base for archivable lists of cell data. The list is readonly and created inline, so callers
    /// fill Items rather than replace it, and it is deep-copied on duplication.
    /// </summary>
    [StorageVersion("0.0.9.1")]
    abstract class CellDataList<T> : GenericObject2 where T : ICellData
    {
        [DefaultSerialization("Items")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValueEmptyCollection]
        internal readonly System.Collections.Generic.List<T> _items = new System.Collections.Generic.List<T>();

        public System.Collections.Generic.List<T> Items { get { return this._items; } }
    }

    /// <summary>
    /// Each closed list type carries its own TypeGuid, giving input and check lists separate
    /// archive identities.
    /// </summary>
    [TypeGuid("{FF4A4DD6-E252-4B9E-9BFB-6E4DBCB46C6F}")]
    [StorageVersion("0.0.9.1")]
    class InputCellDataList : CellDataList<InputCellData>
    { }

    [TypeGuid("{CEECAC28-4160-438E-9008-1C05F1CAAC88}")]
    [StorageVersion("0.0.9.1")]
    class CheckCellDataList : CellDataList<CheckCellData>
    { }
}
