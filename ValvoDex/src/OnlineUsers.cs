/*
 * Each method wraps one data-layer call for the online-session table. Add hands back a fresh GUID
 * that Module stores in the "pfsession" cookie and later passes to Update. Expiry clearing works
 * from a cutoff of the current UTC time minus ValvoDexSessionLength minutes. The four count
 * methods check HttpContext.Current.Cache first and go to the data layer only on a miss.
 */
using System;
using System.Configuration;
using System.Web;

namespace ValvoDex
{
	/// <summary>
	/// Static access to the online-session table and its short-lived counts.
	/// </summary>
	public class OnlineUsers
	{
		public static System.Guid Add(People people)
		{
			// A new GUID is made on every call and returned, so the caller owns the only copy of
			// the session key.
			System.Guid guid = System.Guid.NewGuid();
			IValvoDexData data = Data.Methods();
			data.AddOnlineUser(guid, System.DateTime.UtcNow, people);
			return guid;
		}

		public static bool Update(System.Guid guid)
		{
			IValvoDexData data = Data.Methods();
			// A false result is what makes Module start a new session and set a new cookie.
			return data.UpdateOnlineUser(guid);
		}

		public static void Remove(People people)
		{
			IValvoDexData data = Data.Methods();
			data.RemoveOnlineUser(people);
		}

		public static void Remove(System.Guid guid)
		{
			IValvoDexData data = Data.Methods();
			data.RemoveOnlineUser(guid);
		}

		public static bool IsOnline(People people)
		{
			IValvoDexData data = Data.Methods();
			return data.IsOnline(people);
		}

		public static void ClearAllSessions()
		{
			IValvoDexData data = Data.Methods();
			data.ClearAllSessions();
		}

		public static void ClearExpiredSessions()
		{
			IValvoDexData data = Data.Methods();
			// Sessions idle longer than ValvoDexSessionLength minutes are cleared; for example,
			// 20 means anything last seen over 20 minutes before the current UTC time.
			data.ClearExpiredSessions(System.DateTime.UtcNow.AddMinutes(-Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["ValvoDexSessionLength"])));
		}

		public static void ClearExpiredSessions(HttpContext context)
		{
			// The given context is passed to Data.Methods, for callers such as the Module timer
			// that run with no current request.
			IValvoDexData data = Data.Methods(context);
			data.ClearExpiredSessions(System.DateTime.UtcNow.AddMinutes(-Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["ValvoDexSessionLength"])));
		}

		public static int TotalUsersOnline()
		{
			HttpContext context = HttpContext.Current;

			// Counts are cached for a fixed 60 seconds, not ValvoDexCacheSeconds.
			object cached = context.Cache["pftotalpeopleon"];
			// On a miss the count is stored only when ValvoDexCacheData is "true"; with caching
			// off nothing is inserted, so every call goes to the data layer.
			if (cached == null)
			{
				IValvoDexData data = Data.Methods();
				int users = data.TotalUsersOnline();
				if (System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					context.Cache.Insert("pftotalpeopleon", users, null, System.DateTime.Now.AddSeconds(60), TimeSpan.Zero);
				return users;
			}
			else
				return (int)cached;
		}

		public static PeopleCollection MembersOnline()
		{
			HttpContext context = HttpContext.Current;

			// A hit returns the cached collection itself, so all callers within the 60 seconds
			// share one PeopleCollection instance.
			object cached = context.Cache["pfmemberson"];
			if (cached == null)
			{
				IValvoDexData data = Data.Methods();
				PeopleCollection memberson = data.MembersOnline();
				if (System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					context.Cache.Insert("pfmemberson", memberson, null, System.DateTime.Now.AddSeconds(60), TimeSpan.Zero);
				return memberson;
			}
			else
				return (PeopleCollection)cached;
		}

		public static int AnonMembersOnline()
		{
			HttpContext context = HttpContext.Current;

			// Same miss-then-cache steps as TotalUsersOnline, under its own key.
			object cached = context.Cache["pfanonon"];
			if (cached == null)
			{
				IValvoDexData data = Data.Methods();
				int anonon = data.AnonMembersOnline();
				if (System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					context.Cache.Insert("pfanonon", anonon, null, System.DateTime.Now.AddSeconds(60), TimeSpan.Zero);
				return anonon;
			}
			else
				return (int)cached;
		}

		public static int NonMembersOnline()
		{
			HttpContext context = HttpContext.Current;

			// Unlike the other counts, a miss here never reads the ValvoDexCacheData setting.
			object cached = context.Cache["pfnonmemberson"];
			if (cached == null)
			{
				IValvoDexData data = Data.Methods();
				int nonmemberson = data.NonMembersOnline();
				// This count is cached whatever ValvoDexCacheData says.
				context.Cache.Insert("pfnonmemberson", nonmemberson, null, System.DateTime.Now.AddSeconds(60), TimeSpan.Zero);
				return nonmemberson;
			}
			else
				return (int)cached;
		}
	}
}
