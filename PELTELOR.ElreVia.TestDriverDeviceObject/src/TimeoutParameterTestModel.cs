// Missing code of part 261 (not shipped with it), written for this build: the settings of a parameter step that checks the
// online value, with the time it waits for it.
namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    /// <summary>A parameter step that waits for the online value (at most <see cref="Timeout"/> ms).</summary>
    public class TimeoutParameterTestModel : ParameterTestModel
    {
        public const string TIMEOUT = "Timeout";

        int _nTimeout = 1000;

        public int Timeout { get => _nTimeout; set { _nTimeout = value; NotifyPropertyChanged(nameof(Timeout)); } }

        internal override void LoadFrom(TestCaseData data)
        {
            base.LoadFrom(data);
            Timeout = data.ReadInt(TIMEOUT, 1000);
        }

        internal override void SaveTo(TestCaseData data)
        {
            base.SaveTo(data);
            data.UpdateInt(TIMEOUT, Timeout);
        }
    }
}
