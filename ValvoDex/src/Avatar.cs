/*
 * Wraps one avatar record. The ID constructor fills the three fields from the data layer or from a
 * cached Avatar, and Create, Update and Delete write them back through Data.Methods(). Update and
 * Delete drop the cached copy first, so a later load reads fresh values. The static members pass
 * people-avatar links and lists straight to the data layer.
 */
using System;
using System.Web;

namespace ValvoDex
{
	/// <summary>
	/// Business object for one avatar image; when the ValvoDexCacheData setting is "true", loads
	/// are served from the cache under "pfavatar" plus the ID.
	/// </summary>
	public class Avatar
	{
		/// <summary>
		/// Zero until Create stores the ID the data layer returns; Update, Delete and the cache key
		/// all use it.
		/// </summary>
		private int _AvatarID;
		private bool _Approved;
		private string _ImageFileName;
		
		public Avatar()
		{
			_AvatarID = 0;
			_ImageFileName = "";
		}

		public Avatar(int AvatarID)
		{
			HttpContext context = HttpContext.Current;

			// Reads from the data layer when there is no cached copy or caching is off; a missing
			// ValvoDexCacheData setting throws here.
			object cached = context.Cache["pfavatar" + AvatarID.ToString()];
			if (cached == null || System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() != "true")
			{
				IValvoDexData data = Data.Methods();
				// Copies field by field rather than keeping the returned object, since a
				// constructor can't replace this.
				Avatar avatar = data.GetAvatar(AvatarID);
				_AvatarID = avatar.AvatarID;
				_Approved = avatar.Approved;
				_ImageFileName = avatar.ImageFileName;
			}
			else
			{
				Avatar cachedavatar = (Avatar)cached;
				_AvatarID = cachedavatar.AvatarID;
				_Approved = cachedavatar.Approved;
				_ImageFileName = cachedavatar.ImageFileName;
			}
		}

		/// <summary>
		/// The key is "pfavatar" plus the ID, so avatar 42 maps to "pfavatar42", the same key the
		/// ID constructor reads.
		/// </summary>
		private void RemoveCache()
		{
			if (HttpContext.Current.Cache["pfavatar" + _AvatarID.ToString()] != null)
				HttpContext.Current.Cache.Remove("pfavatar" + _AvatarID.ToString());
		}

		public int Create()
		{
			IValvoDexData data = Data.Methods();
			// Create leaves the cache alone; only Update and Delete clear it.
			int avatarid = data.CreateAvatar(_Approved, _ImageFileName);
			_AvatarID = avatarid;
			return avatarid;
		}

		public bool Update()
		{
			RemoveCache();
			IValvoDexData data = Data.Methods();
			return data.UpdateAvatar(_AvatarID, _Approved, _ImageFileName);
		}

		public void Delete()
		{
			RemoveCache();
			IValvoDexData data = Data.Methods();
			data.DeleteAvatar(_AvatarID);
		}

		public int AvatarID
		{
			get
			{
				return _AvatarID;
			}
			set
			{
				_AvatarID = value;
			}
		}

		public bool Approved
		{
			get
			{
				return _Approved;
			}
			set
			{
				_Approved = value;
			}
		}

		public string ImageFileName
		{
			get
			{
				return _ImageFileName;
			}
			set
			{
				_ImageFileName = value;
			}
		}

		public static AvatarCollection GetPeopleAvatars(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetPeopleAvatars(PeopleID);
		}

		public static AvatarCollection GetUnapprovedAvatars()
		{
			IValvoDexData data = Data.Methods();
			return data.GetUnapprovedAvatars();
		}

		/// <summary>
		/// Links an existing person and avatar; no Avatar object or cache entry is involved.
		/// </summary>
		public static void CreatePeopleAvatar(int PeopleID, int AvatarID)
		{
			IValvoDexData data = Data.Methods();
			data.CreatePeopleAvatar(PeopleID, AvatarID);
		}

		public static void DeletePeopleAvatar(int PeopleID, int AvatarID)
		{
			IValvoDexData data = Data.Methods();
			data.DeletePeopleAvatar(PeopleID, AvatarID);
		}
	}
}
