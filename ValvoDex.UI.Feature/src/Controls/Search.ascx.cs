/*
 * Offers a search form and shows the matching topics as table rows. On the first request, the
 * forum list gets an "All forums" item with value 0, then every forum that is switched on and
 * readable by the visitor. DoSearch passes the term, the chosen forum ID and a SearchType parsed
 * from the selected value to ValvoDex.Search.GetTopics. TopicListing.Render then filters the
 * result again by read permission.
 */
using System;
using System.Web.UI.WebControls;
using ValvoDex.InternalData;

namespace ValvoDex.UI.Feature.Controls
{
	/// <summary>
	/// Searches topics for a term, in one forum or all, by a SearchType (mode=search).
	/// </summary>
	public class Search : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.TextBox SearchTermBox;
		protected System.Web.UI.WebControls.DropDownList SearchForumDropDown;
		protected System.Web.UI.WebControls.DropDownList SearchTypeDropDown;
		protected System.Web.UI.WebControls.LinkButton SearchButton;
		protected System.Web.UI.WebControls.Label ResultLabel;
		protected System.Web.UI.WebControls.Literal TopicTable;

		private void Page_Load(object sender, System.EventArgs e)
		{
			((Literal)Page.FindControl("TitleBar")).Text = "Search";
			// The list is built only once; on postbacks view state keeps the items and the
			// selection.
			if (!Page.IsPostBack)
			{
				SearchForumDropDown.Items.Add(new ListItem("All forums", "0"));
				foreach (Forum f in Category.GetAllForums())
					if (f.OnOffStatus && f.PeopleCanRead())
						SearchForumDropDown.Items.Add(new ListItem(f.Title, f.ForumID.ToString()));
			}
		}

		public void DoSearch(object sender, System.EventArgs e)
		{
			if (SearchTermBox.Text.Trim() == "")
				ResultLabel.Text = "Please enter a search term.";
			else
				TopicTable.Text = TopicListing.Render(ValvoDex.Search.GetTopics(SearchTermBox.Text, Convert.ToInt32(SearchForumDropDown.SelectedItem.Value),
					(SearchType)Enum.Parse(typeof(SearchType), SearchTypeDropDown.SelectedItem.Value)));
		}
	}
}
