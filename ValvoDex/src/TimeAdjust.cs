using System;
using System.Web;

namespace ValvoDex
{
	/// <summary>
	/// Moves UTC times into the signed-in member's time zone; visitors see UTC.
	/// </summary>
	public class TimeAdjust
	{
		private double _Offset;

		public TimeAdjust()
		{
			_Offset = 0;
			HttpContext context = HttpContext.Current;
			if (context != null && context.User != null && context.User.Identity.IsAuthenticated)
			{
				People people = new People(context.User.Identity.Name);
				_Offset = people.TimeZone;
				if (people.DaylightSavings)
					_Offset += 1;
			}
		}

		public DateTime GetAdjustedTime(DateTime utc)
		{
			return utc.AddHours(_Offset);
		}
	}
}
