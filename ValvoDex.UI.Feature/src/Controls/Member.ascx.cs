/*
 * Serves two panels, chosen by whether the visitor is logged in: RegisterPanel creates an account
 * and ProfilePanel edits the member's own. Register creates a People record. When Create returns a
 * nonzero ID, Register e-mails the AuthorizationKey both as a code and inside an activate link
 * that the Activate control reads. SaveProfile loads the member again by login name and writes
 * every form field back with Update(false).
 */
using System;
using System.Configuration;
using System.Web.Mail;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// Signed out, registers a new member and mails the activation code; signed in, edits the
	/// member's own profile (mode=member).
	/// </summary>
	public class Member : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Panel RegisterPanel;
		protected System.Web.UI.WebControls.TextBox NewName;
		protected System.Web.UI.WebControls.TextBox NewEmail;
		protected System.Web.UI.WebControls.TextBox NewPassword;
		protected System.Web.UI.WebControls.CheckBox NewListCheckBox;
		protected System.Web.UI.WebControls.LinkButton RegisterButton;
		protected System.Web.UI.WebControls.Panel ProfilePanel;
		protected System.Web.UI.WebControls.TextBox EditName;
		protected System.Web.UI.WebControls.TextBox EditPassword;
		protected System.Web.UI.WebControls.TextBox EditSig;
		protected System.Web.UI.WebControls.TextBox EditLoc;
		protected System.Web.UI.WebControls.TextBox EditDOB;
		protected System.Web.UI.WebControls.TextBox EditAIM;
		protected System.Web.UI.WebControls.TextBox EditICQ;
		protected System.Web.UI.WebControls.TextBox EditYahooMessenger;
		protected System.Web.UI.WebControls.TextBox EditMSNMessenger;
		protected System.Web.UI.WebControls.TextBox EditWeb;
		protected System.Web.UI.WebControls.DropDownList EditTimeZoneDropDown;
		protected System.Web.UI.WebControls.CheckBox EditDaylightSavingsCheckBox;
		protected System.Web.UI.WebControls.CheckBox EditMailingListCheckBox;
		protected System.Web.UI.WebControls.CheckBox EditPlainTextCheckBox;
		protected System.Web.UI.WebControls.CheckBox EditShowDetailCheckBox;
		protected System.Web.UI.WebControls.CheckBox EditHideVanityCheckBox;
		protected System.Web.UI.WebControls.LinkButton SaveButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			bool signedIn = Page.User.Identity.IsAuthenticated;
			((Literal)Page.FindControl("TitleBar")).Text = signedIn ? "Your profile" : "Register";
			// Visibility is set on every request, postbacks included, so the panel shown always
			// follows the current login state.
			RegisterPanel.Visible = !signedIn;
			ProfilePanel.Visible = signedIn;
			// The fields are filled from the stored profile only on the first request, so a
			// postback keeps the edits that SaveProfile is about to read.
			if (signedIn && !Page.IsPostBack)
			{
				People p = new People(Page.User.Identity.Name);
				EditName.Text = p.Name;
				EditSig.Text = p.Sig;
				EditLoc.Text = p.Loc;
				EditDOB.Text = p.DOB;
				EditAIM.Text = p.AIM;
				EditICQ.Text = p.ICQ;
				EditYahooMessenger.Text = p.YahooMessenger;
				EditMSNMessenger.Text = p.MSNMessenger;
				EditWeb.Text = p.Web;
				// FindByValue returns null when the TimeZone's text matches no list item; the
				// guard then keeps the list's default selection instead of throwing. For example,
				// a stored -5 selects the item whose value is "-5".
				if (EditTimeZoneDropDown.Items.FindByValue(p.TimeZone.ToString()) != null)
					EditTimeZoneDropDown.Items.FindByValue(p.TimeZone.ToString()).Selected = true;
				EditDaylightSavingsCheckBox.Checked = p.DaylightSavings;
				EditMailingListCheckBox.Checked = p.List;
				EditPlainTextCheckBox.Checked = p.PlainText;
				EditShowDetailCheckBox.Checked = p.ShowDetail;
				EditHideVanityCheckBox.Checked = p.HideVanity;
			}
		}

		public void Register(object sender, System.EventArgs e)
		{
			// Name and address are trimmed before the blank test, and the password is tested as
			// typed.
			if (NewName.Text.Trim() == "" || NewEmail.Text.Trim() == "" || NewPassword.Text == "")
			{
				ResultLabel.Text = "Your name, e-mail address and password must not be blank.";
				return;
			}
			People p = new People();
			// HTML is stripped from the display name before it is stored.
			p.Name = TextParser.StripAllHtml(NewName.Text.Trim());
			p.Email = NewEmail.Text.Trim();
			p.Password = NewPassword.Text;
			p.List = NewListCheckBox.Checked;
			// A return of 0 is taken as a refused address; the message names both a ban and an
			// existing registration as causes.
			if (p.Create() == 0)
			{
				ResultLabel.Text = "That e-mail address is banned or already registered.";
				return;
			}

			MailMessage mail = new MailMessage();
			mail.To = p.Email;
			mail.From = ConfigurationSettings.AppSettings["ValvoDexMailerAddress"];
			mail.Subject = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"] + " activation code";
			// The link joins ValvoDexUIWebSiteUrl and ValvoDexUIHostPage with nothing in between,
			// so the first setting must end where the host page path begins. p carries the new
			// PeopleID and c the key, the two values Activate reads from the query string.
			mail.Body = "Your activation code is " + p.AuthorizationKey.ToString() + "\r\n\r\nActivate your account here:\r\n" + ConfigurationSettings.AppSettings["ValvoDexUIWebSiteUrl"] +
				ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=activate&p=" + p.PeopleID + "&c=" + p.AuthorizationKey.ToString() + "\r\n\r\n" + ConfigurationSettings.AppSettings["ValvoDexEmailSignature"];
			SmtpMail.SmtpServer = ConfigurationSettings.AppSettings["ValvoDexSmtpServer"];
			SmtpMail.Send(mail);
			// Server.HtmlEncode is used because the label renders the typed address as markup.
			ResultLabel.Text = "Welcome! Your activation code has been sent to " + Server.HtmlEncode(p.Email) + ".";
			RegisterPanel.Visible = false;
		}

		public void SaveProfile(object sender, System.EventArgs e)
		{
			People p = new People(Page.User.Identity.Name);
			p.Name = TextParser.StripAllHtml(EditName.Text.Trim());
			// A blank password box leaves the stored password unchanged; any other text replaces
			// it.
			if (EditPassword.Text != "")
				p.Password = EditPassword.Text;
			p.Sig = EditSig.Text;
			p.Loc = EditLoc.Text;
			p.DOB = EditDOB.Text;
			p.AIM = EditAIM.Text;
			p.ICQ = EditICQ.Text;
			p.YahooMessenger = EditYahooMessenger.Text;
			p.MSNMessenger = EditMSNMessenger.Text;
			p.Web = EditWeb.Text;
			p.TimeZone = Convert.ToDouble(EditTimeZoneDropDown.SelectedItem.Value);
			p.DaylightSavings = EditDaylightSavingsCheckBox.Checked;
			p.List = EditMailingListCheckBox.Checked;
			p.PlainText = EditPlainTextCheckBox.Checked;
			p.ShowDetail = EditShowDetailCheckBox.Checked;
			p.HideVanity = EditHideVanityCheckBox.Checked;
			p.Update(false);
			ResultLabel.Text = "Your profile has been saved.";
		}
	}
}
