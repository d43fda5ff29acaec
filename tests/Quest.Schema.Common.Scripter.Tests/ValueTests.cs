using Quest.Schema.Common.Interfaces.Scripter;
using Xunit;

namespace Quest.Schema.Common.Scripter.Tests
{
    public class ValueTests
    {
        [Fact]
        public void ReadsCommentTypeOption()
        {
            var options = new ScripterOptions { CommentPrintType = CommentPrintTypes.ForcedMultiline };
            Assert.Equal("ForcedMultiline", Platform.Run("{opt::CommentType}", Platform.Content("dbo.t"), options));
        }
    }
}
