namespace ValvoDex
{
	/// <summary>
	/// Untyped list of Topic items.
	/// </summary>
	public class TopicCollection : System.Collections.ArrayList
	{
		public TopicCollection()
		{
		}
	}
}
