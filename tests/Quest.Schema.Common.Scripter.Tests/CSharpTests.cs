using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces.Actions.Contents;
using Quest.Schema.Common.Interfaces.Scripter;
using Quest.Schema.Common.Scripter.Engine;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class CSharpTests
    {
        sealed class Compiled : CompiledTemplateExtractor
        {
            public override Action<ScriptContext> GetGenerateScriptAction(string templateName)
            {
                return context => context.Write("compiled " + templateName);
            }
        }

        [Fact]
        public void EmitsTemplateWithVariableConditionAndNestedTemplate()
        {
            var context = new CSharpCodeContext();
            var code = new Template("t", "{prop::Name}{prop::Nullable?NULL}<inner>{path::[name]}{const::comment_type_none}\n##inner\n{path::[name]}", new TestService()).GetCSharpCode(context);

            Assert.Contains("internal static void @t(ScriptContext context)", code);
            Assert.Contains("TokenVariable.WriteValue(context, PropertyExtractor.GetValue(context, ObjProperty.Infos.Name));", code);
            Assert.Contains("if (ScripterHelper.CompareNotEmpty(PropertyExtractor.GetValue(context, ObjProperty.Infos.Nullable))) {context.Write(@\"NULL\");}", code);
            Assert.Contains("@t_inner(context);", code);
            Assert.Contains("internal static string @t_inner(ScriptContext context)", code);
            Assert.Contains("PathExtractor.GetValueFromAction(context, Constants.NameQ)", code);
            Assert.Contains("TokenVariable.WriteValue(context, Quest.Schema.Common.Interfaces.Actions.Contents.Comment.CommentTypes.None);", code);
            var names = Assert.Single(context.Constants, x => x.Key.StartsWith("NameQ")).Value;
            Assert.Equal("new NameInfo[]{new NameInfo(Quest.Schema.Common.Scripter.Engine.ValueExtractors.PathNames.Name, true)}", ScripterHelper.GetConstantInitCSharp(names));
        }

        [Fact]
        public void RendersSearchLevelsConstantOfPlatform()
        {
            var context = new CSharpCodeContext();
            var code = new Template("t", "{path[const::sys]::name}", new TestService()).GetCSharpCode(context);

            Assert.Contains("PathExtractor.GetValueFromObj(context, Constants.sys, Constants.Name)", code);
            var sys = context.Constants.Single(x => x.Key == "sys").Value;
            Assert.Equal("new SearchLevels<string>(1){new SearchLevel<string>(@\"sys\", 8192)}", ScripterHelper.GetConstantInitCSharp(sys));
        }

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
            var error = Assert.Throws<ApplicationException>(() => ScripterHelper.GetConstantInitCSharp(new List<int>()));
            Assert.Equal("Unknown C# constant type System.Collections.Generic.List<System.Int32> detected", error.Message);
        }

        [Fact]
        public void CompiledTemplateOfPlatformGenerates()
        {
            var options = new ScripterOptions { UseCompiledTemplates = true };
            var generator = new ScriptGenerator(Platform.Templates("t", "text"), new Compiled(), null, options, new TestService(), null);

            Assert.Equal("compiled t", generator.GenerateScript(new TestAction(1, "t", Platform.Content("dbo.people"))));
        }
    }
}
