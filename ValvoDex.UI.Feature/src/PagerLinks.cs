using System;
using System.Web.UI.WebControls;

namespace ValvoDex.UI.Feature
{
	/// <summary>
	/// Page links for a PagedDataSource, written by PagedPagerLinks.
	/// </summary>
	public class PagerLinks
	{
		public static string CreatePagerLinks(PagedDataSource objPds, string BaseUrl)
		{
			return PagedPagerLinks.CreatePagerLinks(objPds.CurrentPageIndex + 1, objPds.PageCount, BaseUrl);
		}
	}
}
