using System.Collections;

namespace ValvoDex
{
	/// <summary>
	/// Application-wide lookup tables, built once by their first user.
	/// </summary>
	public class Hashtables
	{
		private static Hashtable _FeatureAdminHashTable;

		public static Hashtable FeatureAdminHashTable
		{
			get
			{
				return _FeatureAdminHashTable;
			}
			set
			{
				_FeatureAdminHashTable = value;
			}
		}
	}
}
