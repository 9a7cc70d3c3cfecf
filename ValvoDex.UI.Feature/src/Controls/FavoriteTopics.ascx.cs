/*
 * Lists the signed-in member's favorite topics. The login name is turned into a member ID, Forum
 * fetches the favorites, and TopicListing.Render drops topics in forums the visitor may not read.
 * A visitor who is not logged in gets a message instead.
 */
using System;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// The topics the signed-in member marked as favorites.
	/// </summary>
	public class FavoriteTopics : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Literal TopicTable;

		private void Page_Load(object sender, System.EventArgs e)
		{
			((Literal)Page.FindControl("TitleBar")).Text = "Your favorites";
			if (Page.User.Identity.IsAuthenticated)
				TopicTable.Text = TopicListing.Render(Forum.GetFavoriteTopics(People.GetPeopleID(Page.User.Identity.Name)));
			else
				ResultLabel.Text = "Log in to see your topics.";
		}
	}
}
