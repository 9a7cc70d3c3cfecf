/*
 * Emoticon record backed by the data layer, with the full list served from the cache entry
 * "pfemoticons" when caching is on. Create, Update and Delete each remove that entry after
 * writing, so the next GetEmoticons call reloads the list with the change. The ID constructor
 * reads a single row directly.
 */
using System;
using System.Web;

namespace ValvoDex
{
	public class Emoticon
	{
		private int _EmoticonID;
		private string _TextVersion;
		private string _ImageFileName;

		public Emoticon()
		{
			_EmoticonID = 0;
			_TextVersion = "";
			_ImageFileName = "";
		}

		public Emoticon(int EmoticonID)
		{
			IValvoDexData data = Data.Methods();
			Emoticon emoticon = data.GetEmoticon(EmoticonID);
			_EmoticonID = emoticon.EmoticonID;
			_TextVersion = emoticon.TextVersion;
			_ImageFileName = emoticon.ImageFileName;
		}

		public int Create()
		{
			IValvoDexData data = Data.Methods();
			// The cache is cleared after the write, not before, so a load running in between can't
			// cache the list without the change.
			_EmoticonID = data.CreateNewEmoticon(_TextVersion, ImageFileName);
			HttpContext context = HttpContext.Current;
			if (context.Cache["pfemoticons"] != null)
				context.Cache.Remove("pfemoticons");
			return _EmoticonID;
		}

		public bool Update()
		{
			IValvoDexData data = Data.Methods();
			bool updated = data.UpdateEmoticon(_EmoticonID, _TextVersion, _ImageFileName);
			HttpContext context = HttpContext.Current;
			if (context.Cache["pfemoticons"] != null)
				context.Cache.Remove("pfemoticons");
			return updated;
		}

		public void Delete()
		{
			IValvoDexData data = Data.Methods();
			data.DeleteEmoticon(_EmoticonID);
			HttpContext context = HttpContext.Current;
			if (context.Cache["pfemoticons"] != null)
				context.Cache.Remove("pfemoticons");
		}

		public int EmoticonID
		{
			get
			{
				return _EmoticonID;
			}
			set
			{
				_EmoticonID = value;
			}
		}

		public string TextVersion
		{
			get
			{
				return _TextVersion;
			}
			set
			{
				_TextVersion = value;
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

		public static EmoticonCollection GetEmoticons()
		{
			HttpContext context = HttpContext.Current;

			object cached = context.Cache["pfemoticons"];
			// The cached list is used only when present and ValvoDexCacheData is "true" in any
			// letter case.
			if (cached == null || System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() != "true")
			{
				IValvoDexData data = Data.Methods();
				EmoticonCollection collection = data.GetEmoticons();
				// Absolute expiry of ValvoDexCacheSeconds from now; a zero TimeSpan means no
				// sliding expiry.
				if (System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheData"].ToLower() == "true")
					context.Cache.Insert("pfemoticons",collection,null,System.DateTime.Now.AddSeconds(Convert.ToDouble(System.Configuration.ConfigurationSettings.AppSettings["ValvoDexCacheSeconds"])),TimeSpan.Zero);
				// While cached, the same collection object is returned to each caller, so a caller
				// that changes it changes the shared list.
				return collection;
			}
			else
				return (EmoticonCollection)cached;
		}
	}
}
