/*
 * Untyped ArrayList subclass that the data layer returns as a list of avatars.
 */
namespace ValvoDex
{
	public class AvatarCollection : System.Collections.ArrayList
	{
		public AvatarCollection()
		{
		}
	}
}
