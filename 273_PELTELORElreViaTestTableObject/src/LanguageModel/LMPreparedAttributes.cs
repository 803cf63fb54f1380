using System;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal static class LMPreparedAttributes
	{
		/// <summary>
		/// In key-only form, "testcaseindex" becomes attribute 'testcaseindex', with nothing left
		/// to fill in.
		/// </summary>
		private const string FORMAT_KEYONLY = "attribute '{0}'";
		/// <summary>
		/// The doubled braces survive the first format as a single {0}: TESTCASETIMEOUT becomes
		/// attribute 'testcasetimeout' := '{0}', and String.Format(TESTCASETIMEOUT, "t#5s") then
		/// yields attribute 'testcasetimeout' := 't#5s'. Without that second format, a literal {0}
		/// stays in the text.
		/// </summary>
		private const string FORMAT_KEYVALUE = "attribute '{0}' := '{{0}}'";

		/// <summary>
		/// These fields are built from the constants above, which are compile-time values, so their
		/// declaration order does not matter.
		/// </summary>
		public readonly static string TESTCASEINDEX = String.Format(FORMAT_KEYONLY, "testcaseindex");
		public readonly static string TESTSTEPDESCRIPTION = String.Format(FORMAT_KEYONLY, "teststepdescription");
		public readonly static string TESTDOCALL = String.Format(FORMAT_KEYONLY, "testdocall");
		/// <summary>
		/// The form decides how an entry is used: this entry and every other FORMAT_KEYVALUE entry
		/// need one value argument.
		/// </summary>
		public readonly static string TESTASSIGNVALUEFOR = String.Format(FORMAT_KEYVALUE, "testassignvaluefor");
		public readonly static string TESTASSIGNACTIVEFOR = String.Format(FORMAT_KEYVALUE, "testassignactivefor");
		public readonly static string TESTIGNOREVALUE = String.Format(FORMAT_KEYVALUE, "testignorevalue");
		public readonly static string TESTCOMPARETYPEFOR = String.Format(FORMAT_KEYVALUE, "testcomparetypefor");
		public readonly static string TESTREFERENCEVALUE = String.Format(FORMAT_KEYVALUE, "testreferencevalue");
		public readonly static string TESTREFERENCEUPPERVALUE = String.Format(FORMAT_KEYVALUE, "testreferenceuppervalue");
		public readonly static string TESTREFERENCEPRECISION = String.Format(FORMAT_KEYVALUE, "testreferenceprecision");
		public readonly static string TESTFAILUREMODEFOR = String.Format(FORMAT_KEYVALUE, "testfailuremodefor");
		public readonly static string TESTEXPRESSIONINDEX = String.Format(FORMAT_KEYONLY, "testexpressionindex");
		/// <summary>
		/// All of the step-duration entries use the key-only form and carry no placeholder.
		/// </summary>
		public readonly static string TESTSTEPDURATION = String.Format(FORMAT_KEYONLY, "teststepduration");
		public readonly static string TESTSTEPDURATIONCOUNT = String.Format(FORMAT_KEYONLY, "teststepdurationcount");
		public readonly static string TESTSTEPDURATIONTIME = String.Format(FORMAT_KEYONLY, "teststepdurationtime");
		public readonly static string TESTSTEPDURATIONCONDITION = String.Format(FORMAT_KEYONLY, "teststepdurationcondition");
		public readonly static string TESTSTEPDURATIONMINCOUNT = String.Format(FORMAT_KEYONLY, "teststepdurationmincount");
		public readonly static string TESTSTEPDURATIONMAXCOUNT = String.Format(FORMAT_KEYONLY, "teststepdurationmaxcount");
		public readonly static string TESTSTEPDURATIONMINTIME = String.Format(FORMAT_KEYONLY, "teststepdurationmintime");
		public readonly static string TESTSTEPDURATIONMAXTIME = String.Format(FORMAT_KEYONLY, "teststepdurationmaxtime");
		public readonly static string TESTSTEPDURATIONFAILUREMODE = String.Format(FORMAT_KEYONLY, "teststepdurationfailuremode");
		/// <summary>
		/// From here to the end of the class, every entry uses the key-value form.
		/// </summary>
		public readonly static string TESTPARAMETERTABLE = String.Format(FORMAT_KEYVALUE, "testparametertable");
		public readonly static string TESTEES = String.Format(FORMAT_KEYVALUE, "testees");
		public readonly static string TESTCASETIMEOUT = String.Format(FORMAT_KEYVALUE, "testcasetimeout");
		public readonly static string TESTCASECOUNT = String.Format(FORMAT_KEYVALUE, "testcasecount");
		public readonly static string TESTDESCRIPTION = String.Format(FORMAT_KEYVALUE, "testdescription");
		public readonly static string TESTCATEGORY = String.Format(FORMAT_KEYVALUE, "testcategory");
		public readonly static string TESTCASEGROUP = String.Format(FORMAT_KEYVALUE, "testcasegroup");
		public readonly static string TESTCASEGROUPTIMEOUT = String.Format(FORMAT_KEYVALUE, "testcasegrouptimeout");
		public readonly static string TESTINITIALIZATIONS = String.Format(FORMAT_KEYVALUE, "testinitializiations");
		public readonly static string TESTFORCES = String.Format(FORMAT_KEYVALUE, "testforces");
		public readonly static string TESTINVARIANTS = String.Format(FORMAT_KEYVALUE, "testinvariants");
		public readonly static string TESTCUSTOMCONDITIONS = String.Format(FORMAT_KEYVALUE, "testcustomconditions");
		public readonly static string TESTFAILUREMODE = String.Format(FORMAT_KEYVALUE, "testfailuremode");

	}
}
