/*
 * Holds the current, new and confirmation ID text and the rules for accepting them. Each edit
 * raises DataChanged so dialog view models can refresh their OK buttons. Editing NewId or
 * ConfirmId revalidates the other field, so the mismatch hint follows the latest change.
 * Subclasses supply whether an ID exists, the labels, and the verify and update actions.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public class SetIdVm : ValidatableViewModelBase
    {
        public event EventHandler DataChanged;

        string _currentId = "";
        string _newId = "";
        string _confirmId = "";

        /// <summary>
        /// IDs must be 4 to 16 characters inclusive; MaxLengOfId exposes the upper bound to the
        /// view.
        /// </summary>
        private const int MAX_LENGTH_ID = 16;
        private const int MIN_LENGTH_ID = 4;

        public SetIdVm(SetIdType idType, SetIdType viewType)
        {
            IdType = idType;
            ViewType = viewType;
        }

        public virtual bool IsIdExist { get; }

        /// <summary>
        /// True when the view type equals the ID type, such as a PLCId view of a PLC ID; a Verify
        /// view gives false.
        /// </summary>
        public bool IsSetNewId
        {
            get
            {
                return IdType.Equals(ViewType);
            }
        }

        public int MaxLengOfId
        {
            get
            {
                return MAX_LENGTH_ID;
            }
        }

        public virtual string CurrentIdLabel { get; }

        public virtual string NewIdLabel { get; }

        public virtual string ConfirmIdLabel { get; }

        public virtual string CurrentId
        {
            get
            {
                return _currentId;
            }
            set
            {
                Set(ref _currentId, value);
                OnDataChanged();
            }
        }

        public string NewId
        {
            get
            {
                return _newId;
            }
            set
            {
                Set(ref _newId, value);
                // The other field is revalidated and raised because whether the two fields match
                // depends on both of them.
                ValidateProperty("ConfirmId", ConfirmId);
                RaisePropertyChanged("ConfirmId");
                OnDataChanged();
            }
        }

        public string ConfirmId
        {
            get
            {
                return _confirmId;
            }
            set
            {
                Set(ref _confirmId, value);
                ValidateProperty("NewId", NewId);
                RaisePropertyChanged("NewId");
                OnDataChanged();
            }
        }

        /// <summary>
        /// With an existing ID, a current ID is required and two empty new fields are accepted as a
        /// clear. Otherwise the new ID must be 4 to 16 characters and equal the confirmation:
        /// "abcd" with "abcd" passes, while "abc" with "abc" fails on length.
        /// </summary>
        public virtual bool CanUpdateId
        {
            get
            {
                if (IsIdExist && CurrentId.Length == 0)
                {
                    return false;
                }
                
                if(IsIdExist && NewId.Length == 0 && ConfirmId.Length ==0 )
                {
                    return true;
                }

                if (!CheckIdLength(NewId))
                {
                    return false;
                }

                return String.Equals(NewId, ConfirmId);
            }
            
        }

        public SetIdType IdType
        {
            get;
            private set;
        }

        /// <summary>
        /// Empty in Verify view; otherwise the description text of IdType, which IdTypeName reuses
        /// with spaces replaced by underscores.
        /// </summary>
        public string GroupName
        {
            get
            {
                if(ViewType.Equals(SetIdType.Verify))
                {
                    return String.Empty;
                }
                return EnumHelper.GetEnumDescription(IdType);
            }
        }

        public string IdTypeName
        {
            get
            {
                return GroupName.Replace(' ', '_');
            }
        }

        public SetIdType ViewType
        {
            get;
            private set;
        }

        /// <summary>
        /// Validators return an empty string for valid input, and an empty field always counts as
        /// valid, so no hint shows before typing.
        /// </summary>
        [PropertyValidateAttribute("ConfirmId")]
        public string ValidateConfirmId(string newValue)
        {
            return ValidateIdLength(newValue, NewId);
        }

        [PropertyValidateAttribute("NewId")]
        public string ValidateNewId(string newValue)
        {
            return ValidateIdLength(newValue, ConfirmId);
        }

        /// <summary>
        /// The base versions of VerifyCurrentId and UpdateId return false.
        /// </summary>
        public virtual bool VerifyCurrentId()
        {
            return false;
        }

        public virtual bool UpdateId(string newId)
        {
            return false;
        }

        protected bool CheckIdLength(string value)
        {
            return !(value.Length > MAX_LENGTH_ID || value.Length < MIN_LENGTH_ID);
        }

        protected void OnDataChanged()
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Length is checked before the match, so a 3-character value gets the length hint even if
        /// it differs from the other field. The mismatch hint appears only when the other field is
        /// non-empty, and IdType picks the PLC or project wording.
        /// </summary>
        string ValidateIdLength(string newValue, string valueToCompare)
        {
            if(newValue.Length == 0)
            {
                return string.Empty;
            }

            if (!CheckIdLength(newValue))
            {
                if (!IdType.Equals(SetIdType.ProjectId))
                {
                    return Resources.Resource.PLC_ID_LENGTH_TOOLTIP;
                }
                return Resources.Resource.PROJECT_ID_LENGTH_TOOLTIP;
            }

            if (valueToCompare.Length > 0 && !newValue.Equals(valueToCompare))
            {
                if (!IdType.Equals(SetIdType.ProjectId))
                {
                    return Resources.Resource.PLC_ID_MISMATCH_TOOLTIP;
                }
                return Resources.Resource.PROJECT_ID_MISMATCH_TOOLTIP;
            }
            return string.Empty;
        }

    }
}
