/*
 * Signs a member in, either from the form or from a link carrying p and c. On a first request with
 * p, the member found by that number is signed in with a session-only forms cookie, keyed by
 * e-mail address, if c matches, and is then sent to the profile page. The form path hands the
 * typed address and password to People.Login along with the remember-me choice, and returns to the
 * host page when it succeeds.
 */
using System;
using System.Configuration;
using System.Web.Security;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// A login form (mode=login); the mailer's link mode=login&amp;p=ID&amp;c=KEY signs that member in
	/// and opens the profile, where mailings can be turned off.
	/// </summary>
	public class Login : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.TextBox EmailBox;
		protected System.Web.UI.WebControls.TextBox PasswordBox;
		protected System.Web.UI.WebControls.CheckBox SaveLoginCheckBox;
		protected System.Web.UI.WebControls.LinkButton LoginButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			((Literal)Page.FindControl("TitleBar")).Text = "Log in";
			if (!Page.IsPostBack && Request.QueryString["p"] != null)
			{
				People objPeople = new People(Convert.ToInt32(Request.QueryString["p"]));
				// c must equal the key's text exactly, with no trimming or change of case. An ID
				// of 0 fails before the key is compared.
				if (objPeople.PeopleID != 0 && objPeople.AuthorizationKey.ToString() == Request.QueryString["c"])
				{
					FormsAuthentication.SetAuthCookie(objPeople.Email, false);
					Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=member");
				}
				else
					ResultLabel.Text = "This link is not valid.";
			}
		}

		public void DoLogin(object sender, System.EventArgs e)
		{
			// Password is set on the object before Login is called; the result depends only on
			// what Login returns.
			People objPeople = new People(EmailBox.Text);
			objPeople.Password = PasswordBox.Text;
			if (objPeople.Login(SaveLoginCheckBox.Checked))
				Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"]);
			else
				ResultLabel.Text = "Login incorrect.";
		}
	}
}
