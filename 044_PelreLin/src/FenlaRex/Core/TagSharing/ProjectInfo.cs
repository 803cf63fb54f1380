/*
 * Captures the open project's descriptive strings (company, title, version, default namespace,
 * author, description) and compares such snapshots. Initialize pulls each value from the
 * environment's project-info service through the private Services and ProjectInfoObject lookups.
 * It falls back to empty strings when either lookup cannot be resolved. Equals checks all six
 * strings, while GetHashCode uses only Author.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.Core.TagSharing
{
	public class ProjectInfo : IEqualityComparer<ProjectInfo>
	{
		public string Company { get; set; }

		public string Title { get; set; }

		public string Version { get; set; }

		public string DefaultNamespace { get; set; }

		public string Author { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// Re-resolves both the service and the project's info object on every read; nothing is
		/// cached.
		/// </summary>
		private bool IsAvailable
		{
			get
			{
				return Services != null && ProjectInfoObject != null;
			}
		}

		[XmlIgnore]
		private IProjectInfoServices3 Services
		{
			get
			{
				return APEnvironment.ProjectInfoServices as IProjectInfoServices3;
			}
		}

		[XmlIgnore]
		private IProjectInfoObject4 ProjectInfoObject
		{
			get
			{
				// Resolves the info object in two steps: the current project handle gives the
				// object's GUID, and the GUID gives its stub. A missing GUID, a missing stub or a
				// stub whose type is not IProjectInfoObject4 all yield null.
				int projectHandle       = APEnvironment.PSHelper.GetCurrentProjectHandle();
				Guid? info              = Services.GetProjectInfoObjectGuid(projectHandle);
				if (info == null)
				{
					return null;
				}

				IMetaObjectStub stub    = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, info.Value);
				return stub != null && typeof(IProjectInfoObject4).IsAssignableFrom(stub.ObjectType) == true ? (stub as IMetaObject).Object as IProjectInfoObject4 : null;
			}
		}

		/// <summary>
		/// 初始化
		/// </summary>
		internal void Initialize()
		{
			// Each assignment re-evaluates IsAvailable and ProjectInfoObject, so the lookup
			// repeats per field; when unavailable, fields become string.Empty rather than null.
			Company         = IsAvailable ? Services.GetCompany(ProjectInfoObject) : string.Empty;
			Title           = IsAvailable ? Services.GetTitle(ProjectInfoObject) : string.Empty;
			Version         = IsAvailable && Services.GetVersion(ProjectInfoObject) != null ? Services.GetVersion(ProjectInfoObject).ToString() : string.Empty;
			DefaultNamespace= IsAvailable ? Services.GetDefaultNamespace(ProjectInfoObject) : string.Empty;
			Author          = IsAvailable ? Services.GetAuthor(ProjectInfoObject) : string.Empty;
			Description     = IsAvailable ? Services.GetDescription(ProjectInfoObject) : string.Empty;
		}

		public bool Equals(ProjectInfo x, ProjectInfo y)
		{
			// Fields are compared with the static string.Equals, so a null field equals only null and the
			// comparison is case-sensitive.
			return x                    != null && 
			       y                    != null && 
			       string.Equals(x.Company, y.Company)                  && 
			       string.Equals(x.Author, y.Author)                    && 
			       string.Equals(x.Title, y.Title)                      &&
			       string.Equals(x.Description, y.Description)          && 
			       string.Equals(x.DefaultNamespace, y.DefaultNamespace)&&
			       string.Equals(x.Version, y.Version);
		}

		/// <summary>
		/// Hashes on Author alone, which stays consistent with Equals since equal instances share
		/// Author; a null or whitespace Author gives 0.
		/// </summary>
		public int GetHashCode(ProjectInfo obj)
		{
			int hash = 0;
			if (obj == null)
			{
				return hash;
			}
			
			if (string.IsNullOrWhiteSpace(obj.Author) == false)
			{
				return obj.Author.GetHashCode();
			}

			return hash;
		}
	}
}
