namespace ValvoDex
{
	/// <summary>
	/// Untyped list of People items.
	/// </summary>
	public class PeopleCollection : System.Collections.ArrayList
	{
		public PeopleCollection()
		{
		}
	}
}
