/*
 * Fills a member's profile page from PeopleID in the query string. The title bar takes the
 * looked-up name before the not-found check. For a member who is found, the name, post total,
 * online state and links to their posts, private messages and e-mail form are set on every load.
 * The detail labels are filled either way, and DetailHolder shows them only when ShowDetail is on.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// A member's public profile (mode=info&amp;PeopleID=); the details show when the member allows.
	/// </summary>
	public class Info : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Panel InfoPanel;
		protected System.Web.UI.WebControls.Label NameLabel;
		protected System.Web.UI.WebControls.Label PostsLabel;
		protected System.Web.UI.WebControls.HyperLink PostsLink;
		protected System.Web.UI.WebControls.Label OnlineLabel;
		protected System.Web.UI.WebControls.PlaceHolder DetailHolder;
		protected System.Web.UI.WebControls.Label LocLabel;
		protected System.Web.UI.WebControls.Label DOBLabel;
		protected System.Web.UI.WebControls.Label WebLabel;
		protected System.Web.UI.WebControls.Label MessengerLabel;
		protected System.Web.UI.WebControls.HyperLink EmailLink;
		protected System.Web.UI.WebControls.HyperLink PmLink;

		private void Page_Load(object sender, System.EventArgs e)
		{
			People objPeople = new People(Convert.ToInt32(Request.QueryString["PeopleID"]));
			((Literal)Page.FindControl("TitleBar")).Text = HttpUtility.HtmlEncode(objPeople.Name);
			if (objPeople.PeopleID == 0)
			{
				ResultLabel.Text = "Member not found.";
				InfoPanel.Visible = false;
				return;
			}
			string host = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"];
			NameLabel.Text = HttpUtility.HtmlEncode(objPeople.Name);
			PostsLabel.Text = objPeople.GetTotalPosts().ToString();
			// The URLs are built from the host page setting and the numeric ID, so no encoding is
			// needed.
			PostsLink.NavigateUrl = host + "?mode=memberposts&PeopleID=" + objPeople.PeopleID;
			OnlineLabel.Text = objPeople.IsOnline() ? "Online" : "Offline";
			PmLink.NavigateUrl = host + "?mode=sendprivatemessage&PeopleID=" + objPeople.PeopleID;
			DetailHolder.Visible = objPeople.ShowDetail;
			LocLabel.Text = HttpUtility.HtmlEncode(objPeople.Loc);
			DOBLabel.Text = HttpUtility.HtmlEncode(objPeople.DOB);
			WebLabel.Text = HttpUtility.HtmlEncode(objPeople.Web);
			// The whole messenger line is encoded as one string, so every member-supplied value is
			// escaped along with the fixed labels. Empty values still show their label, as in "AIM
			// , ICQ ".
			MessengerLabel.Text = HttpUtility.HtmlEncode("AIM " + objPeople.AIM + ", ICQ " + objPeople.ICQ + ", Yahoo " + objPeople.YahooMessenger + ", MSN " + objPeople.MSNMessenger);
			EmailLink.NavigateUrl = host + "?mode=email&PeopleID=" + objPeople.PeopleID;
		}
	}
}
