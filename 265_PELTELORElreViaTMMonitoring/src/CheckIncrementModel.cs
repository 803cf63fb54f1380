/*
 * Holds the settings of an increment check on a monitored expression, reads them from a test data
 * store and writes them back, and validates them while reading. Load fills the fields and adds a
 * message for each missing or bad value to a single error string. GetConfigurationErrors returns
 * that string, or null when nothing was wrong. Wrap-around is on only when both bound keys exist,
 * and Save keeps that link by writing the bounds only in that case and removing them otherwise.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMMonitoring
{
	/// <summary>
	/// Monitoring check increment action, model representation.
	/// </summary>
	internal class CheckIncrementModel
	{
		public void Load(ITestDataAccess data)
		{
			_stExpression = data.ReadString("SReadVariable", "");
			if (_stExpression == "")
				_stConfigurationErrors += "Missing configuration for monitoring expression. ";
			_nLoops = data.ReadInt ("SCountLoops", 0);
			// Fewer than three loops is reported as an error, and so is the default of 0 when the
			// key is missing.
			if (_nLoops < 3)
				_stConfigurationErrors += "No or not enough loops configured. At least 3 loops are required for a valid check. ";
			_nIncrementBy = data.ReadInt ("IncrementBy", 0);
			if (_nIncrementBy == 0)
				_stConfigurationErrors += "No valid increment configured. ";
			_nCycleTimeMs = data.ReadInt("SExpectedIncrement");
			if (_nCycleTimeMs == 0)
				_stConfigurationErrors += "No valid cycle time configured. ";
			// Both bound keys must be present; if only one exists, wrap-around stays off and both
			// bounds are set to zero.
			_bWrapAround = (data.Exists ("IncrementLowerBound") && data.Exists ("IncrementUpperBound"));
			if (_bWrapAround)
			{
				Boolean bLower = false, bUpper = false;
				try
				{
					// Bounds are parsed with the invariant culture, so "12.5" is accepted, while
					// "12,5" raises an exception whose message is added to the errors.
					_nUpper = decimal.Parse(data.ReadString ("IncrementUpperBound"), CultureInfo.InvariantCulture);
					bUpper = true;
				}
				catch (Exception e)
				{
					_stConfigurationErrors += "Invalid upper bound: " + e.Message;
					_nUpper = 0;
				}
				try
				{
					_nLower = decimal.Parse(data.ReadString ("IncrementLowerBound"), CultureInfo.InvariantCulture);
					bLower = true;
				}
				catch (Exception e)
				{
					_stConfigurationErrors += "Invalid lower bound: " + e.Message;
					_nLower = 0;
				}
				// The order check runs only when both bounds parsed; for example, an upper bound
				// of 10 and a lower bound of 10 gives the "not greater" error.
				if (bLower && bUpper)
				{
					if (_nUpper <= _nLower)
						_stConfigurationErrors += "Upper bound is not greater than lower bound.";
				}
			}
			else
			{
				_nUpper = _nLower = 0;
			}
		}

		public void Save(ITestDataAccess data)
		{
			data.UpdateString("SReadVariable", _stExpression);
			data.UpdateString("SCountLoops", _nLoops.ToString(CultureInfo.InvariantCulture));
			data.UpdateString("IncrementBy", _nIncrementBy.ToString(CultureInfo.InvariantCulture));
			data.UpdateString("SExpectedIncrement", _nCycleTimeMs.ToString(CultureInfo.InvariantCulture));
			// Removing the keys when wrap-around is off makes the next Load read wrap-around as
			// off again.
			if (_bWrapAround)
			{
				data.UpdateString("IncrementLowerBound", _nLower.ToString(CultureInfo.InvariantCulture));
				data.UpdateString("IncrementUpperBound", _nUpper.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				data.Remove("IncrementLowerBound");
				data.Remove("IncrementUpperBound");
			}
		}

		public String Expression
		{
			get { return _stExpression; }
			set { _stExpression = value; }
		}

		public Decimal Loops
		{
			get { return _nLoops; }
			set { _nLoops = value; }
		}

		public Decimal IncrementBy
		{
			get { return _nIncrementBy; }
			set { _nIncrementBy = value; }
		}

		public int CycleTimeMs
		{
			get { return _nCycleTimeMs; }
			set { _nCycleTimeMs = value; }
		}

		public bool WrapAround
		{
			get { return _bWrapAround; }
			set { _bWrapAround = value; }
		}

		public Decimal Upper
		{
			get { return _nUpper; }
			set { _nUpper = value; }
		}

		public Decimal Lower
		{
			get { return _nLower; }
			set { _nLower = value; }
		}

		/// <summary>
		/// Returns null instead of an empty string, so callers can check for no errors with a null
		/// test.
		/// </summary>
		public String GetConfigurationErrors()
		{
			if (String.IsNullOrEmpty(_stConfigurationErrors))
				return null;
			return _stConfigurationErrors;
		}

		/// <summary>
		/// Width of the wrap-around range, for example 100 for an upper bound of 100 and a lower
		/// bound of 0; after a Load without bounds it is 0.
		/// </summary>
		public Decimal IntervalSize
		{
			get { return (Upper - Lower); }
		}


		private String _stExpression;
		private Decimal _nLoops;
		private Decimal _nIncrementBy;
		private int _nCycleTimeMs;
		private Boolean _bWrapAround;
		private Decimal _nUpper;
		private Decimal _nLower;
		private String _stConfigurationErrors = "";
	}
}
