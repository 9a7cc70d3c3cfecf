/*
 * Declares the contract a data layer must meet to store and query avatars, categories, forums,
 * topics, posts, people, private messages, emoticons, favorites, notifications, friends, online
 * sessions, roles and board totals. Only signatures are given, so call order, failure handling and
 * what happens on unknown IDs belong to each implementation. Records are mostly addressed by
 * integer IDs, with typed collections for record lists and ArrayList or DataTable for role and
 * e-mail lists. People are reached by PeopleID in most members but by Email in a few, and online
 * users by a Guid session ID or a People object.
 */
using System;
using System.Collections;
using System.Data;
using ValvoDex.InternalData;

namespace ValvoDex
{
	/// <summary>
	/// The pluggable data layer that every business class reaches through Data.Methods(). Times
	/// are UTC; lists of role names and e-mail addresses are ArrayLists of strings.
	/// </summary>
	public interface IValvoDexData
	{
		// Avatars
		Avatar GetAvatar(int AvatarID);
		/// <summary>
		/// Create members here return an int and Update members a bool; the interface fixes only
		/// the types, not what the values mean.
		/// </summary>
		int CreateAvatar(bool Approved, string ImageFileName);
		bool UpdateAvatar(int AvatarID, bool Approved, string ImageFileName);
		void DeleteAvatar(int AvatarID);
		AvatarCollection GetPeopleAvatars(int PeopleID);
		AvatarCollection GetUnapprovedAvatars();
		/// <summary>
		/// An avatar link is addressed only by the PeopleID and AvatarID pair.
		/// </summary>
		void CreatePeopleAvatar(int PeopleID, int AvatarID);
		void DeletePeopleAvatar(int PeopleID, int AvatarID);

		// Categories
		Category GetCategoryRecord(int ForumCategoryID);
		int CreateNewCategory(string Name, int ListOrder);
		bool UpdateCategory(int ForumCategoryID, string Name, int ListOrder);
		void DeleteCategory(int ForumCategoryID);
		CategoryCollection GetCategories(bool Filter);

		// Forums
		Forum GetForumRecord(int ForumID);
		/// <summary>
		/// UpdateForum repeats this whole field list after the ForumID, so a caller changing one
		/// field must still pass every current value.
		/// </summary>
		int CreateNewForum(string Title, string Des, bool OnOffStatus, int ForumCategoryID, DateTime LastPostTime, string LastPostName, bool Archive, int ListOrder);
		bool UpdateForum(int ForumID, string Title, string Des, bool OnOffStatus, int ForumCategoryID, DateTime LastPostTime, string LastPostName, bool Archive, int ListOrder);
		void DeleteForum(int ForumID);
		ForumCollection GetAllForums();
		ForumCollection GetArchivedForums();
		/// <summary>
		/// The two filter flags are separate arguments, so either filter can be applied without the
		/// other.
		/// </summary>
		ForumCollection GetForumCollection(int ForumCategoryID, bool FilterOnOffStatus, bool FilterArchive);
		ArrayList GetForumPrivateRoles(int ForumID);
		ArrayList GetForumPostRoles(int ForumID);
		DateTime GetForumReadTime(int PeopleID, int ForumID);
		void SetForumReadTime(int PeopleID, int ForumID, DateTime ReadTime);

		// Topics
		Topic GetTopic(int TopicID);
		int CreateNewTopic(int ForumID, string Title, DateTime LastPostTime, string LastPostName, bool Pinned, bool Closed);
		/// <summary>
		/// Unlike CreateNewTopic, UpdateTopic takes Replies, so the caller supplies the reply count
		/// on every update.
		/// </summary>
		bool UpdateTopic(int TopicID, int ForumID, string Title, int Replies, DateTime LastPostTime, string LastPostName, bool Pinned, bool Closed);
		void DeleteTopic(int TopicID);
		void IncrementTopicViews(int TopicID);
		Topic GetLastTopic(int ForumID);
		/// <summary>
		/// This overload selects by ForumID and a TimeSpan, while the next one pages through a
		/// Forum object.
		/// </summary>
		TopicCollection GetTopics(int ForumID, TimeSpan objTimeSpan);
		/// <summary>
		/// As an out parameter, totalPages must be assigned by every implementation before it
		/// returns.
		/// </summary>
		TopicCollection GetTopics(Forum forum, int pageIndex, int pageSize, out int totalPages);
		TopicCollection GetRecentTopics(TimeSpan objTimeSpan);
		TopicCollection GetNotifyTopics(int PeopleID);
		TopicCollection GetFavoriteTopics(int PeopleID);
		TopicCollection GetPeopleTopics(int PeopleID, TimeSpan objTimeSpan);
		/// <summary>
		/// This member and GetNextOldTopic take the same ForumID and DateTime and return an int,
		/// not a Topic.
		/// </summary>
		int GetNextNewTopic(int ForumID, DateTime LastPostTime);
		int GetNextOldTopic(int ForumID, DateTime LastPostTime);
		TopicCollection SearchTopics(string SearchTerm, int ForumID, SearchType enumSearchType);

