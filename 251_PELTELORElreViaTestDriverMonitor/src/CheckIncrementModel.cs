/*
 * Holds the settings of an increment check (expression, loop count, step, cycle time, optional
 * wrap-around bounds and a tolerance) and moves them to and from ITestDataAccess. Load reads each
 * key with a default and validates it. Instead of throwing, it appends a message to one error
 * string and keeps going. GetConfigurationErrors returns that text. Save writes every value back
 * as an invariant-culture string, so Load can parse it again. The properties let callers edit the
 * fields between Load and Save.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	class CheckIncrementModel
	{
		public void Load(ITestDataAccess data)
		{
			_stExpression = data.ReadString("SReadVariable", string.Empty);
			// A missing or empty expression is only recorded. Loading continues, so every problem
			// is collected in one pass.
			if (_stExpression == string.Empty)
			{
				_stConfigurationErrors += Strings.Error_MissingConfigurationForMonitoringExpression;
			}
			_nLoops = data.ReadInt("SCountLoops", 5);
			// Defaults to 5 when the key is absent. A value such as 2 adds an error but is still
			// stored.
			if (_nLoops < 3)
			{
				_stConfigurationErrors += Strings.Error_NoOrNotEnoughLoopsConfiguredAtLeast3LoopsAreRequired;
			}
			_nIncrementBy = data.ReadInt("IncrementBy", 1);
			// Only zero is rejected, so negative steps pass this check.
			if (_nIncrementBy == 0)
			{
				_stConfigurationErrors += Strings.Error_NoValidIncrementConfigured;
			}
			_nCycleTimeMs = data.ReadInt("SExpectedIncrement", 1000);
			if (_nCycleTimeMs == 0)
			{
				_stConfigurationErrors += Strings.Error_NoValidCycleTimeConfigured;
			}
			// Wrap-around is on only when both bound keys exist. If only one exists, wrap-around
			// stays off and both bounds are zeroed.
			_bWrapAround = data.Exists("IncrementLowerBound") && data.Exists("IncrementUpperBound");
			if (_bWrapAround)
			{
				bool boundLoadedOk = false;
				bool upperLoadedOk = false;
				try
				{
					// Parsing uses the invariant culture, so "1.5" is accepted but "1,5" throws.
					// The exception message is appended and the bound falls back to 0.
					_nUpper = decimal.Parse(data.ReadString("IncrementUpperBound"), CultureInfo.InvariantCulture);
					upperLoadedOk = true;
				}
				catch (Exception ex)
				{
					_stConfigurationErrors += Strings.Error_InvalidUpperBound + ex.Message;
					_nUpper = 0;
				}
				try
				{
					_nLower = decimal.Parse(data.ReadString("IncrementLowerBound"), CultureInfo.InvariantCulture);
					boundLoadedOk = true;
				}
				catch (Exception ex)
				{
					_stConfigurationErrors += Strings.Error_InvalidLowerBound + ex.Message;
					_nLower = 0;
				}
				// The order check runs only when both bounds parsed, so a parse failure does not
				// also report an ordering error. Lower 10 with upper 10 is rejected.
				if (boundLoadedOk && upperLoadedOk && _nUpper <= _nLower)
				{
					_stConfigurationErrors += Strings.Error_UpperBoundIsNotGreaterThanLowerBound;
				}
			}
			else
			{
				_nUpper = _nLower = 0;
			}
			// A missing type and an unrecognised type both record an error and fall back to
			// ExactMatch.
			string stType = data.ReadString("ToleranceType", string.Empty);
			if (string.IsNullOrEmpty(stType))
			{
				_stConfigurationErrors += Strings.Error_ConfigEntry_Empty;
				_eToleranceType = ToleranceTypes.ExactMatch;
			}
			else if (false == Enum.TryParse<ToleranceTypes>(stType, out _eToleranceType))
			{
				_stConfigurationErrors += Strings.Error_NoValidToleranceTypeConfigured;
				_eToleranceType = ToleranceTypes.ExactMatch;
			}
			try
			{
				// An absent value defaults to "1". Unparsable text is reported and the value
				// reverts to 1.
				_nToleranceValue = decimal.Parse(data.ReadString("ToleranceValue", "1"), CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				_stConfigurationErrors += Strings.Error_NoValidToleranceValue + ex.Message;
				_nToleranceValue = 1;
			}
		}
		public void Save(ITestDataAccess data)
		{
			data.UpdateString("SReadVariable", _stExpression);
			data.UpdateString("SCountLoops", _nLoops.ToString(CultureInfo.InvariantCulture));
			data.UpdateString("IncrementBy", _nIncrementBy.ToString(CultureInfo.InvariantCulture));
			data.UpdateString("SExpectedIncrement", _nCycleTimeMs.ToString(CultureInfo.InvariantCulture));
			if (_bWrapAround)
			{
				data.UpdateString("IncrementLowerBound", _nLower.ToString(CultureInfo.InvariantCulture));
				data.UpdateString("IncrementUpperBound", _nUpper.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// Removing the keys when wrap-around is off means the next Load finds neither key
				// and sees wrap-around as disabled.
				data.Remove("IncrementLowerBound");
				data.Remove("IncrementUpperBound");
			}
			// The enum name is written so that Enum.TryParse in Load can read it back.
			data.UpdateString("ToleranceType", _eToleranceType.ToString());
			data.UpdateString("ToleranceValue", _nToleranceValue.ToString(CultureInfo.InvariantCulture));
		}
		public string Expression { get { return _stExpression; } set { _stExpression = value; } }
		public decimal Loops { get { return _nLoops; } set { _nLoops = value; } }
		public decimal IncrementBy { get { return _nIncrementBy; } set { _nIncrementBy = value; } }
		public int CycleTimeMs { get { return _nCycleTimeMs; } set { _nCycleTimeMs = value; } }
		public bool WrapAround { get { return _bWrapAround; } set { _bWrapAround = value; } }
		public decimal Upper { get { return _nUpper; } set { _nUpper = value; } }
		public decimal Lower { get { return _nLower; } set { _nLower = value; } }
		public ToleranceTypes ToleranceType { get { return _eToleranceType; } set { _eToleranceType = value; } }
		public decimal ToleranceValue { get { return _nToleranceValue; } set { _nToleranceValue = value; } }
		public string GetConfigurationErrors()
		{
			// Gives null rather than an empty string, so callers can test for errors with a null
			// check.
			return string.IsNullOrEmpty(_stConfigurationErrors) ? null : _stConfigurationErrors;
		}
		public decimal IntervalSize
		{
			get
			{
				// Bounds 0 and 100 give 100. Without wrap-around both bounds are 0, so the result
				// is 0.
				return Upper - Lower;
			}
		}
		string _stExpression;
		decimal _nLoops;
		decimal _nIncrementBy;
		int _nCycleTimeMs;
		bool _bWrapAround;
		decimal _nUpper;
		decimal _nLower;
		ToleranceTypes _eToleranceType;
		decimal _nToleranceValue;
		string _stConfigurationErrors = "";
	}
}
