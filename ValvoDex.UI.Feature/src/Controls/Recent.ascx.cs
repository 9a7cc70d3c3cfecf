/*
 * Lists recent topics across all forums for a time span taken from the query string or the
 * configured default. Page_Load builds one table row per topic with its forum title, adjusted last
 * post time, a status icon and per-topic page links. It keeps only rows whose forum the viewer can
 * read, then pages the table with PagedDataSource and binds it to the repeater. TimeSpanChange
 * reloads the page with the chosen span.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature.Controls
{
    public class Recent : System.Web.UI.UserControl
    {
		protected System.Web.UI.WebControls.HyperLink HomeLinkTop;
		protected System.Web.UI.WebControls.Label NoTopicsLabel;
		protected System.Web.UI.WebControls.DropDownList TimeSpanDropDown;
		protected System.Web.UI.WebControls.Label TopPager;
		protected System.Web.UI.WebControls.Repeater TopicRepeater;
		protected System.Web.UI.WebControls.Label BottomPager;
		protected System.Web.UI.WebControls.Panel ResultGrid;
		protected System.Web.UI.HtmlControls.HtmlTableRow TopPagerRow;
		protected System.Web.UI.HtmlControls.HtmlTableRow BottomPagerRow;
		protected System.Web.UI.WebControls.HyperLink HomeLinkBottom;
		/// <summary>
		/// Set only for signed-in viewers and null otherwise; the status check tests authentication
		/// before it touches this field.
		/// </summary>
		public People _objPeople;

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
			HomeLinkTop.Text = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"];
			HomeLinkTop.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"];
			HomeLinkBottom.Text = ConfigurationSettings.AppSettings["ValvoDexUIForumHome"];
			HomeLinkBottom.NavigateUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"];
			((System.Web.UI.WebControls.Literal)Page.FindControl("TitleBar")).Text = "Recent Topics";
			
			if(Page.User.Identity.IsAuthenticated)
				_objPeople = new People(Page.User.Identity.Name);
			int Days = Convert.ToInt32(ConfigurationSettings.AppSettings["ValvoDexUIDefaultTimeSpan"]);
			// The span in days must match a dropdown value, because FindByValue's result is used
			// directly. For example, timespan=7 selects the item with value 7 and queries the last
			// seven days.
			if(Request.QueryString["timespan"] == null)
				TimeSpanDropDown.Items.FindByValue(Days.ToString()).Selected = true;
			else
			{
				this.TimeSpanDropDown.Items.FindByValue(Request.QueryString["timespan"]).Selected = true;
				Days = Convert.ToInt32(Request.QueryString["timespan"]);
			}
			DataTable dt = new DataTable();
			dt.Columns.Add("Status");
			dt.Columns.Add("ForumTitle");
			dt.Columns.Add("Pager");
			dt.Columns.Add("LastPostTime");
			dt.Columns.Add("objTopic", typeof(Topic));
		
			TimeAdjust ta = new TimeAdjust();

			// Forums are keyed by ForumID so each topic can find its forum's title and read
			// permission. SortedList.Add throws if two forums share an ID.
			System.Collections.SortedList sl = new SortedList();
			foreach(Forum objF in Category.GetAllForums())
				sl.Add(objF.ForumID, objF);


			foreach(Topic objTopic in Forum.GetRecentTopics(new TimeSpan(Days, 0, 0, 0)))
			{
				DataRow dr = dt.NewRow();
				dr["objTopic"] = objTopic;
				dr["ForumTitle"] = ((Forum)sl[objTopic.ForumID]).Title;
				dr["LastPostTime"] = ta.GetAdjustedTime(objTopic.LastPostTime);

				//status
				if(Page.User.Identity.IsAuthenticated && Forum.GetForumReadTime(_objPeople.PeopleID, objTopic.ForumID) < objTopic.LastPostTime)
					dr["Status"] = "<img src=\"images/newicon.gif\" alt=\"New Posts\" width=\"26\" height=\"26\" />";
				// Later checks overwrite earlier ones, so icon precedence runs closed and pinned,
				// then closed, then pinned, then new posts. A pinned topic with unread posts shows
				// only the pinned icon.
				if(objTopic.Pinned == true)
					dr["Status"] = "<img src=\"images/pinnedicon.gif\" alt=\"Pinned\" width=\"26\" height=\"26\" />";
				if(objTopic.Closed == true)
					dr["Status"] = "<img src=\"images/closedicon.gif\" alt=\"Closed\" width=\"26\" height=\"26\" />";
				if(objTopic.Closed == true && objTopic.Pinned == true)
					dr["Status"] = "<img src=\"images/closedpinnedicon.gif\" alt=\"Closed and Pinned\" width=\"26\" height=\"26\" />";

				int NumPostsPerPage = Convert.ToInt32(ConfigurationSettings.AppSettings["ValvoDexUIPostsPerPage"]);
				// Page links appear only when the topic's posts (replies plus the opening post)
				// exceed one page, and the count rounds up. With 24 replies and 10 per page there
				// are 25 posts; 25 / 10 = 2 with remainder 5, so 3 links.
				if(objTopic.Replies + 1 > NumPostsPerPage)
				{
					dr["Pager"] = "Page: ";
					int i = 1;
					int NumOfPages = (objTopic.Replies + 1) / NumPostsPerPage;
					if((objTopic.Replies + 1) % NumPostsPerPage > 0)
						NumOfPages++;
					while(i <= NumOfPages)
					{
						dr["Pager"] += "<a href=\"" + ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=thread&TopicID=" + objTopic.TopicID.ToString() + "&page=" + i.ToString() + "\">" + i.ToString() + "</a> ";
						i++;
					}
				}

				// The row is fully built first and dropped here if the viewer cannot read the
				// topic's forum.
				if(((Forum)sl[objTopic.ForumID]).PeopleCanRead())
					dt.Rows.Add(dr);
			}

			System.Web.UI.WebControls.PagedDataSource PDS = new PagedDataSource();
			PDS.DataSource = dt.DefaultView;
			PDS.AllowPaging = true;
			// The topic list uses the same posts-per-page setting as its page size.
			PDS.PageSize = Convert.ToInt32(ConfigurationSettings.AppSettings["ValvoDexUIPostsPerPage"]);
			if(Request.QueryString["page"] != null)			
			{
				// The 1-based page parameter becomes a 0-based index clamped into range: page=0
				// gives 0, and page=9 with 3 pages gives 2.
				int i = (Convert.ToInt32(Request.QueryString["page"]) - 1);
				if(i < 0)
					i = 0;
				if(PDS.PageCount > 0 && i > PDS.PageCount - 1)
					i = PDS.PageCount - 1;
				PDS.CurrentPageIndex = i;
			}
			else
				PDS.CurrentPageIndex = 0;


			// Pager rows are hidden only at exactly one page. The pager URL carries the timespan,
			// so page links stay within the same span.
			if(PDS.PageCount == 1)
			{
				TopPagerRow.Visible = false;
				BottomPagerRow.Visible = false;
			}
			else
			{
				string RootUrl = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=recent";
				if(Request.QueryString["timespan"] != null)
					RootUrl += "&timespan=" + Request.QueryString["timespan"];
				
				string Links = PagerLinks.CreatePagerLinks(PDS, RootUrl);
				TopPager.Text = Links;
				BottomPager.Text = Links;
			}

			TopicRepeater.DataSource = PDS;
			TopicRepeater.DataBind();

			// The empty-list message is decided only on the first request, not on postbacks.
			if(Page.IsPostBack == false)
			{
				if(TopicRepeater.Items.Count == 0)
				{
					this.ResultGrid.Visible = false;
					this.NoTopicsLabel.Visible = true;
				}
				else
					this.NoTopicsLabel.Visible = false;
			}
		}

		/// <summary>
		/// Redirects with the chosen span and no page parameter, so the list restarts at its first
		/// page.
		/// </summary>
		public void TimeSpanChange(object sender, EventArgs e)
		{
			string url = ConfigurationSettings.AppSettings["ValvoDexUIHostPage"] + "?mode=recent&timespan=" + TimeSpanDropDown.SelectedItem.Value;
			Response.Redirect(url);
		}
    }
}
