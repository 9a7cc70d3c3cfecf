/*
 * Marks, unmarks or checks one topic as a favorite of one person; every call goes straight to the
 * data layer.
 */
namespace ValvoDex
{
	public class Favorites
	{
		private int _PeopleID;
		private int _TopicID;

		public Favorites(int PeopleID, int TopicID)
		{
			_PeopleID = PeopleID;
			_TopicID = TopicID;
		}

		public int PeopleID
		{
			get
			{
				return _PeopleID;
			}
			set
			{
				_PeopleID = value;
			}
		}

		public int TopicID
		{
			get
			{
				return _TopicID;
			}
			set
			{
				_TopicID = value;
			}
		}

		public void Create()
		{
			IValvoDexData data = Data.Methods();
			// The data calls take the topic first and the person second, the reverse of the
			// constructor.
			data.AddFavorite(_TopicID, _PeopleID);
		}

		public void Delete()
		{
			IValvoDexData data = Data.Methods();
			data.DeleteFavorite(_TopicID, _PeopleID);
		}

		public bool Exists()
		{
			IValvoDexData data = Data.Methods();
			return data.FavoriteExists(_TopicID, _PeopleID);
		}
	}
}
