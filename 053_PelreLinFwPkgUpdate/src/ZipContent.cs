/*
 * A content item whose data is read from an entry inside a zip package. GetStream takes the
 * package's Destination off the front of this item's Destination to get the entry path. For
 * example, "/pkg" and "/pkg/fw/a.bin" give "/fw/a.bin", which is then looked up through
 * GetZipEntry. If the package or entry is missing, it logs an error and returns null.
 */
using System;
using System.Reflection;
using System.IO;
using PelreLin.FenlaRex.CommonUtilities.Tar;
using PelreLin.FwPkg.Update.Contract;

namespace PelreLin.FwPkg.Update
{
	internal class ZipContent : Content
	{
		private static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private readonly IZipPackage _zipPackage;

		public ZipContent(uint id, ContentType type, string src, string dst, string hash, IZipPackage zipPackage)
			: base(id, type, src, dst, hash)
		{
			Id = id;
			Type = type;
			Source = src;
			Destination = dst;
			Hash = hash;
			_zipPackage = zipPackage;
		}

		public override Stream GetStream()
		{
			if (_zipPackage == null)
			{
				log.ErrorFormat("Null reference to package in file content: {0}", Source);
				return null;
			}
			var parent = _zipPackage as IPackage;
			var fileDestination = Destination.Remove(0, parent.Destination.Length);
			var content = _zipPackage.GetZipEntry(fileDestination);
			if (content != null) return content.OpenReader();
			log.ErrorFormat("ZipEntry was not found {0}", Source);
			return null;
		}

		public override object Clone()
		{
			// The clone uses the same package reference, so both items read from one archive.
			return new ZipContent(Id, Type, Source, Destination, Hash, _zipPackage);
		}
	}
}
