using System;
using System.Configuration;
using System.Text;
using System.Web;
using ValvoDex;

namespace ValvoDex.UI.Feature
{
	/// <summary>
	/// Table rows for a list of topics, leaving out those in forums the visitor may not read.
	/// </summary>
	public class TopicListing
	{
		public static string Render(TopicCollection topics)
		{
			StringBuilder s = new StringBuilder();
			TimeAdjust ta = new TimeAdjust();
			foreach (Topic t in topics)
				if (Forum.PeopleCanRead(t.ForumID))
					s.Append("<tr class=\"topic\"><td><a href=\"" + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&amp;TopicID=" + t.TopicID + "\">" + HttpUtility.HtmlEncode(t.Title) +
						"</a></td><td>" + t.Replies + "</td><td>" + ta.GetAdjustedTime(t.LastPostTime) + " by " + HttpUtility.HtmlEncode(t.LastPostName) + "</td></tr>\r\n");
			if (s.Length == 0)
				return "<tr><td colspan=\"3\">There are no topics.</td></tr>";
			return s.ToString();
		}
	}
}
