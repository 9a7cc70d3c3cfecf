/*
 * Builds the forum home page as HTML table rows in a Literal, then fills two labels with the
 * board's totals and who is online. Page_Load passes each filtered category's forum list through
 * AddForums, then adds a last heading for the forums got from a fresh Category. One TimeAdjust
 * object formats every last-post time on the page.
 */
using System;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// The forum home: each category in ListOrder with the open forums the visitor may read,
	/// then the forums with no category, and the board's figures.
	/// </summary>
	public class CategoryList : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Literal ForumTable;
		protected System.Web.UI.WebControls.Label StatsLabel;
		protected System.Web.UI.WebControls.Label OnlineLabel;

		private void Page_Load(object sender, System.EventArgs e)
		{
			((Literal)Page.FindControl("TitleBar")).Text = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"];

			TimeAdjust ta = new TimeAdjust();
			StringBuilder s = new StringBuilder();
			foreach (Category c in Category.GetCategories(true))
				AddForums(s, c.Name, c.GetForumCollection(true, false), ta);
			AddForums(s, "Other forums", new Category().GetForumCollection(true, false), ta);
			ForumTable.Text = s.ToString();

			StatsLabel.Text = Stats.TotalTopics() + " topics, " + Stats.TotalPosts() + " posts, " + Stats.TotalRegisteredUsers() + " members.";
			StringBuilder names = new StringBuilder();
			// Only members returned by MembersOnline are named, each HTML-encoded, linked to their
			// profile and preceded by a space. Guests and hidden members appear only as counts on
			// the next line.
			foreach (People p in OnlineUsers.MembersOnline())
				names.Append(" <a href=\"" + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=info&amp;PeopleID=" + p.PeopleID + "\">" + HttpUtility.HtmlEncode(p.Name) + "</a>");
			OnlineLabel.Text = OnlineUsers.TotalUsersOnline() + " online: " + OnlineUsers.NonMembersOnline() + " guests, " + OnlineUsers.AnonMembersOnline() + " hidden members, members:" + names;
		}

		/// <summary>
		/// Forum rows go into their own buffer first, so a heading is written only when at least
		/// one of its forums is readable; a category whose forums are all hidden leaves no trace.
		/// Title, description, last poster and heading are HTML-encoded. The last-post cell stays
		/// empty when LastPostName is an empty string.
		/// </summary>
		private void AddForums(StringBuilder s, string heading, ForumCollection forums, TimeAdjust ta)
		{
			StringBuilder rows = new StringBuilder();
			foreach (Forum f in forums)
				if (f.PeopleCanRead())
				{
					rows.Append("<tr class=\"forum\"><td><a href=\"" + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=topics&amp;ForumID=" + f.ForumID + "\">" + HttpUtility.HtmlEncode(f.Title) + "</a><br />" + HttpUtility.HtmlEncode(f.Des) + "</td><td>");
					if (f.LastPostName != "")
						rows.Append(ta.GetAdjustedTime(f.LastPostTime) + " by " + HttpUtility.HtmlEncode(f.LastPostName));
					rows.Append("</td></tr>\r\n");
				}
			if (rows.Length > 0)
				s.Append("<tr class=\"category\"><th colspan=\"2\">" + HttpUtility.HtmlEncode(heading) + "</th></tr>\r\n").Append(rows);
		}
	}
}
