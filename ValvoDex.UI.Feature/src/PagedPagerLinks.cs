/*
 * Builds an HTML pager string: first and previous links, a window of up to five page numbers
 * around the current page, then next and last links, each adding a page query parameter to the
 * base URL.
 */
using System;
using ValvoDex;

namespace ValvoDex.UI.Feature
{
	public class PagedPagerLinks
	{
		public static string CreatePagerLinks(int pageIndex, int pageCount, string BaseUrl) 
		{
			System.Text.StringBuilder s=new System.Text.StringBuilder();
			s.Append("More: ");
			if(pageIndex!=1) 
			{
				s.Append("<a href=\""+BaseUrl+"\" title=\"First Page\">|&lt;</a> ");
				if(pageIndex>2)
				{
					s.Append("<a href=\""+BaseUrl);
					// Uses & when the base URL already carries a query string.
					if(BaseUrl.IndexOf("?")>-1)
						s.Append("&page=");
					else
						s.Append("?page=");
					s.Append(Convert.ToString(pageIndex-1));
					s.Append("\" title=\"Previous Page\">&lt;&lt;</a> &nbsp;");
				}
			}
			
			// The window runs from one page before to three after, clamped to 1..pageCount; for
			// page 1 of 10 that gives 1..4, widened below to 1..5.
			int startPage=pageIndex-1;
			int lastPage=pageIndex+3;
			if(startPage<1) 
				startPage=1;
			if(lastPage>pageCount) 
				lastPage=pageCount;
			if((lastPage-startPage)<5) 
			{
				while(((lastPage-startPage)<4)&&(lastPage<pageCount)) 
					lastPage++;
			}
			// Near the end the window widens backwards instead: page 10 of 10 gives 9..10, then
			// 6..10.
			if((lastPage-startPage)<5) 
			{
				while(((lastPage-startPage)<4)&&(startPage>1)) 
					startPage--;
			}
			for(int count=startPage;count<lastPage+1;count++) 
			{
				if(count==pageIndex) 
					s.Append(count.ToString()+" &nbsp;");
				else 
				{
					s.Append("<a href=\""+BaseUrl);
					if(BaseUrl.IndexOf("?")>-1)
						s.Append("&page=");
					else
						s.Append("?page=");
					s.Append(count.ToString());
					s.Append("\">");
					s.Append(count.ToString());
					s.Append("</a> &nbsp;");
				}
			}
			if(pageIndex!=pageCount) 
			{
				// The next link is skipped when the next page is already the last.
				if(pageIndex<pageCount-1) 
				{
					s.Append("<a href=\""+BaseUrl);
					if(BaseUrl.IndexOf("?")>-1)
						s.Append("&page=");
					else
						s.Append("?page=");
					s.Append(Convert.ToString(pageIndex+1));
					s.Append("\" title=\"Next Page\">&gt;&gt;</a> &nbsp;");
				}
				s.Append("<a href=\""+BaseUrl);
				if(BaseUrl.IndexOf("?")>-1)
					s.Append("&page=");
				else
					s.Append("?page=");
				s.Append(pageCount.ToString());
				s.Append("\" title=\"Last Page\">&gt;|</a>");
			}
			return s.ToString();
		}

		public PagedPagerLinks()
		{
		}
	}
}
