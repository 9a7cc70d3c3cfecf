/*
 * Exercises the data module directly against PostgreSQL, covering avatars, emoticons, friends,
 * read times, forums, topics, online sessions, board counters, roles and search. Each test builds
 * its own rows through Db, and the unique names and fresh members and forums it gets there keep
 * the checks apart from rows left by other tests, so most assertions use Contains or filter by the
 * new IDs instead of comparing whole tables. Db turns off xUnit parallelization, so these tests
 * run one at a time, which the counter and session tests need because they compare or clear
 * board-wide totals.
 */
using System;
using System.Linq;
using ValvoDex.InternalData;
using Xunit;

namespace ValvoDex.Tests
{
	/// <summary>
	/// The library's calls with no screen of their own, and the rules the screens rest on,
	/// called on the data module against PostgreSQL.
	/// </summary>
	public class DataModuleTests
	{
		/// <summary>
		/// The one SqlClient held by Db, so these tests and the Db helpers they call go through the
		/// same data module instance.
		/// </summary>
		private readonly IValvoDexData data = Db.Data;

		[Fact]
		public void Avatars_are_created_updated_listed_and_deleted()
		{
			int member = Db.Member();
			// Created with the first flag false, which the next assert treats as unapproved: the
			// new ID must appear in GetUnapprovedAvatars.
			int id = data.CreateAvatar(false, "a.gif");
			data.CreatePeopleAvatar(member, id);
			Assert.Contains(data.GetUnapprovedAvatars().Cast<Avatar>(), a => a.AvatarID == id);

			// Updating with true and a new file name takes the avatar off the unapproved list,
			// while the member link made by CreatePeopleAvatar still yields exactly this one ID.
			Assert.True(data.UpdateAvatar(id, true, "b.gif"));
			Assert.Equal("b.gif", data.GetAvatar(id).ImageFileName);
			Assert.DoesNotContain(data.GetUnapprovedAvatars().Cast<Avatar>(), a => a.AvatarID == id);
			Assert.Equal(new[] {id}, data.GetPeopleAvatars(member).Cast<Avatar>().Select(a => a.AvatarID));

			data.DeletePeopleAvatar(member, id);
			Assert.Empty(data.GetPeopleAvatars(member));
			data.DeleteAvatar(id);
			// After deletion GetAvatar is still expected to return an object, an empty Avatar
			// whose AvatarID is 0.
			Assert.Equal(0, data.GetAvatar(id).AvatarID);
		}

		[Fact]
		public void Emoticons_are_created_updated_listed_and_deleted()
		{
			// Db.Unique gives ":" plus ten hex characters from a new Guid, so the lookup in
			// GetEmoticons can only match this test's row.
			string text = Db.Unique(":");
			int id = data.CreateNewEmoticon(text, "smile.gif");
			Assert.Contains(data.GetEmoticons().Cast<Emoticon>(), e => e.EmoticonID == id && e.TextVersion == text);
			Assert.True(data.UpdateEmoticon(id, text, "grin.gif"));
			Assert.Equal("grin.gif", data.GetEmoticon(id).ImageFileName);
			data.DeleteEmoticon(id);
			Assert.DoesNotContain(data.GetEmoticons().Cast<Emoticon>(), e => e.EmoticonID == id);
		}

		[Fact]
		public void Friends_go_one_way()
		{
			int a = Db.Member(), b = Db.Member();
			// AddFriend(a, b) records one direction only: a lists b, b finds a among those who
			// friended it, yet b's own friend list stays empty.
			data.AddFriend(a, b);
			Assert.Equal(new[] {b}, data.GetFriends(a).Cast<People>().Select(p => p.PeopleID));
			Assert.Equal(new[] {a}, data.GetFriendsOf(b).Cast<People>().Select(p => p.PeopleID));
			Assert.Empty(data.GetFriends(b));
			data.DeleteFriend(a, b);
			Assert.Empty(data.GetFriends(a));
		}

