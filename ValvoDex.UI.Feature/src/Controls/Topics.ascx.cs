/*
 * Renders one page of a forum's topic list and lets signed-in users start a new topic or mark the
 * forum read. Page_Load reads ForumID and page from the query string, turns each topic into a
 * DataTable row with a status icon, adjusted last-post time and per-topic page links, binds the
 * rows to a repeater, and fills the top and bottom pagers. On the first load it also sets titles
 * and home links and decides whether posting is shown, from the login, the user's standing and the
 * forum's flags. The two click handlers use the _objForum and _objPeople fields that Page_Load
 * sets, and both end in a redirect.
 */
namespace ValvoDex.UI.Feature.Controls
{
    using System;
    using System.Data;
    using System.Configuration;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Code-behind for the topic list; the protected fields bind to controls of the same IDs in the
    /// markup.
    /// </summary>
    public class Topics : System.Web.UI.UserControl
    {
        protected ValvoDex.RichText PostBox;
        protected System.Web.UI.WebControls.Label ForumLabelTop;
        protected System.Web.UI.WebControls.HyperLink HomeLinkTop;
        protected System.Web.UI.WebControls.Label ForumLabelBottom;
        protected System.Web.UI.WebControls.TextBox NewTopicTitle;
        protected System.Web.UI.WebControls.LinkButton SubmitNewTopicButton;
        protected System.Web.UI.WebControls.Label NoTopicsLabel;
        protected System.Web.UI.WebControls.Panel ReplyPanel;
        protected System.Web.UI.WebControls.HyperLink RegisterToPostLink;
        protected System.Web.UI.WebControls.Label ResultLabel;
        protected System.Web.UI.WebControls.LinkButton MarkReadButton;
        protected System.Web.UI.WebControls.CheckBox NotifyCheckBox;
        protected System.Web.UI.WebControls.Label NewTopicLink;
        protected System.Web.UI.WebControls.PlaceHolder JumpTo;
        protected System.Web.UI.WebControls.CheckBox ShowSigCheckBox;
        protected System.Web.UI.WebControls.Label TopPager;
        protected System.Web.UI.WebControls.Repeater TopicRepeater;
        protected System.Web.UI.WebControls.Label BottomPager;
        protected System.Web.UI.HtmlControls.HtmlTableRow TopPagerRow;
        protected System.Web.UI.HtmlControls.HtmlTableRow BottomPagerRow;
        protected System.Web.UI.WebControls.Panel TopicPanel;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ResultGrid;
        protected System.Web.UI.WebControls.HyperLink HomeLinkBottom;

        /// <summary>
        /// _objForum is set on every load; _objPeople is set only for authenticated users and stays
        /// null otherwise.
        /// </summary>
        public Forum _objForum;
        public People _objPeople;

        private void InitializeComponent()
        {

        }

        /// <summary>
        /// Runs on every request, postbacks included, so the topic table is rebuilt and rebound
        /// each time; the first-load-only work sits in the IsPostBack block below.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Convert.ToInt32 turns a missing ForumID into 0 and throws FormatException on
            // non-numeric text.
            _objForum = new Forum(Convert.ToInt32(Request.QueryString["ForumID"]));

            // this tells the DHTML rich edit control which buttons we want to use
            PostBox.ToolBarButtons = new string[16] {"cut", "copy", "paste", "divider", "bold", "italic", "quote", "code",
                                                        "divider","orderedlist", "unorderedlist", "divider", "hyperlink", "image", "divider", "removeformat"};

            if (Page.User.Identity.IsAuthenticated) // they're logged in, so give them posting abilities
            {
                _objPeople = new People(Page.User.Identity.Name);
                // Users who chose plain text get the plain editor whatever their browser, which
                // also changes how MakeNewTopic converts the post.
                if (_objPeople.PlainText)
                    PostBox.ForcePlainText = true;
            }
            else // no login, no posting ability
            {
                // Anonymous users lose the mark-read button and the reply panel and see the
                // register link instead.
                MarkReadButton.Visible = false;
                RegisterToPostLink.Visible = true;
                ReplyPanel.Visible = false;
            }

