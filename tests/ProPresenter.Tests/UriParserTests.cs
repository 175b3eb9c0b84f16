/*
 * Checks that TryParseUnlockCode reads a register link into an upper-cased, URL-decoded name and
 * the code, and that it refuses other shapes and leaves both outputs null.
 */
using Xunit;

namespace ProPresenter.Tests
{
    public class UriParserTests
    {
        [Fact]
        public void RegisterLinkGivesUpperCaseNameAndCode()
        {
            Assert.True(UriParser.TryParseUnlockCode("//main/register/John%20Doe/ABCD-1234", out var name, out var code));
            Assert.Equal("JOHN DOE", name);
            Assert.Equal("ABCD-1234", code);
        }

        /// <summary>
        /// The cases are a register link with no code segment, a different action word, and a plain
        /// file path.
        /// </summary>
        [Theory]
        [InlineData("//main/register/NAME")]
        [InlineData("//main/other/NAME/CODE")]
        [InlineData("C:\\file.pro")]
        public void MalformedLinkIsRefused(string parameters)
        {
            Assert.False(UriParser.TryParseUnlockCode(parameters, out var name, out var code));
            Assert.Null(name);
            Assert.Null(code);
        }
    }
}
