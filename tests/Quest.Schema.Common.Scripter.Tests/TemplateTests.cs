using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class TemplateTests
    {
        [Fact]
        public void JoinsContinuedLine()
        {
            Assert.Equal("CREATE TABLE people (cont)", Platform.Run("CREATE TABLE {path::name} \\\n(cont)", Platform.Content("dbo.people")));
        }
    }
}
