namespace ValvoDex
{
	/// <summary>
	/// Untyped list of PrivateMessage items.
	/// </summary>
	public class PrivateMessageCollection : System.Collections.ArrayList
	{
		public PrivateMessageCollection()
		{
		}
	}
}