            // add the jump-to forum control
            ForumDropDown ctlJumpTo = new ForumDropDown(_objForum.ForumID);
            ctlJumpTo.CssClass = "textbox";
            ctlJumpTo.Width = Unit.Pixel(180);
            JumpTo.Controls.Add(ctlJumpTo);

            // create a table to hold the results
            DataTable dt = new DataTable();
            dt.Columns.Add("Status");
            dt.Columns.Add("Pager");
            dt.Columns.Add("LastPostTime");
            // Only this column is typed; the other three take the DataColumn default of string, so
            // the repeater can reach the whole Topic object here.
            dt.Columns.Add("objTopic", typeof (Topic));

            // the time adjuster object is used to adjust the UTC times in the database
            TimeAdjust objAdjust = new TimeAdjust();

            // this determines when the forum was last read (if at all)
            DateTime ForumReadTime = DateTime.MinValue;
            // For anonymous users ForumReadTime stays MinValue, but the new-posts check below also
            // requires a login.
            if (Page.User.Identity.IsAuthenticated)
                ForumReadTime = Forum.GetForumReadTime(_objPeople.PeopleID, _objForum.ForumID);

            // now we get our topics for our page, along with the page count
            int intPageCount = 0;
            int intTopicsPerPage = Convert.ToInt32(ConfigurationSettings.AppSettings["ValvoDexUITopicsPerPage"]);
            // Page 1 is used when no page parameter is given.
            int intPageIndex = 1; // the default if they don't specify one
            if (Request.QueryString["page"] != null)
                intPageIndex = Convert.ToInt32(Request.QueryString["page"]);
            // GetTopics returns this page's topics and fills intPageCount through the out
            // parameter.
            foreach (Topic objTopic in _objForum.GetTopics(intPageIndex, intTopicsPerPage, out intPageCount))
            {
                // set our row values
                DataRow dr = dt.NewRow();
                dr["objTopic"] = objTopic;
                // Stored times are UTC; the adjusted value is what the repeater shows.
                dr["LastPostTime"] = objAdjust.GetAdjustedTime(objTopic.LastPostTime);

                // if they're logged in, let's see if they've got new posts
                if (Page.User.Identity.IsAuthenticated)
                    if (ForumReadTime < objTopic.LastPostTime)
                        dr["Status"] = "<img src=\"images/newicon.gif\" alt=\"New Posts\" width=\"26\" height=\"26\" />";

                // this logic covers when a topic can be both pinned and closed
                if (objTopic.Pinned)
                    dr["Status"] = "<img src=\"images/pinnedicon.gif\" alt=\"Pinned\" width=\"26\" height=\"26\" />";
                // Each check overwrites Status, so the order sets priority: closed beats pinned,
                // pinned beats new posts, and closed-and-pinned beats all.
                if (objTopic.Closed)
                    dr["Status"] = "<img src=\"images/closedicon.gif\" alt=\"Closed\" width=\"26\" height=\"26\" />";
                if (objTopic.Closed && objTopic.Pinned)
                    dr["Status"] = "<img src=\"images/closedpinnedicon.gif\" alt=\"Closed and Pinned\" width=\"26\" height=\"26\" />";

                // this logic builds the little lists of pages in each topic
                int intPostsPerPage = Convert.ToInt32(ConfigurationSettings.AppSettings["ValvoDexUIPostsPerPage"]);
                // Replies + 1 counts the opening post. If all posts fit on one page, Pager stays
                // empty and no page links are shown.
                if (objTopic.Replies + 1 > intPostsPerPage)
                {
                    dr["Pager"] = "Page: ";
                    int i = 1;
                    // Ceiling division. Example: 25 replies with 10 posts per page gives 26 posts,
                    // 26 / 10 = 2, remainder 6, so 3 pages and links "1 2 3".
                    int intTopicPageCount = (objTopic.Replies + 1) / intPostsPerPage;
                    // we need to make sure to add a page for any remainder
                    if ((objTopic.Replies + 1) % intPostsPerPage > 0)
                        intTopicPageCount++;
                    // Each link points at the host page in thread mode for this topic with page
                    // set to i.
                    for (; i <= intTopicPageCount; i++)
                        dr["Pager"] = dr["Pager"] + "<a href=\"" + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + objTopic.TopicID +
                            "&page=" + i + "\">" + i + "</a> ";
                }

                dt.Rows.Add(dr);
            }

