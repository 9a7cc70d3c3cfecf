/*
 * Shows a signed-in member's private mail as either a mailbox list or a single message, chosen by
 * the query string. Page_Load resolves the current member into _objPeople and selects the mailbox
 * from the box parameter. When a message id is given, it loads the message into _objMessage,
 * checks that the viewer is its sender or recipient, and fills the message panel. Page_PreRender
 * then builds the list for the selected mailbox, but only while the mailbox panel is visible.
 * DoCommand, DeleteMessage and ChangeBox handle postback events and depend on fields Page_Load has
 * already set.
 */
using System;
using System.Data;
using System.Configuration;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using ValvoDex.UI.Feature;

namespace ValvoDex.UI.Feature.Controls
{
    public class PrivateMessages : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Panel LoggedInPanel;
		protected System.Web.UI.WebControls.HyperLink HomeLinkTop;
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.DropDownList BoxDropDown;
		protected System.Web.UI.WebControls.DataGrid MessageGrid;
		protected System.Web.UI.WebControls.Panel MailBoxPanel;
		protected System.Web.UI.WebControls.Label ToLabel;
		protected System.Web.UI.WebControls.Label FromLabel;
		protected System.Web.UI.WebControls.Label SubjectLabel;
		protected System.Web.UI.WebControls.Label DateLabel;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.HyperLink CloseButton;
		protected System.Web.UI.WebControls.LinkButton DeleteButton;
		protected System.Web.UI.WebControls.Panel MessagePanel;
		protected System.Web.UI.WebControls.HyperLink ReplyLink;
		protected System.Web.UI.WebControls.Panel NotLoggedInPanel;

		/// <summary>
		/// The current viewer, rebuilt from the identity name on every load. The event handlers
		/// read it, so they rely on Page_Load having run first.
		/// </summary>
		private People _objPeople;
		/// <summary>
		/// Set only when a numeric message parameter is present. DeleteMessage reads it, so it is
		/// usable only on the single-message view.
		/// </summary>
		private PrivateMessage _objMessage;

        #region Web Form Designer generated code
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    

        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
			if(Page.User.Identity.IsAuthenticated)
			{
				LoggedInPanel.Visible = true;
				NotLoggedInPanel.Visible = false;
			}
			else
			{
				LoggedInPanel.Visible = false;
				NotLoggedInPanel.Visible = true;
			}


			HomeLinkTop.Text = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"];
			HomeLinkTop.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"];
			((Literal)Page.FindControl("TitleBar")).Text = "Private Messages";

			_objPeople = new People(Page.User.Identity.Name);

			// A box value of sent or deleted picks that list, and any other value, such as
			// box=inbox or box=foo, selects Inbox. Without the parameter the dropdown keeps its
			// current selection.
			if(Request.QueryString["box"] != null)
			{
				if(Request.QueryString["box"] == "sent")
					BoxDropDown.Items.FindByText("Sent messages").Selected = true;
				else if(Request.QueryString["box"] == "deleted")
					BoxDropDown.Items.FindByText("Deleted messages").Selected = true;
				else
					BoxDropDown.Items.FindByText("Inbox").Selected = true;
			}