		[Fact]
		public void Forum_read_time_is_min_until_set_and_then_replaced()
		{
			int member = Db.Member(), forum = Db.Forum(), other = Db.Forum();
			// A member with no stored time for a forum reads back DateTime.MinValue.
			Assert.Equal(DateTime.MinValue, data.GetForumReadTime(member, forum));
			DateTime first = new DateTime(2020, 1, 2, 3, 4, 5);
			data.SetForumReadTime(member, forum, first);
			// The same time on a second forum checks that later writes to the first forum leave
			// this one untouched.
			data.SetForumReadTime(member, other, first);
			// Setting again replaces the stored time: the later value is the one read back.
			data.SetForumReadTime(member, forum, first.AddDays(1));
			Assert.Equal(first.AddDays(1), data.GetForumReadTime(member, forum));
			Assert.Equal(first, data.GetForumReadTime(member, other));
		}

		[Fact]
		public void Archived_forums_hold_only_archived_ones_and_the_filters_leave_them_out()
		{
			// Db.Forum(true) passes archive as true to CreateNewForum.
			int archived = Db.Forum(true), open = Db.Forum();
			var ids = data.GetArchivedForums().Cast<Forum>().Select(f => f.ForumID).ToList();
			Assert.Contains(archived, ids);
			Assert.DoesNotContain(open, ids);

			// Category 0 with both flags false keeps the archived forum; with both true it is
			// dropped while the open one stays. The test does not tell the two flags apart.
			var unfiltered = data.GetForumCollection(0, false, false).Cast<Forum>().Select(f => f.ForumID).ToList();
			var filtered = data.GetForumCollection(0, true, true).Cast<Forum>().Select(f => f.ForumID).ToList();
			Assert.Contains(archived, unfiltered);
			Assert.DoesNotContain(archived, filtered);
			Assert.Contains(open, filtered);
		}

		[Fact]
		public void A_forums_topics_in_a_time_span_leave_out_older_ones()
		{
			int forum = Db.Forum();
			int recent = Db.Topic(forum, DateTime.UtcNow.AddDays(-1));
			Db.Topic(forum, DateTime.UtcNow.AddDays(-10));
			// Topics one and ten days old against a five-day span leave only the one-day topic in
			// this forum; the board-wide recent list may hold other tests' topics, hence Contains.
			Assert.Equal(new[] {recent}, data.GetTopics(forum, TimeSpan.FromDays(5)).Cast<Topic>().Select(t => t.TopicID));
			Assert.Contains(data.GetRecentTopics(TimeSpan.FromDays(5)).Cast<Topic>(), t => t.TopicID == recent);
		}

		[Fact]
		public void Online_users_are_added_seen_counted_and_removed()
		{
			People member = data.GetPeople(Db.Member());
			Guid session = Guid.NewGuid(), guest = Guid.NewGuid();
			data.AddOnlineUser(session, DateTime.UtcNow, member);
			// A blank People stands for a guest session, which counts toward NonMembersOnline.
			data.AddOnlineUser(guest, DateTime.UtcNow, new People());

			Assert.True(data.IsOnline(member));
			Assert.Contains(data.MembersOnline().Cast<People>(), p => p.PeopleID == member.PeopleID);
			// Totals use >= because sessions from other tests or the running site may also be
			// present.
			Assert.True(data.NonMembersOnline() >= 1);
			Assert.True(data.TotalUsersOnline() >= 2);
			Assert.True(data.UpdateOnlineUser(session));
			// A session ID never added reports false, which is how later steps check that a
			// session is gone.
			Assert.False(data.UpdateOnlineUser(Guid.NewGuid()));

			// Removing by People drops the member's session; the guest is then removed through its
			// own People object and updating it fails.
			data.RemoveOnlineUser(member);
			Assert.False(data.IsOnline(member));
			Assert.True(data.UpdateOnlineUser(guest));
			data.RemoveOnlineUser(guest);
			Assert.False(data.UpdateOnlineUser(guest));
			// ClearAllSessions empties every session, so the total is exactly 0 afterwards.
			data.ClearAllSessions();
			Assert.Equal(0, data.TotalUsersOnline());
		}

