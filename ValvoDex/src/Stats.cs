/*
 * Supplies site-wide counts: people online, taken from OnlineUsers, and totals of posts, topics
 * and registered users, fetched through the data layer that Data.Methods() returns. When the
 * ValvoDexCacheData setting allows it, each total is held in the ASP.NET application cache under
 * its own key. Each total method reads HttpContext.Current, so it needs a live web request. The
 * obsolete wrappers only forward to OnlineUsers.
 */
using System;
using System.Web;
using System.Configuration;

namespace ValvoDex
{
	public class Stats
	{
		/// <summary>
		/// Returns the collection itself, whereas the obsolete MembersOnline returns only its
		/// Count.
		/// </summary>
		public static PeopleCollection GetPeopleOnline()
		{
            return OnlineUsers.MembersOnline();
		}

		[Obsolete("Use ValvoDex.OnlineUsers.TotalUsersOnline() instead.")]
		public static int TotalPeopleOnline()
		{
			return OnlineUsers.TotalUsersOnline();
		}

		[Obsolete("Use OnlineUsers.MembersOnline().Count instead.")]
		public static int MembersOnline()
		{
			return OnlineUsers.MembersOnline().Count;
		}

		[Obsolete("Use ValvoDex.OnlineUsers.AnonMembersOnline() instead.")]
		public static int AnonMembersOnline()
		{
			return OnlineUsers.AnonMembersOnline();
		}

		[Obsolete("Use ValvoDex.OnlineUsers.NonMembersOnline() instead.")]
		public static int NonMembersOnline()
		{
			return OnlineUsers.NonMembersOnline();
		}


		/// <summary>
		/// Returns the stored total when one is present and caching is on; otherwise it loads the
		/// total from the data store.
		/// </summary>
		public static int TotalPosts()
		{
			HttpContext context = HttpContext.Current;
			// The cache is read only when ValvoDexCacheData is "true" in any letter case;
			// otherwise every call goes to the data store. A missing setting throws here.
			object cached = context.Cache["pftotalposts"];
			if (cached == null || ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() != "true")
			{
				IValvoDexData db = Data.Methods();
				int r = db.TotalPosts();
				// Absolute expiry with no sliding window: if ValvoDexCacheSeconds is 300, the
				// total is reloaded five minutes after it was stored, however often it is read.
				if (ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					context.Cache.Insert("pftotalposts", r, null, DateTime.Now.AddSeconds(Convert.ToDouble(ConfigurationSettings.AppSettings["ValvoDexCacheSeconds"])), TimeSpan.Zero);
				// The freshly loaded total is returned whether or not it could be stored.
				return r;
			}
			else
				return (int)cached;
		}

		/// <summary>
		/// Same pattern as TotalPosts, under the key "pftotaltopics". Each total needs its own key,
		/// or one method would return another's number.
		/// </summary>
		public static int TotalTopics()
		{
			HttpContext context = HttpContext.Current;
			object cached = context.Cache["pftotaltopics"];
			if (cached == null || ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() != "true")
			{
				IValvoDexData db = Data.Methods();
				int r = db.TotalTopics();
				if (ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					context.Cache.Insert("pftotaltopics", r, null, DateTime.Now.AddSeconds(Convert.ToDouble(ConfigurationSettings.AppSettings["ValvoDexCacheSeconds"])), TimeSpan.Zero);
				return r;
			}
			else
				return (int)cached;
		}

		/// <summary>
		/// Same pattern as TotalPosts, under the key "pftotalregusers".
		/// </summary>
		public static int TotalRegisteredUsers()
		{
			HttpContext context = HttpContext.Current;
			object cached = context.Cache["pftotalregusers"];
			if (cached == null || ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() != "true")
			{
				IValvoDexData db = Data.Methods();
				int r = db.TotalRegisteredUsers();
				if (ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					context.Cache.Insert("pftotalregusers", r, null, DateTime.Now.AddSeconds(Convert.ToDouble(ConfigurationSettings.AppSettings["ValvoDexCacheSeconds"])), TimeSpan.Zero);
				return r;
			}
			else
				return (int)cached;
		}

		static void DoAllStats()
		{
		}
	}
}
