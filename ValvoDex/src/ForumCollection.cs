/*
 * Untyped ArrayList subclass returned by the data layer as a list of forums.
 */
namespace ValvoDex
{
	public class ForumCollection : System.Collections.ArrayList
	{
		public ForumCollection()
		{
		}
	}
}
