using System;

namespace ValvoDex
{
	/// <summary>
	/// Warning points given to a person; posting stops while they meet ValvoDexPointLimit.
	/// </summary>
	public class Points
	{
		public static int GetPoints(int PeopleID, DateTime start, DateTime end)
		{
			IValvoDexData data = Data.Methods();
			return data.GetPoints(PeopleID, start, end);
		}
	}
}
