/*
 * Defines an integer and Guid pair whose equality and hash code both depend on both values, so it
 * can serve as a composite key.
 */
#define DEBUG

using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.EventBroker;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.PlaceHolders;
using PELTELOR.ElreVia.DeviceObject.Manager;
using PELTELOR.ElreVia.LibManObject.ConfigWizard.Logic;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Model;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.CppHeader;
using PELTELOR.ElreVia.Core.GlobalTable;
using PELTELOR.ElreVia.Core.Precompile;
using PELTELOR.ElreVia.DeviceObject.ExchangeConfigFile;
using PELTELOR.ElreVia.DeviceObject.Placeholders;
using PELTELOR.ElreVia.Core.I18N;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.InputAssistant
{
	internal class IntPlusGuid
	{
		private int _nInt;
		private Guid _guid;

		public IntPlusGuid(int nInt, Guid guid)
		{
			_nInt = nInt;
			_guid = guid;
		}

		public int Int
		{
			get {return _nInt;}
		}

		public Guid Guid
		{
			get { return _guid; }
		}

		/// <summary>
		/// Two pairs are equal only when both the integer and the Guid match. A null argument or an
		/// object of another type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			IntPlusGuid igObj = obj as IntPlusGuid;
			return (igObj != null && Int == igObj.Int && Guid == igObj.Guid);
		}

		/// <summary>
		/// Combines both parts with XOR, so equal pairs get equal hashes. An integer of 0 adds
		/// nothing, leaving just the Guid's hash.
		/// </summary>
		public override int GetHashCode()
		{
			return _nInt.GetHashCode() ^ _guid.GetHashCode();
		}
	}
}
