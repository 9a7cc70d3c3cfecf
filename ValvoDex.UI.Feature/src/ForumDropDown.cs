/*
 * Fills a drop-down with forums that are switched on and readable, taking the forum list from a
 * shared cache entry and redirecting to the host page's topic view when the choice changes.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using ValvoDex;

namespace ValvoDex.UI.Feature 
{
	public class ForumDropDown : System.Web.UI.WebControls.DropDownList
	{
		public ForumDropDown(int ForumID) 
		{
			Cache c=HttpContext.Current.Cache;

			ForumCollection ForumList=(ForumCollection)c["forumdropdowncollection"];
			if(ForumList==null) 
			{
				ForumList=Category.GetAllForums();
				// The entry has no absolute expiry and is dropped after five idle minutes.
				c.Insert("forumdropdowncollection",ForumList,null,DateTime.MaxValue,new TimeSpan(0,5,0));
			} 

			foreach(Forum f in ForumList) 
			{
				if(f.OnOffStatus && f.PeopleCanRead()) 
					this.Items.Add(new ListItem(f.Title,f.ForumID.ToString()));
			}
			this.AutoPostBack=true;
			// An ID missing from the filtered list leaves the default selection in place.
			if(this.Items.FindByValue(ForumID.ToString())!=null) 
				this.Items.FindByValue(ForumID.ToString()).Selected=true;
		}

		protected override void OnSelectedIndexChanged(System.EventArgs e) 
		{
			base.OnSelectedIndexChanged (e);
			Page.Response.Redirect(ConfigurationSettings.AppSettings["ValvoDexUIHostPage"]+"?mode=topics&ForumID="+this.SelectedItem.Value);
		}
	}
}
