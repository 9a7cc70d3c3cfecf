/*
 * Hosts the forum by showing a login or logged-in panel and loading one content control into
 * CorePlaceHolder, chosen by the mode query parameter. For a signed-in member it shows the count
 * of new private messages and a link to that member's posts. These are filled on load and again
 * before render. DoLogin and DoLogout handle the login and logout buttons and redirect through
 * Utility.Redirect.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using ValvoDex;

namespace ValvoDex.UI.Feature.Controls
{
    public class ValvoDexLoader : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Panel LoggedInPanel;
        protected System.Web.UI.WebControls.PlaceHolder CorePlaceHolder;
        protected System.Web.UI.WebControls.Label PrivateMessageCountLabel;
        protected System.Web.UI.WebControls.HyperLink YourPostsLink;
        protected System.Web.UI.WebControls.TextBox Email;
        protected System.Web.UI.WebControls.TextBox Password;
        protected System.Web.UI.WebControls.LinkButton LoginButton;
        protected System.Web.UI.WebControls.Label ResultLabel;
        protected System.Web.UI.WebControls.CheckBox SaveLoginCheckBox;
        protected System.Web.UI.WebControls.LinkButton LogoutButton;
        protected System.Web.UI.WebControls.Panel NotLoggedInPanel;

        #region Web Form Designer generated code
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    

        }
        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
            // Fallback control used when mode is missing or matches no case below.
            string controlFile = "CategoryList.ascx";
            
            if(Page.User.Identity.IsAuthenticated)
            {
                LoggedInPanel.Visible = true;
                NotLoggedInPanel.Visible = false;
                People objPeople = new People(Page.User.Identity.Name);
                this.PrivateMessageCountLabel.Text = objPeople.GetNewPrivateMessageCount().ToString();
                this.YourPostsLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=memberposts&PeopleID=" + objPeople.PeopleID.ToString();
            }
            else
            {
                LoggedInPanel.Visible = false;
                NotLoggedInPanel.Visible = true;
            }

            string mode = Request.QueryString["mode"];

            switch (mode)
            {
                case "topics": controlFile = "Topics.ascx";
                    break;
                case "thread": controlFile = "Thread.ascx";
                    break;
                case "edit": controlFile = "Edit.ascx";
                    break;
                case "recent": controlFile = "Recent.ascx";
                    break;
                case "notify": controlFile = "Notify.ascx";
                    break;
                case "favorites": controlFile = "Favorites.ascx";
                    break;
                case "info": controlFile = "Info.ascx";
                    break;
                case "memberposts": controlFile = "MemberPosts.ascx";
                    break;
                case "search": controlFile = "Search.ascx";
                    break;
                case "email": controlFile = "Email.ascx";
                    break;
                case "activate": controlFile = "Activate.ascx";
                    break;
                case "login": controlFile = "Login.ascx";
                    break;
                case "privatemessages": controlFile = "PrivateMessages.ascx";
                    break;
                case "sendprivatemessage": controlFile = "SendPrivateMessage.ascx";
                    break;
                // The member mode hides both the login and logged-in panels, leaving only the
                // loaded control.
                case "member": 
                    LoggedInPanel.Visible = false;
                    NotLoggedInPanel.Visible = false;
                    controlFile = "Member.ascx";
                    break;
            }

            // Exactly one content control is added per request, during this load step.
            CorePlaceHolder.Controls.Add(LoadControl(controlFile));

        }

        /// <summary>
        /// SignOut removes the forms authentication ticket before the redirect, so the next request
        /// is anonymous.
        /// </summary>
        public void DoLogout (object sender, EventArgs e)
        {
            FormsAuthentication.SignOut();
            Utility.Redirect();
        }

        
        /// <summary>
        /// Looks the member up by the entered email, sets the entered password and lets Login check
        /// it, passing the checkbox to request a lasting login. On failure no redirect happens and
        /// the error text is shown.
        /// </summary>
        public void DoLogin (object sender, EventArgs e)
        {
            People objPeople = new People(Email.Text);
            objPeople.Password = Password.Text;
            if(objPeople.Login(SaveLoginCheckBox.Checked))
                Utility.Redirect();
            else
                ResultLabel.Text = "Login incorrect.";

        }

        /// <summary>
        /// Recomputes the count and link after event handlers and the loaded control have run, so
        /// changes made during this request, such as messages marked read, show in the count.
        /// </summary>
        private void Page_PreRender(object sender, EventArgs e)
        {
            if(Page.User.Identity.IsAuthenticated)
            {
                People objPeople = new People(Page.User.Identity.Name);
                PrivateMessageCountLabel.Text = objPeople.GetNewPrivateMessageCount().ToString();
                YourPostsLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=memberposts&PeopleID=" + objPeople.PeopleID.ToString();
            }

        }
    }
}
