/*
 * Untyped ArrayList subclass returned by the data layer as a list of categories.
 */
namespace ValvoDex
{
	public class CategoryCollection : System.Collections.ArrayList
	{
		public CategoryCollection()
		{
		}
	}
}
