/*
 * Static pass-throughs that add, remove and list friend links between people, each call resolving
 * the data layer anew.
 */
namespace ValvoDex
{
	public class Friends
	{
		public static void AddFriend(int PeopleID, int FriendPeopleID)
		{
			IValvoDexData data = Data.Methods();
			// Arguments keep their order: PeopleID first, FriendPeopleID second.
			data.AddFriend(PeopleID, FriendPeopleID);
		}

		public static void DeleteFriend(int PeopleID, int FriendPeopleID)
		{
			IValvoDexData data = Data.Methods();
			data.DeleteFriend(PeopleID, FriendPeopleID);
		}

		public static PeopleCollection GetFriends(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetFriends(PeopleID);
		}

		public static PeopleCollection GetFriendsOf(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetFriendsOf(PeopleID);
		}
	}
}
