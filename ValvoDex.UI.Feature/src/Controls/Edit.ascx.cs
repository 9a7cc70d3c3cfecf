/*
 * Lets the signed-in member change the text and signature setting of one of their own posts.
 * Page_Load loads the post from PostID on every request, including postbacks, so SavePost reuses
 * the loaded _objPost and the BackLink URL set there. Both methods pick the editor format by the
 * same rule. A rich browser without forced plain text gets HTML made fit for the text box, and
 * anything else gets forum code. Saving converts back by that rule.
 */
using System;
using System.Configuration;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// Edits one of the signed-in member's own posts (mode=edit&amp;PostID=).
	/// </summary>
	public class Edit : System.Web.UI.UserControl
	{
		protected ValvoDex.RichText PostBox;
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Panel EditPanel;
		protected System.Web.UI.WebControls.CheckBox ShowSigCheckBox;
		protected System.Web.UI.WebControls.LinkButton SaveButton;
		protected System.Web.UI.WebControls.HyperLink BackLink;
		private Post _objPost;

		private void Page_Load(object sender, System.EventArgs e)
		{
			((Literal)Page.FindControl("TitleBar")).Text = "Edit post";
			_objPost = new Post(Convert.ToInt32(Request.QueryString["PostID"]));
			BackLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + _objPost.TopicID;
			People objPeople = new People(Page.User.Identity.Name);
			// A missing post and a visitor not found by login name both have ID 0, so they fail
			// the owner check too. Hiding EditPanel also hides SaveButton.
			if (_objPost.PostID == 0 || objPeople.PeopleID == 0 || objPeople.PeopleID != _objPost.PeopleID)
			{
				ResultLabel.Text = "You may only edit your own posts.";
				EditPanel.Visible = false;
				return;
			}
			PostBox.ToolBarButtons = new string[] {"cut", "copy", "paste", "divider", "bold", "italic", "quote", "code", "divider", "orderedlist", "unorderedlist", "divider", "hyperlink", "image", "divider", "removeformat"};
			// ForcePlainText comes from the member's profile before any text is loaded, because
			// both the load and the save branch test it.
			if (objPeople.PlainText)
				PostBox.ForcePlainText = true;
			// The text is filled in only on the first request, so on a postback the box keeps what
			// the member typed, and SavePost reads that.
			if (!Page.IsPostBack)
			{
				if (PostBox.RichBrowser && !PostBox.ForcePlainText)
					PostBox.Text = TextParser.HtmlToTextBox(_objPost.FullText);
				else
					PostBox.Text = TextParser.HtmlToForumCode(_objPost.FullText);
				ShowSigCheckBox.Checked = _objPost.ShowSig;
			}
		}

		public void SavePost(object sender, System.EventArgs e)
		{
			if (PostBox.Text.Trim() == "")
			{
				ResultLabel.Text = "Your post must not be blank.";
				return;
			}
			if (PostBox.RichBrowser && !PostBox.ForcePlainText)
				_objPost.FullText = TextParser.TextBoxToHtml(PostBox.Text);
			else
				_objPost.FullText = TextParser.ForumCodeToHtml(PostBox.Text.Trim());
			_objPost.ShowSig = ShowSigCheckBox.Checked;
			_objPost.Update();
			// The post's ID is added to the thread URL as a # fragment, so the browser lands on
			// the edited post.
			Response.Redirect(BackLink.NavigateUrl + "#" + _objPost.PostID);
		}
	}
}
