using System.Linq;
using Quest.Schema.Common.Scripter.Engine;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class CSharpTests
    {
        [Fact]
        public void RendersSearchLevelsConstantOfPlatform()
        {
            var context = new CSharpCodeContext();
            var code = new Template("t", "{path[const::sys]::name}", new TestService()).GetCSharpCode(context);

            Assert.Contains("PathExtractor.GetValueFromObj(context, Constants.sys, Constants.Name)", code);
            var sys = context.Constants.Single(x => x.Key == "sys").Value;
            Assert.Equal("new SearchLevels<string>(1){new SearchLevel<string>(@\"sys\", 8192)}", ScripterHelper.GetConstantInitCSharp(sys));
        }
    }
}
