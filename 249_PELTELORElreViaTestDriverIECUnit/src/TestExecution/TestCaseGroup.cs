/*
 * Tracks the time budget, abort state and latest error message for one named group of test cases.
 */
using System;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution
{
    internal class TestCaseGroup
    {
        readonly string _name;
        long            _elapsedTime;
        bool            _aborted;
        bool            _hasError;
        string          _errorMsg;
        
        public TestCaseGroup( string name )
        {
            _name        = name;
            // -1 means no timeout; RemainingTime then reports Int64.MaxValue.
            Timeout      = -1;
            _elapsedTime = 0;
            _aborted     = false;
        }

        public override string ToString()
        {
            return _name;
        }

        public string Name
        {
            get { return _name; }
        }

        public long Timeout { get; set; }

        public long UsedTime
        {
            get { return _elapsedTime; }
        }

        /// <summary>
        /// Clamped at zero: a Timeout of 1000 with 1200 elapsed gives 0, and with 300 elapsed gives
        /// 700.
        /// </summary>
        public long RemainingTime
        {
            get
            {
                if( Timeout <= 0 )
                    return Int64.MaxValue;

                var remaining = Timeout - _elapsedTime;
                return remaining < 0 ? 0 : remaining;
            }
        }

        public bool Aborted
        {
            get { return _aborted; }
            // Abort is sticky: setting false is ignored, so once aborted the group stays aborted.
            set
            {
                if( value == true )
                    _aborted = true;
            }
        }

        public bool HasError
        {
            get { return _hasError; }
        }

        public String ErrorMsg
        {
            get { return _errorMsg; }
            // Null or blank text is ignored, so HasError never drops back to false; each non-blank
            // value replaces the previous message.
            set
            {
                if( !String.IsNullOrWhiteSpace( value ) )
                {
                    _hasError = true;
                    _errorMsg = value;
                }
            }
        }

        public void AddElapsedTime( long time )
        {
            // Non-positive durations are ignored, so elapsed time never decreases.
            if( time > 0 )
                _elapsedTime += time;
        }

        /// <summary>
        /// Strips the last dotted segment, so "A.B.C" gives "A.B"; a name with no dot, or whose
        /// only dot is at index 0, gives null.
        /// </summary>
        public static string GetParent( string name )
        {
            var index = name.LastIndexOf( '.' );
            return ( index <= 0 ) ? null : name.Substring( 0, index );
        }
    }
}
