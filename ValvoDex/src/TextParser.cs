using System;
using System.Text.RegularExpressions;
using System.Web;

namespace ValvoDex
{
	/// <summary>
	/// Converts post text between forum code (what a plain text box holds and the RichText
	/// toolbar writes: [b], [i], [u], [quote], [code], [url], [img]) and the HTML that is stored
	/// and shown.
	/// </summary>
	public class TextParser
	{
		private static string[] _CensoredWords = {"fuck", "shit", "cunt", "bitch", "asshole"};

		/// <summary>
		/// Plain text with forum code to HTML: the text is encoded, then the codes, line breaks
		/// and emoticons become markup.
		/// </summary>
		public static string ForumCodeToHtml(string text)
		{
			string html = HttpUtility.HtmlEncode(text);
			html = Regex.Replace(html, @"\[(b|i|u)\](.*?)\[/\1\]", m => "<" + m.Groups[1].Value.ToLower() + ">" + m.Groups[2].Value + "</" + m.Groups[1].Value.ToLower() + ">", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			html = Regex.Replace(html, @"\[url\]((?:https?|ftp)://[^\[\s""]+)\[/url\]", "<a href=\"$1\" target=\"_blank\">$1</a>", RegexOptions.IgnoreCase);
			html = Regex.Replace(html, @"\[url=((?:https?|ftp)://[^\]\s""]+)\](.*?)\[/url\]", "<a href=\"$1\" target=\"_blank\">$2</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			html = Regex.Replace(html, @"\[img\]((?:https?|ftp)://[^\[\s""]+)\[/img\]", "<img src=\"$1\" />", RegexOptions.IgnoreCase);
			html = BlockCodesToHtml(html);
			html = html.Replace("\r\n", "\n").Replace("\n", "<br />");
			return Emoticons(html);
		}

		/// <summary>
		/// Stored HTML back to forum code, for quoting a post into a plain text box.
		/// </summary>
		public static string HtmlToForumCode(string html)
		{
			string text = Regex.Replace(html, @"[\r\n]", "");
			text = Regex.Replace(text, @"<br\s*/?>", "\r\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"</p>", "\r\n\r\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<(/?)(?:b|strong)>", "[$1b]", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<(/?)(?:i|em)>", "[$1i]", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<(/?)u>", "[$1u]", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<a\s[^>]*href=""([^""]*)""[^>]*>(.*?)</a>", "[url=$1]$2[/url]", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<img\s[^>]*alt=""([^""]*)""[^>]*class=""emoticon""[^>]*>", "$1", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<img\s[^>]*src=""([^""]*)""[^>]*>", "[img]$1[/img]", RegexOptions.IgnoreCase);
			text = HtmlToTextBox(text);
			return HttpUtility.HtmlDecode(StripAllHtml(text));
		}

		/// <summary>
		/// Stored HTML to what the rich editor holds: HTML, with quotes and code blocks as the
		/// toolbar's [quote] and [code] markers.
		/// </summary>
		public static string HtmlToTextBox(string html)
		{
			string text = Regex.Replace(html, @"<blockquote[^>]*>", "[quote]", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"</blockquote>", "[/quote]", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<pre[^>]*>", "[code]", RegexOptions.IgnoreCase);
			return Regex.Replace(text, @"</pre>", "[/code]", RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// The rich editor's HTML to stored HTML: scripts, event attributes and script links are
		/// dropped, and the [quote] and [code] markers become blocks.
		/// </summary>
		public static string TextBoxToHtml(string text)
		{
			string html = Regex.Replace(text, @"<(script|style|iframe|object)[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			html = Regex.Replace(html, @"\son\w+\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)", "", RegexOptions.IgnoreCase);
			html = Regex.Replace(html, @"javascript:", "", RegexOptions.IgnoreCase);
			return Emoticons(BlockCodesToHtml(html));
		}

		public static string StripAllHtml(string html)
		{
			return Regex.Replace(html, @"<[^>]*>", "");
		}

		/// <summary>
		/// Masks each censored word with asterisks of the same length, in any letter case.
		/// </summary>
		public static string Censor(string text)
		{
			foreach (string word in _CensoredWords)
				text = Regex.Replace(text, Regex.Escape(word), new string('*', word.Length), RegexOptions.IgnoreCase);
			return text;
		}

		private static string BlockCodesToHtml(string html)
		{
			string before;
			do
			{
				before = html;
				html = Regex.Replace(html, @"\[quote\]((?:(?!\[quote\]).)*?)\[/quote\]", "<blockquote class=\"quote\">$1</blockquote>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			}
			while (html != before);
			return Regex.Replace(html, @"\[code\](.*?)\[/code\]", "<pre class=\"code\">$1</pre>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		/// <summary>
		/// Each emoticon's text becomes its image; outside a request there is no emoticon list.
		/// </summary>
		private static string Emoticons(string html)
		{
			if (HttpContext.Current == null)
				return html;
			foreach (Emoticon emoticon in Emoticon.GetEmoticons())
				html = html.Replace(HttpUtility.HtmlEncode(emoticon.TextVersion), "<img src=\"images/" + emoticon.ImageFileName + "\" alt=\"" + HttpUtility.HtmlEncode(emoticon.TextVersion) + "\" class=\"emoticon\" />");
			return html;
		}
	}
}
