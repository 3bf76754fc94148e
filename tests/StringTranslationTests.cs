using System.IO;
using Xunit;

namespace ToolboxConfiguration.Tests
{
    public class StringTranslationTests
    {
        // A missing file is not tested: the constructor then shows a WinForms message box, which
        // throws under Mono without a display.
        [Fact]
        public void TranslatesLoadedRecordsIgnoringCase()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<trans><rec><from>OD1</from><to>Outside Diameter 1</to></rec><rec><from>m_dim</from><to>M Dimension</to></rec></trans>");
            StringTranslation st = new StringTranslation(file);

            Assert.Equal("Outside Diameter 1", st.TranslateString("od1"));
            Assert.Equal("M Dimension", st.TranslateString("M_DIM"));
            Assert.Equal("UNKNOWN", st.TranslateString("UNKNOWN"));
            string s = "kept";
            Assert.True(st.TranslateString("UNKNOWN", ref s));
            Assert.Equal("kept", s);
            Assert.True(st.TranslateString("OD1", ref s));
            Assert.Equal("Outside Diameter 1", s);
        }
    }
}
