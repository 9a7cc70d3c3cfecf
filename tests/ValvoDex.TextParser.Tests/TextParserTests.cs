/*
 * Checks TextParser's conversions between forum code, stored HTML and rich-editor text, and its
 * title stripping and censoring, by comparing exact output strings.
 */
using Xunit;

namespace ValvoDex.ParserTests
{
	/// <summary>
	/// In a process of its own: once System.Web is loaded, Mono no longer reads App.config.
	/// </summary>
	public class TextParserTests
	{
		[Fact]
		public void Forum_code_becomes_encoded_html()
		{
			// Raw HTML in the input is encoded, tags match regardless of case ([I] closed by
			// [/i]), and CRLF becomes <br />.
			Assert.Equal("<b>bold</b> &lt;i&gt; <i>it</i><br /><u>u</u>", TextParser.ForumCodeToHtml("[b]bold[/b] <i> [I]it[/i]\r\n[u]u[/u]"));
			Assert.Equal("<a href=\"http://a.test/x\" target=\"_blank\">here</a> <img src=\"https://a.test/p.gif\" />",
				TextParser.ForumCodeToHtml("[url=http://a.test/x]here[/url] [img]https://a.test/p.gif[/img]"));
			// A javascript: link is left as the literal forum code instead of becoming an anchor.
			Assert.Equal("[url=javascript:alert(1)]x[/url]", TextParser.ForumCodeToHtml("[url=javascript:alert(1)]x[/url]"));
			// Nested quotes turn into nested blockquotes.
			Assert.Equal("<blockquote class=\"quote\">a<blockquote class=\"quote\">b</blockquote>c</blockquote><pre class=\"code\">x</pre>",
				TextParser.ForumCodeToHtml("[quote]a[quote]b[/quote]c[/quote][code]x[/code]"));
		}

		[Fact]
		public void Html_goes_back_to_the_forum_code_it_came_from()
		{
			string code = "[quote][i]Ann said:[/i]\r\n[b]1 < 2[/b][/quote]\r\n[url=http://a.test/]link[/url] [code]x[/code]";
			// The round trip restores the text exactly, including the CRLFs and the < inside the
			// bold.
			Assert.Equal(code, TextParser.HtmlToForumCode(TextParser.ForumCodeToHtml(code)));
			// Unknown tags are dropped and a paragraph ends in a line break; doubled CRLFs are
			// collapsed before comparing.
			Assert.Equal("a\r\nb", TextParser.HtmlToForumCode("<p>a</p>b<span>"  + "</span>").Replace("\r\n\r\n", "\r\n"));
		}

		[Fact]
		public void Rich_editor_text_keeps_markers_and_loses_scripts()
		{
			string html = "<blockquote class=\"quote\"><b>q</b></blockquote><pre class=\"code\">c</pre>";
			// Quote and code blocks become markers, while inline tags stay as HTML.
			Assert.Equal("[quote]<b>q</b>[/quote][code]c[/code]", TextParser.HtmlToTextBox(html));
			Assert.Equal(html, TextParser.TextBoxToHtml(TextParser.HtmlToTextBox(html)));
			// The onclick attribute and the script element are removed, and the javascript: prefix
			// is cut from the href.
			Assert.Equal("<p>hi</p><a href=\"alert(1)\">x</a>", TextParser.TextBoxToHtml("<p onclick=\"evil()\">hi</p><script>evil()</script><a href=\"javascript:alert(1)\">x</a>"));
		}

		[Fact]
		public void Titles_are_stripped_and_censored()
		{
			// Tags are removed but their text is kept, including the text after <script>.
			Assert.Equal("a bold title", TextParser.StripAllHtml("a <b>bold</b> <script>title"));
			// Words are matched regardless of case and each is replaced by asterisks.
			Assert.Equal("what the **** is ****", TextParser.Censor("what the FUCK is shit"));
		}
	}
}
