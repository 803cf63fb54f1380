/*
 * Backs a hex memory view of a running application. It lists the project's applications and the
 * selected application's memory areas as dropdown options, reads up to 512 bytes from one area of
 * the online device, renders them as address-prefixed hex and character lines, and records nibble
 * edits keyed by absolute address until they are written back. UpdateModel must succeed with a
 * compile context before Load, FormatMemoryView or the address conversions run, because it sets
 * the pointer size, address format and area list they rely on. Load fills the buffer and start
 * address. FormatMemoryView stores the column count that NibbleAtPosition later uses to map a text
 * position back to a byte, so edits follow the last rendered layout. Selection state lives in
 * OptionsHelper, and the project and online callbacks rebuild the model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.CoreDump;

namespace PELTELOR.ElreVia.MemoryView
{
    internal class MemoryViewModel
    {
        #region Constants

        /// <summary>
        /// Capacity of each LRU cache of recent addresses, one cache per application/area pair.
        /// </summary>
        public static int MAX_RECENT_ADDRESSES = 10;

		/// <summary>
		/// The column dropdown offers 2, 4, 8, 16 and 32 by doubling from this bound, while
		/// automatic sizing steps through even counts between the two bounds.
		/// </summary>
		private const int MIN_COLUMNS = 2;
		private const int MAX_COLUMNS = 32;

		/// <summary>
		/// Shown in the character part for control bytes and for positions past the loaded data;
		/// auto column sizing also measures strings of it.
		/// </summary>
		private const char NULL_CHAR = '.';

		/// <summary>
		/// Hex placeholder for rendered positions beyond the end of _data.
		/// </summary>
		private const string DUMMY_BYTE = "??";
		private const string ADDRESS_HEADER_PREFIX = ": ";

		private const int MIN_LINES_IN_VIEW = 8;
		/// <summary>
		/// Caps how much Load reads, and also sets the minimum number of bytes the view renders in
		/// GetMemoryViewDimensions.
		/// </summary>
		private const int MAX_N_BYTES_TO_DUMP = 512;

		public const int NIBBLES_PER_BYTE = 2;
		/// <summary>
		/// A column is two bytes, rendered as four hex digits followed by one space.
		/// </summary>
		public const int BYTES_PER_COLUMN = 2;
		/// <summary>
		/// Sentinel meaning "absolute pointer, not an area". It is also the value _offset and
		/// _areaIndex take after Reset.
		/// </summary>
		public const int ABSOLUTE_ADDRESS_VALUE = -1;
		public const int AUTO_COLUMNS_VALUE = 0;

		private const bool CONVERT_TO_ABSOLUTE_ADDRESS = true;

		#endregion

		#region Data Members

		/// <summary>
		/// Target pointer width in bytes, taken from the compile context; it fixes how many hex
		/// digits an address gets.
		/// </summary>
		private int _pointerSize;

		/// <summary>
		/// Null when nothing is loaded; MemoryLoaded and most formatting paths test for this.
		/// </summary>
		private byte[] _data;
		/// <summary>
		/// Absolute target address of _data[0]. Each edited byte is keyed by this plus its index.
		/// </summary>
		private ulong _startAddress;
		private long _offset; // Signed here
		/// <summary>
		/// Position in _areas (not the area's own Index), or -1 after Reset.
		/// </summary>
		private int _areaIndex;
		
		private string _addressFormat; // Address in memory split amongst multiple lines. This is the format of the hex string of that address.
		private IArea[] _areas;

        /// <summary>
        /// Set only by FormatMemoryView. While it is zero, GetMemoryViewDimensions fails, so nibble
        /// lookups fail until the first render.
        /// </summary>
        private int _nColumns; // Number of columns, not the maximum number of columns.

		private LList<ApplicationOption> _applicationOptions;
        private LList<ColumnOption> _columnOptions;
        private LList<AreaOption> _areaOptions;
		/// <summary>
		/// The same dictionary object that OptionsHelper.AddressList returns; AddToAddressList
		/// writes it back after each change.
		/// </summary>
		private LDictionary<ApplicationAreaIndexKey, LRUCache<string, string>> _recentAddresses;

		/// <summary>
		/// Pending edits keyed by absolute address. Reset replaces the dictionary, so any reload or
		/// reset discards unsent edits.
		/// </summary>
		private LDictionary<ulong, ChangedByte> _writeList;

		#endregion

		#region Initialization Code

		/// <summary>
		/// Builds the initial model with a reset, which also creates the write list that Changed
		/// depends on.
		/// </summary>
		public MemoryViewModel()
		{
			UpdateModel(true, true);
		}

		/// <summary>
		/// Rebuilds the application dropdown from every object in the primary project whose type is
		/// an application, using its full name as the label and its guid as the value. The list is
		/// emptied first, so with no project or an invalid handle it stays empty.
		/// </summary>
		private void UpdateApplicationList()
		{
			_applicationOptions = new LList<ApplicationOption>();

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (projectHandle < 0)
				return;

			bool selectedApplicationExists = false;

			// Find all the applications
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
			{
                if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, guid) == false)
					continue;
				
                IMetaObjectStub metaobject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
				
				// Is this really an application?
				if (typeof(IApplicationObject).IsAssignableFrom(metaobject.ObjectType) == false)
					continue;

                string name = APEnvironment.ObjectMgr.GetFullName(projectHandle, guid);
				
				ApplicationOption app = new ApplicationOption();
				app.Name = name;
				app.Value = guid;
				_applicationOptions.Add(app);
				
				// We found the selected application. Store that this is the case.
				if (app.Value == SelectedApplication)
					selectedApplicationExists = true;
			}

			// If the currently selected guid couldn't be found in the project,
			// that is because either that object has been deleted or some other information
			// has been updated. We'd better alert the UI about that.
			if (selectedApplicationExists == false)
				OptionsHelper.SelectedApplicationValue = MemoryViewModel.ActiveApplicationGuid;
		}

		/// <summary>
		/// Optionally clears loaded data and edits, then refreshes pointer size, address format,
		/// area list and dropdown models for the selected application. It returns early, leaving
		/// those fields as they were, when there is no valid primary project or no compile context
		/// for the selected application.
		/// </summary>
		public void UpdateModel(bool reset, bool updateApplicationList)
		{
			if (reset)
				Reset();

            if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle < 0)
				return;

			if (updateApplicationList)
				UpdateApplicationList();

            ICompileContext10 context = APEnvironment.LanguageModelMgr.GetCompileContext(SelectedApplication) as ICompileContext10;
			if (context == null)
				return;

			_pointerSize = context.PointerSize;
			// For a 4-byte pointer this builds "0x{0:X8}", so 0x1000 is shown as 0x00001000.
			_addressFormat = "0x{0:X" + (_pointerSize * 2).ToString() + "}";

			_areas = Utilities.GetAreaList(SelectedApplication);

			_recentAddresses = OptionsHelper.AddressList;

			// Create the number of columns dropdown model
			_columnOptions = new LList<ColumnOption>();
			_columnOptions.Add(new ColumnOption() { Name = Strings.AutoDropDownEntry, Value = AUTO_COLUMNS_VALUE });
			// The left shift doubles i, giving entries 2, 4, 8, 16 and 32 after the Auto entry.
			for (int i = MIN_COLUMNS; i <= MAX_COLUMNS; i<<=1)
			{
				_columnOptions.Add(new ColumnOption() { Name = i.ToString(), Value = i });
			}

			// Create the area dropdown model
			_areaOptions = new LList<AreaOption>();
			// The Absolute entry comes first with value -1. For each area entry, Value is its
			// position in _areas and AreaIndex is the area's own index;
			// TryGetAddressFromInputAssistant matches on AreaIndex and then uses Value.
			_areaOptions.Add(new AreaOption() { Name = Strings.AbsoluteDropDownEntry, Value = ABSOLUTE_ADDRESS_VALUE, AreaIndex = ABSOLUTE_ADDRESS_VALUE });
			for (int i = 0; i < _areas.Length; i++)
			{
				IArea area = _areas[i];
				_areaOptions.Add(new AreaOption() { Name = String.Format("Area {0}", area.Index), Value = i, AreaIndex = area.Index });
			}
		}

        #endregion

        #region Properties

        public LList<ColumnOption> Columns
		{
			get { return _columnOptions; }
		}

		public LList<AreaOption> Areas
		{
			get { return _areaOptions; }
		}

		public LList<ApplicationOption> Applications
		{
			get { return _applicationOptions; }
		}

		/// <summary>
		/// The primary project's active application, or Guid.Empty when no project is open.
		/// </summary>
		public static Guid ActiveApplicationGuid
		{
			get
			{
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    return APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

				return Guid.Empty;
			}
		}

		public bool MemoryLoaded { get { return _data != null; } }

		public int PointerSize { get { return _pointerSize; } }

		public Guid SelectedApplication
		{
			get { return OptionsHelper.SelectedApplicationValue; }
			set { OptionsHelper.SelectedApplicationValue = value; }
		}

		public int SelectedAreaValue { get { return OptionsHelper.SelectedAreaValue; } }
		public int SelectedNumberOfColumns { get { return OptionsHelper.SelectedNumberOfColumns; } }

		/// <summary>
		/// Entries for bytes that were edited back to their original value stay counted until
		/// FormatMemoryView prunes them.
		/// </summary>
		public bool Changed { get { return _writeList.Count() > 0; } }
		public ulong StartAddress { get { return _startAddress; } }
		public long Offset { get { return _offset; } }
		public int AreaIndex { get { return _areaIndex; } }

		/// <summary>
		/// True only when an application is selected, it has an online application that is logged
		/// in, and its device supports the PointerToPointer property. An exception while getting
		/// the device counts as unavailable.
		/// </summary>
		public bool MemoryViewAvailable
		{
			get
			{
				if (SelectedApplication == Guid.Empty)
					return false;

                IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(SelectedApplication);
				if (onlineApplication == null)
					return false;

                IOnlineDevice5 onlineDevice = null;
                try
                {
                    onlineDevice = onlineApplication.OnlineDevice as IOnlineDevice5;
                }
                catch (Exception) { return false; }

				if (onlineDevice == null)
					return false;

			    return onlineDevice != null && onlineApplication.IsLoggedIn && onlineDevice.HasProperty(TargetProperties.PointerToPointer);
			}
		}

		/// <summary>
		/// Writing needs a logged-in application. A device that exposes IOnlineDevice17 must also
		/// be in run or stop mode; a device that does not expose that interface is not checked
		/// further.
		/// </summary>
		public bool MemoryViewCanWrite
		{
			get
			{
				if (SelectedApplication == Guid.Empty)
					return false;

                IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(SelectedApplication);
				if (onlineApplication == null)
					return false;

                if (!onlineApplication.IsLoggedIn)
                    return false;

                IOnlineDevice17 onlineDevice = onlineApplication.OnlineDevice as IOnlineDevice17;
                if (onlineDevice != null && onlineDevice.OperatingMode != DeviceOperatingMode.DOM_RUN && onlineDevice.OperatingMode != DeviceOperatingMode.DOM_STOP)
                    return false;

			    return true;
			}
		}
		
		/// <summary>
		/// Returns the cached recent offsets for the application/area pair, or an empty list when
		/// that pair has none yet.
		/// </summary>
		public List<string> GetRecentAddresses(Guid applicationGuid, int areaIndex)
		{
			ApplicationAreaIndexKey key = new ApplicationAreaIndexKey
			{
				ApplicationGuid = applicationGuid,
				AreaIndex = areaIndex
			};

			if (_recentAddresses.ContainsKey(key))
				return _recentAddresses[key].Values.ToList();

			return new List<string>();
		}

		/// <summary>
		/// Translates each pending edit from its absolute address back to an area index and offset,
		/// then sends all of them in one write to the selected online application. Addresses that
		/// fall inside no area are skipped. Any exception from the write is discarded, and the
		/// write list is not cleared here.
		/// </summary>
		public void DownloadChanges()
		{
			if (MemoryViewCanWrite == false)
				return;

			LList<ByteInfo> bytes = new LList<ByteInfo>();

			// Find changed bytes
			foreach (KeyValuePair<ulong, ChangedByte> kvp in _writeList)
			{
				IArea area;
				long offset;

				if (ConvertPointerToAreaOffset(kvp.Key, out area, out offset) == false)
					continue;

				ByteInfo info = new ByteInfo();
				try
				{
					info.area = (ushort)area.Index;
					info.offset = (int)offset;
					info.value = kvp.Value.Value;
					bytes.Add(info);
				}
				catch (InvalidCastException)
				{ 
				}
			}

			// Download it to the selected application
			try
			{
			    RawDataLoader.WriteToOnlineApplication(APEnvironment.OnlineMgr.GetApplication(SelectedApplication), bytes);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Formats with the pointer-width pattern built in UpdateModel, so it needs that call to
		/// have succeeded first.
		/// </summary>
		public string FormatAddress(ulong address)
		{
			return String.Format(_addressFormat, address);
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads up to MAX_N_BYTES_TO_DUMP bytes. areaIndex is either -1 with an absolute pointer
		/// or a position in _areas with an offset inside that area. Reset runs first, so a failed
		/// load leaves the view empty and drops pending edits.
		/// </summary>
		public void Load(int areaIndex, ulong offsetOrPointer)
		{
			Reset();

			long offset;
			IArea area = null;

			if (areaIndex == ABSOLUTE_ADDRESS_VALUE)
			{
				// With an absolute pointer, the area and offset come from searching every area's
				// address range.
				if (ConvertPointerToAreaOffset(offsetOrPointer, out area, out offset) == false)
					return;
			}
			else
			{
				if (_areas == null || areaIndex < ABSOLUTE_ADDRESS_VALUE || areaIndex >= _areas.Length)
					return;

				offset = (long)offsetOrPointer;
				area = _areas[areaIndex];
			}

			// The area selection is stored even when the later checks reject the offset.
			OptionsHelper.SelectedAreaValue = areaIndex;

			// Can't find selected area/application, so don't load.
			if (area == null)
				return;

			if (offset < 0 || offset >= area.Size)
				return;

			_offset = offset;
			_areaIndex = areaIndex;
			// Example: an area starting at 0x2000 with offset 0x40 gives a start address of
			// 0x2040.
			_startAddress = GetAreaStartAddress(area.Index) + (uint)offset;

		    // Reads the rest of the area but no more than 512 bytes; a 0x100-byte area at offset
		    // 0xC0 yields 0x40 bytes.
		    int nBytesDump = (int)Math.Min(MAX_N_BYTES_TO_DUMP, area.Size - (int)offset);
		    AreaDataLoader dataLoader = new AreaDataLoader(SelectedApplication, area as IArea2, _pointerSize);
		    // An empty result means the read failed, and _data then stays null.
		    byte[] data = ReadArea(dataLoader, offset, nBytesDump);
            if(data.Length == 0)
                return;

            _data = data;
		}

		#endregion

		#region Auto Column Calculation

		/// <summary>
		/// Returns the widest even column count from 2 to 32 whose measured line still fits in
		/// windowWidth. It measures a string of NULL_CHAR as long as the address header plus seven
		/// characters per column, and falls back to 2 when even that does not fit.
		/// </summary>
		public int CalcNumAutoColumns(Font font, int windowWidth)
		{
			const int chars_per_col = 7; // XX (representing two hex digits)
			                             // 2 (representing a space)
                                         // 2 (representing a char {space, number, letter, symbol}
			int chars_to_address = _pointerSize * NIBBLES_PER_BYTE + ADDRESS_HEADER_PREFIX.Length + "0x".Length;

			// Start with at least two columns 
			// (also avoids an issue with the TextRender which
			//  fails on zero-size rectangle)
			int nColumns = MIN_COLUMNS;
			int nMaxCols = MIN_COLUMNS;

			for (; nColumns <= MAX_COLUMNS; nColumns += BYTES_PER_COLUMN)
			{
				// With a 4-byte pointer the header is 8+2+2 = 12 characters, so 8 columns measure
				// 12 + 56 = 68 characters.
				int nChars = chars_to_address + nColumns * chars_per_col;

				// Size of the window
				Size size = TextRenderer.MeasureText(new string(NULL_CHAR, nChars), font);

				// Check if the width exceeds the window size
				// and break (because we've found a limit)
				if (size.Width >= windowWidth)
					break;

				nMaxCols = nColumns;
			}

			return nMaxCols;
		}

		#endregion

		#region Reverse Looking up

		/// <summary>
		/// Undoes one nibble of a pending edit at text position p. Positions without a pending edit
		/// are ignored; the entry stays in the list until the next render removes it once both
		/// nibbles match the original.
		/// </summary>
		public void ResetNibbleAtPosition(int p)
		{
			int nibble;
			if (NibbleAtPosition(p, out nibble) == false)
				return;

			uint byteIndex = (uint)nibble / NIBBLES_PER_BYTE;
			ulong address = StartAddress + byteIndex;

			// If byte at address has been changed, remove it
			if (_writeList.ContainsKey(address))
			{
				// Even nibble numbers are the high half of a byte, matching how FormatMemoryView
				// prints each byte as two hex digits, high first.
				bool high = ((nibble % 2) == 0);
				_writeList[address].ResetNibble(high);
			}
		}

		/// <summary>
		/// Records a nibble edit at text position p against the loaded byte at that address. It
		/// returns false when nothing is loaded, p is not on a hex digit, or the digit maps past
		/// the loaded data.
		/// </summary>
		public bool TrySetNibbleAtPosition(int p, byte val)
		{
			if (MemoryLoaded == false)
				return false;

			int nibble;
			if (NibbleAtPosition(p, out nibble))
			{
				int byteIndex = nibble / NIBBLES_PER_BYTE;

				// Make sure to stay within bounds
				if (byteIndex < 0 || byteIndex >= _data.Length)
					return false;
			
				uint offset = (uint)byteIndex;
				int nibbleIndex = nibble % NIBBLES_PER_BYTE;
				ulong address = StartAddress + offset;

				ChangedByte change;
				if (_writeList.ContainsKey(address) == true)
					change = _writeList[address];
				else
					change = new ChangedByte(_data[byteIndex]);

				// nibbleIndex 0 (an even nibble) is the high nibble.
				change.SetNibble(val, nibbleIndex == 0);
				_writeList[address] = change;

				return true;
			}

			return false;
		}

		#endregion

		#region Formatting

		/// <summary>
		/// Renders the view as lines of the form "address: hex columns characters", using pending
		/// edits in place of loaded bytes. changedPositions receives the string index of the first
		/// hex digit of each edited byte. Because the column count is saved here, later
		/// text-position lookups use this layout.
		/// </summary>
		public string FormatMemoryView(int nColumns, out LList<int> changedPositions)
		{
			changedPositions = new LList<int>();

			// Defend
			if (nColumns < MIN_COLUMNS || nColumns > MAX_COLUMNS)
				return String.Empty;

			_nColumns = nColumns;
			int nBytes, nLines, nBytesPerLine;

			if (GetMemoryViewDimensions(out nBytes, out nLines, out nBytesPerLine) == false)
				return String.Empty;

			uint pos = 0;
			LStringBuilder sb = new LStringBuilder();

			// Prepare the header for the lines
			string lineHeader = _addressFormat + ADDRESS_HEADER_PREFIX;

			// pos counts bytes across all lines, so each line's address is StartAddress plus the
			// bytes already emitted.
			for (int nLine = 0; nLine < nLines; nLine++)
			{
				ulong lineStartAddress = StartAddress + pos;
				sb.AppendFormat(lineHeader, lineStartAddress);

				// Collect characters in this line
				char[] ascii = new char[nBytesPerLine];

				for (uint j = 0; j < nBytesPerLine; j++)
				{
					char chAscii = NULL_CHAR;

					// Rendered positions beyond the loaded data show "??" in hex and NULL_CHAR in
					// the character part.
					if (_data != null && pos >= 0 && pos < _data.Length)
					{
						byte val;
                        ulong address = lineStartAddress + j;

						// If byte at address has been changed, display it instead
						if (_writeList.ContainsKey(address))
						{
							ChangedByte byteAtAddress = _writeList[address];
							// Edits whose nibbles have both been reset are removed here, so
							// rendering also prunes the write list.
							val = byteAtAddress.Value;

							// We've reverted it to the original, so remove it
							if (byteAtAddress.Changed == NibbleChanged.None)
								_writeList.Remove(address);
							else
								changedPositions.Add(sb.Length);
						}
						else
						{
							val = _data[pos];
						}

						sb.AppendFormat("{0:X2}", val);

						// Control characters keep NULL_CHAR; every other byte value is shown as
						// the char with that code.
						if (Char.IsControl((char)val) == false)
							chAscii = Convert.ToChar(val);
					}
					else
					{
						sb.Append(DUMMY_BYTE);
					}

					// pos modulo the bytes per line equals j here, because every line starts at a
					// multiple of nBytesPerLine.
					ascii[pos % nBytesPerLine] = chAscii;

					// Put space between every two characters
					if (j % BYTES_PER_COLUMN == 1)
						sb.Append(" ");

					pos++;
				}

				// Add the characters
				sb.Append(ascii);

				// No newline follows the last line, though NibbleAtPosition counts one per line;
				// this only matters past the final line.
				if (nLine < nLines - 1)
					sb.Append("\n");
			}

			return sb.ToString();
		}

		#endregion

		#region Miscellaneous

		/// <summary>
		/// Lets the user pick a file and writes the raw loaded bytes to it; pending edits are not
		/// included. The dialog opens in the last used folder when that folder still exists,
		/// otherwise in the default folder.
		/// </summary>
		public void WriteToFile()
		{
			// Defend
			if (MemoryLoaded == false)
				return;

			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = Strings.MemoryViewSaveFileFilter;
				dlg.Title = Strings.MemoryViewSaveFileTitle;
				dlg.DefaultExt = "bin";

				// Make sure the folder we go to initially exists.
				string savePath = OptionsHelper.SavePath;
				if (Directory.Exists(savePath) == false)
					savePath = OptionsHelper.DefaultSavePath;
				
				dlg.InitialDirectory = savePath;

				if (dlg.ShowDialog() != DialogResult.OK)
					return;

				string filename = dlg.FileName;

                AuthFileStream ms = new AuthFileStream(filename, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(ms);

				bw.Write(_data);

				bw.Flush();
                ms.Flush();
				bw.Close();
                ms.Close();

				// Remembers the folder for the next save.
				OptionsHelper.SavePath = Path.GetDirectoryName(filename);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Drops loaded data and all pending edits and marks offset and area as -1; the column
		/// count and area list are kept.
		/// </summary>
		private void Reset()
		{
			_data = null;
			_startAddress = 0;
			_offset = ABSOLUTE_ADDRESS_VALUE;
			_areaIndex = ABSOLUTE_ADDRESS_VALUE;
			ClearWriteList();
		}

		private void ClearWriteList()
		{
			_writeList = new LDictionary<ulong, ChangedByte>();
		}

		private bool NibbleAtPosition(int pos, out int nibble)
		{
			nibble = -1;
			
			int nBytes, nLines, nBytesPerLine;
			if (GetMemoryViewDimensions(out nBytes, out nLines, out nBytesPerLine) == false)
				return false;

			// Header width: pointer-size hex digits plus "0x" plus ": ".
			int nBytesInHeader = _pointerSize * NIBBLES_PER_BYTE + "0x".Length + ADDRESS_HEADER_PREFIX.Length;
			// This is the number of two-byte columns per line, not a number of bytes.
			int nBytesInLine = (nBytesPerLine / BYTES_PER_COLUMN);
			int nCharsPerByte = 5; // XX
			                       //  
                                   // .
			int nCharsPerEntry = nCharsPerByte + BYTES_PER_COLUMN;
			// Each column takes five hex-area characters and two character-area characters, and
			// the trailing one accounts for the newline.
			int nCharsInLine = nBytesInHeader + nCharsPerEntry * nBytesInLine + " ".Length;

			int line = pos / nCharsInLine;
			int pInString = pos % nCharsInLine;

			// Make sure we're in bounds
			if (line < 0 || line >= nLines)
				return false;

			// Check if we're in the header
			int pInLine = pInString - nBytesInHeader;
			if (pInString < nBytesInHeader)
				return false;

			// Char to the left
			if (pInLine >= nCharsPerByte * nBytesInLine)
				return false;

			// Check if we're over a space
			if ((pInLine % nCharsPerByte) == (nCharsPerByte - 1))
				return false;

			int ascii = nBytesInLine * line;
			ascii += (pInLine / nCharsPerByte); // Find x
			// Each column holds four nibbles; the digit within the column then picks one of them.
			nibble = ascii * NIBBLES_PER_BYTE * BYTES_PER_COLUMN;
			nibble += pInLine % nCharsPerByte; // Skip the rest
			return true;
		}

		/// <summary>
		/// Reads size bytes starting at offset through repeated loader calls, copying each partial
		/// result into place, until all bytes arrive. It returns an empty array if the offset does
		/// not fit an int or any call returns zero bytes.
		/// </summary>
		private byte[] ReadArea(AreaDataLoader dataLoader, long offset, int size)
		{
			// Check if offset can fit inside a signed int.
			if (offset > Int32.MaxValue)
				return new byte[0];

			int nBytes = 0;
			long start = offset;
			byte[] result = new byte[size];
			while (size > 0)
			{
				byte[] data = dataLoader.ReadArea((int)offset, size, out nBytes);

				// If nBytes is zero something happened->abort
				if (nBytes == 0)
					return new byte[0];

				// offset - start is how far into the result the current chunk belongs.
				Array.Copy(data, 0, result, (int)(offset - start), nBytes);

				offset += nBytes;
				size -= nBytes;
			}
			return result;
		}

		/// <summary>
		/// Asks the online target for the absolute base address of an area, identified by the
		/// area's own Index.
		/// </summary>
		private ulong GetAreaStartAddress(int areaIndex)
		{
			AreaDataLoader dataLoader = new AreaDataLoader(SelectedApplication, null, _pointerSize);
			return Convert.ToUInt64(dataLoader.ReadAreaAddress(areaIndex));
		}

		/// <summary>
		/// Checks a typed offset before loading. Absolute pointers always pass here and are checked
		/// in Load; area offsets must be below both Int32.MaxValue and the area size.
		/// </summary>
		public bool IsOffsetValid(int areaIndex, ulong offsetOrPointer)
		{
			IArea area = null;

			// Don't check if we've got an absolute address.
			if (areaIndex == ABSOLUTE_ADDRESS_VALUE)
				return true;

			// Make sure the area index is in bounds
			if (areaIndex < 0 || areaIndex >= _areas.Length)
				return false;

			area = _areas[areaIndex];
			if (area == null)
				return false;

			// Make sure the offset fits in an integer.
			return (offsetOrPointer >= 0 && offsetOrPointer <= Int32.MaxValue &&
				    (int)offsetOrPointer < area.Size);
		}

		/// <summary>
		/// Searches the areas in order and returns the first non-empty one whose range holds the
		/// pointer, with the offset from its base. Each area's base address is read from the target
		/// on every call. Example: a base of 0x1000 and size 0x200 with pointer 0x1080 gives offset
		/// 0x80.
		/// </summary>
		private bool ConvertPointerToAreaOffset(ulong pointer, out IArea area, out long offset)
		{
			area = null;
			offset = ABSOLUTE_ADDRESS_VALUE;

			for (int i = 0; i < _areas.Length; i++)
			{
				IArea area_ = _areas[i];

                ulong startAddress = 0;
                ulong size = 0;

                startAddress = GetAreaStartAddress(area_.Index);
                size = (ulong)area_.Size;

				if (size != 0 && pointer >= startAddress && pointer < startAddress + size)
				{
					area = _areas[i];
					offset = (long)(pointer - startAddress);
					return true;
				}
			}

			return false;
		}

		#endregion

		#region LinkedList List Management

		/// <summary>
		/// Records an offset string in the recent list for the selected application and area,
		/// creating that LRU cache on first use, then stores the whole dictionary back into the
		/// options.
		/// </summary>
		public void AddToAddressList(int areaIndex, string offset)
		{
			// Defend
			if (SelectedApplication == Guid.Empty)
				return;

			LRUCache<string, string> addresses;

			// Find the LRU
			ApplicationAreaIndexKey key = new ApplicationAreaIndexKey
			{
				ApplicationGuid = SelectedApplication,
				AreaIndex = areaIndex
			};

			if (_recentAddresses.ContainsKey(key))
			{
				addresses = _recentAddresses[key];
			}
			else
			{
				addresses = new LRUCache<string, string>(MAX_RECENT_ADDRESSES);
				_recentAddresses[key] = addresses;
			}

			// Only add if it isn't already there
			// The LRU class will update the recency, if adding a value multiple times
			string value;
			// Adding only when the key is absent keeps the cache free of duplicates.
			if (addresses.TryGetValue(offset, out value) == false)
			{
				addresses.Add(offset, offset);
			}

			OptionsHelper.AddressList = _recentAddresses;
		}

		#endregion

		#region Helpers

		private bool GetMemoryViewDimensions(out int nBytes, out int nLines, out int bytesPerLine)
		{
			nBytes = nLines = bytesPerLine = 0;

			// Defend
			if (_nColumns <= 0 || _data == null || _data.Length == 0)
				return false;

			nBytes = _data.Length;
			// Example: 8 columns make 16 bytes per line, so 512/16 = 32 lines even for 100 loaded
			// bytes, and bytes 100 to 511 render as "??".
			bytesPerLine = _nColumns* BYTES_PER_COLUMN;

			// This will add new lines instead of removing old lines
			// Let the empty space filler add the rest of the lines
			nLines = Math.Max(nBytes, MAX_N_BYTES_TO_DUMP) / bytesPerLine;
			
			return true;
		}

		#endregion

		#region Input Assistant

        /// <summary>
        /// Lets the user pick a watch variable through the input assistant and resolves it to an
        /// absolute pointer. Any failure, including an exception from the assistant or the address
        /// walk, makes it return false.
        /// </summary>
        internal bool TryGetAddressFromInputAssistant(out int areaIndex, out ulong offset)
        {
            areaIndex = ABSOLUTE_ADDRESS_VALUE;
            offset = 0;

			string result = null;
			try
			{
				IInputAssistantService inputAssistant = APEnvironment.CreateInputAssistantService();

				IInputAssistantCategory[] categories = new IInputAssistantCategory[1];
				IWatchVariablesInputAssistantCategory watchCategory = APEnvironment.CreateWatchVariablesInputAssistantCategory();
				categories[0] = watchCategory;

				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			    result = inputAssistant.Invoke(
			        categories, 
			        null, 
			        null,
			        null, 
			        null, 
			        null, 
			        projectHandle, 
			        SelectedApplication);
			
		    } catch { }

            // This needs to be prefixed with the applicaton name
            if (result != null)
            {
                // The chosen name is given the device and application prefix, by guid when the
                // newer interface exists, before it is resolved to a variable reference.
                var preCompileUtilities = APEnvironment.LanguageModelUtilities.PreCompileUtils;
                IPreCompileUtilities8 preC8 = preCompileUtilities as IPreCompileUtilities8;
                IPreCompileUtilities7 preC7 = preCompileUtilities as IPreCompileUtilities7;
                if (preC8 != null)
			        result = preC8.AddDeviceApplicationPrefix(result, SelectedApplication);
                else
                    result = preC7.AddDeviceApplicationPrefix(result);

                IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(result);
                if (varRef == null)
                    return false;

                try
                {
                    IAddressInfo address = varRef.AddressInfo;
                    // Walks the address chain from the variable outward: each compound step adds
                    // its offset and moves to its base, and an absolute step adds its offset and
                    // picks the area, which ends the walk. Example: offset 4 on a base at area
                    // offset 0x10 sums to 0x14.
                    while(true)
                    {
                        if (address is IAbsoluteAddressInfo)
                        {
                            // Force the absolute address to use an area value instead
                            var addressAbs = address as IAbsoluteAddressInfo;
                            // The area is found by its own index and mapped to its position in
                            // _areas through the option's Value.
                            var option = _areaOptions.Find((AreaOption a) => {
                                return a.AreaIndex == addressAbs.Area;
                            });
                            if (option == null)
                                return false;

                            areaIndex = option.Value;
                            offset += (uint)addressAbs.Offset;
                            address = null;
                        }
                        else if (address is ICompoAddressInfo)
                        {
                            var addressCompo = address as ICompoAddressInfo;
                            offset += (uint)addressCompo.Offset;
                            address = addressCompo.Base;
                        }
                        else
                            return false;

                        if (address == null)
                            break;
                    }

                    // Convert to an absolute address by adding the area's start address
                    IArea area = _areas[areaIndex];
                    // Adding the area's base turns the summed offset into an absolute pointer, so
                    // the result is reported with area -1.
                    ulong startAddress = GetAreaStartAddress(area.Index);
                    offset += startAddress;
                    areaIndex = ABSOLUTE_ADDRESS_VALUE;
                    return true;
                }
                catch { }
            }

            return false;
        }

        #endregion

        #region Callbacks

		/// <summary>
		/// A project switch fully resets the model and re-lists its applications.
		/// </summary>
		internal void PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			UpdateModel(true, true);
		}

		/// <summary>
		/// Follows the new active application and drops loaded data, but keeps the current
		/// application list.
		/// </summary>
		internal void ActiveApplicationChanged(IProject project)
		{
            OptionsHelper.SelectedApplicationValue = MemoryViewModel.ActiveApplicationGuid;
			UpdateModel(true, false);
		}

        /// <summary>
        /// Only a state change of the selected application refreshes the model, and it keeps loaded
        /// data and pending edits.
        /// </summary>
        internal void ApplicationStateChanged(object sender, OnlineEventArgs args)
        {
            if (args.GuidObject == SelectedApplication)
                UpdateModel(false, false);
        }

		/// <summary>
		/// Only removed applications matter; the view is reset only when the removed one was
		/// selected, and the list is rebuilt either way.
		/// </summary>
		internal void ObjectRemoved(object sender, ObjectRemovedEventArgs args)
		{
			Type type = args.MetaObject.Object.GetType();

			// Only applications
			if (typeof(IApplicationObject).IsAssignableFrom(type) == false)
				return;

			bool reset = (args.MetaObject.ObjectGuid == SelectedApplication);
			UpdateModel(reset, true);
		}

		/// <summary>
		/// Renames the matching dropdown entries in place to the object's current full name.
		/// </summary>
		internal void ObjectRenamed(object sender, ObjectRenamedEventArgs args)
		{
			for (int i = 0; i < _applicationOptions.Count; i++)
			{
				if (args.ObjectGuid != _applicationOptions[i].Value)
					continue;

                if (APEnvironment.ObjectMgr.ExistsObject(args.ProjectHandle, args.ObjectGuid) == false)
					continue;

				// Update the name to the current full name
                string name = APEnvironment.ObjectMgr.GetFullName(args.ProjectHandle, args.ObjectGuid);
				_applicationOptions[i].Name = name;
			}
		}

        /// <summary>
        /// Rebuilds the application list without a reset when an application is added to the
        /// primary project.
        /// </summary>
        internal void ObjectAdded(object sender, ObjectEventArgs args)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;


            if (APEnvironment.Engine.Projects.PrimaryProject.Handle != args.ProjectHandle)
                return;

            if (APEnvironment.ObjectMgr.ExistsObject(args.ProjectHandle, args.ObjectGuid) == false)
                return;

            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(args.ProjectHandle, args.ObjectGuid);
            if (metaObjectStub == null)
                return;

            // Update the application list
            if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                UpdateModel(false, true);
        }
		#endregion
	}

	#region Helper Classes

	#region Dropdown Options

	/// <summary>
	/// Area dropdown entry. Value is a position in _areas, or -1 for the absolute entry; AreaIndex
	/// is the area's own index.
	/// </summary>
	internal class AreaOption
	{
		public string Name { get; set; }
		public int Value { get; set; }
		public int AreaIndex { get; set; }
	}

	/// <summary>
	/// Application dropdown entry; Value is the application object's guid.
	/// </summary>
	internal class ApplicationOption
	{
		public string Name { get; set; }
		public Guid Value { get; set; }
	}

	#endregion

	#region Object Hierarchy

	/// <summary>
	/// Serializable key for the recent-address dictionary, combining an application and an area.
	/// </summary>
	[TypeGuid("{A0201F5E-35DF-4BCE-AD55-651852C6151F}")]
	[StorageVersion("3.5.8.0")]
	class ApplicationAreaIndexKey : GenericObject2
	{
		[DefaultSerialization("ApplicationGuid")]
		[StorageVersion("3.5.8.0")]
		public Guid ApplicationGuid { get; set; }

		[DefaultSerialization("AreaIndex")]
		[StorageVersion("3.5.8.0")]
		public Int32 AreaIndex { get; set; }

		/// <summary>
		/// Two keys are equal when both the application guid and the area index match, so lookups
		/// work across separate instances.
		/// </summary>
		public override bool Equals(object obj)
		{
			ApplicationAreaIndexKey key = obj as ApplicationAreaIndexKey;
			if (key == null)
				return false;

			return (key.ApplicationGuid == ApplicationGuid && key.AreaIndex == AreaIndex);
		}

		/// <summary>
		/// Consistent with Equals; the area index is multiplied by 31 before being combined with
		/// the guid hash.
		/// </summary>
		public override int GetHashCode()
		{
			return ApplicationGuid.GetHashCode() ^ (31 * AreaIndex.GetHashCode());
		}
	}

    class RecentAddresses
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }

	#endregion

	#endregion
}