		[Fact]
		public void Online_sessions_idle_past_the_cutoff_expire()
		{
			People member = data.GetPeople(Db.Member());
			Guid idle = Guid.NewGuid(), fresh = Guid.NewGuid();
			// The idle session is 30 minutes old and the cutoff is 20 minutes back, so it expires;
			// the fresh session at now survives.
			data.AddOnlineUser(idle, DateTime.UtcNow.AddMinutes(-30), member);
			data.AddOnlineUser(fresh, DateTime.UtcNow, new People());
			data.ClearExpiredSessions(DateTime.UtcNow.AddMinutes(-20));
			Assert.False(data.UpdateOnlineUser(idle));
			Assert.True(data.UpdateOnlineUser(fresh));
			// Expiring the member's only session also takes the member offline.
			Assert.False(data.IsOnline(member));
		}

		[Fact]
		public void Board_counters_count_posts_topics_and_members()
		{
			// Totals are read first because rows from other tests remain; each must then rise by
			// exactly one.
			int posts = data.TotalPosts(), topics = data.TotalTopics(), members = data.TotalRegisteredUsers();
			// The topic made here adds a topic but no post; the single post comes from
			// CreateNewPost next.
			int topic = Db.Topic(Db.Forum(), DateTime.UtcNow);
			data.CreateNewPost(topic, DateTime.UtcNow, "", "x", 0, "text", false, true);
			Db.Member();
			Assert.Equal(posts + 1, data.TotalPosts());
			Assert.Equal(topics + 1, data.TotalTopics());
			Assert.Equal(members + 1, data.TotalRegisteredUsers());
		}

		[Fact]
		public void Topics_page_pinned_first_then_newest()
		{
			int forum = Db.Forum();
			DateTime now = DateTime.UtcNow;
			int pinned = Db.Topic(forum, now.AddDays(-9), pinned: true);
			// One pinned topic nine days old plus four topics 1 to 4 hours old, with byAge[0] the
			// newest and byAge[3] the oldest.
			int[] byAge = Enumerable.Range(1, 4).Select(i => Db.Topic(forum, now.AddHours(-i))).ToArray();
			Forum f = data.GetForumRecord(forum);

			int pages;
			var first = data.GetTopics(f, 1, 2, out pages).Cast<Topic>().Select(t => t.TopicID);
			// Five topics at two a page give 3 pages: page 1 holds the pinned topic despite its
			// age, then the newest unpinned one, and page 3 holds only byAge[3].
			Assert.Equal(3, pages);
			Assert.Equal(new[] {pinned, byAge[0]}, first);
			Assert.Equal(new[] {byAge[3]}, data.GetTopics(f, 3, 2, out pages).Cast<Topic>().Select(t => t.TopicID));
			// A forum with no topics returns an empty list yet still reports one page.
			Assert.Empty(data.GetTopics(data.GetForumRecord(Db.Forum()), 1, 2, out pages));
			Assert.Equal(1, pages);
		}

		[Fact]
		public void Last_topic_is_the_newest_post_and_empty_when_the_forum_has_none()
		{
			int forum = Db.Forum();
			// With no topics GetLastTopic returns an empty Topic, TopicID 0.
			Assert.Equal(0, data.GetLastTopic(forum).TopicID);
			int older = Db.Topic(forum, DateTime.UtcNow.AddHours(-2));
			int newer = Db.Topic(forum, DateTime.UtcNow.AddHours(-1));
			Topic t = data.GetTopic(older);
			DateTime reply = DateTime.UtcNow;
			// A reply stamped now on the older topic gives it the newest post, so it becomes the
			// last topic with the replier's name.
			Assert.True(data.UpdateTopic(older, forum, t.Title, t.Replies + 1, reply, "replier", false, false));
			Topic last = data.GetLastTopic(forum);
			Assert.Equal(older, last.TopicID);
			Assert.Equal("replier", last.LastPostName);
			// From 90 minutes back the next newer topic is the one posted an hour ago; nothing in
			// the forum is older than three hours, so GetNextOldTopic returns 0.
			Assert.Equal(newer, data.GetNextNewTopic(forum, DateTime.UtcNow.AddMinutes(-90)));
			Assert.Equal(0, data.GetNextOldTopic(forum, DateTime.UtcNow.AddHours(-3)));
		}

