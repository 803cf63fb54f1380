/*
 * Holds the process-wide selected language index in a shared instance created by the static
 * constructor. Setting LanguageIndex checks the range 1 to 8 and throws
 * ArgumentOutOfRangeException outside it. Assigning the current value does nothing, while a new
 * value is stored first and then reported to LanguageIndexChanged_Weak subscribers with this
 * instance as sender and EventArgs.Empty.
 */
using ALDARIO.Utilities.WeakEvents;
using System;

namespace ALDARIO.XMLParameterModel.Utilites
{
    public class UsageOptions
    {
        public static UsageOptions Instance { get; private set; }
        static UsageOptions()
        {
            Instance = new UsageOptions();
        }
        int _languageIndex = 1;
        public int LanguageIndex {
            get { return _languageIndex; }
            set
            {
                if (1 > value || value > 8)
                {
                    throw new ArgumentOutOfRangeException("value", "value must be within 1 to 8 range!");
                }
                if (_languageIndex != value)
                {
                    _languageIndex = value;
                    this.OnLanguageIndexChanged_Weak();
                }
            }
        }

        WeakEvent<EventHandler> _languageIndexChanged_Weak = new WeakEvent<EventHandler>();

        public event EventHandler LanguageIndexChanged_Weak
        {
            add { _languageIndexChanged_Weak.AddHandler(value); }
            remove { _languageIndexChanged_Weak.RemoveHandler(value); }
        }

        protected virtual void OnLanguageIndexChanged_Weak()
        {
            _languageIndexChanged_Weak.Raise(this, EventArgs.Empty);
        }


    }
}
