/*
 * Tree-table model that shows each source in APEnvironment.DeviceRepository.Sources as one flat
 * root row with location and name columns. Every change first updates the global source list and
 * then mirrors it in the row at the same index. Row order must therefore match list order for
 * MoveUp, MoveDown and Add to stay aligned. Find locates a source by a linear search by reference
 * and returns -1 when it is absent. Modify can also re-import a repository's devices from their
 * old folder after its location changes.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics;



namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class RepositoryModel : AbstractTreeTableModel
	{
		/// <summary>
		/// These indices match the order of the AddColumn calls below and the cases in
		/// RepositoryNode.GetValue.
		/// </summary>
		public const int COLIDX_LOCATION = 0;
		public const int COLIDX_NAME = 1;

		public RepositoryModel() : base()
		{
			// The location column renders with path ellipses and the name column without; neither
			// column can be edited in place.
			UnderlyingModel.AddColumn(Strings.ColumnLocation,
				HorizontalAlignment.Left, new RepositoryTreeTableViewRenderer(this, true),
				TextBoxTreeTableViewEditor.TextBox ,
				false);
			UnderlyingModel.AddColumn(Strings.ColumnName,
				HorizontalAlignment.Left, new RepositoryTreeTableViewRenderer(this, false),
				TextBoxTreeTableViewEditor.TextBox,
				false);

			Refill();
		}

		public RepositoryNode GetRepositoryNode(string stName)
		{
			for(int nIndex = 0; nIndex < UnderlyingModel.Sentinel.ChildCount; ++nIndex)
			{
				RepositoryNode node = UnderlyingModel.Sentinel.GetChild(nIndex) as RepositoryNode;
				// Every root row is expected to be a RepositoryNode.
				Debug.Assert(node != null);
				if (node.Repository.RepositoryName == stName)
				{
					return node;
				}
			}
			return null;
		}

		public RepositoryNode GetRepositoryNode(IRepositorySource repository)
		{
			for(int nIndex = 0; nIndex < UnderlyingModel.Sentinel.ChildCount; ++nIndex)
			{
				RepositoryNode node = UnderlyingModel.Sentinel.GetChild(nIndex) as RepositoryNode;
				Debug.Assert(node != null);
				if (node.Repository == repository)
				{
					return node;
				}
			}
			return null;
		}

		public bool CanMoveUp(IRepositorySource repository)
		{
			int nIndex = Find(repository);

			// A missing or null source gives -1, so both checks return false for it.
			return nIndex > 0;
		}

		public bool CanMoveDown(IRepositorySource repository)
		{
			int nIndex = Find(repository);

			return nIndex >= 0 && nIndex < UnderlyingModel.Sentinel.ChildCount - 1;
		}

		public void MoveUp(IRepositorySource repository)
		{
			// Example: a source in row 2 moves to position 1 in the source list, then its row is
			// removed at 2 and reinserted at 1.
			int nIndex = Find(repository);

			if (nIndex > 0)
			{
				(APEnvironment.DeviceRepository.Sources as RepositorySourceList).MoveRepository(repository, nIndex - 1);				

				RepositoryNode node = (RepositoryNode) UnderlyingModel.Sentinel.GetChild(nIndex);
				UnderlyingModel.RemoveRootNode(nIndex);
				UnderlyingModel.InsertRootNode(nIndex - 1, node);
			}
		}

		public void MoveDown(IRepositorySource repository)
		{
			int nIndex = Find(repository);

			if (nIndex >= 0 && nIndex < UnderlyingModel.Sentinel.ChildCount - 1)
			{
				(APEnvironment.DeviceRepository.Sources as RepositorySourceList).MoveRepository(repository, nIndex + 1);

				RepositoryNode node = (RepositoryNode) UnderlyingModel.Sentinel.GetChild(nIndex);
				UnderlyingModel.RemoveRootNode(nIndex);
				UnderlyingModel.InsertRootNode(nIndex + 1, node);
			}
		}
		
		public RepositoryNode Add(string stLocation, string stName, IRepositorySource successor)
		{
			// The folder is created before the source exists, so it remains even when creating the
			// source returns null.
			FileSystemHelper.CreateDirectoryIfNotExisting(stLocation);

			// The new row takes the successor's index and pushes the successor down; without a
			// successor the row is appended.
			int nIndex = Find(successor);
			if (nIndex < 0)
			{
				nIndex = UnderlyingModel.Sentinel.ChildCount;
			}

			IRepositorySource repository = APEnvironment.DeviceRepository.Sources.AddRepositorySource(stName);
			if (repository != null)
			{
				repository.LocationUrl = stLocation;
				RepositoryNode node = new RepositoryNode(repository);
				UnderlyingModel.InsertRootNode(nIndex, node);				
				return node;
			}

			return null;
		}

		public void Remove(IRepositorySource repository, bool bDestroy)
		{
			(APEnvironment.DeviceRepository.Sources as RepositorySourceList).RemoveRepositorySource(repository, bDestroy);
			// Find still locates the row after the list removal, because the rows change only
			// afterwards.
			int nIndex = Find(repository);			
			if (nIndex >= 0)
			{
				UnderlyingModel.RemoveRootNode(nIndex);
			}
		}
		

		public void Modify(IRepositorySource repository, string stLocation, string stName, bool bMove)
		{
			if (repository == null)
			{
				throw new System.ArgumentNullException("repository");
			}

			// The devices and the old URL are captured before the location is overwritten, because
			// the move must read from the old folder.
			IDeviceCollection devices = APEnvironment.DeviceRepository.GetAllDevices(repository);
			System.Uri locationUrl = new System.Uri(repository.LocationUrl);

			int nIndex = Find(repository);

			repository.RepositoryName = stName;
			repository.LocationUrl = stLocation;
			if (nIndex >= 0)
			{
				// Tells the view that this row's values changed so it redraws the row.
				RaiseChanged(new TreeTableModelEventArgs(null, nIndex, UnderlyingModel.Sentinel.GetChild(nIndex)));
			}

			//Move devices only if requested and there are devices in the repository.
			if (bMove && devices.Count > 0)
			{
				string stOldFile = string.Empty;
				foreach (IDeviceDescription device in devices)
				{
					string oldFileName = locationUrl.LocalPath;
					string id = FileSystemRepository.EscapeString(device.DeviceIdentification.Id);
					string version = FileSystemRepository.EscapeString(device.DeviceIdentification.Version);

					// Builds the old folder as old path\type\escaped id\escaped version\ and the
					// file path as device.xml inside it.
					oldFileName = System.IO.Path.Combine(oldFileName, device.DeviceIdentification.Type.ToString() + "\\" + id + "\\" + version + "\\");
					stOldFile = System.IO.Path.Combine(oldFileName, "device.xml");

					try
					{
						// Imports into the repository, which now points to the new location. A
						// failure is reported and the loop continues with the next device.
						APEnvironment.DeviceRepository.ImportDeviceNoSaveDeviceCache(stOldFile, repository);
					}
					catch (System.Exception ex)
					{
						APEnvironment.MessageService.Error(ex.Message, "Exception");
					}
				}
				// The device cache is saved once after all imports, not after each device.
				APEnvironment.DeviceRepository.SaveDeviceCache();
			}
		}

		private int Find(IRepositorySource repository)
		{
			for(int nIndex = 0; nIndex < UnderlyingModel.Sentinel.ChildCount; ++nIndex)
			{
				RepositoryNode node = UnderlyingModel.Sentinel.GetChild(nIndex) as RepositoryNode;
				Debug.Assert(node != null);
				if (node.Repository == repository)
				{
					return nIndex;
				}
			}
			return -1;
		}

		private void Refill()
		{
			foreach (IRepositorySource source in APEnvironment.DeviceRepository.Sources)
			{
				UnderlyingModel.AddRootNode(new RepositoryNode(source));
			}
		}
	}
}
