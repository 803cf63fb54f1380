/*
 * Writes a binary core dump of one application to a file: a header, a table of contents, then
 * sections holding the call stack, raw stack memory, the device log, memory areas and, optionally,
 * monitoring data. CoreDumpCreator writes the header through CoreDumpHeaderCreator and registers
 * section creators with TableOfContentsCreator. That table first reserves one fixed-size entry per
 * section. It then lets each section write its data and patches the entry with the section's
 * flags, tag, offset and size. Each section creator derives from CoreDumpSectionCreator, whose
 * Store records the start position and calls the overridden CreateSection; it marks the entry
 * invalid with size zero on failure or abort. All parts share one BinaryWriter, so the order of
 * calls fixes the file layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// Creates the Core Dump data
	/// </summary>
	internal class CoreDumpCreator
	{

		/// <summary>
		/// Application whose compile context, online state and download ids feed the header and
		/// every section; it is handed on to each section creator.
		/// </summary>
		Guid _appGuid;
		
		/// <summary>
		/// Created inside CreateAndStore and used by AddAreasToc, so AddAreasToc only works after
		/// the table exists.
		/// </summary>
		TableOfContentsCreator _toc;

		/// <summary>
		/// add property informations to dump file
		/// </summary>
		internal bool IncludeMonitorableProperties { get; set; }
		
		/// <summary>
		/// initialize instance
		/// </summary>
		public CoreDumpCreator(Guid appGuid)
		{
			_appGuid = appGuid;
		}

		/// <summary>
		/// Creates the core dump
		/// </summary>
		/// <param name="filePath">File name</param>
		/// <returns>True is successful done</returns>
		public bool CreateAndStore(string filePath)
		{
			// Stays false when any exception escapes, because the catch below swallows it;
			// otherwise it takes the table's result.
			bool bRetVal = false;
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			// Sections poll Aborting through this callback while they write, so a user abort can
			// stop a long memory read.
			progressCallback.Abortable = true;

			try
			{
				// The path is opened with FileMode.Create, so the dump replaces whatever file is
				// at that path.
				using (BinaryWriter binWriter = new BinaryWriter(AuthFile.Open(filePath, FileMode.Create)))
				{
					// The header is written first, at the start of the stream, and the table of
					// contents follows directly after it.
					CoreDumpHeaderCreator fileHdr = new CoreDumpHeaderCreator(binWriter, _appGuid);
					fileHdr.CreateAndStore();

					_toc = new TableOfContentsCreator(binWriter, progressCallback);
										
					// The order of AddEntry calls is both the order of the table entries and the
					// order of section data in the file.
					_toc.AddEntry(new CallstackSectionCreator(TOC_TAGS.CALLSTACK, _appGuid));
					_toc.AddEntry(new RawStackSectionCreator(TOC_TAGS.RAWSTACK, _appGuid));
					_toc.AddEntry(new DeviceLogSectionCreator(TOC_TAGS.DEVICE_LOG, _appGuid));
					AddAreasToc();
					
					// The monitoring section goes last and only when the property was set before
					// this call.
					if (IncludeMonitorableProperties)
					{
						_toc.AddEntry(new MonitoringCallSectionCreator(TOC_TAGS.MONITORING_CALL, _appGuid));
					}					
					
					bRetVal = _toc.WriteSectionsToFile();
				}
			}
			catch
			{
			}
			finally
			{
				// An aborted run leaves a partial file, so it is removed; Finish runs on every
				// path to end the progress operation.
				if (progressCallback.Aborting)
				{
					AuthFile.Delete(filePath);
				}
				progressCallback.Finish();
			}
			return bRetVal;
		}

		/// <summary>
		/// Walks from the application's compile context through each ParentContext, adding one area
		/// section per qualifying memory area. Returns false only when there is no
		/// ICompileContext17; the caller ignores the result.
		/// </summary>
		private bool AddAreasToc()
		{
			ICompileContext17 comcon = APEnvironment.LanguageModelMgr.GetCompileContext(_appGuid) as ICompileContext17;
			if (comcon == null) return false;

			while (comcon != null)
			{
				foreach (IArea area in comcon.GetDataManager().Areas)
				{
					// Equality skips only areas whose flags are exactly offline-only; areas with
					// that flag plus others are still added and checked again in
					// MemoryAreaSectionCreator.CreateSection.
					if (area.Flags == DataSegmentFlags.IsOfflineOnly) continue;
					// Areas of int.MaxValue bytes or more are left out because area offsets and
					// sizes are handled as int while reading.
					if (area.Size >= int.MaxValue) continue;
					_toc.AddEntry(new MemoryAreaSectionCreator(TOC_TAGS.AREA_DATA, area as IArea2, _appGuid));
				}
				// The loop ends when a parent is null or is not an ICompileContext17.
				comcon = comcon.ParentContext as ICompileContext17;
			}
			return true;
		}

	}

	/// <summary>
	/// Class for creating the Core Dump Header
	/// </summary>
	internal class CoreDumpHeaderCreator
	{
		private BinaryWriter _binWriter;

		private Guid _appGuid = Guid.Empty;

		/// <summary>
		/// Written as the major version byte; the minor byte is always 0.
		/// </summary>
		private const ushort s_Version = 1;

		private Guid _codeId = Guid.Empty;
		private Guid _dataId = Guid.Empty;

		private byte _flags = 0;

		/// <summary>
		/// Initialize the instance.
		/// </summary>
		/// <param name="binWriter">Write access stream</param>
		/// <param name="appGuid">Real application id. Important for online session to device.</param>
		internal CoreDumpHeaderCreator(BinaryWriter binWriter, Guid appGuid)
		{
			_binWriter = binWriter;
			_appGuid = appGuid;

			// Code and data download ids are fetched once, here, and written later by
			// WriteDownloadIds.
			APEnvironment.LanguageModelMgr.GetDownloadIds(appGuid, out _codeId, out _dataId);
		}


		/// <summary>
		/// Store the file header data
		/// </summary>
		internal void CreateAndStore()
		{
			WriteVersion();
			WriteFlags();
			WriteDownloadIds();
		}

		/// <summary>
		/// Minor byte first, then major: for version 1 the file begins with 0x00 0x01.
		/// </summary>
		private void WriteVersion()
		{
			byte major = (byte)s_Version;
			byte minor = 0;
			
			_binWriter.Write(minor);
			_binWriter.Write(major);
		}

		/// <summary>
		/// Only bit 0x02 is set here, when the application is online in simulation, so the byte is
		/// 0x00 or 0x02.
		/// </summary>
		private void WriteFlags()
		{
			IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(_appGuid);
			if (app != null && app.ApplicationState == ApplicationState.Simulation)
			{
				_flags |= 0x02;
			}
			
			_binWriter.Write(_flags);
		}

		/// <summary>
		/// Each Guid is 16 bytes, so the header totals 2 + 1 + 16 + 16 = 35 bytes.
		/// </summary>
		private void WriteDownloadIds()
		{
			_binWriter.Write(_codeId.ToByteArray());
			_binWriter.Write(_dataId.ToByteArray());
		}
	}

	/// <summary>
	/// Class for creating the table of contents
	/// </summary>
	internal class TableOfContentsCreator
	{
		private BinaryWriter _binWriter;
		private Stream _binStream;
		private IProgressCallback _progressCallback;

		/// <summary>
		/// Sections in the order added; index i here matches index i of the entry list in
		/// WriteSectionsToFile.
		/// </summary>
		private LList<CoreDumpSectionCreator> _sections = new LList<CoreDumpSectionCreator>();

		/// <summary>
		/// Initialize instance.
		/// </summary>
		/// <param name="binWriter">Write access stream</param>
		internal TableOfContentsCreator(BinaryWriter binWriter, IProgressCallback progressCallback)
		{
			_binWriter = binWriter;
			_binStream = binWriter.BaseStream;
			_progressCallback = progressCallback;
		}

		/// <summary>
		/// Add an entry into the toc
		/// </summary>
		/// <param name="section">the entry to add</param>
		internal void AddEntry(CoreDumpSectionCreator section)
		{
			_sections.Add(section);
		}

		/// <summary>
		/// creates all sections and stores them into the file
		/// </summary>
		/// <returns>successful stored sections</returns>
		internal bool WriteSectionsToFile()
		{
			// Writes the entry count, then one placeholder per section, before any section data,
			// so that section data starts after the complete table.
			_progressCallback.NextTask(Strings.WritingTOC, -1, "entries");

			WriteNumberOfTocEntries();

			// tocEntries[i] belongs to _sections[i]; the second loop relies on this pairing.
			LList<TOCEntryCreator> tocEntries = new LList<TOCEntryCreator>();
			foreach (CoreDumpSectionCreator section in _sections)
			{
				TOCEntryCreator tocEntry = new TOCEntryCreator(_binWriter);
				tocEntry.Store(section);
				tocEntries.Add(tocEntry);
			}

			_progressCallback.NextTask(Strings.WritingSections, _sections.Count, "sections");

			// On abort the remaining sections are not written and their entries stay all-zero
			// placeholders.
			for (int i = 0; i < _sections.Count && !_progressCallback.Aborting; ++i)
			{
				CoreDumpSectionCreator section = _sections[i];
				TOCEntryCreator tocEntry = tocEntries[i];

				// The section's tag name is used as the resource key for the progress text.
				_progressCallback.TaskProgress(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), section.Tag.ToString()));

				section.ProgressCallback = _progressCallback;

				// Store's result is ignored; a failed section shows up only through the Invalid
				// flag in its entry.
				section.Store(_binWriter);
				tocEntry.Update(section);
			}


			// Returns true whenever no exception occurs, even if sections failed or the run was
			// aborted.
			return true;
		}


		private void WriteNumberOfTocEntries()
		{
			_binWriter.Write(_sections.Count);
		}
	}

	/// <summary>
	/// Class for creating the Table of content entries
	/// </summary>
	internal class TOCEntryCreator
	{
		private BinaryWriter _binWriter;
		/// <summary>
		/// Position of this entry in the stream; -1 until Store has been called.
		/// </summary>
		private int _offset = -1;


		/// <summary>
		/// Initialize the instance
		/// </summary>
		/// <param name="binWriter">Write access stream</param>
		internal TOCEntryCreator(BinaryWriter binWriter)
		{
			_binWriter = binWriter;
		}

		/// <summary>
		/// Store rudimentary entry for the section
		/// </summary>
		/// <param name="section">Section to update table entry</param>
		internal void Store(CoreDumpSectionCreator section)
		{
			// Cast to int because BinaryWriter.Seek in Update takes an int offset.
			_offset = (int)_binWriter.BaseStream.Position;

			// 1 + 4 + 4 + 4 = 13 bytes for flags, tag, offset and size, the same widths Update
			// writes later.
			_binWriter.Write((byte)0);
			_binWriter.Write((uint)0);
			_binWriter.Write((int)0);
			_binWriter.Write((int)0);
		}

		/// <summary>
		/// Update the TOC entry from the given section
		/// </summary>
		/// <param name="section">Section to read tag, offset and size</param>
		internal void Update(CoreDumpSectionCreator section)
		{
			// Jumps back to the reserved entry; after patching, the writer returns to the end so
			// the next section is appended.
			_binWriter.Seek(_offset, SeekOrigin.Begin);
						
			_binWriter.Write((byte)section.Flags);
			_binWriter.Write((uint)section.Tag);
			_binWriter.Write(section.Offset);
			_binWriter.Write(section.Size);

			_binWriter.Seek(0, SeekOrigin.End);
		}
	}

	/// <summary>
	/// Class for creating the sections
	/// </summary>
	internal class CoreDumpSectionCreator
	{
		private uint _offset = 0; /// offset in file
		private uint _size = 0; /// size of section data
		/// <summary>
		/// Accumulated by OR in SetSectionFlag and written as the entry's flags byte.
		/// </summary>
		private TocEntryFlags _sectionFlags;

		private readonly TOC_TAGS _tag;

		IProgressCallback _progressCallback;

		public CoreDumpSectionCreator(TOC_TAGS tag)
		{
			_tag = tag;
		}

		/// <summary>
		/// store the available stream
		/// </summary>
		/// <param name="binWriter">available stream</param>
		/// <returns>true if successful done</returns>
		internal bool Store(BinaryWriter binWriter)
		{
			bool bRetVal = false;
			Stream binStream = binWriter.BaseStream;

			// The section's data starts at the current stream position, which becomes the table's
			// offset value.
			_offset = (uint)binStream.Position;
			try
			{
				bRetVal = CreateSection(binWriter);
			}
			catch (Exception)
			{
				bRetVal = false;
			}

			// An abort marks the section invalid even when CreateSection returned true.
			if (bRetVal == true && AbortCreation == false)
			{
				// Example: a section starting at 1000 whose writing ends at 1350 gets size 350.
				_size = (uint)(binStream.Position - Offset);
			}
			else
			{
				_size = 0;
				// The stream position goes back to the section start, and the entry reports size
				// zero with the Invalid flag.
				binStream.Position = _offset;
				SetSectionFlag(TocEntryFlags.Invalid);
			}

			return bRetVal;
		}

		/// <summary>
		/// Create the data for the current object
		/// </summary>
		/// <param name="binWriter">available stream</param>
		/// <returns>true if anything has been done</returns>
		protected virtual bool CreateSection(BinaryWriter binWriter)
		{
			// The base returns false, so a section that does not override CreateSection is always
			// marked invalid.
			return false;
		}

		/// <summary>
		/// Connect to progress callback
		/// </summary>
		internal IProgressCallback ProgressCallback
		{
			get { return _progressCallback; }
			set { _progressCallback = value; }
		}

		protected bool AbortCreation
		{
			get
			{
				// True only when a callback was attached, as WriteSectionsToFile does before
				// Store, and that callback is aborting.
				if (ProgressCallback != null && ProgressCallback.Aborting == true)
				{
					return true;
				}
				return false;
			}
		}

		protected void SetSectionFlag(TocEntryFlags flags)
		{
			// Flags are only ever added, never cleared.
			_sectionFlags |= flags;
		}

		/// <summary>
		/// Get the stored flags
		/// </summary>
		internal TocEntryFlags Flags
		{
			get
			{
				return _sectionFlags;
			}
		}


		/// <summary>
		/// Get the stored tag
		/// </summary>
		internal TOC_TAGS Tag
		{
			get
			{
				return _tag;
			}
		}

		/// <summary>
		/// Get the stored offset
		/// </summary>
		internal uint Offset
		{
			get
			{
				return _offset;
			}
		}

		/// <summary>
		/// Get the stored size
		/// </summary>
		internal uint Size
		{
			get
			{
				return _size;
			}
		}
	}

    /// <summary>
    /// Creates the data for memory areas and marks code locations with size zero.
    /// </summary>
    internal class MemoryAreaSectionCreator : CoreDumpSectionCreator
	{
		private IArea2 _area;
		private ICompileContext12 _comcon;
		private ICompileContext12 _dataComcon;
		/// <summary>
		/// Set after SetupCodeFiltering runs with a reference context; stays false when there is
		/// none.
		/// </summary>
		bool _bCodeLocationsKnown;
		private ICompression _compression;
		
		/// <summary>
		/// Range of area bytes that is written as a zero run instead of being read from the device.
		/// </summary>
		class CodeLocation
		{
			public ushort usiAreaCodeLocation;
			public int udiOffsetCodeLocation;
			public int udiCodeSize;

			public ushort AreaCodeLocation { get { return usiAreaCodeLocation; } set { usiAreaCodeLocation = value; } }
            public int OffsetCodeLocation { get { return udiOffsetCodeLocation; } set { udiOffsetCodeLocation = value; } }
            public int CodeSize { get { return udiCodeSize; } set { udiCodeSize = value; } }
        }

		private readonly LList<CodeLocation> _codeLocations = new LList<CodeLocation>();

		public MemoryAreaSectionCreator(TOC_TAGS tag, IArea2 area, Guid appGuid) : base(tag)
		{
			_area = area;
			// The reference context supplies code locations; _dataComcon, used for reading, falls
			// back to the compile context when no reference context exists.
			_comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appGuid) as ICompileContext12;
			_dataComcon = _comcon ?? APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) as ICompileContext12;
			_compression = new RLECompression();
		}

		protected override bool CreateSection(BinaryWriter binWriter)
		{
			SetupCodeFiltering();

			// Areas with the offline-only flag are dumped only when code locations are known.
			if ((_area.Flags & DataSegmentFlags.IsOfflineOnly) != 0 && _bCodeLocationsKnown == false)
			{
				return false;
			}
			
			// Seeks to the section start, which is the current position when Store has just called
			// this.
			binWriter.Seek((int)Offset, SeekOrigin.Begin);

			// The area header is the index, the size as UInt32, then the start address.
			binWriter.Write(_area.Index);
			binWriter.Write((UInt32)_area.Size);			
			IOnlineApplication22 app = APEnvironment.OnlineMgr.GetApplication(_dataComcon.ApplicationGuid) as IOnlineApplication22;
			object startAddress = 0;
			// A positive StartAddress on the area is used as is; otherwise the online application
			// supplies it.
			if (_area.StartAddress > 0)
			{
				startAddress = _area.StartAddress;
			}
			else
			{
				startAddress = app.GetAreaStartAddress(_dataComcon.PointerSize, _area.Index);
			}
			// A pointer size of 4 writes a 4-byte address; any other pointer size writes 8 bytes.
			if (_dataComcon.PointerSize == 4)
			{
				binWriter.Write(Convert.ToUInt32(startAddress));
			}
			else
			{
				binWriter.Write(Convert.ToUInt64(startAddress));
			}

			// Example: size 100 with one code range at offset 10 of size 10 reads bytes 0..9,
			// writes 10 zeros, sets current to 20, then reads the final 80 bytes.
			int current = 0;
			int nSize = 0;
			foreach (CodeLocation cl in _codeLocations)
			{
				nSize = (int)cl.OffsetCodeLocation - current;
				if (!ReadAndStoreAreaPart(binWriter, current, nSize)) return false;

				_compression.WriteZero(binWriter, cl.CodeSize);
				current = cl.OffsetCodeLocation + cl.CodeSize;
			}
			nSize = (int)_area.Size - current;
			if (!ReadAndStoreAreaPart(binWriter, current, nSize)) return false;

			return true;
		}

		/// <summary>
		/// Reads in a loop because a device read may return fewer bytes than asked. A size of zero
		/// or less reads nothing and returns true. An abort also returns true, and Store then marks
		/// the section invalid.
		/// </summary>
		internal bool ReadAndStoreAreaPart(BinaryWriter binWriter, int offset, int size)
		{
			IOnlineApplication22 app = APEnvironment.OnlineMgr.GetApplication(_dataComcon.ApplicationGuid) as IOnlineApplication22;

			while (size > 0 && AbortCreation == false)
			{
				int readSize = 0;
				byte[] buffer = app.ReadFromArea(_dataComcon.PointerSize, _area.Index, offset, size, out readSize);
				// A read that returns no bytes means failure, so the whole area section fails.
				if (readSize == 0)
				{
					return false;
				}
				_compression.Encode(binWriter, buffer, readSize);
			
				offset += readSize;
				size -= readSize;
			}
			return true;
		}


		private void SetupCodeFiltering()
		{
			// Without a reference context no ranges are collected and _bCodeLocationsKnown stays
			// false.
			if (_comcon == null) return;

			foreach (ICompiledPOU objCompiledPou in _comcon.GetAllCompiledPOUsEx())
			{
				// Picks compiled POUs that are neither code POUs nor data types and have compiled
				// code with a location; only those in this area are kept.
				if (objCompiledPou.GetFlag(CompiledPOUFlags.IsCodePOU) == false &&
					objCompiledPou.GetFlag(CompiledPOUFlags.IsDataType) == false && objCompiledPou.CompiledCode != null && objCompiledPou.CompiledCode.Location != null)
				{
					ICompiledCode code = objCompiledPou.CompiledCode;

					if (code.Location.Area == _area.Index)
					{
						CodeLocation cl = new CodeLocation();
						cl.AreaCodeLocation = code.Location.Area;
						cl.OffsetCodeLocation = code.Location.Offset;
						cl.CodeSize = code.CodeSize;
						_codeLocations.Add(cl);
					}
				}
			}
			// Sorting by offset lets CreateSection walk the area once from start to end.
			_codeLocations.Sort(delegate (CodeLocation x, CodeLocation y)
			{
				return x.OffsetCodeLocation.CompareTo(y.OffsetCodeLocation);
			});

			// Merges ranges that touch exactly; --i keeps the same range to absorb further
			// neighbours. Example: (10,5), (15,5), (20,4) become (10,14). Gapped or overlapping
			// ranges stay separate.
			for (int i = 0; i < _codeLocations.Count - 1; i++)
			{
				CodeLocation cl = _codeLocations[i];
				CodeLocation clNext = _codeLocations[i + 1];
				if (clNext.OffsetCodeLocation - (cl.OffsetCodeLocation + cl.CodeSize) == 0)
				{
					_codeLocations.Remove(clNext);
					cl.CodeSize += clNext.CodeSize;
					--i;
				}
			}
			_bCodeLocationsKnown = true;
		}
	}

	/// <summary>
	/// Writes each call stack entry of the online application as POU area and offset, instance area
	/// and offset, then stack pointer, with no count written before them. A missing online
	/// application makes the section fail.
	/// </summary>
	internal class CallstackSectionCreator : CoreDumpSectionCreator
	{
		private Guid _appGuid = Guid.Empty;

		public CallstackSectionCreator(TOC_TAGS tag, Guid appGuid) : base(tag)
		{
			_appGuid = appGuid;
		}

		protected override bool CreateSection(BinaryWriter binWriter)
		{
			IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(_appGuid);
			if (app == null)
			{
				return false;
			}

			foreach (ICallStackEntry entry in app.CallStack)
			{
				ICallStackEntry2 entry2 = entry as ICallStackEntry2;
				binWriter.Write(entry2.LocationPOU.Area);
				binWriter.Write(entry2.LocationPOU.Offset);
				binWriter.Write(entry2.LocationInstance.Area);
				binWriter.Write(entry2.LocationInstance.Offset);
				binWriter.Write(entry2.StackPointer);
			}
			return true;
		}
	}

	internal class RawStackSectionCreator : CoreDumpSectionCreator
	{
		private StackDataLoader _dataLoader;
		private ICompileContext10 _comcon;
		private Guid _appGuid = Guid.Empty;

		public RawStackSectionCreator(TOC_TAGS tag, Guid appGuid) : base(tag)
		{
			_appGuid = appGuid;

			// Needs a reference context for the pointer size; without it _dataLoader stays null
			// and CreateSection fails.
			_comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_appGuid) as ICompileContext10;
			if (_comcon != null)
				_dataLoader = new StackDataLoader(_appGuid, _comcon.PointerSize);

		}
		protected override bool CreateSection(BinaryWriter binWriter)
		{
			IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(_appGuid);
			if (app == null)
			{
				return false;
			}

			if (_dataLoader == null) return false;
			RawStackFrame[] frames;
			bool bHasErrors = false;
			if (!_dataLoader.ReadStackValues(app.CallStack, out frames, out bHasErrors)) return false;

			// Layout: frame count, then per frame a cumulative end offset and a pointer, then all
			// frame data back to back. Example: frame sizes 16 and 32 give offsets 16 and 48.
			binWriter.Write(frames.Length);

			uint offset = 0;
			foreach (RawStackFrame rsf in frames)
			{
				offset += rsf.Size;
				binWriter.Write(offset);
				if (_comcon.PointerSize == 4)
				{
					binWriter.Write(Convert.ToUInt32(rsf.Pointer));
				}
				else
				{
					binWriter.Write(Convert.ToUInt64(rsf.Pointer));
				}
			}

			foreach (RawStackFrame rsf in frames)
			{
				binWriter.Write(rsf.Data);
			}


			// Stack values read with errors still give a valid section, flagged Incomplete.
			if (bHasErrors)
			{
				SetSectionFlag(TocEntryFlags.Incomplete);
			}
			return true;
		}
	}

	/// <summary>
	/// Writes the device log: a count, then per entry the severity, component id, component name,
	/// timestamp and info text. An empty log makes the section fail.
	/// </summary>
	internal class DeviceLogSectionCreator : CoreDumpSectionCreator
	{
		private DeviceLogDataLoader _dataLoader;
		private Guid _appGuid = Guid.Empty;

		public DeviceLogSectionCreator(TOC_TAGS tag, Guid appGuid) : base(tag)
		{
			_appGuid = appGuid;
			_dataLoader = new DeviceLogDataLoader(_appGuid);
		}
		protected override bool CreateSection(BinaryWriter binWriter)
		{
			bool bSuccess = true;
			ILoggerEntries[] loggingEntries = _dataLoader.LoadLogEntries();
			// Collects distinct component ids from entries with a known severity, so each name is
			// loaded once.
			ArrayList componentIdList = new ArrayList();
			foreach (ILoggerEntries loggerEntry in loggingEntries)
			{
				if (loggerEntry.GetSeverity() != LogSeverity.UNKNOWN)
				{
					if (!componentIdList.Contains(loggerEntry.CmpID))
					{
						componentIdList.Add(loggerEntry.CmpID);
					}
				}
			}

			Hashtable httComponentName = _dataLoader.LoadComponentNames(componentIdList);

			if (loggingEntries.Length > 0)
			{
                binWriter.Write(loggingEntries.Length);
                foreach (ILoggerEntries loggerEntry in loggingEntries)
                {
                    uint uiSeverity = TranslateSeverityToPLCValue(loggerEntry.GetSeverity());
                    binWriter.Write(uiSeverity);
                    binWriter.Write(loggerEntry.CmpID);

                    // Components without a loaded name get length 0 and no name bytes.
                    byte[] nameArray = new byte[0];
					if (httComponentName.ContainsKey(loggerEntry.CmpID))
					{
						string name = httComponentName[loggerEntry.CmpID] as string;
						nameArray = Encoding.ASCII.GetBytes(name);
					}
                    binWriter.Write((int)nameArray.Length);
                    binWriter.Write(nameArray);

					// A format code byte precedes the timestamp; milliseconds are converted from
					// TimeStamp, the other formats write TimestampTick, and an unlisted format
					// writes neither.
					switch (loggerEntry.TimeFormat)
					{
						case TimeFormat.Hundreds:
							binWriter.Write(Convert.ToByte(0x00));
							binWriter.Write(loggerEntry.TimestampTick);
							break;

						case TimeFormat.MilliSeconds:
							binWriter.Write(Convert.ToByte(0x04));
							ulong ulMilliSecSince1970 = MilliTimeStamp(loggerEntry.TimeStamp);
							binWriter.Write(ulMilliSecSince1970);
							break;
						case TimeFormat.NanoSeconds:
							binWriter.Write(Convert.ToByte(0x02));
							binWriter.Write(loggerEntry.TimestampTick);
							break;
						case TimeFormat.Seconds:
							binWriter.Write(Convert.ToByte(0x01));
							binWriter.Write(loggerEntry.TimestampTick);
							break;
						case TimeFormat.Ticks:
							binWriter.Write(Convert.ToByte(0x03));
							binWriter.Write(loggerEntry.TimestampTick);
							break;

						default:
							break;
					}

					// The info text is written as its ASCII byte length followed by the bytes.
					byte[] infoArray = System.Text.Encoding.ASCII.GetBytes(loggerEntry.Info);
                    binWriter.Write(infoArray.Length);
                    binWriter.Write(infoArray);

				}
			}
			else
			{
				bSuccess = false;
			}

			return bSuccess;
		}

		/// <summary>
		/// EXCEPTION maps to the error severity and FATAL_EXCEPTION to the exception severity;
		/// ELDebug and unlisted values stay 0.
		/// </summary>
		private UInt32 TranslateSeverityToPLCValue(LogSeverity logSeverity)
		{
			RuntimeLogSeverity CDsEventLogSeverity = 0;
			switch (logSeverity)
			{
				case LogSeverity.ERROR:
					CDsEventLogSeverity = RuntimeLogSeverity.SEVERITY_ERROR;
					break;
				case LogSeverity.WARNING:
					CDsEventLogSeverity = RuntimeLogSeverity.SEVERITY_WARNING;
					break;
				case LogSeverity.INFORMATION:
					CDsEventLogSeverity = RuntimeLogSeverity.SEVERITY_INFO;
					break;
				case LogSeverity.EXCEPTION:
					CDsEventLogSeverity = RuntimeLogSeverity.SEVERITY_ERROR;
					break;
				case LogSeverity.FATAL_EXCEPTION:
					CDsEventLogSeverity = RuntimeLogSeverity.SEVERITY_EXCEPTION;
					break;
                case LogSeverity.ELDebug:
                    break;
                case LogSeverity.SystemDebug:
					CDsEventLogSeverity = RuntimeLogSeverity.SEVERITY_DEBUG;
					break;
				default:
					break;
			}
			return (UInt32)CDsEventLogSeverity;
		}
		private ulong MilliTimeStamp(DateTime dt)
		{
			// Milliseconds since the Unix epoch; Convert.ToUInt64 rounds, and a time before the
			// epoch throws, which Store catches, marking the section invalid.
			DateTime from = new DateTime(1970, 1, 1);
			TimeSpan diff = new TimeSpan(dt.Ticks - from.Ticks);
			return Convert.ToUInt64(diff.TotalMilliseconds);
		}
	}
}