            // this handles the pagers
            if (intPageCount == 1)
            {
                // The pagers are hidden only when the page count is exactly one.
                TopPagerRow.Visible = false;
                BottomPagerRow.Visible = false;
            }
            else
            {
                // Pager links return to this control's topics mode for the same forum.
                string strParentPage = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=topics&ForumID=" +
                    _objForum.ForumID;
                string strPagerLinks = PagedPagerLinks.CreatePagerLinks(intPageIndex, intPageCount, strParentPage);
                TopPager.Text = strPagerLinks;
                BottomPager.Text = strPagerLinks;
            }

            // finally, we can bind our table
            TopicRepeater.DataSource = dt;
            // After binding, TopicRepeater.Items holds one item per row, which the empty-forum
            // check below uses.
            TopicRepeater.DataBind();

            // Labels and visibility are set only on the first load; on postbacks these controls
            // keep the values they had when the form was rendered.
            if (!Page.IsPostBack)
            {
                HomeLinkTop.Text = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"];
                HomeLinkTop.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"];
                HomeLinkBottom.Text = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"];
                HomeLinkBottom.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"];

                ForumLabelTop.Text = _objForum.Title;
                ForumLabelBottom.Text = _objForum.Title;
                ((Literal) Page.FindControl("TitleBar")).Text = _objForum.Title;

                if (TopicRepeater.Items.Count == 0) // if there's no topics, hide the normal panel and show the "no topics" panel
                {
                    TopicPanel.Visible = false;
                    NoTopicsLabel.Visible = true;
                }
                else
                    NoTopicsLabel.Visible = false;

                if (Page.User.Identity.IsAuthenticated)
                {
                    // show reply box, hide register panel
                    RegisterToPostLink.Visible = false;
                    ReplyPanel.Visible = true;
                    if (_objPeople.Sig.Length > 0)
                        ShowSigCheckBox.Checked = true;
                    // enforce post quota
                    if (_objPeople.IsOverPostQuota())
                    {
                        // Each restriction overwrites ResultLabel, so when several apply, the last
                        // failing check's message is the one shown.
                        ReplyPanel.Visible = false;
                        ResultLabel.Text = "You have exceeded your post quota of " + _objPeople.QuotaPosts + " posts in " + _objPeople.QuotaDays + " days.";
                        NewTopicLink.Visible = false;
                    }
                    // enforce points
                    if (_objPeople.IsOverPoints())
                    {
                        ReplyPanel.Visible = false;
                        // Points are summed over a UTC window that ends now and starts
                        // ValvoDexPointSpanHours earlier; with 24, it covers the last 24 hours.
                        ResultLabel.Text = "You have " + Points.GetPoints(_objPeople.PeopleID, DateTime.UtcNow.AddHours(-Convert.ToDouble(ConfigurationSettings.AppSettings["ValvoDexPointSpanHours"])), DateTime.UtcNow) +
                            " warning points in the last " + ConfigurationSettings.AppSettings["ValvoDexPointSpanHours"] + " hours, which meets or exceeds the limit of " +
                            ConfigurationSettings.AppSettings["ValvoDexPointLimit"] + ". You can't post until these points have expired.";
                        NewTopicLink.Visible = false;
                    }
                    if (!_objPeople.MemberApprove)
                    {
                        ReplyPanel.Visible = false;
                        ResultLabel.Text = "Your account has not yet been activated. Please check your e-mail for your activation code.";
                        NewTopicLink.Visible = false;
                    }
                }
                else
                    NewTopicLink.Visible = false;
                // The forum-level checks below run for anonymous users too.
                if (_objForum.Archive)
                {
                    ReplyPanel.Visible = false;
                    ResultLabel.Text = "This forum is archived. You may not reply.";
                    NewTopicLink.Visible = false;
                }
                // A forum that is switched off also hides the topic list and the mark-read button.
                if (!_objForum.OnOffStatus)
                {
                    ReplyPanel.Visible = false;
                    ResultLabel.Text = "This forum is not available.";
                    NewTopicLink.Visible = false;
                    MarkReadButton.Visible = false;
                    TopicPanel.Visible = false;
                }
                // The Admin role bypasses both the read check and the post check below.
                if (!_objForum.PeopleCanRead() && !Page.User.IsInRole("Admin"))
                {
                    ReplyPanel.Visible = false;
                    ResultLabel.Text = "This forum is private.";
                    NewTopicLink.Visible = false;
                    MarkReadButton.Visible = false;
                    TopicPanel.Visible = false;
                }
                if (!_objForum.PeopleCanPost() && !Page.User.IsInRole("Admin"))
                {
                    ReplyPanel.Visible = false;
                    ResultLabel.Text = "You are not authorized to post in this forum.";
                    NewTopicLink.Visible = false;
                }
            }

