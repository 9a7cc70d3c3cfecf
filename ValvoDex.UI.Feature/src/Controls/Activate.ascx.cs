/*
 * Checks a new member's activation code and, when it matches, marks the member approved. A first
 * request with p in the query string looks the member up by that number and checks the c value. A
 * postback of the form looks the member up by the typed e-mail address. Both paths end in
 * ActivatePeople, which compares the code with the member's AuthorizationKey as text and, on a
 * match, sets MemberApprove and saves with Update(false).
 */
using System;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// Activates a new member with the code that was mailed at registration: from the mail's link
	/// (mode=activate&amp;p=ID&amp;c=CODE) or typed in with the e-mail address.
	/// </summary>
	public class Activate : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Panel ActivatePanel;
		protected System.Web.UI.WebControls.TextBox EmailBox;
		protected System.Web.UI.WebControls.TextBox CodeBox;
		protected System.Web.UI.WebControls.LinkButton ActivateButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			((Literal)Page.FindControl("TitleBar")).Text = "Activate your account";
			if (!Page.IsPostBack && Request.QueryString["p"] != null)
				ActivatePeople(new People(Convert.ToInt32(Request.QueryString["p"])), Request.QueryString["c"]);
		}

		public void DoActivate(object sender, System.EventArgs e)
		{
			ActivatePeople(new People(EmailBox.Text.Trim()), CodeBox.Text);
		}

		private void ActivatePeople(People objPeople, string code)
		{
			// Guid.ToString gives lower-case hex with dashes, so the code is trimmed and
			// lower-cased before the compare, and a code pasted in capitals still matches. A
			// member ID of 0 and a missing c both give the same message.
			if (objPeople.PeopleID == 0 || code == null || objPeople.AuthorizationKey.ToString() != code.Trim().ToLower())
			{
				ResultLabel.Text = "That activation code is not correct.";
				return;
			}
			objPeople.MemberApprove = true;
			objPeople.Update(false);
			ResultLabel.Text = "Your account is activated. Log in to post.";
			ActivatePanel.Visible = false;
		}
	}
}
