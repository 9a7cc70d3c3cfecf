using System.Web;

namespace ValvoDex
{
	/// <summary>
	/// Small helpers shared by the UI controls.
	/// </summary>
	public class Utility
	{
		/// <summary>
		/// Reloads the current request's URL, so a postback's changes show as a fresh GET.
		/// </summary>
		public static void Redirect()
		{
			HttpContext.Current.Response.Redirect(HttpContext.Current.Request.Url.PathAndQuery);
		}
	}
}