		[Fact]
		public void Post_quota_counts_a_members_posts_since_a_time()
		{
			int member = Db.Member();
			int topic = Db.Topic(Db.Forum(), DateTime.UtcNow);
			data.CreateNewPost(topic, DateTime.UtcNow.AddDays(-3), "", "m", member, "old", false, true);
			data.CreateNewPost(topic, DateTime.UtcNow, "", "m", member, "new", false, false);
			// Posts three days ago and now: MinValue counts both (2), and a cutoff one day back
			// counts only the new one (1).
			Assert.Equal(2, data.GetPeoplePostCount(member, DateTime.MinValue));
			Assert.Equal(1, data.GetPeoplePostCount(member, DateTime.UtcNow.AddDays(-1)));
		}

		[Fact]
		public void Forum_private_and_post_roles_are_kept_apart_and_go_with_their_role()
		{
			int forum = Db.Forum();
			string name = Db.Unique("role");
			int role = data.CreateNewRole(name);
			Assert.Equal(role, data.GetRoleID(name));
			data.AddForumPrivateRole(forum, role);
			// Private and post roles are separate lists: the private role leaves post roles empty,
			// and deleting it leaves the post role in place.
			Assert.Equal(new[] {name}, data.GetForumPrivateRoles(forum).Cast<string>());
			Assert.Empty(data.GetForumPostRoles(forum));
			data.AddForumPostRole(forum, role);
			data.DeleteForumPrivateRole(forum, role);
			Assert.Empty(data.GetForumPrivateRoles(forum));
			Assert.Equal(new[] {name}, data.GetForumPostRoles(forum).Cast<string>());

			int member = Db.Member();
			data.AddPeopleRole(member, role);
			// Roles are looked up by email, and the upper-cased address still finds the member's
			// roles.
			Assert.Contains(name, data.GetPeopleRoles(data.GetPeople(member).Email.ToUpper()).Cast<string>());
			// Deleting the role by name also removes its post role link to the forum.
			data.DeleteRole(name);
			Assert.Empty(data.GetForumPostRoles(forum));
			// Re-creating the name and deleting it again checks that GetRoleID returns 0 for a
			// name with no role and that the member keeps no role from it.
			data.DeleteRole(data.CreateNewRole(name));
			Assert.Equal(0, data.GetRoleID(name));
			Assert.Empty(data.GetPeopleRoles(data.GetPeople(member).Email));
		}

		[Fact]
		public void Search_matches_all_words_any_word_or_the_exact_phrase()
		{
			// Unique words keep other tests' topics out of every search result.
			string alpha = Db.Unique("alpha"), beta = Db.Unique("beta"), gamma = Db.Unique("gamma");
			int forum = Db.Forum(), other = Db.Forum();
			int titled = Db.Topic(forum, DateTime.UtcNow, alpha + " " + beta);
			int posted = Db.Topic(other, DateTime.UtcNow.AddMinutes(-1));
			// alpha and beta sit in one topic's title; alpha and an upper-cased gamma sit in the
			// other topic's post, so the searches must cover post text and ignore case.
			data.CreateNewPost(posted, DateTime.UtcNow, "", "x", 0, "say " + alpha + " " + gamma.ToUpper(), false, true);

			Func<string, int, SearchType, int[]> find = (term, f, type) => data.SearchTopics(term, f, type).Cast<Topic>().Select(t => t.TopicID).ToArray();
			// AllWords ignores order: only the title holds both beta and alpha.
			Assert.Equal(new[] {titled}, find(beta + " " + alpha, 0, SearchType.AllWords));
			// AnyWord finds both topics, expected in this order.
			Assert.Equal(new[] {titled, posted}, find(beta + " " + gamma, 0, SearchType.AnyWord));
			// ExactPhrase needs the words adjacent and in order: "alpha GAMMA" in the post
			// matches, the reversed phrase does not.
			Assert.Equal(new[] {posted}, find(alpha + " " + gamma, 0, SearchType.ExactPhrase));
			Assert.Empty(find(gamma + " " + alpha, 0, SearchType.ExactPhrase));
			// A forum ID other than 0 limits the search to that forum, leaving out the post in the
			// other one.
			Assert.Equal(new[] {titled}, find(alpha, forum, SearchType.AnyWord));
			// A term of blanks only gives no results.
			Assert.Empty(find("  ", 0, SearchType.AnyWord));
		}
	}
}
