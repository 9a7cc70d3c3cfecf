/*
 * Untyped ArrayList subclass returned by the data layer as a list of emoticons.
 */
namespace ValvoDex
{
	public class EmoticonCollection : System.Collections.ArrayList
	{
		public EmoticonCollection()
		{
		}
	}
}