		// Posts
		Post GetPost(int PostID);
		int CreateNewPost(int TopicID, DateTime PostTime, string IP, string Name, int PeopleID, string FullText, bool ShowSig, bool FirstInTopic);
		bool UpdatePost(int PostID, string FullText, bool ShowSig);
		PostCollection GetPosts(int TopicID);

		// People
		People GetPeople(int PeopleID);
		int GetPeopleID(string Email);
		/// <summary>
		/// People records travel as whole objects on create and update, unlike the field-by-field
		/// members of other records.
		/// </summary>
		int CreatePeople(People people);
		bool UpdatePeople(People people);
		void DeletePeople(int PeopleID);
		/// <summary>
		/// Roles are read by Email here but cleared and added by PeopleID below, so callers may
		/// need GetPeopleID to move between the two keys.
		/// </summary>
		ArrayList GetPeopleRoles(string Email);
		void DeletePeopleRoles(int PeopleID);
		void AddPeopleRole(int PeopleID, int RoleID);
		int GetPeoplePostCount(int PeopleID, DateTime Since);
		int GetPoints(int PeopleID, DateTime Start, DateTime End);
		PeopleCollection SearchPeopleByName(string Name);
		PeopleCollection SearchPeopleByEmail(string Email);
		PeopleCollection SearchPeopleByRole(string Role);
		PeopleCollection SearchPeopleByOptIn();
		PeopleCollection SearchPeopleByUnapprovedPic();
		PeopleCollection GetAllPeople();
		ArrayList GetEmailBanList();
		void AddEmailBan(string Email);
		void DeleteEmailBan(string Email);

		// Private messages
		PrivateMessage GetPrivateMessage(int PrivateMessageID);
		int CreatePrivateMessage(int ToPeopleID, int FromPeopleID, string Subject, DateTime PostTime, string FullText);
		bool UpdatePrivateMessage(int PrivateMessageID, bool IsRead, bool Deleted);
		PrivateMessageCollection GetPrivateMessages(int PeopleID);
		PrivateMessageCollection GetPrivateMessagesSent(int PeopleID);
		PrivateMessageCollection GetPrivateDeletedMessages(int PeopleID);
		int GetNewPrivateMessageCount(int PeopleID);

		// Emoticons
		Emoticon GetEmoticon(int EmoticonID);
		int CreateNewEmoticon(string TextVersion, string ImageFileName);
		bool UpdateEmoticon(int EmoticonID, string TextVersion, string ImageFileName);
		void DeleteEmoticon(int EmoticonID);
		EmoticonCollection GetEmoticons();

		// Favorites, notifications and friends
		void AddFavorite(int TopicID, int PeopleID);
		void DeleteFavorite(int TopicID, int PeopleID);
		bool FavoriteExists(int TopicID, int PeopleID);
		void AddNotification(int TopicID, int PeopleID);
		void DeleteNotification(int TopicID, int PeopleID);
		bool NotificationExists(int TopicID, int PeopleID);
		ArrayList GetNotifyEmail(int TopicID);
		void AddFriend(int PeopleID, int FriendPeopleID);
		void DeleteFriend(int PeopleID, int FriendPeopleID);
		PeopleCollection GetFriends(int PeopleID);
		PeopleCollection GetFriendsOf(int PeopleID);

		// Online users
		void AddOnlineUser(Guid SessionID, DateTime LastTime, People people);
		bool UpdateOnlineUser(Guid SessionID);
		void RemoveOnlineUser(People people);
		void RemoveOnlineUser(Guid SessionID);
		bool IsOnline(People people);
		void ClearAllSessions();
		/// <summary>
		/// The caller computes the cutoff, which is UTC like every time in this interface.
		/// </summary>
		void ClearExpiredSessions(DateTime Cutoff);
		int TotalUsersOnline();
		PeopleCollection MembersOnline();
		int AnonMembersOnline();
		int NonMembersOnline();

		// Roles
		DataTable GetAllRoles();
		int CreateNewRole(string Role);
		void DeleteRole(int RoleID);
		void DeleteRole(string Role);
		int GetRoleID(string Role);
		void AddForumPrivateRole(int ForumID, int RoleID);
		void DeleteForumPrivateRole(int ForumID, int RoleID);
		void AddForumPostRole(int ForumID, int RoleID);
		void DeleteForumPostRole(int ForumID, int RoleID);

		// Board counters
		int TotalPosts();
		int TotalTopics();
		int TotalRegisteredUsers();
	}
}
