using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace ValvoDex.Tests
{
	/// <summary>
	/// A browser on the running site (scripts/start.sh): GETs pages and posts Web Forms
	/// postbacks with the page's hidden fields. No System.Web here (see TextParser.Tests).
	/// </summary>
	class Site
	{
		public const string Root = "http://127.0.0.1:8080";
		private readonly HttpClient client;
		private readonly CookieContainer cookies = new CookieContainer();
		public string Html = "";
		public Uri Url = new Uri(Root + "/Default.aspx");

		public Site(string userAgent = null)
		{
			client = new HttpClient(new HttpClientHandler {CookieContainer = cookies}) {Timeout = TimeSpan.FromSeconds(120)};
			if (userAgent != null)
				client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", userAgent);
		}

		public string Get(string path)
		{
			return Read(client.GetAsync(new Uri(Url, path)).Result);
		}

		/// <summary>
		/// Raises the postback of the control whose name ends in target, posting the page's hidden
		/// fields and the fields given as (name ending, value) pairs.
		/// </summary>
		public string Click(string target, params string[] fields)
		{
			var form = Form();
			form["__EVENTTARGET"] = Name(target);
			form["__EVENTARGUMENT"] = "";
			for (int i = 0; i < fields.Length; i += 2)
				if (fields[i + 1] == null)
					form.Remove(Name(fields[i]));
				else
					form[Name(fields[i])] = fields[i + 1];
			string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
			string body = string.Join("&", form.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
			return Read(client.PostAsync(new Uri(Url, action), new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result);
		}

		/// <summary>
		/// What a browser posts: hidden and text inputs, checked boxes, selected options, text areas.
		/// </summary>
		private Dictionary<string, string> Form()
		{
			var form = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(Html, "<input ([^>]*)>"))
			{
				string type = Attr(m.Value, "type"), name = Attr(m.Value, "name"), value = Attr(m.Value, "value");
				if (name != null && (type == "hidden" || type == "text" || type == "password" || m.Value.Contains("checked")))
					form[name] = value ?? (type == "checkbox" ? "on" : "");
			}
			foreach (Match m in Regex.Matches(Html, "<textarea ([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
				form[Attr(m.Value, "name")] = WebUtility.HtmlDecode(m.Groups[2].Value);
			foreach (Match m in Regex.Matches(Html, "<select ([^>]*)>(.*?)</select>", RegexOptions.Singleline))
			{
				Match option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				if (!option.Success && !m.Groups[1].Value.Contains("size="))
					option = Regex.Match(m.Groups[2].Value, "<option[^>]* value=\"([^\"]*)\"");
				if (option.Success)
					form[Attr(m.Value, "name")] = WebUtility.HtmlDecode(option.Groups[1].Value);
			}
			return form;
		}

		private static string Attr(string tag, string name)
		{
			Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		/// <summary>
		/// The full name of the field or postback control whose name ends in id.
		/// </summary>
		public string Name(string id)
		{
			Match m = Regex.Match(Html, "(?:name=\"|__doPostBack\\((?:&#39;|'))((?:[^\"&']*\\$)?" + Regex.Escape(id) + ")[\"&']");
			Assert.True(m.Success, "no control " + id + " on " + Url);
			return m.Groups[1].Value;
		}

		/// <summary>
		/// The postback target of the first link with this text after the text near.
		/// </summary>
		public string Link(string text, string near = "")
		{
			int from = Html.IndexOf(near, StringComparison.Ordinal);
			Assert.True(from >= 0, "no " + near + " on " + Url);
			Match m = new Regex("__doPostBack\\((?:&#39;|')([^&']+)(?:&#39;|'),(?:&#39;|')(?:&#39;|')\\)\">" + Regex.Escape(text) + "</a>").Match(Html, from);
			Assert.True(m.Success, "no link " + text + " on " + Url);
			return m.Groups[1].Value;
		}

		public string Cookie(string name)
		{
			return cookies.GetCookies(new Uri(Root))[name].Value;
		}

		public string LogIn(string email, string password = "pw")
		{
			Get("/Default.aspx");
			return Click("LoginButton", "Email", email, "Password", password);
		}

		private string Read(HttpResponseMessage response)
		{
			Url = response.RequestMessage.RequestUri;
			Html = response.Content.ReadAsStringAsync().Result;
			Assert.False(Html.Contains("Server Error") || Html.Contains("<title>Error"), Html);
			return Html;
		}
	}
}
