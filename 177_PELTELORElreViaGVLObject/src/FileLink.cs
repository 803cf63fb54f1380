/*
 * Describes a link between an object and an external file: a file name, a direction that starts as
 * Export, and a timestamp, each stored under its serialization name. The static Guid is read from
 * the class's own TypeGuid attribute. FileLinkPropertiesControl uses it as the key to find, add
 * and remove the link on a meta object, and its file dialogs use FileExtension and Filter.
 */
using System;
using System.Text;

using System.Xml.Serialization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Controls;

namespace PELTELOR.ElreVia.GVLObject {
		[TypeGuid("{0E9188E9-4F07-4676-AFB5-399BCDDBC44B}")]
		[StorageVersion("3.4.0.0")]
		public class FileLink : 
				GenericObject2, 
				IFileLink {
				private string _stFileName;
				private LinkType _linkType;
				private long _lTimestamp;

				public FileLink() {
						this._stFileName = string.Empty;
						this._linkType = LinkType.Export;
						// DateTime.MinValue.Ticks is 0. The properties control writes this same
						// value back whenever the name or direction changes.
						this._lTimestamp = DateTime.MinValue.Ticks;
				}

				public static Guid Guid {
						get {
								return (typeof(FileLink).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute).Guid;
						}
				}

				[DefaultSerialization("FileName")]
				[DefaultDuplication(DuplicationMethod.Shallow)]
				[StorageVersion("3.4.0.0")]
				public string FileName {
						get {
								return this._stFileName;
						}
						set {
								this._stFileName = value;
						}
				}

				[DefaultSerialization("LinkType")]
				[DefaultDuplication(DuplicationMethod.Shallow)]
				[StorageVersion("3.4.0.0")]
				public LinkType Linkage {
						get {
								return this._linkType;
						}
						set {
								this._linkType = value;
						}
				}

				[DefaultSerialization("lTimeStamp")]
				[DefaultDuplication(DuplicationMethod.Shallow)]
				[StorageVersion("3.4.0.0")]
				public long TimeStamp {
						get {
								return this._lTimestamp;
						}
						set {
								this._lTimestamp = value;
						}
				}

				public static string FileExtension {
						get {
								return "gvl";
						}
				}

				public static string Filter {
						get {
								return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileLinkFilter");
						}
				}
		}
}
