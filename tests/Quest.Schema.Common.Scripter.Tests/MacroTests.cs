using System;
using Quest.Schema.Common.Interfaces.Scripter;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class MacroTests
    {
        static string Run(string template, string path = "dbo.people", bool printDefaults = false)
        {
            var content = Platform.Content(path, "Size", 10, "Tags", new[] { "int", "varchar", "text" });
            return Platform.Run(template, content, new ScripterOptions { PrintDefaults = printDefaults });
        }

        /// <summary>
        /// A scalar such as Size is iterated as one value; an unset property writes nothing, not
        /// even begin and end; the indent goes before every line but the first.
        /// </summary>
        [Theory]
        [InlineData("#foreach value(Tags) with begin=\"(\" delimiter=\", \" end=\")\" {{macro::value}}#", "(int, varchar, text)")]
        [InlineData("#foreach value(Tags)[macro::value!=const::varchar] with delimiter=\",\" {{macro::value}}#", "int,text")]
        [InlineData("#foreach value(Tags) with loop=\"first\" begin=\"(\" end=\")\" {{macro::value}}#", "(int)")]
        [InlineData("#foreach value(Tags) with loop=\"last\" begin=\"(\" end=\")\" {{macro::value}}#", "(text)")]
        [InlineData("#foreach value(Tags) with indent=\"  \" delimiter=\"\\n\" {{macro::value}}#\nend", "int\n  varchar\n  text\nend")]
        [InlineData("#foreach value(Size) {{macro::value}}#", "10")]
        [InlineData("#foreach value(Nullable) with begin=\"(\" end=\")\" {x}#", "")]
        public void ForeachOverValues(string template, string expected)
        {
            Assert.Equal(expected, Run(template));
        }

        /// <summary>
        /// dbo.people is a table level without Nullable, so the second case matches; dbo.people.id
        /// is a column and matches neither case, writing nothing.
        /// </summary>
        [Theory]
        [InlineData("dbo.people", "[TABLE]")]
        [InlineData("dbo.people.id", "")]
        public void SwitchWritesFirstMatchingCase(string path, string expected)
        {
            Assert.Equal(expected, Run("#switch format=\"[{macro::value}]\" {#case condition=\"prop::Nullable\" value=\"NULL\"# #case condition=\"path::type==type::table\" value=\"TABLE\"#}#", path));
        }

        /// <summary>
        /// Nullable is unset, so option n falls to its default "no", written only when
        /// PrintDefaults is on; s writes Size 10 either way.
        /// </summary>
        [Theory]
        [InlineData(false, "(s=10)")]
        [InlineData(true, "(n=no, s=10)")]
        public void OptionsPrintDefaultOnlyWithPrintDefaults(bool printDefaults, string expected)
        {
            var template = "#options format=\"{macro::name}={macro::value}\" begin=\"(\" delimiter=\", \" end=\")\" {#option name=\"n\" condition=\"prop::Nullable\" value=\"yes\" default=\"no\"# #option name=\"s\" condition=\"prop::Size\" value=\"{prop::Size}\"#}#";
            Assert.Equal(expected, Run(template, printDefaults: printDefaults));
        }

        /// <summary>
        /// print off drops text until print on; the indent goes before following lines, rawdata on
        /// keeps lines as written, and shift factor 2 gives two tabs.
        /// </summary>
        [Theory]
        [InlineData("#pragma print=\"off\"#hidden#pragma print=\"on\"#shown", "shown")]
        [InlineData("#pragma indent=\"  \"#a\nb", "a\n  b")]
        [InlineData("#pragma indent=\"  \" rawdata=\"on\"#a\nb", "a\nb")]
        [InlineData("#pragma indentshiftfactor=\"2\"#a\nb", "a\n\t\tb")]
        public void PragmaSetsFormat(string template, string expected)
        {
            Assert.Equal(expected, Run(template));
        }

        /// <summary>
        /// Option names are compared without case: 'a' and 'A' count as a duplicate, reported with
        /// the second name.
        /// </summary>
        [Theory]
        [InlineData("#foreach items {x}#", "Invalid iterator name: items")]
        [InlineData("#foreach value {x}#", "Invalid iterator param list: value()")]
        [InlineData("#foreach action with colour=\"red\" {x}#", "Invalid parameter: 'colour'")]
        [InlineData("#options format=\"x\" {text}#", "Invalid macro format")]
        [InlineData("#options format=\"x\" {#option name=\"a\" condition=\"prop::Size\" value=\"1\"##option name=\"A\" condition=\"prop::Size\" value=\"2\"#}#", "Duplicate option: 'A'")]
        [InlineData("#option condition=\"prop::Size\" value=\"1\"#", "Invalid macro usage")]
        [InlineData("#define value=\"x\"#", "Parameter 'name' is not found")]
        [InlineData("#pragma print=\"maybe\"#", "Invalid parameter value: maybe")]
        public void RefusesBadMacro(string template, string message)
        {
            // Assert.Throws needs the exact Exception type, which is what Platform.Run throws.
            Assert.Equal(message, Assert.Throws<Exception>(() => Run(template)).Message);
        }
    }
}