            // make the article forum read-only
            if (_objForum.ForumID == Convert.ToInt32(ConfigurationSettings.AppSettings["ArticleForumID"]))
            {
                // The article forum check sits outside the IsPostBack block, so posting stays
                // hidden there on every request.
                ReplyPanel.Visible = false;
                NewTopicLink.Visible = false;
            }
        }

        /// <summary>
        /// Checks everything again at submit time, since quota, points, approval or forum flags may
        /// have changed since the form was rendered. The authentication test comes first, so
        /// _objPeople is set before the later checks read it. !ReplyPanel.Visible also blocks the
        /// article forum, because Page_Load hides the panel there on every request.
        /// </summary>
        public void MakeNewTopic(object sender, System.EventArgs e)
        {
            if (!Page.User.Identity.IsAuthenticated)
                ResultLabel.Text = "Your login has expired.";
            else if (!ReplyPanel.Visible || _objPeople.IsOverPostQuota() || _objPeople.IsOverPoints() || !_objPeople.MemberApprove || _objForum.Archive || !_objForum.OnOffStatus ||
                (!Page.User.IsInRole("Admin") && (!_objForum.PeopleCanRead() || !_objForum.PeopleCanPost())))
                ResultLabel.Text = "You are not authorized to post in this forum.";
            else
                if ((PostBox.Text == "") || (NewTopicTitle.Text.Trim() == ""))
                    ResultLabel.Text = "Your title and post must not be blank.";
                else
                    if (_objPeople.PeopleID != 0)
                    {
                        // Nothing is created and no message is shown when PeopleID is 0.
                        Post objPost = new Post();
                        objPost.FirstInTopic = true;
                        // Rich-editor text goes through TextBoxToHtml untrimmed; plain input is
                        // trimmed and converted from forum code.
                        if (PostBox.RichBrowser && !PostBox.ForcePlainText) // if it's IE, we use the rich editor
                            objPost.FullText = TextParser.TextBoxToHtml(PostBox.Text); // use the IE update method
                        else
                            objPost.FullText = TextParser.ForumCodeToHtml(PostBox.Text.Trim()); // use the regular update method
                        objPost.Name = _objPeople.Name;
                        objPost.PeopleID = _objPeople.PeopleID;
                        objPost.ShowSig = ShowSigCheckBox.Checked;

                        Topic objTopic = new Topic();
                        // ForumID is read from the query string again; it is the same value
                        // Page_Load used for _objForum.
                        objTopic.ForumID = Convert.ToInt32(Request.QueryString["ForumID"]);
                        // The title is censored first and then stripped of all HTML.
                        objTopic.Title = TextParser.StripAllHtml(TextParser.Censor(NewTopicTitle.Text.Trim()));
                        objTopic.Create(objPost);

                        // do notifications here
                        if (NotifyCheckBox.Checked)
                        {
                            // The notification is built after Create so that objTopic.TopicID is
                            // read only once the topic exists.
                            Notify objNotify = new Notify(_objPeople.PeopleID, objTopic.TopicID);
                            objNotify.Create();
                        }
                        // The redirect ends the postback, so the rebuilt list is not shown again
                        // with the submitted form values.
                        Utility.Redirect();
                    }
        }
        
        public void MarkForumRead(object sender, System.EventArgs e)
        {
            // The people ID is looked up from the login name, not from _objPeople; for anonymous
            // users the button is hidden by Page_Load.
            Forum.SetForumReadTime(People.GetPeopleID(Page.User.Identity.Name), Convert.ToInt32(Request.QueryString["ForumID"]));
			Utility.Redirect();
        }
    }
}
