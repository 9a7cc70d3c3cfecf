/*
 * Prepares and sends a private message. Page_Load works out the recipient on every request. By
 * default it is PeopleID from the query string. When privatemessageid is given, the recipient
 * becomes that message's sender, but only if the signed-in member was its addressee. Otherwise the
 * recipient ID is 0 and the form is hidden. SendMessage uses the _objFrom and _objTo loaded there,
 * stores the body as HTML made from forum code, and opens the sent box.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// Sends a private message to a member (&amp;PeopleID=), or replies to one the member received
	/// (&amp;privatemessageid=).
	/// </summary>
	public class SendPrivateMessage : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Panel SendPanel;
		protected System.Web.UI.WebControls.Label ToLabel;
		protected System.Web.UI.WebControls.TextBox SubjectBox;
		protected System.Web.UI.WebControls.TextBox BodyBox;
		protected System.Web.UI.WebControls.LinkButton SendButton;
		private People _objFrom;
		private People _objTo;

		private void Page_Load(object sender, System.EventArgs e)
		{
			((Literal)Page.FindControl("TitleBar")).Text = "Send a private message";
			_objFrom = new People(Page.User.Identity.Name);
			int ToPeopleID = Convert.ToInt32(Request.QueryString["PeopleID"]);
			if (Request.QueryString["privatemessageid"] != null)
			{
				PrivateMessage objMessage = new PrivateMessage(Convert.ToInt32(Request.QueryString["privatemessageid"]));
				// Zeroing the ID before the check means a reply to someone else's message finds no
				// recipient instead of falling back to PeopleID.
				ToPeopleID = 0;
				if (objMessage.ToPeopleID == _objFrom.PeopleID)
				{
					ToPeopleID = objMessage.FromPeopleID;
					if (!Page.IsPostBack)
					{
						SubjectBox.Text = "Re: " + objMessage.Subject;
						// The quoted text goes back to forum code because SendMessage turns the
						// whole body into HTML again when it sends.
						BodyBox.Text = "[quote]" + TextParser.HtmlToForumCode(objMessage.FullText) + "[/quote]\r\n";
					}
				}
			}
			_objTo = new People(ToPeopleID);
			ToLabel.Text = HttpUtility.HtmlEncode(_objTo.Name);
			// The sender test comes first, so a visitor not logged in sees the login message even
			// when the recipient is also missing.
			if (_objFrom.PeopleID == 0)
			{
				ResultLabel.Text = "Log in to send private messages.";
				SendPanel.Visible = false;
			}
			else if (_objTo.PeopleID == 0)
			{
				ResultLabel.Text = "Member not found.";
				SendPanel.Visible = false;
			}
		}

		public void SendMessage(object sender, System.EventArgs e)
		{
			if (SubjectBox.Text.Trim() == "" || BodyBox.Text.Trim() == "")
			{
				ResultLabel.Text = "Your subject and message must not be blank.";
				return;
			}
			PrivateMessage objMessage = new PrivateMessage();
			objMessage.ToPeopleID = _objTo.PeopleID;
			objMessage.FromPeopleID = _objFrom.PeopleID;
			objMessage.Subject = SubjectBox.Text.Trim();
			objMessage.FullText = TextParser.ForumCodeToHtml(BodyBox.Text.Trim());
			objMessage.Create();
			Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=privatemessages&box=sent");
		}
	}
}
