using System;
using PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList;
using PELTELOR.ElreVia.TextList;
using Xunit;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.Tests
{
    /// <summary>The script row of an enumeration text list, as the script driver hands it to a script.</summary>
    public class ScriptTextListEnumerationRowTests
    {
        class Row : ITextListRow
        {
            public string ID { get; set; }
            public string Default { get; set; }
            public System.Collections.ArrayList LanguageTexts { get; set; }
        }

        [Fact]
        public void SettingTheDefaultTextOfAnEnumerationRowIsRefused()
        {
            Type type = Type.GetType("PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList.ScriptTextListEnumerationRow, 236_PELTELORElreViaScriptDriverVisuR", true);
            var row = (ScriptTextListRow)Activator.CreateInstance(type, new ScriptTextListObject(), new Row());

            Assert.False(row.setdefaulttext("Default"));
        }
    }
}
