/*
 * Checks that templates turned into C# and compiled give the same script as the interpreter
 * running the same text. Compile builds one source text from every template's generated code, plus
 * the constants and property-info fields that code refers to. It compiles that text with Roslyn,
 * fills the property-info fields by reflection and wraps the resulting class in Compiled. Generate
 * runs one template over a fixed action tree either way, and the theory compares both outputs with
 * PrintDefaults off and on. The remaining tests pin how single constant values are written as C#
 * initializers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Quest.Schema.Common.Interfaces.Actions;
using Quest.Schema.Common.Interfaces.Actions.Contents;
using Quest.Schema.Common.Interfaces.Messaging;
using Quest.Schema.Common.Interfaces.Scripter;
using Quest.Schema.Common.Scripter.Engine;
using Quest.Shared.Reflection;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class CSharpTests
    {
        // A platform's extractor of its compiled templates: the methods of the class it compiled
        sealed class Compiled : CompiledTemplateExtractor
        {
            /// <summary>
            /// The class compiled from all templates; its static methods are looked up by template
            /// name.
            /// </summary>
            readonly Type m_templates;

            public Compiled(Type templates) { m_templates = templates; }

            /// <summary>
            /// Returns null when the compiled class declares no non-public static method with the
            /// template's name.
            /// </summary>
            public override Action<ScriptContext> GetGenerateScriptAction(string templateName)
            {
                var method = m_templates.GetMethod(templateName, BindingFlags.NonPublic | BindingFlags.Static);
                // CreateDelegate throws if the method's signature does not match
                // Action<ScriptContext>.
                return method == null ? null : method.CreateDelegate<Action<ScriptContext>>();
            }
        }

        /// <summary>
        /// Template text registered as "col"; the sub-actions built in Generate use it, and the
        /// first template includes it through &lt;col&gt;.
        /// </summary>
        const string Column = "{path::name} {prop::DataType}";

        /// <summary>
        /// Each entry is compiled as template "t" plus its index, and the theory feeds each one to
        /// both engines, so the order here fixes the names.
        /// </summary>
        static readonly string[] ms_templates =
        {
            "\"{prop::DataType}\"({prop::Size}) {path::[owner].[name]} {path::type}/{path::subtype} {level::object} {type::table.temporary} {const::varchar}{const::comment_type_none}{opt::defaults} {path[const::sys]::name} " +
                "{prop::Nullable?N:n}{path::type==type::table?T}{path::subtype!=type::table?S}{path::subtype=&=type::table.temporary?M}{prop::DataType==const::varchar?V:v} <col>",
            "(#foreach action with begin=\"\\n\" delimiter=\",\\n\" indent=\"    \" {<?>}#\n)",
            "#foreach action with loop=\"first\" begin=\"(\" end=\")\" {{path::name}}#",
            "#foreach value(DataType) with begin=\"(\" end=\")\" {{macro::value}}#",
            "#foreach action[prop::Nullable] with delimiter=\", \" {{path::name}}#",
            "#foreach action with loop=\"last\" begin=\"(\" end=\")\" {{path::name}}#",
            "#foreach value(Name) with begin=\"(\" end=\")\" {x}#",
            "#foreach action with indent=\"  \" delimiter=\"\\n\" {<inner>}#\n##inner\n{path::name}\n{prop::DataType}",
            "<inner>!\n##inner\n{path::name}",
            "#switch format=\"[{macro::value}]\" {#case condition=\"prop::Nullable\" value=\"NULL\"# #case condition=\"path::type==type::table\" value=\"TABLE\"#}#",
            "#options format=\"{macro::name}={macro::value}\" begin=\"(\" delimiter=\", \" end=\")\" {#option name=\"n\" condition=\"prop::Name\" value=\"yes\"# " +
                "#option name=\"s\" condition=\"prop::Size\" value=\"{prop::Size}\"# #option name=\"f\" condition=\"prop::Flags\" value=\"1\" default=\"0\"#}#",
            "#options format=\"{macro::name}\" begin=\"(\" end=\")\" {#option name=\"n\" condition=\"prop::Name\" value=\"yes\"#}#",
            "{obj::Id}{obj::Info?I}",
            "#define name=\"x\" value=\"{path::name}\"#{def::x}#undefine name=\"x\"#[{def::x}]",
            "#define name=\"x\" value=\"[{path::name}]{prop::Nullable?Y}\"#{def::x}",
            "#pragma indent=\"  \"#a\nb",
        };

        public static IEnumerable<object[]> CompiledTemplates { get { return ms_templates.Select(x => new object[] { x }); } }

        /// <summary>
        /// One compilation serves every theory case; Lazy runs Compile on the first compiled run
        /// and, in its default mode, only once across threads.
        /// </summary>
        static readonly Lazy<Compiled> ms_compiled = new Lazy<Compiled>(Compile);

        // Does what a platform does: compiles the C# of its templates with their constants and its property infos
        static Compiled Compile()
        {
            // A separate TestService whose constants and properties are the same as those of the
            // one Generator creates, so both engines see one vocabulary.
            var service = new TestService();
            // Shared across all GetCSharpCode calls so that the single Constants class below lists
            // what every template's code refers to.
            var context = new CSharpCodeContext();
            // The source opens with using directives and class Templates; everything appended
            // after it, Constants and ObjProperty included, nests inside Templates until the final
            // braces.
            var code = new StringBuilder("using Quest.Schema.Common.Interfaces.Actions; using Quest.Schema.Common.Interfaces.ObjectProperties; using Quest.Schema.Common.Interfaces.Tree.Search; using Quest.Schema.Common.Scripter; " +
                "using Quest.Schema.Common.Scripter.Engine; using Quest.Schema.Common.Scripter.Engine.Tokens; using Quest.Schema.Common.Scripter.Engine.Tokens.Macros; " +
                "using Quest.Schema.Common.Scripter.Engine.ValueExtractors; static class Templates {");
            code.Append(new Template("col", Column, service).GetCSharpCode(context));
            for (int i = 0; i < ms_templates.Length; i++)
                code.Append(new Template("t" + i, ms_templates[i], service).GetCSharpCode(context));
            code.Append("static class Constants {");
            // Each constant becomes a static readonly field typed by its runtime type's code name,
            // e.g. System.String, and initialised by GetConstantInitCSharp, e.g. @"varchar" for
            // the string varchar.
            foreach (var constant in context.Constants)
                code.AppendFormat("internal static readonly {0} {1} = {2};", ReflectionHelper.GetTypeFullCodeName(constant.Value.GetType()), constant.Key, ScripterHelper.GetConstantInitCSharp(constant.Value));
            // Closes Constants, then declares ObjProperty.Infos with one PropertyInfo field per
            // property name the service reports; the fields stay null until set after loading.
            code.Append("} public static class ObjProperty { public static class Infos {");
            foreach (var name in service.GetAllObjPropertyNames())
                code.AppendFormat("public static PropertyInfo {0};", name);
            // Closes Infos, ObjProperty and Templates.
            code.Append("}}}");
            // References every assembly the runtime lists as trusted platform assemblies, so the
            // generated code compiles against the same assemblies the test process runs on.
            var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator).Select(x => MetadataReference.CreateFromFile(x));
            var compilation = CSharpCompilation.Create("Compiled", new[] { CSharpSyntaxTree.ParseText(code.ToString()) }, references, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            var stream = new MemoryStream();
            var result = compilation.Emit(stream);
            // On failure the assertion message lists only the error diagnostics, one per line.
            Assert.True(result.Success, string.Join("\n", result.Diagnostics.Where(x => x.Severity == DiagnosticSeverity.Error)));
            // Loads the emitted image from its bytes; no file is written.
            var assembly = Assembly.Load(stream.ToArray());
            // Reflection names the nested type with '+'. Each Infos field gets the very
            // PropertyInfo instance from TestService's shared table, so compiled code sees the
            // same objects the interpreter gets from TryGetObjProperty.
            foreach (var field in assembly.GetType("Templates+ObjProperty+Infos").GetFields())
                field.SetValue(null, TestService.Property(field.Name));
            return new Compiled(assembly.GetType("Templates"));
        }

        /// <summary>
        /// Runs one template over a fixed tree: temporary table dbo.#people (nvarchar, size 40,
        /// nullable) with columns a (int, nullable) and b (text), both rendered by "col". A null
        /// compiled selects the interpreter.
        /// </summary>
        static string Generate(string name, string template, CompiledTemplateExtractor compiled, bool printDefaults)
        {
            var storages = new StorageCollection(StorageInfos.Dictionary);
            var action = new TestAction(1, name, Platform.Content("dbo.#people", "DataType", "nvarchar", "Size", 40, "Nullable", true), 1,
                new TestAction(2, "col", Platform.Content("dbo.people.a", "DataType", "int", "Nullable", true)),
                new TestAction(3, "col", Platform.Content("dbo.people.b", "DataType", "text")));
            var options = new ScripterOptions { UseCompiledTemplates = compiled != null, PrintDefaults = printDefaults };
            // Registers both "col" and the template under test, so templates including <col>
            // resolve on either path.
            var script = Platform.Generator(Platform.Templates("col", Column, name, template), options, storages, compiled: compiled).GenerateScript(action);
            EditableMessageList<int> messages;
            // Fails with the first message text when action 1 collected any message, so an engine
            // error cannot pass as two equal outputs.
            Assert.False(storages.TryGetContent(StorageInfos.ActionMessages, 1, out messages), messages == null ? null : messages[0].Text);
            return script;
        }

        [Theory]
        [MemberData(nameof(CompiledTemplates))]
        public void CompiledTemplateWritesWhatInterpreterWrites(string template)
        {
            // Must match the "t" + index name given in Compile; Array.IndexOf takes the first
            // equal entry.
            var name = "t" + Array.IndexOf(ms_templates, template);
            // Both PrintDefaults settings are compared because option defaults are written only
            // when it is on.
            foreach (var printDefaults in new[] { false, true })
                Assert.Equal(Generate(name, template, null, printDefaults), Generate(name, template, ms_compiled.Value, printDefaults));
        }

        /// <summary>
        /// Covers null, empty string, a quote doubled inside a verbatim literal, bool, long, string
        /// array and a nested enum whose type names are joined with '.'.
        /// </summary>
        [Theory]
        [InlineData(null, "null")]
        [InlineData("", "string.Empty")]
        [InlineData("a\"b", "@\"a\"\"b\"")]
        [InlineData(true, "true")]
        [InlineData(7L, "7")]
        [InlineData(new[] { "a" }, "new string[]{@\"a\"}")]
        [InlineData(Comment.CommentTypes.None, "Quest.Schema.Common.Interfaces.Actions.Contents.Comment.CommentTypes.None")]
        public void RendersConstantAsCode(object value, string code)
        {
            Assert.Equal(code, ScripterHelper.GetConstantInitCSharp(value));
        }

        [Fact]
        public void RefusesUnknownConstantType()
        {
            // The message names the type in C# code form, generic arguments in angle brackets.
            var error = Assert.Throws<ApplicationException>(() => ScripterHelper.GetConstantInitCSharp(new List<int>()));
            Assert.Equal("Unknown C# constant type System.Collections.Generic.List<System.Int32> detected", error.Message);
        }
    }
}
