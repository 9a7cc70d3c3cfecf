/*
 * Shows a form for e-mailing a member and sends it with System.Web.Mail. Page_Load loads the
 * recipient from PeopleID on each request. It hides the form for visitors not logged in, and for
 * recipients who are not found or do not show their details. SendEmail runs after Page_Load on the
 * postback and takes the address from _objTo. The sender is the login name, and the configured
 * signature is added under the body.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Mail;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// E-mails a member through the site's SMTP server (mode=email&amp;PeopleID=), for members who
	/// show their details.
	/// </summary>
	public class Email : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Panel EmailPanel;
		protected System.Web.UI.WebControls.Label ToLabel;
		protected System.Web.UI.WebControls.TextBox SubjectBox;
		protected System.Web.UI.WebControls.TextBox BodyBox;
		protected System.Web.UI.WebControls.LinkButton SendButton;
		private People _objTo;

		private void Page_Load(object sender, System.EventArgs e)
		{
			((Literal)Page.FindControl("TitleBar")).Text = "Send an e-mail";
			_objTo = new People(Convert.ToInt32(Request.QueryString["PeopleID"]));
			// The name is encoded because the label renders its text as markup; it is set before
			// the checks, so it shows even when the form is hidden.
			ToLabel.Text = HttpUtility.HtmlEncode(_objTo.Name);
			if (!Page.User.Identity.IsAuthenticated)
			{
				ResultLabel.Text = "Log in to send e-mail.";
				EmailPanel.Visible = false;
			}
			else if (_objTo.PeopleID == 0 || !_objTo.ShowDetail)
			{
				ResultLabel.Text = "This member does not take e-mail.";
				EmailPanel.Visible = false;
			}
		}

		public void SendEmail(object sender, System.EventArgs e)
		{
			if (SubjectBox.Text.Trim() == "" || BodyBox.Text.Trim() == "")
			{
				ResultLabel.Text = "Your subject and message must not be blank.";
				return;
			}
			MailMessage mail = new MailMessage();
			mail.To = _objTo.Email;
			mail.From = Page.User.Identity.Name;
			mail.Subject = SubjectBox.Text;
			mail.Body = BodyBox.Text + "\r\n\r\n" + ConfigurationSettings.AppSettings["ValvoDexEmailSignature"];
			// The server is set on the static SmtpMail before each send, from the
			// ValvoDexSmtpServer setting.
			SmtpMail.SmtpServer = ConfigurationSettings.AppSettings["ValvoDexSmtpServer"];
			SmtpMail.Send(mail);
			ResultLabel.Text = "Your e-mail has been sent.";
			EmailPanel.Visible = false;
		}
	}
}
