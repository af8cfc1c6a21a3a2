/*
 * Checks that UniWebViewMessage splits a URL-style string into scheme, path and query arguments,
 * and that UniWebViewEdgeInsets compares and hashes by value.
 */
using Xunit;

namespace Tests
{
	public class UniWebViewTests
	{
		[Fact]
		public void MessageSplitsSchemePathAndArgs()
		{
			// The later "tab=3" must replace "tab=2", "%20" and "+" must both decode to a space,
			// and "flag" without "=" must be dropped, so two keys remain.
			UniWebViewMessage message = new UniWebViewMessage("uniwebview://close?tab=2&name=a%20b+c&flag&tab=3");
			Assert.Equal("uniwebview", message.scheme);
			Assert.Equal("close", message.path);
			Assert.Equal("a b c", message.args["name"]);
			Assert.Equal("3", message.args["tab"]);
			Assert.False(message.args.ContainsKey("flag"));
			Assert.Equal(2, message.args.Count);

			UniWebViewMessage noQuery = new UniWebViewMessage("game://open");
			Assert.Equal("open", noQuery.path);
			Assert.Empty(noQuery.args);
		}

		[Fact]
		public void MessageWithoutSchemeSeparatorIsLeftUnparsed()
		{
			// Without "://", only rawMessage is set, and the other fields must stay null rather
			// than empty.
			UniWebViewMessage message = new UniWebViewMessage("not a url");
			Assert.Equal("not a url", message.rawMessage);
			Assert.Null(message.scheme);
			Assert.Null(message.path);
			Assert.Null(message.args);
		}

		[Fact]
		public void EdgeInsetsCompareByValue()
		{
			UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(1, 2, 3, 4);
			Assert.True(insets == new UniWebViewEdgeInsets(1, 2, 3, 4));
			Assert.True(insets != new UniWebViewEdgeInsets(4, 3, 2, 1));
			// Comparing with null must return false, not throw.
			Assert.False(insets.Equals(null));
			Assert.Equal(insets.GetHashCode(), new UniWebViewEdgeInsets(1, 2, 3, 4).GetHashCode());
		}
	}
}
