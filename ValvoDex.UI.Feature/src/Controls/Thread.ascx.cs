/*
 * Renders one forum topic as a paged list of posts and handles what a reader or moderator can do
 * with it. Page_Load loads the topic named by the TopicID query value and its forum. It then sets
 * up the reply box and checkboxes for the signed-in member, builds a DataTable of per-post
 * computed values, pages it through a PagedDataSource bound to the repeater, and hides the reply
 * area when member, topic or forum rules forbid posting. The event handlers read the _objTopic,
 * _objForum and _objPeople fields that Page_Load sets, and ASP.NET runs Page_Load before control
 * events. Session["pfNext"] carries a topic's last post time into later next/older topic requests.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ValvoDex;
using System.Configuration;

namespace ValvoDex.UI.Feature.Controls
{
	public class Thread : System.Web.UI.UserControl
	{
	/// <summary>
	/// These protected fields are wired by ID to the elements of the same name in the control's
	/// markup.
	/// </summary>
	protected System.Web.UI.WebControls.HyperLink RegisterToPostLink;
	protected System.Web.UI.WebControls.LinkButton SubmitReplyButton;
	protected System.Web.UI.WebControls.Panel ReplyPanel;
	protected System.Web.UI.WebControls.HyperLink HomeLinkBottom;
	protected System.Web.UI.WebControls.HyperLink HomeLinkTop;
	protected System.Web.UI.WebControls.HyperLink ForumLinkTop;
	protected System.Web.UI.WebControls.HyperLink ForumLinkBottom;
	protected System.Web.UI.WebControls.Label TopicLabelTop;
	protected ValvoDex.RichText PostBox;
	protected System.Web.UI.WebControls.Label ResultLabel;
	protected System.Web.UI.WebControls.HyperLink NewestPostLink;
	protected System.Web.UI.WebControls.Panel ModeratorPanel;
	protected System.Web.UI.WebControls.TextBox ModeratorTitle;
	protected System.Web.UI.WebControls.DropDownList ModeratorForum;
	protected System.Web.UI.WebControls.LinkButton OpenCloseButton;
	protected System.Web.UI.WebControls.LinkButton PinButton;
	protected System.Web.UI.WebControls.LinkButton DeleteButton;
	protected System.Web.UI.WebControls.CheckBox CloseWithReplyCheckBox;
	protected System.Web.UI.WebControls.CheckBox NotifyCheckBox;
	protected System.Web.UI.WebControls.Label TopicLabelBottom;
	protected System.Web.UI.WebControls.LinkButton UpdateTopicButton;
	protected System.Web.UI.WebControls.Label ReplyLink;
	protected System.Web.UI.WebControls.CheckBox NotifyNonContributeCheckBox;
	protected System.Web.UI.WebControls.PlaceHolder JumpTo;
	protected System.Web.UI.WebControls.CheckBox FavoriteCheckBox;
	protected System.Web.UI.WebControls.LinkButton NextOldTopButton;
	protected System.Web.UI.WebControls.LinkButton NextNewTopButton;
	protected System.Web.UI.WebControls.LinkButton NextNewBottomButton;
	protected System.Web.UI.WebControls.LinkButton NextOldBottomButton;
	protected System.Web.UI.WebControls.CheckBox ShowSigCheckBox;
	protected System.Web.UI.WebControls.Label TopPager;
	protected System.Web.UI.HtmlControls.HtmlTable TopPagerRow;
	protected System.Web.UI.WebControls.Label BottomPager;
	protected System.Web.UI.HtmlControls.HtmlTable BottomPagerRow;
	protected System.Web.UI.WebControls.Repeater PostRepeater;
	protected System.Web.UI.WebControls.Panel PostPanel;
	/// <summary>
	/// Set in every Page_Load from the TopicID query value and the topic's ForumID.
	/// </summary>
	private Forum _objForum;
	private Topic _objTopic;
	/// <summary>
	/// Assigned only for authenticated users and left null for anonymous visitors.
	/// </summary>
	private People _objPeople;

		private void Page_Load(object sender, System.EventArgs e)
		{
			_objTopic = new Topic(Convert.ToInt32(Request.QueryString["TopicID"]));
			_objForum = new Forum(_objTopic.ForumID);

			PostBox.ToolBarButtons = new string[] {"cut", "copy", "paste", "divider", "bold", "italic", "quote", "code", "divider", "orderedlist", "unorderedlist", "divider", "hyperlink", "image", "divider", "removeformat"};

			// Fallback reference time for anonymous viewers. Posts newer than timeRef count as
			// unread when looking for the newest-post link.
			DateTime timeRef = new DateTime(2000, 1, 1);
			if(Page.User.Identity.IsAuthenticated)
			{
				_objPeople = new People(Page.User.Identity.Name);
				if(_objPeople.PlainText)
				        PostBox.ForcePlainText = true;
				// Replaces the fallback with the member's recorded read time for this forum, so
				// the first post after it is treated as the first unread one.
				timeRef = Forum.GetForumReadTime(_objPeople.PeopleID, _objForum.ForumID);
				Notify objNotify = new Notify(_objPeople.PeopleID, _objTopic.TopicID);
				if(objNotify.Exists())
					NotifyNonContributeCheckBox.Checked = true;
				Favorites objFavorite = new Favorites(_objPeople.PeopleID, _objTopic.TopicID);
				if(objFavorite.Exists())
					FavoriteCheckBox.Checked = true;
				RegisterToPostLink.Visible = false;
				ReplyPanel.Visible = true;
				if(_objPeople.Sig.Length > 0)
					ShowSigCheckBox.Checked = true;
				// Each failed check below hides the reply area and overwrites ResultLabel. If
				// several fail, the last one's message is shown; for example, a member who is over
				// quota and not yet approved sees the activation message.
				if(_objPeople.IsOverPostQuota())
				{
					ReplyPanel.Visible = false;
					ResultLabel.Text = "You have exceeded your post quota of " + _objPeople.QuotaPosts.ToString() + " posts in " + _objPeople.QuotaDays.ToString() + " days.";
					ReplyLink.Visible = false;
				}
				if(_objPeople.IsOverPoints())
				{
					ReplyPanel.Visible = false;
					// Warning points are summed over the window from now minus
					// ValvoDexPointSpanHours up to now, in UTC.
					ResultLabel.Text = "You have " + Points.GetPoints(_objPeople.PeopleID, DateTime.UtcNow.AddHours(-Convert.ToDouble(ConfigurationSettings.AppSettings["ValvoDexPointSpanHours"])), DateTime.UtcNow).ToString() + " warning points in the last " + ConfigurationSettings.AppSettings["ValvoDexPointSpanHours"] +
					" hours, which meets or exceeds the limit of " + ConfigurationSettings.AppSettings["ValvoDexPointLimit"] + ". You can't post until these points have expired.";
					ReplyLink.Visible = false;
				}
				if(!_objPeople.MemberApprove)
				{
					ReplyPanel.Visible = false;
					ResultLabel.Text = "Your account has not yet been activated. Please check your e-mail for your activation code.";
					ReplyLink.Visible = false;
				}
			}
			else
			{
				NewestPostLink.Visible = false;
				RegisterToPostLink.Visible = true;
				ReplyPanel.Visible = false;
				NotifyNonContributeCheckBox.Visible = false;
				FavoriteCheckBox.Visible = false;
				ReplyLink.Visible = false;
			}

			// The jump-to forum list is built in code on every load and added to the JumpTo
			// placeholder.
			ForumDropDown objDrop = new ForumDropDown(_objForum.ForumID);
			objDrop.CssClass = "textbox";
			objDrop.Width = Unit.Pixel(180);
			JumpTo.Controls.Add(objDrop);

			// Only admins and moderators get the moderator panel filled. Everyone else has it
			// hidden, though the handlers below repeat the role check themselves.
			if(Page.User.IsInRole("Admin") || Page.User.IsInRole("Moderator"))
			{
				if(_objTopic.Closed)
					OpenCloseButton.Text = "Open";
				if(_objTopic.Pinned)
					PinButton.Text = "Unpin";
				ModeratorTitle.Text = _objTopic.Title;
				ModeratorForum.DataSource = Category.GetAllForums();
				ModeratorForum.DataTextField = "Title";
				ModeratorForum.DataValueField = "ForumID";
				ModeratorForum.DataBind();
				// Selects the topic's current forum in the move list, so an unchanged submit keeps
				// the topic where it is.
				ModeratorForum.Items.FindByValue(_objTopic.ForumID.ToString()).Selected = true;
			}
			else
				ModeratorPanel.Visible = false;

			// build data table for posts to hold caculated data
			DataTable objTable = new DataTable();
			objTable.Columns.Add("PostID");
			objTable.Columns.Add("PostTime");
			objTable.Columns.Add("IP");
			objTable.Columns.Add("Name");
			objTable.Columns.Add("PeopleID");
			objTable.Columns.Add("FullText");
			objTable.Columns.Add("Posts");
			objTable.Columns.Add("Online");
			objTable.Columns.Add("Avatar");
			// Typed as People so the repeater template can reach the author object itself, not
			// just its string columns.
			objTable.Columns.Add("objPeople", typeof(People));
			TimeAdjust objAdjust = new TimeAdjust();
			// These four locals locate the first unread post for the newest-post link. intCounter
			// is the post's position within a page and intPage is the page it falls on.
			string strPostID = "";
			bool blnFound = false;
			int intPage = 1;
			int intCounter = 0;
			// Posts per page come from configuration. The PagedDataSource below reads the same
			// setting, so the counted page matches the displayed one.
			int intShowPerPage = Convert.ToInt32(ConfigurationSettings.AppSettings["ValvoDexUIPostsPerPage"]);
			foreach(Post objPost in _objTopic.GetPosts())
			{
				DataRow objRow = objTable.NewRow();
				objRow["PostID"] = objPost.PostID;
				objRow["PostTime"] = objAdjust.GetAdjustedTime(objPost.PostTime);
				// The IP column is filled only for moderators and admins; for others the cell
				// stays DBNull.
				if(Page.User.IsInRole("Moderator") || Page.User.IsInRole("Admin"))
					objRow["IP"] = objPost.IP;
				objRow["Name"] = objPost.Name;
				objRow["PeopleID"] = objPost.PeopleID;
				objRow["FullText"] = objPost.FullText;
				People objCalcPeople = new People(objPost.PeopleID);
				objRow["objPeople"] = objCalcPeople;
				objRow["Posts"] = objCalcPeople.GetTotalPosts();
				if(objCalcPeople.IsOnline())
					objRow["Online"] = "Online";
				else
					objRow["Online"] = "Offline";
				// Avatars are shown for authors with a non-zero AvatarID. Anonymous viewers always
				// see them, while members who set HideVanity do not.
				if(objCalcPeople.AvatarID != 0)
				{
					if(Page.User.Identity.IsAuthenticated)
					{
						if(!_objPeople.HideVanity)
							objRow["Avatar"] = "<div class=\"avatar\"><img src=\"Avatars/" + objCalcPeople.AvatarID.ToString() + ".gif\"></div>";
					}
					else
						objRow["Avatar"] = "<div class=\"avatar\"><img src=\"Avatars/" + objCalcPeople.AvatarID.ToString() + ".gif\"></div>";
				}
				// Signatures follow the same HideVanity rule and also need the post to request one
				// and the author's PeopleID to be non-zero.
				if(objPost.ShowSig)
				{
					if(Page.User.Identity.IsAuthenticated)
					{
						if(!_objPeople.HideVanity)
						{
							if(objCalcPeople.PeopleID != 0)
								objRow["FullText"] = objRow["FullText"] + "<hr />" + ValvoDex.TextParser.ForumCodeToHtml(objCalcPeople.Sig);
						}
					}
					else
					{
						if(objCalcPeople.PeopleID != 0)
							objRow["FullText"] = objRow["FullText"] + "<hr />" + ValvoDex.TextParser.ForumCodeToHtml(objCalcPeople.Sig);
					}
				}
				objTable.Rows.Add(objRow);

				// Counts posts until the first one newer than timeRef, rolling to the next page
				// after each full page. Example with 10 per page and post 12 as the first unread:
				// post 11 pushes the counter to 11, resetting it to 1 on page 2, and post 12 is
				// found at counter 2, so the link targets page 2.
				if(Page.User.Identity.IsAuthenticated && blnFound == false)
				{
					intCounter ++;
					if(objPost.PostTime > timeRef)
					{
						strPostID = objPost.PostID.ToString();
						blnFound = true;
					}
					if(intCounter > intShowPerPage)
					{
						intCounter = 1;
						intPage ++;
					}
				}
			}

			// make the paging link
			if(Page.User.Identity.IsAuthenticated)
			{
				// When no unread post was found, intPage ends on the last counted page and
				// strPostID stays empty. The page parameter is omitted for page 1.
				string strPage = "";
				if(intPage > 1)
					strPage = "&page=" + intPage.ToString();
				NewestPostLink.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + _objTopic.TopicID.ToString() + strPage + "#" + strPostID;
			}

			PagedDataSource objPaged = new PagedDataSource();
			objPaged.DataSource = objTable.DefaultView;
			objPaged.AllowPaging = true;
			objPaged.PageSize = Convert.ToInt32(ConfigurationSettings.AppSettings["ValvoDexUIPostsPerPage"]);
			if(Request.QueryString["page"] != null)
			{
				// The query page is 1-based and is clamped into 0..PageCount-1. Example: page=0
				// gives index 0, and page=9 on a three-page topic gives index 2.
				int intCurrentPage = Convert.ToInt32(Request.QueryString["page"]) - 1;
				if(intCurrentPage < 0)
					intCurrentPage = 0;
				if(intCurrentPage > objPaged.PageCount - 1)
					intCurrentPage = objPaged.PageCount - 1;
				objPaged.CurrentPageIndex = intCurrentPage;
			}
			else
				objPaged.CurrentPageIndex = 0;

			// A one-page topic hides both pager rows. Otherwise the same link string fills the top
			// and bottom pagers.
			if(objPaged.PageCount == 1)
			{
				TopPagerRow.Visible = false;
				BottomPagerRow.Visible = false;
			}
			else
			{
				string strPath = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + _objTopic.TopicID.ToString();
				string strLinks = ValvoDex.UI.Feature.PagerLinks.CreatePagerLinks(objPaged, strPath);
				TopPager.Text = strLinks;
				BottomPager.Text = strLinks;
			}

			PostRepeater.DataSource = objPaged;
			PostRepeater.DataBind();

			HomeLinkTop.Text = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"];
			HomeLinkTop.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"];
			HomeLinkBottom.Text = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"];
			HomeLinkBottom.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"];

			TopicLabelTop.Text = _objTopic.Title;
			TopicLabelBottom.Text = _objTopic.Title;
			// Runs on every load, postbacks included, because it has no IsPostBack guard.
			_objTopic.IncrementViews();

			ForumLinkTop.Text = _objForum.Title;
			ForumLinkTop.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=topics&ForumID=" + _objForum.ForumID;
			ForumLinkBottom.Text = _objForum.Title;
			ForumLinkBottom.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=topics&ForumID=" + _objForum.ForumID;

			// this is stupid, and requires a dependency on the interface
			// I know, I know, it's ugly, but there's no other way
			// Couldn't define an event and explicitly hook up, since the event would be a child control, which is inaccessible in the interface
			((Literal)Page.FindControl("TitleBar")).Text = _objTopic.Title;

			// Prefills the reply box with a quoted post, but only when that post belongs to this
			// topic. The rich editor gets the quote converted from forum code to HTML and then to
			// editor text, and the plain box gets the forum code itself.
			if(Request.QueryString["quote"] != null)
			{
				Post objPost = new Post(Convert.ToInt32(Request.QueryString["quote"]));
				if(objPost.TopicID == _objTopic.TopicID)
				{
					string strQuote = "[quote][i]" + objPost.Name + " said:[/i]\r\n" + ValvoDex.TextParser.HtmlToForumCode(objPost.FullText) + "[/quote]";
					if(PostBox.RichBrowser && !PostBox.ForcePlainText)
					        PostBox.Text = ValvoDex.TextParser.HtmlToTextBox(ValvoDex.TextParser.ForumCodeToHtml(strQuote));
					else
					        PostBox.Text = strQuote;
				}
			}
			// These topic and forum checks run after the member checks, so their messages take
			// precedence. The ReplyPanel visibility set here is what MakeReply later tests.
			if(_objTopic.Closed)
				ReplyPanel.Visible = false;
			if(_objForum.Archive)
			{
				ReplyPanel.Visible = false;
				ResultLabel.Text = "This forum is archived. You may not reply.";
				ReplyLink.Visible = false;
				NewestPostLink.Visible = false;
			}
			if(!_objForum.OnOffStatus)
			{
				ReplyPanel.Visible = false;
				ResultLabel.Text = "This forum is not available.";
				ReplyLink.Visible = false;
				PostPanel.Visible = false;
				NewestPostLink.Visible = false;
			}
			// Admins bypass both the private-forum and the post-permission checks.
			if(!_objForum.PeopleCanRead() && !Page.User.IsInRole("Admin"))
			{
				ReplyPanel.Visible = false;
				ResultLabel.Text = "This forum is private.";
				ReplyLink.Visible = false;
				PostPanel.Visible = false;
				NewestPostLink.Visible = false;
			}
			if(!_objForum.PeopleCanPost() && !Page.User.IsInRole("Admin"))
			{
				ReplyPanel.Visible = false;
				ResultLabel.Text = "You are not authorized to post in this forum.";
				ReplyLink.Visible = false;
				NewestPostLink.Visible = false;
			}

			// make this bland, non-postback statement so we know they're rolling through topics, and not clicking with a stale browser
			if(!Page.IsPostBack)
				Session["pfNext"] = _objTopic.LastPostTime;
		}

		/// <summary>
		/// Toggles Closed and saves it with Update before calling Utility.Redirect. The role check
		/// is repeated here because the handler runs from a postback regardless of panel
		/// visibility.
		/// </summary>
		public void OpenClose(object sender, System.EventArgs e)
		{
			if(!Page.User.IsInRole("Admin") && !Page.User.IsInRole("Moderator"))
				return;
			if(_objTopic.Closed)
				_objTopic.Closed = false;
			else
				_objTopic.Closed = true;
			_objTopic.Update();
			Utility.Redirect();
		}

		/// <summary>
		/// Same pattern as OpenClose, applied to the Pinned flag.
		/// </summary>
		public void Pin(object sender, System.EventArgs e)
		{
			if(!Page.User.IsInRole("Admin") && !Page.User.IsInRole("Moderator"))
				return;
			if(_objTopic.Pinned)
				_objTopic.Pinned = false;
			else
				_objTopic.Pinned = true;
			_objTopic.Update();
			Utility.Redirect();
		}

		/// <summary>
		/// After deletion the topic page has nothing to show, so this goes to the topic list of the
		/// forum loaded in Page_Load.
		/// </summary>
		public void Delete(object sender, System.EventArgs e)
		{
			if(!Page.User.IsInRole("Admin") && !Page.User.IsInRole("Moderator"))
				return;
			_objTopic.Delete();
			Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=topics&ForumID=" + _objForum.ForumID);
		}

		/// <summary>
		/// Saves a new title and forum. intSource keeps the old forum ID before it is overwritten,
		/// so that forum can be updated after the move. Example: moving from forum 3 to 7 saves the
		/// topic with ForumID 7, then calls Update on Forum(3).
		/// </summary>
		public void UpdateTopic(object sender, System.EventArgs e)
		{
			if(!Page.User.IsInRole("Admin") && !Page.User.IsInRole("Moderator"))
				return;
			_objTopic.Title = ModeratorTitle.Text;
			int intSource = _objTopic.ForumID;
			_objTopic.ForumID = Convert.ToInt32(ModeratorForum.SelectedItem.Value);
			_objTopic.Update();
			Forum objForum = new Forum(intSource);
			objForum.Update();
			Utility.Redirect();
		}

		#region Web Form Designer generated code
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		/// <summary>
		/// Checks run in order and the first match sets the message. ReplyPanel.Visible holds the
		/// verdict Page_Load already reached, and an existing explanation in ResultLabel is kept
		/// instead of the generic one.
		/// </summary>
		public void MakeReply(object sender, System.EventArgs e)
		{
			if(_objTopic.Closed)
				ResultLabel.Text = "This topic has been closed.";
			else if(!Page.User.Identity.IsAuthenticated)
				ResultLabel.Text = "Your login has expired.";
			else if(!ReplyPanel.Visible)
			{
				if(ResultLabel.Text == "")
					ResultLabel.Text = "You are not authorized to post in this forum.";
			}
			else if(PostBox.Text == "")
				ResultLabel.Text = "Your reply must not be blank.";
			else if(_objPeople.PeopleID != 0)
			{
				Post objPost = new Post();
				objPost.FirstInTopic = false;
				// Chooses the conversion to match how the box was filled: editor text from a rich
				// browser goes through TextBoxToHtml, and plain input is trimmed and parsed as
				// forum code.
				if(PostBox.RichBrowser && !PostBox.ForcePlainText)
				        objPost.FullText = ValvoDex.TextParser.TextBoxToHtml(PostBox.Text);
				else
				        objPost.FullText = ValvoDex.TextParser.ForumCodeToHtml(PostBox.Text.Trim());
				objPost.IP = Request.UserHostAddress;
				objPost.Name = _objPeople.Name;
				objPost.PeopleID = _objPeople.PeopleID;
				objPost.PostTime = DateTime.UtcNow;
				// Reads the same TopicID query value that Page_Load used to load _objTopic.
				objPost.TopicID = Convert.ToInt32(Request.QueryString["TopicID"]);
				objPost.ShowSig = ShowSigCheckBox.Checked;
				objPost.Create();
				
				// The close-with-reply checkbox takes effect only for admins and moderators.
				if(CloseWithReplyCheckBox.Checked && (Page.User.IsInRole("Admin") || Page.User.IsInRole("Moderator")))
				{
					_objTopic.Closed = true;
					_objTopic.Update();
				}

				// send notifications
				NotifyMailer objNotify = new NotifyMailer();
				// Notification mail is sent after the post is created. EmailExclude is set to the
				// replier's login name, and the link is built from the request host and the
				// configured host page.
				objNotify.Subject = "Someone has replied to \"" + _objTopic.Title + "\"";
				objNotify.Message = "Someone has replied to \"" + _objTopic.Title + "\" on " + ConfigurationSettings.AppSettings["ValvoDexUIForumHome"] + ". See the latest posts here:\r\n\r\n" + "http://" + Request.Url.Host + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + _objTopic.TopicID.ToString();
				objNotify.EmailExclude = Page.User.Identity.Name;
				objNotify.TopicID = _objTopic.TopicID;
				objNotify.Send();
				// NotifyCheckBox subscribes the replier to this topic. It is separate from
				// NotifyNonContributeCheckBox, which NotifyChange handles.
				if(NotifyCheckBox.Checked)
				{
					Notify objEmail = new Notify(_objPeople.PeopleID, _objTopic.TopicID);
					objEmail.Create();
				}

				Utility.Redirect();
			}
		}

		/// <summary>
		/// Creates or deletes this member's subscription to match the checkbox. It then redirects
		/// back to the same thread, keeping the page query value when present.
		/// </summary>
		public void NotifyChange(object sender, System.EventArgs e)
		{
			Notify objNotify = new Notify(_objPeople.PeopleID, _objTopic.TopicID);
			if(NotifyNonContributeCheckBox.Checked)
				objNotify.Create();
			else
				objNotify.Delete();
			string strUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + _objTopic.TopicID.ToString();
			if(Request.QueryString["page"] != null)
				strUrl = strUrl + "&page=" + Request.QueryString["page"];
			Response.Redirect(strUrl);
		}

		/// <summary>
		/// Same flow as NotifyChange, applied to the member's favorite entry for this topic.
		/// </summary>
		public void FavoritesChange(object sender, System.EventArgs e)
		{
			Favorites objFavorite = new Favorites(_objPeople.PeopleID, _objTopic.TopicID);
			if(FavoriteCheckBox.Checked)
				objFavorite.Create();
			else
				objFavorite.Delete();
			string strUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + _objTopic.TopicID.ToString();
			if(Request.QueryString["page"] != null)
				strUrl = strUrl + "&page=" + Request.QueryString["page"];
			Response.Redirect(strUrl);
		}

		/// <summary>
		/// Reads the last post time stored in Session on a non-postback load. A button whose
		/// CommandName is "New" asks for the next newer topic, and any other command asks for an
		/// older one. An ID of 0 means none was found, and a missing session value produces the
		/// cookie message.
		/// </summary>
		public void GoToNext(object sender, System.EventArgs e)
		{
			if(Session["pfNext"] != null)
			{
				LinkButton objButton = (LinkButton)sender;
				DateTime timeNext = (DateTime)Session["pfNext"];
				int intID;
				if(objButton.CommandName == "New")
				{
					intID = Topic.GetNextNewTopic(_objForum.ForumID, timeNext);
					if(intID == 0)
						ResultLabel.Text = "There are no newer topics.";
					else
						Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + intID.ToString());
				}
				else
				{
					intID = Topic.GetNextOldTopic(_objForum.ForumID, timeNext);
					if(intID == 0)
						ResultLabel.Text = "There are no older topics.";
					else
						Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + intID.ToString());
				}
			}
			else
				ResultLabel.Text = "Next new/old topic doesn't work if you do not have cookies enabled.";
		}
	}
}
