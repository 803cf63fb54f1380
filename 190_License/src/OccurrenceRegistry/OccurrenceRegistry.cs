/*
 * Keeps an in-memory list of occurrences, each holding a time, an action, a profile name and a
 * target. Entries are added one at a time, replaced wholesale from an XML stream, or appended one
 * per call from a legacy binary stream. Save writes the whole list back as XML.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace License.OccurrenceRegistry
{
	/// <summary>
	/// Register the events occurring in the modules stocked.
	/// </summary>
	public class OccurrenceRegistry : IOccurrenceRegistry
	{
		/// <summary>
		/// LoadRegistries replaces this list, so an Occurrences sequence obtained earlier still
		/// points to the old list.
		/// </summary>
		private List<Occurrence> occurrences = new List<Occurrence>();

		/// <inheritdoc/>
		public IEnumerable<IOccurrence> Occurrences => occurrences;

		/// <inheritdoc/>
		public void AddOccurrence(OccurrenceActionEnum action, string profileName, string targetId, string targetVersion, Guid targetGuid)
		{
			Guard.IsNotNull(action, nameof(action));
			Guard.IsNotNull(profileName, nameof(profileName));
			Guard.IsNotNull(targetId, nameof(targetId));
			Guard.IsNotNull(targetVersion, nameof(targetVersion));
			Guard.IsNotNull(targetGuid, nameof(targetGuid));

			var newOccurrence = new Occurrence
			{
				DateTime = DateTime.Now,
				Action = action,
				ProfileName = profileName,
				TargetId = targetId,
				TargetVersion = targetVersion,
				TargetGuid = targetGuid
			};
			occurrences.Add(newOccurrence);
		}

		/// <inheritdoc/>
		public void LoadLegacyRegistries(Stream stream)
		{
			// Both names are read starting eight bytes into the stream.
			stream.Seek(8, SeekOrigin.Begin);
			var encoding = new UTF8Encoding();
			string GetNextEntrieString()
			{
				// Each entry is one length byte followed by that many UTF-8 bytes, so an entry is
				// at most 255 bytes long; for example the byte 5 followed by "Alpha" gives
				// "Alpha".
				int length = stream.ReadByte();
				byte[] entrieBytes = new byte[length];
				stream.Read(entrieBytes, 0, length);
				return encoding.GetString(entrieBytes);
			}

			string profileName = GetNextEntrieString();
			string versionNo = GetNextEntrieString();

			// A legacy entry carries no time or target, so it gets DateTime(0) and empty target
			// fields; profile "P" with version "2" becomes "P (2)".
			var occurrence = new Occurrence
			{
				DateTime = new DateTime(0),
				Action = OccurrenceActionEnum.LoadProject,
				ProfileName = profileName + " (" + versionNo + ")",
				TargetId = string.Empty,
				TargetVersion = string.Empty,
				TargetGuid = Guid.Empty
			};
			occurrences.Add(occurrence);
		}

		/// <inheritdoc/>
		public void LoadRegistries(Stream stream)
		{
			// Reading starts from the beginning of the stream, and the result replaces every
			// occurrence held before, including ones added through AddOccurrence.
			stream.Seek(0, SeekOrigin.Begin);
			XmlSerializer serializer = new XmlSerializer(typeof(List<Occurrence>));
			using (XmlReader reader = XmlReader.Create(stream))
			{
				var newOccurrences = serializer.Deserialize(reader) as List<Occurrence>;
				occurrences = newOccurrences;
			}
		}

		/// <inheritdoc/>
		public void Save(Stream stream)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(List<Occurrence>));
			serializer.Serialize(stream, occurrences);
			// The stream is rewound after writing so the caller can read the XML from the start.
			stream.Seek(0, SeekOrigin.Begin);
		}
	}
}
