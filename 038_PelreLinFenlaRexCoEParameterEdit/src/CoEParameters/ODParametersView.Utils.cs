/*
 * Provides the read-only display columns of one parameter grid row, all derived from the wrapped
 * ODItem: index and sub-index, name, default value, range, comment, data type, flags and
 * writability. Index text, name and range are computed on first read and cached in fields. They
 * reflect whichever ODItem was set at that time. HandleInvalidValue reports a bad value and moves
 * focus to a visible editor view if the active one is hidden.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engines.ObjectHelperServices;
using PELTELOR.ElreVia.Core.Languages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using static PelreLin.FenlaRex.CoEParameterEditor.OptionSetting.OptionsHelper;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    internal class BaseConfigGridItem : ValidatableObservableObject
    {
        protected string _indexAndSubIndex;
        string _name;
        string _range;
        private String _comment;
        public virtual IODItem ODItem { get; set; }

        /// <summary>
        /// Always null here; subclasses that override it make Name take the form "Parent - Child".
        /// </summary>
        public virtual IODItem ParentODItem
        {
            get
            {
                return null;
            }
        }

        [CanSearch(true)]
        public virtual string IndexAndSubIndex
        {
            // Once cached, the text is not recomputed when ODItem changes later.
            get
            {
                if (string.IsNullOrEmpty(_indexAndSubIndex) && ODItem != null)
                {
                    _indexAndSubIndex = Utility.BuildIndexAndSubIndex(ODItem.Index, ODItem.SubIndex);
                }
                return _indexAndSubIndex;
            }
        }
        [CanSearch(true)]
        public virtual string Name
        {
            // Without an ODItem it returns whatever is in _name, possibly null. Otherwise it
            // builds the name once, e.g. parent "A" and item "B" give "A - B".
            get
            {
                if (ODItem == null)
                {
                    return _name;
                }
                if (!string.IsNullOrEmpty(_name))
                {
                    return _name;
                }
                if (ParentODItem != null)
                {
                    _name = ParentODItem.Name + " - " + ODItem.Name;
                }
                else
                {
                    _name = ODItem.Name;
                }

                return _name;
            }
        }

        public string DefaultValue
        {
            // Empty when there is no ODItem, no default, or no data type. Otherwise the default is
            // formatted through UtilityViewModel.GetDisplayValue.
            get
            {
                if (ODItem == null || string.IsNullOrWhiteSpace(ODItem.DefaultValue))
                {
                    return string.Empty;
                }
                if (string.IsNullOrEmpty(ODItem.DataType) == false)
                {
                    return PelreLin.FenlaRex.CoEParameterEditor.CoEParameters.UtilityViewModel.GetDisplayValue(ODItem, ODItem.DefaultValue).ToString();
                }
                return string.Empty;
            }
        }

        public string Range
        {
            // A missing bound shows as "*", e.g. min "0" with no max gives "0 ~ *". Bounds are
            // converted through Utility.ConvertIEC only when the data type is known; if the data
            // type is missing, both show "*".
            get
            {
                if (!string.IsNullOrWhiteSpace(_range))
                {
                    return _range;
                }
                if (ODItem == null || (string.IsNullOrWhiteSpace(ODItem.MinValue) && string.IsNullOrWhiteSpace(ODItem.MaxValue)))
                {
                    return string.Empty;
                }
                string minValue = "*";
                if (!string.IsNullOrWhiteSpace(ODItem.MinValue) && !string.IsNullOrEmpty(ODItem.DataType))
                {
                    minValue = Convert.ToString(Utility.ConvertIEC(ODItem.DataType, ODItem.MinValue), CultureInfo.InvariantCulture);
                }
                string maxValue = "*";
                if (!string.IsNullOrEmpty(ODItem.DataType) && !string.IsNullOrWhiteSpace(ODItem.MaxValue))
                {
                    maxValue = Convert.ToString(Utility.ConvertIEC(ODItem.DataType, ODItem.MaxValue), CultureInfo.InvariantCulture);
                }
                _range = minValue + " ~ " + maxValue;
                return _range;
            }
        }

        public virtual string Comment
        {
            get
            {
                return ODItem?.Comment;
            }
            // The setter stores into _comment and raises a "Comment" change notification, while
            // the getter reads ODItem.Comment.
            set
            {
                Set(ref _comment, value, "Comment");
            }
        }

        public virtual string DataType
        {
            get
            {
                return ODItem?.DataType;
            }
        }
        public virtual string Flags
        {
            get
            {
                return ODItem?.Flags;
            }
        }

        /// <summary>
        /// A row without an ODItem is read-only. Assigning this property always throws
        /// NotSupportedException.
        /// </summary>
        public virtual bool IsReadonly
        {
            get
            {
                if (ODItem == null)
                {
                    return true;
                }
                return !ODItem.IsWritable;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public ItemChangedEvent OnItemChanged { get; set; }

        /// <summary>
        /// Shows the value error. If the active view's control is hidden, it activates the first
        /// editor view whose control is visible, if there is one.
        /// </summary>
        protected void HandleInvalidValue()
        {
            IView frame = APEnvironment.Engine.Frame.ActiveView;
            APEnvironment.Engine.MessageService.Error(Resource.ERROR_VALUE);
            if (!frame.Control.Visible)
            {
                foreach (IEditorView item in APEnvironment.Engine.Frame.GetEditorViews())
                {
                    if (item.Control.Visible)
                    {
                        APEnvironment.Engine.Frame.ActiveView = item;
                        break;
                    }
                }
            }
        }
    }
}
