// Missing vendor code (ALDARIO.Combivis.Options), written for part 086: the general options of the ALDARIO plug-ins.
namespace ALDARIO.Combivis.Options
{
    /// <summary>General options: which message severities are also shown in a dialog (errors by default).</summary>
    public class BaseOptions : OptionGroup
    {
        public BaseOptions()
            : base("ALDARIO.Combivis.Options.Base")
        {
        }

        public bool CheckBoxMessSevFatalErrorChecked
        {
            get { return Get("CheckBoxMessSevFatalErrorChecked", true); }
            set { Set("CheckBoxMessSevFatalErrorChecked", value); }
        }

        public bool CheckBoxMessSevErrorChecked
        {
            get { return Get("CheckBoxMessSevErrorChecked", true); }
            set { Set("CheckBoxMessSevErrorChecked", value); }
        }

        public bool CheckBoxMessSevWarningChecked
        {
            get { return Get("CheckBoxMessSevWarningChecked", false); }
            set { Set("CheckBoxMessSevWarningChecked", value); }
        }

        public bool CheckBoxMessSevInformationChecked
        {
            get { return Get("CheckBoxMessSevInformationChecked", false); }
            set { Set("CheckBoxMessSevInformationChecked", value); }
        }
    }
}
