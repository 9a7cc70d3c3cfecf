/*
 * Forum record with its data-layer operations, role-based post and read checks, per-person read
 * times and topic queries. When ValvoDexCacheData is "true", the permission checks cache each
 * forum's role list under "pfcanpost" or "pfcanread" plus the forum ID. They then compare that
 * list with the roles of HttpContext.Current.User, which Module fills from the data layer. Read
 * times are stored in UTC, and the topic queries pass their arguments straight through.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Web;
using System.Web.Caching;

namespace ValvoDex
{
	public class Forum
	{
		/// <summary>
		/// Zero until Create or the ID constructor sets it; it also keys the permission cache
		/// entries.
		/// </summary>
		private int _ForumID;
		private string _Title;
		private string _Des;
		private bool _OnOffStatus;
		private int _ForumCategoryID;
		/// <summary>
		/// Left at DateTime.MinValue by the default constructor; Update replaces it with the latest
		/// topic's time before saving.
		/// </summary>
		private DateTime _LastPostTime;
		private string _LastPostName;
		private bool _Archive;
		private int _ListOrder;

		/// <summary>
		/// _OnOffStatus, _Archive, _ForumCategoryID and _ListOrder keep their defaults of false and
		/// 0.
		/// </summary>
		public Forum()
		{
			_ForumID = 0;
			_Title = "";
			_Des = "";
			_LastPostName = "";
		}

		public Forum(int ForumID)
		{
			IValvoDexData data = Data.Methods();
			Forum forum = data.GetForumRecord(ForumID);
			_ForumID = forum.ForumID;
			_Title = forum.Title;
			_Des = forum.Des;
			_OnOffStatus = forum.OnOffStatus;
			_ForumCategoryID = forum.ForumCategoryID;
			_LastPostTime = forum.LastPostTime;
			_LastPostName = forum.LastPostName;
			_Archive = forum.Archive;
			_ListOrder = forum.ListOrder;
		}

		public int Create()
		{
			IValvoDexData data = Data.Methods();
			// The last-post values given here are saved as set; only Update recomputes them.
			int forumid = data.CreateNewForum(_Title, _Des, _OnOffStatus, _ForumCategoryID, _LastPostTime, _LastPostName,
				_Archive, _ListOrder);
			_ForumID = forumid;
			return forumid;
		}

		public bool Update()
		{
			IValvoDexData data = Data.Methods();
			// The last-post fields are taken from the forum's latest topic, so values set through
			// LastPostTime or LastPostName are overwritten before the save.
			Topic latest = data.GetLastTopic(_ForumID);
			_LastPostTime = latest.LastPostTime;
			_LastPostName = latest.LastPostName;
			return data.UpdateForum(_ForumID, _Title, _Des, _OnOffStatus, _ForumCategoryID, _LastPostTime, _LastPostName,
				_Archive, _ListOrder);
		}

		public void Delete()
		{
			IValvoDexData data = Data.Methods();
			data.DeleteForum(_ForumID);
		}

		public bool PeopleCanPost()
		{
			ArrayList postings;
			Cache cache = HttpContext.Current.Cache;
			// The key is per forum, e.g. forum 7 uses "pfcanpost7"; Update and Delete here don't
			// clear it, so role changes show once the entry expires.
			object cached = cache["pfcanpost" + _ForumID.ToString()];
			// A missing ValvoDexCacheData setting throws on ToLower, as in the other cached reads.
			if (cached == null || System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() != "true")
			{
				IValvoDexData data = Data.Methods();
				postings = data.GetForumPostRoles(_ForumID);
				if (System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					cache.Insert("pfcanpost" + _ForumID.ToString(), postings, null, System.DateTime.Now.AddSeconds(Convert.ToDouble(System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheSeconds"])), TimeSpan.Zero);
			}
			else
				postings = (ArrayList)cached;

			if (postings.Count == 0) // no roles = all may post
				return true;
			else
				for (int i = 0; i < postings.Count; i++)
					if (HttpContext.Current.User.IsInRole(postings[i].ToString()))
						return true;

			return false;
		}

		public bool PeopleCanRead()
		{
			ArrayList privateforums;
			Cache cache = HttpContext.Current.Cache;
			// Shares the "pfcanread" key with the static overload, so either one fills the cache
			// for the other.
			object cached = cache["pfcanread" + _ForumID.ToString()];
			if (cached == null || System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() != "true")
			{
				IValvoDexData data = Data.Methods();
				privateforums = data.GetForumPrivateRoles(_ForumID);
				if (System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					cache.Insert("pfcanread" + _ForumID.ToString(), privateforums, null, System.DateTime.Now.AddSeconds(Convert.ToDouble(System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheSeconds"])), TimeSpan.Zero);
			}
			else
				privateforums = (ArrayList)cached;

			if (privateforums.Count == 0) // no roles = all may read
				return true;
			else
				for (int i = 0; i < privateforums.Count; i++)
					if (HttpContext.Current.User.IsInRole(privateforums[i].ToString()))
						return true;

			return false;
		}

		/// <summary>
		/// Same check as the instance method, for callers that have only an ID, without loading the
		/// forum record.
		/// </summary>
		public static bool PeopleCanRead(int ForumID)
		{
			ArrayList privateforums;
			Cache cache = HttpContext.Current.Cache;
			object cached = cache["pfcanread" + ForumID.ToString()];
			if (cached == null || System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() != "true")
			{
				IValvoDexData data = Data.Methods();
				privateforums = data.GetForumPrivateRoles(ForumID);
				if (System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					cache.Insert("pfcanread" + ForumID.ToString(), privateforums, null, System.DateTime.Now.AddSeconds(Convert.ToDouble(System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheSeconds"])), TimeSpan.Zero);
			}
			else
				privateforums = (ArrayList)cached;

			if (privateforums.Count == 0) // no roles = all may read
				return true;
			else
				for (int i = 0; i < privateforums.Count; i++)
					if (HttpContext.Current.User.IsInRole(privateforums[i].ToString()))
						return true;

			return false;
		}

		public int ForumID
		{
			get
			{
				return _ForumID;
			}
			set
			{
				_ForumID = value;
			}
		}

		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				_Title = value;
			}
		}

		public string Des
		{
			get
			{
				return _Des;
			}
			set
			{
				_Des = value;
			}
		}

		public bool OnOffStatus
		{
			get
			{
				return _OnOffStatus;
			}
			set
			{
				_OnOffStatus = value;
			}
		}

		public int ForumCategoryID
		{
			get
			{
				return _ForumCategoryID;
			}
			set
			{
				_ForumCategoryID = value;
			}
		}

		public DateTime LastPostTime
		{
			get
			{
				return _LastPostTime;
			}
			set
			{
				_LastPostTime = value;
			}
		}

		public string LastPostName
		{
			get
			{
				return _LastPostName;
			}
			set
			{
				_LastPostName = value;
			}
		}

		public bool Archive
		{
			get
			{
				return _Archive;
			}
			set
			{
				_Archive = value;
			}
		}

		public int ListOrder
		{
			get
			{
				return _ListOrder;
			}
			set
			{
				_ListOrder = value;
			}
		}

		public static DateTime GetForumReadTime(int PeopleID, int ForumID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetForumReadTime(PeopleID, ForumID);
		}

		/// <summary>
		/// Resolves the person from the e-mail first, then reads the time exactly as the ID
		/// overload does.
		/// </summary>
		public static DateTime GetForumReadTime(string Email, int ForumID)
		{
			IValvoDexData data = Data.Methods();
			int PeopleID = data.GetPeopleID(Email);
			return data.GetForumReadTime(PeopleID, ForumID);
		}

		public static void SetForumReadTime(int PeopleID, int ForumID)
		{
			IValvoDexData data = Data.Methods();
			// Stamps the current UTC time, not local time.
			data.SetForumReadTime(PeopleID, ForumID, DateTime.UtcNow);
		}

		/// <summary>
		/// Marks each forum returned by Category.GetAllForums as read now, with one data-layer call
		/// per forum.
		/// </summary>
		public static void SetAllForumReadTime(int PeopleID)
		{
			ForumCollection forums = Category.GetAllForums();
			foreach (Forum forum in forums)
				SetForumReadTime(PeopleID, forum.ForumID);
		}

		/// <summary>
		/// Returns topics of this forum only; the time span goes to the data layer unchanged.
		/// </summary>
		public TopicCollection GetTopics(TimeSpan objTimeSpan)
		{
			IValvoDexData data = Data.Methods();
			return data.GetTopics(_ForumID, objTimeSpan);
		}

		/// <summary>
		/// Passes the whole forum object rather than its ID; the page count comes back through
		/// totalPages.
		/// </summary>
		public TopicCollection GetTopics(int pageIndex, int pageSize, out int totalPages)
		{
			IValvoDexData data = Data.Methods();
			return data.GetTopics(this, pageIndex, pageSize, out totalPages);
		}

		/// <summary>
		/// Not limited to one forum, unlike the instance GetTopics.
		/// </summary>
		public static TopicCollection GetRecentTopics(TimeSpan objTimeSpan)
		{
			IValvoDexData data = Data.Methods();
			return data.GetRecentTopics(objTimeSpan);
		}

		public static TopicCollection GetNotifyTopics(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetNotifyTopics(PeopleID);
		}

		public static TopicCollection GetFavoriteTopics(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetFavoriteTopics(PeopleID);
		}

		public static TopicCollection GetPeopleTopics(int PeopleID, TimeSpan objTimeSpan)
		{
			IValvoDexData data = Data.Methods();
			return data.GetPeopleTopics(PeopleID, objTimeSpan);
		}
	}
}
