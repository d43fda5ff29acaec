/*
 * Renders one-expression templates against a single content object built by Run to check each
 * value namespace: prop, path, level, type, const, def, obj and opt. It also checks their error
 * messages, the "?" and ":" conditional forms, and the comparison operators. The final theory
 * calls ScripterHelper.CompareValues directly. Run takes the path as an argument (default
 * "dbo.people") and passes the optional ScripterOptions through to Platform.Run.
 */
using System;
using Quest.Schema.Common.Interfaces.Scripter;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class ValueTests
    {
        static string Run(string template, string path = "dbo.people", ScripterOptions options = null)
        {
            // Properties are given as name/value pairs; Nullable is not among them, and the
            // condition cases rely on that.
            var content = Platform.Content(path, "Name", "people", "DataType", "varchar", "Size", 10, "Data", new byte[] { 0xAB, 1 });
            return Platform.Run(template, content, options);
        }

        /// <summary>
        /// In these cases a "#" prefix makes the object temporary (type 16384, subtype 16385), a
        /// three-part path has level 3, skip drops a path part while empty keeps its separator, a
        /// "]" inside a bracketed name is doubled, a defined "X" is read back as def::x and prints
        /// nothing once undefined, and a missing obj member or const::null prints empty.
        /// </summary>
        [Theory]
        [InlineData("{prop::DataType}({Size})", "varchar(10)")]
        [InlineData("{prop::Data}", "0xAB01")]
        [InlineData("{path::name}", "people")]
        [InlineData("{path::[owner].[name]}", "[dbo].[people]")]
        [InlineData("{path::[name]}", "[a]]b]", "dbo.a]b")]
        [InlineData("{path::type}/{path::subtype}", "16384/16385", "dbo.#people")]
        [InlineData("{path::level}", "3", "dbo.people.id")]
        [InlineData("{path::owner.skip.name}|{path::owner.empty.name}", "dbo.id|dbo..id", "dbo.people.id")]
        [InlineData("{path[const::sys]::[name]}", "[sys]")]
        [InlineData("{level::owner}{level::object}", "12")]
        [InlineData("{type::table}/{type::table.temporary}", "16384/16385")]
        [InlineData("{const::varchar}{const::null}", "varchar")]
        [InlineData("#define name=\"X\" value=\"[{path::name}]\"#{def::x}#undefine name=\"x\"#{def::x}", "[people]")]
        [InlineData("{obj::Id}:{obj::Info?I}:{obj::Obj.Count}:{obj::Missing}", "1:I:2:")]
        public void ReadsValueOfNamespace(string template, string expected, string path = "dbo.people")
        {
            Assert.Equal(expected, Run(template, path));
        }

        /// <summary>
        /// Each case must throw during rendering with exactly this message, using the default
        /// dbo.people path.
        /// </summary>
        [Theory]
        [InlineData("{path::server.name}", "No server in this platform")]
        [InlineData("{type::table.durable}", "Invalid type extention")]
        [InlineData("{level::column}", "Invalid level value: 'column'")]
        [InlineData("{const::nope}", "Constant 'nope' not found")]
        [InlineData("{opt::nope}", "Invalid option name: nope")]
        [InlineData("{path[prop::Name]::name}", "Cannot convert value to SearchLevels<string>")]
        public void RefusesBadValue(string template, string message)
        {
            Assert.Equal(message, Assert.Throws<Exception>(() => Run(template)).Message);
        }

        [Fact]
        public void ReadsOptions()
        {
            var options = new ScripterOptions { CommentPrintType = CommentPrintTypes.ForcedMultiline, PrintDefaults = true };
            Assert.Equal("ForcedMultiline", Run("{opt::CommentType}", options: options));
            Assert.Equal("True", Run("{opt::defaults}", options: options));
            // Without options, the defaults flag prints as an empty string, not "False".
            Assert.Equal("", Run("{opt::defaults}"));
        }

        /// <summary>
        /// Every case runs on dbo.#people, so type is table and subtype is table.temporary. A bare
        /// "?" prints the value itself. Nullable is absent, so it tests as neither equal nor
        /// unequal to const::null.
        /// </summary>
        [Theory]
        [InlineData("{path::type==type::table?T:F}", "T")]
        [InlineData("{path::subtype==type::table?T:F}", "F")]
        [InlineData("{path::subtype!=type::table?T:F}", "T")]
        [InlineData("{path::subtype=&=type::table.temporary?T:F}", "T")]
        [InlineData("{path::type=&=type::column?T:F}", "F")]
        [InlineData("{prop::DataType==const::varchar?T}", "T")]
        [InlineData("{prop::Nullable?T:F}", "F")]
        [InlineData("{prop::Name?}", "people")]
        [InlineData("{prop::Nullable==const::null?T:F}{prop::Nullable!=const::null?T:F}", "FF")]
        public void TestsCondition(string template, string expected)
        {
            Assert.Equal(expected, Run(template, "dbo.#people"));
        }

        /// <summary>
        /// A string and a number compare by value ("5" matches 5). An array matches when one of its
        /// elements matches, as {1,2} with 2 and {1,2} with {3,2}, but the scalar 3 does not match
        /// {1,2}. Invert flips the result, so null against null inverted is false and {1,2} against
        /// {3,4} inverted is true.
        /// </summary>
        [Theory]
        [InlineData(1, 1, false, true)]
        [InlineData("5", 5, false, true)]
        [InlineData(5, "x", false, false)]
        [InlineData(null, null, true, false)]
        [InlineData(new[] { 1, 2 }, 2, false, true)]
        [InlineData(3, new[] { 1, 2 }, false, false)]
        [InlineData(new[] { 1, 2 }, new[] { 3, 2 }, false, true)]
        [InlineData(new[] { 1, 2 }, new[] { 3, 4 }, true, true)]
        public void ComparesValues(object value1, object value2, bool invert, bool expected)
        {
            Assert.Equal(expected, ScripterHelper.CompareValues(value1, value2, invert, false));
        }
    }
}
