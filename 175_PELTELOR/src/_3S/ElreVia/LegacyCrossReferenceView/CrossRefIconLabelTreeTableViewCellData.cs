namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	using System;
	using System.Drawing;
    using System.Windows.Forms;

	using PELTELOR.ElreVia.CrossReferenceView;

	/// <summary>
	/// Represents data shown in an <see cref="CrossRefIconLabelTreeTableViewRenderer"/>.
	/// </summary>
	internal class CrossRefIconLabelTreeTableViewCellData : IComparable
	{
		/// <summary>
		/// Created a new instance of this type.
		/// </summary>
		/// <param name="crNode">the cross reference node whose activation state decides whether an image is shown</param>
		/// <param name="stLabel">a string that will be shown right of the image</param>
		public CrossRefIconLabelTreeTableViewCellData(CrossRefNode crNode, string stLabel)
		{
			_crNode = crNode;
			_stLabel = stLabel;
		}

		/// <summary>
		/// Gets an image that will be shown on the left-hand side.
		/// Can be null, in this case no image is shown.
		/// </summary>
		public Image Image
		{
			// Activation is read at each paint, so toggling CrossRefNode.Activated changes the
			// icon without rebuilding the cell data.
			get { return _crNode.Activated ? IMAGE_ACTIVATED : null; }
		}

		/// <summary>
		/// Gets a string that will be shown right of the image.
		/// </summary>
		public string Label
		{
			get { return _stLabel; }
		}

		/// <summary>
		/// The icon is loaded once and shared as a bitmap by all cell instances.
		/// </summary>
		static CrossRefIconLabelTreeTableViewCellData()
		{
			Icon activatedCurrentCrossRef = APEnvironment.Engine.ResourceManager.GetIcon(typeof(CrossRefNode), "PELTELOR.ElreVia.CrossReferenceView.Resources.CurrentCrossRefSmall.ico");
			IMAGE_ACTIVATED = Bitmap.FromHicon(activatedCurrentCrossRef.Handle);
		}

		#region Implementation of IComparable
		/// <summary>
		/// Compare method for the sorting
		/// </summary>
		/// <param name="obj">the CrossRefIconLabelTreeTableViewCellData to compare with</param>
		public int CompareTo(object obj)
		{
			// Sorting the POU column compares the labels only and ignores the activation state.
			object x = this._stLabel;
			object y = ((CrossRefIconLabelTreeTableViewCellData)obj)._stLabel;

			if (x is IComparable && y is IComparable)
				return (((IComparable)x).CompareTo(y));
			else
				return x.ToString().CompareTo(y.ToString());
		}
		#endregion
		private static readonly Image IMAGE_ACTIVATED;

		#region Private member variables
		private CrossRefNode _crNode;

		private string _stLabel;
		#endregion
	}
}
