/*
 * A single-column, childless row of the server list that holds one trimmed URL. Edits go to the
 * owning DownloadUrlsModel, which decides whether the value is stored, cleared or the row removed.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.DeviceRepository
{
    internal class DownloadUrlNode : ITreeTableNode
    {
        public DownloadUrlNode(DownloadUrlsModel model, string stUrl)
        {
            if (model == null)
                throw new System.ArgumentNullException("model");
            if (stUrl == null)
                throw new System.ArgumentNullException("stUrl");

            _model = model;
            _stUrl = stUrl.Trim();
        }

        public string Url
        {
            // Trimmed on both read and write, so spaces around a URL are not saved.
            get { return _stUrl.Trim(); }
            set { _stUrl = value.Trim(); }
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// A leaf node, so every child index is out of range.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // Only column 0 exists; any other index throws.
            if (nColumnIndex == 0)
                return this.Url;
            else
                throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return true;
            else
                throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 0)
            {
                string url = ((string)(value)).Trim();
                // An edit that leaves the trimmed text unchanged does nothing. Otherwise the model
                // checks and applies it; the node's Url is not set directly here.
                if (this.Url != url)
                    _model.SetUrl(this, url);
            }
            else
                throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
           
        }

        #endregion

        DownloadUrlsModel _model;
        string _stUrl;
    }
}
