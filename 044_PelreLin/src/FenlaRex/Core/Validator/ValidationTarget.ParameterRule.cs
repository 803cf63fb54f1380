/*
 * Turns one rule entry, a dictionary of raw values, into the target that a validator reads. It
 * holds which connector, parameter and component path to query, plus the expected value. Known
 * keys are copied when present, and missing ones keep their defaults. The expect_value entry is
 * parsed again from its text as JSON and wrapped in ExpectValue with the same binding context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.Core.Interface.Validator;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class ValidationTarget : IValidationTarget
    {
        private const string CONN_ID = "conn_id";
        private const string PARAM_ID = "param_id";
        private const string COMP_PATH = "component_path";
        private const string PARAM_NAME = "param_name";
        private const string OBJ_NAME = "obj_name";
        private const string EXP_VAL = "expect_value";
        /// <summary>
        /// -1 means "not given". ConnectorId turns it into null, while ParameterId returns -1 as
        /// is.
        /// </summary>
        private readonly int _connId = -1;
        private readonly long _paramId = -1;

        public ValidationTarget(Dictionary<string, object> validationObj, object context)
        {
            if (validationObj == null || !validationObj.Any())
                return;

            // Convert.ToInt32 accepts numeric values or numeric strings, such as 3L or "3". Other
            // values throw, and so do values outside the int range.
            if (validationObj.ContainsKey(CONN_ID))
                _connId = Convert.ToInt32(validationObj[CONN_ID]);

            if (validationObj.ContainsKey(PARAM_ID))
                _paramId = Convert.ToInt64(validationObj[PARAM_ID]);

            if (validationObj.ContainsKey(COMP_PATH))
                ComponentPath = (string)validationObj[COMP_PATH];

            if (validationObj.ContainsKey(PARAM_NAME))
                ParameterName = (string)validationObj[PARAM_NAME];

            if (validationObj.ContainsKey(OBJ_NAME))
                ObjectName = (string)validationObj[OBJ_NAME];
            
            if (validationObj.ContainsKey(EXP_VAL))
            {
                // Parsed from the value's ToString, so the entry must print as JSON object text. A
                // null result leaves ExpectValue null.
                var expVals = JsonConvert.DeserializeObject<Dictionary<string, object>>(validationObj[EXP_VAL].ToString());
                if(expVals != null)
                    ExpectValue = new ExpectValue(expVals, context);
            }
        }

        public string ComponentPath { get; private set; }

        public int? ConnectorId
        {
            get
            {
                // A connector id of -1 in the data cannot be told apart from no connector.
                if (_connId != -1)
                    return _connId;

                return null;
            }
        }

        public long ParameterId
        {
            get { return _paramId; }
        }

        public string ObjectName { get; private set; }

        public string ParameterName { get; private set; }

        public IExpectValue ExpectValue { get; private set; }
    }
}
