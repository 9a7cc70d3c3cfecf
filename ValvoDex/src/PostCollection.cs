namespace ValvoDex
{
	/// <summary>
	/// Untyped list of Post items.
	/// </summary>
	public class PostCollection : System.Collections.ArrayList
	{
		public PostCollection()
		{
		}
	}
}
