/*
 * Lists the topics a member has posted in, using PeopleID from the query string. GetPeopleTopics
 * keeps topics with a post newer than now minus the span, so a span of 36500 days reaches back
 * about a hundred years. The title shows the encoded name of whatever People object the ID loads.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// The topics a member has posted in (mode=memberposts&amp;PeopleID=).
	/// </summary>
	public class MemberPosts : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Literal TopicTable;

		private void Page_Load(object sender, System.EventArgs e)
		{
			People objPeople = new People(Convert.ToInt32(Request.QueryString["PeopleID"]));
			((Literal)Page.FindControl("TitleBar")).Text = "Posts by " + HttpUtility.HtmlEncode(objPeople.Name);
			TopicTable.Text = TopicListing.Render(Forum.GetPeopleTopics(objPeople.PeopleID, new TimeSpan(36500, 0, 0, 0)));
		}
	}
}