			if(Request.QueryString["message"] != null)
			{
				MailBoxPanel.Visible = false;
				MessagePanel.Visible = true;

				// Only an optionally signed run of digits is parsed. Any other text, and any
				// message the viewer neither sent nor received, both give the same "Message not
				// found." text.
				if(Regex.IsMatch(Request.QueryString["message"],@"^[-+]?\d+$"))
				{
					_objMessage = new PrivateMessage(Convert.ToInt32(Request.QueryString["message"]));

					if(_objPeople.PeopleID == _objMessage.ToPeopleID || _objPeople.PeopleID == _objMessage.FromPeopleID)
					{
						this.SubjectLabel.Text = HttpUtility.HtmlEncode(_objMessage.Subject);
						TimeAdjust ta = new TimeAdjust();
						this.DateLabel.Text = ta.GetAdjustedTime(_objMessage.PostTime).ToString("F");
						People objPeople = new People(_objMessage.ToPeopleID);
						this.ToLabel.Text = "<a href=\"" + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=info&PeopleID=" + objPeople.PeopleID + "\">" + HttpUtility.HtmlEncode(objPeople.Name) + "</a>";
						objPeople = new People(_objMessage.FromPeopleID);
						this.FromLabel.Text = "<a href=\"" + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=info&PeopleID=" + objPeople.PeopleID + "\">" + HttpUtility.HtmlEncode(objPeople.Name) + "</a>";
						this.MessageLabel.Text = _objMessage.FullText;
						// Only the recipient viewing the message marks it read; a sender opening
						// it leaves IsRead unchanged.
						if(_objPeople.PeopleID == _objMessage.ToPeopleID)
						{
							_objMessage.IsRead = true;
							_objMessage.Update();
						}
						// Close target and delete button: a deleted message seen by its recipient
						// returns to the deleted box, and a message seen by its sender returns to
						// sent. Only a recipient viewing a live message gets the inbox target and
						// the delete button. A message sent to oneself and not deleted takes the
						// sent branch, so it shows no delete button.
						DeleteButton.Visible = false;
						if(_objMessage.Deleted && _objPeople.PeopleID == _objMessage.ToPeopleID)
							CloseButton.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=privatemessages&box=deleted";
						else if(_objPeople.PeopleID == _objMessage.FromPeopleID)
							CloseButton.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=privatemessages&box=sent";
						else
						{
							CloseButton.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=privatemessages&box=inbox";
							DeleteButton.Visible = true;
						}
						ReplyLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=sendprivatemessage&privatemessageid=" + this._objMessage.PrivateMessageID.ToString();
					}
					else
						ResultLabel.Text = "Message not found.";
				}
				else
					ResultLabel.Text = "Message not found.";
			}
			else
			{
				MailBoxPanel.Visible = true;
				MessagePanel.Visible = false;
			}		
        }

        /// <summary>
        /// Runs after the event handlers, so the list reflects any deletion they made and the
        /// dropdown's posted selection. Mailboxes are matched by the items' display text, so
        /// renaming a dropdown item changes which branch is taken.
        /// </summary>
        private void Page_PreRender(object sender, System.EventArgs e)
        {
			if(MailBoxPanel.Visible == true)
			{
				PrivateMessageCollection pmc;
				if(BoxDropDown.SelectedItem.Text == "Sent messages")
					pmc = PrivateMessage.GetPrivateMessagesSent(_objPeople.PeopleID);
				else if(BoxDropDown.SelectedItem.Text == "Deleted messages")
					pmc = PrivateMessage.GetPrivateDeletedMessages(_objPeople.PeopleID);
				else
					pmc = PrivateMessage.GetPrivateMessages(_objPeople.PeopleID);

				DataTable dt = new DataTable();
				dt.Columns.Add("MessageID");
				dt.Columns.Add("Status");
				dt.Columns.Add("Subject");
				dt.Columns.Add("PostTime");
				dt.Columns.Add("ToName");
				dt.Columns.Add("ToPeopleID");
				dt.Columns.Add("FromName");
				dt.Columns.Add("FromPeopleID");
		
				TimeAdjust ta = new TimeAdjust();

				foreach(PrivateMessage objMessage in pmc)
				{
					DataRow dr = dt.NewRow();
					dr["MessageID"] = objMessage.PrivateMessageID;
					// Unread messages get the new-message icon as raw HTML, while subjects and
					// names are HTML-encoded before they enter the table.
					if(!objMessage.IsRead)
						dr["Status"] = "<img src=\"images/newicon.gif\" alt=\"New Message\" width=\"26\" height=\"26\" />";
					else
						dr["Status"] = "&nbsp;";
					dr["Subject"] = HttpUtility.HtmlEncode(objMessage.Subject);
					dr["PostTime"] = ta.GetAdjustedTime(objMessage.PostTime);
					// Each row loads two People objects, one for the recipient and one for the
					// sender.
					People objPeople = new People(objMessage.ToPeopleID);
					dr["ToName"] = HttpUtility.HtmlEncode(objPeople.Name);
					dr["ToPeopleID"] = objPeople.PeopleID;
					objPeople = new People(objMessage.FromPeopleID);
					dr["FromName"] = HttpUtility.HtmlEncode(objPeople.Name);
					dr["FromPeopleID"] = objPeople.PeopleID;
					dt.Rows.Add(dr);
				}

				MessageGrid.DataSource = dt;			
				// MessageID becomes the grid's data key, which DoCommand reads back by item index.
				MessageGrid.DataKeyField = "MessageID";			
				MessageGrid.DataBind();

				if(this.MessageGrid.Items.Count == 0)
					this.ResultLabel.Text = "There are no messages in the current mailbox.";
				else
					this.ResultLabel.Text = "";
				// The first grid column is shown only for the inbox.
				if(this.BoxDropDown.SelectedItem.Text != "Inbox")
					this.MessageGrid.Columns[0].Visible = false;
				// Paging is turned on only above 20 bound items; 20 or fewer show as one list.
				if(this.MessageGrid.Items.Count <= 20)
					this.MessageGrid.AllowPaging = false;
				else 
					this.MessageGrid.AllowPaging = true;
			}
        }

		/// <summary>
		/// Soft-deletes the message behind the clicked grid row by setting Deleted, only when the
		/// viewer is its recipient. Commands on messages the viewer only sent change nothing.
		/// </summary>
		public void DoCommand(object sender, DataGridCommandEventArgs e)
		{
			int MessageID = Convert.ToInt32(((System.Web.UI.WebControls.DataGrid)sender).DataKeys[e.Item.ItemIndex]);
			PrivateMessage objMessage = new PrivateMessage(MessageID);
			if(_objPeople.PeopleID == objMessage.ToPeopleID)
			{
				objMessage.Deleted = true;
				objMessage.Update();
			}
		}

		/// <summary>
		/// Marks the displayed message deleted when the viewer is its recipient, then redirects to
		/// the inbox whether or not anything changed.
		/// </summary>
		public void DeleteMessage(object sender, EventArgs e)
		{
			if(_objPeople.PeopleID == this._objMessage.ToPeopleID)
			{
				this._objMessage.Deleted = true;
				this._objMessage.Update();
			}
			Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=privatemessages&box=inbox");
		}
		
		/// <summary>
		/// Response.Redirect with one argument ends the response, so the first matching redirect is
		/// the one sent. The final inbox redirect applies only when neither other box is chosen.
		/// </summary>
		public void ChangeBox(object sender, EventArgs e)
		{
			if(this.BoxDropDown.SelectedItem.Text == "Deleted messages")
				Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=privatemessages&box=deleted");
			if(this.BoxDropDown.SelectedItem.Text == "Sent messages")
				Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=privatemessages&box=sent");
			Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=privatemessages&box=inbox");
		}

	}
}
