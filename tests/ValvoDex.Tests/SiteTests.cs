/*
 * Exercises the site end to end: each test sets up rows through the shared IValvoDexData object
 * and the Db helpers, drives pages with a Site client that keeps cookies and the last page's HTML,
 * then checks both the returned markup and the stored data. A Site has to Get a page before it can
 * Click, because Click reads the form action, hidden fields and control names from the HTML of the
 * last response. Tests make their own forums, members and topics and scope list assertions to
 * those forums, so other rows in the database do not change the counts they expect.
 */
using System;
using System.Linq;
using Xunit;

namespace ValvoDex.Tests
{
	/// <summary>
	/// The site's jobs through its own pages, over HTTP, as a browser runs them.
	/// </summary>
	public class SiteTests
	{
		/// <summary>
		/// Read from Db.Data each time xUnit constructs this class, which it does for every test.
		/// </summary>
		private readonly IValvoDexData data = Db.Data;

		/// <summary>
		/// Creates a topic through Db.Topic and adds its first post at the same time under the name
		/// starter with person id 0 and text first post; the thread test relies on that name and
		/// text when it checks the quote.
		/// </summary>
		private int NewTopic(int forum, DateTime time, string title = null)
		{
			int topic = Db.Topic(forum, time, title);
			data.CreateNewPost(topic, time, "", "starter", 0, "first post", false, true);
			return topic;
		}

		[Fact]
		public void Home_lists_categories_in_order_with_the_open_forums_the_visitor_may_read()
		{
			string cat = Db.Unique("cat"), open = Db.Unique("open"), off = Db.Unique("off"), secret = Db.Unique("secret"), loose = Db.Unique("loose");
			int catID = data.CreateNewCategory(cat, -1000);
			data.CreateNewForum(open, "", true, catID, DateTime.UtcNow, "", false, 0);
			data.CreateNewForum(off, "", false, catID, DateTime.UtcNow, "", false, 0);
			// This forum is open but given a private role, so an anonymous visitor must not see it
			// on the home page.
			data.AddForumPrivateRole(data.CreateNewForum(secret, "", true, catID, DateTime.UtcNow, "", false, 0), data.GetRoleID("Moderator"));
			// Passing 0 where the other forums pass catID keeps this forum out of the new
			// category; the first assertion expects it after the category's forums.
			data.CreateNewForum(loose, "", true, 0, DateTime.UtcNow, "", false, 0);

			string html = new Site().Get("/");
			// IndexOf(cat) > 0 also proves the category is present, since a missing name gives -1
			// and would pass the ordering checks.
			Assert.True(html.IndexOf(cat) < html.IndexOf(open) && html.IndexOf(open) < html.IndexOf(loose) && html.IndexOf(cat) > 0);
			Assert.DoesNotContain(off, html);
			Assert.DoesNotContain(secret, html);
			Assert.Matches(@"\d+ topics, \d+ posts, \d+ members\.", html);
			Assert.Matches(@"\d+ online: \d+ guests", html);
		}

		[Fact]
		public void Log_in_shows_new_messages_and_log_out_ends_it()
		{
			int id = Db.Member();
			// The member sends the message to themselves, so the unread count shown after login is
			// expected to be exactly 1.
			Db.Sql("INSERT INTO PrivateMessages (ToPeopleID, FromPeopleID, Subject, PostTime) VALUES (@id, @id, 's', now())", "id", id);
			Site site = new Site();
			// A wrong password checks the failure message first; the same Site then logs in again,
			// since LogIn fetches the home page before posting.
			Assert.Contains("Login incorrect.", site.LogIn(Db.Email(id), "wrong"));
			string html = site.LogIn(Db.Email(id));
			Assert.Contains("Signed in as " + Db.Email(id), html);
			Assert.Contains("PrivateMessageCountLabel\">1</span>", html);
			Assert.Contains("mode=memberposts&amp;PeopleID=" + id, html);
			Assert.DoesNotContain("Signed in as", site.Click("LogoutButton"));
		}

		[Fact]
		public void A_member_starts_a_topic_and_marks_the_forum_read()
		{
			int forum = Db.Forum(), member = Db.Member();
			Site site = new Site();
			site.LogIn(Db.Email(member));
			site.Get("/Default.aspx?mode=topics&ForumID=" + forum);
			// A title of one space is enough to get the blank message.
			Assert.Contains("Your title and post must not be blank.", site.Click("SubmitNewTopicButton", "NewTopicTitle", " ", "PostBox", "text"));

			string title = Db.Unique("title");
			// The title is wrapped in HTML tags and the post in bracket markup: the topic link
			// must show the bare title and the stored FullText the converted HTML.
			string html = site.Click("SubmitNewTopicButton", "NewTopicTitle", "<b>" + title + "</b>", "PostBox", "[b]first[/b]", "NotifyCheckBox", "on");
			Assert.Contains(">" + title + "</a>", html);
			// Single() also proves the rejected blank attempt stored no topic.
			Topic topic = data.GetTopics(forum, TimeSpan.FromHours(1)).Cast<Topic>().Single();
			Assert.Equal("<b>first</b>", ((Post)data.GetPosts(topic.TopicID)[0]).FullText);
			Assert.True(data.NotificationExists(topic.TopicID, member));
			Assert.Equal(data.GetPeople(member).Name, data.GetForumRecord(forum).LastPostName);

			// MarkReadButton is looked up in the page returned by the successful post, which is
			// now site.Html.
			site.Click("MarkReadButton");
			Assert.True(data.GetForumReadTime(member, forum) > DateTime.UtcNow.AddMinutes(-5));
		}

		[Fact]
		public void Old_internet_explorer_on_windows_gets_the_rich_editor_unless_the_member_wants_plain_text()
		{
			int forum = Db.Forum(), member = Db.Member();
			// With this user agent the page renders PostBox as a hidden input plus an iframe
			// editor instead of a textarea.
			Site site = new Site("Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0)");
			site.LogIn(Db.Email(member));
			string html = site.Get("/Default.aspx?mode=topics&ForumID=" + forum);
			Assert.Contains("<INPUT type=\"hidden\" name=\"" + site.Name("PostBox") + "\"", html);
			Assert.Contains("<iframe name=\"" + site.Name("PostBox") + "_editbox\"", html);
			Assert.DoesNotContain("<TEXTAREA", html);

			// The posted HTML is cleaned before storing: the event attribute and script are
			// dropped and the quote markup becomes a blockquote.
			site.Click("SubmitNewTopicButton", "NewTopicTitle", Db.Unique("rich"), "PostBox", "<b onclick=\"x()\">Rich</b> [quote]said[/quote]<script>bad()</script>");
			Topic topic = data.GetTopics(forum, TimeSpan.FromHours(1)).Cast<Topic>().Single();
			Assert.Equal("<b>Rich</b> <blockquote class=\"quote\">said</blockquote>", ((Post)data.GetPosts(topic.TopicID)[0]).FullText);

			// Setting PlainText in the database is enough; the next Get for the same agent shows a
			// textarea and no CRT_ markup.
			Db.Sql("UPDATE People SET PlainText = true WHERE PeopleID = @id", "id", member);
			Assert.Contains("<TEXTAREA", site.Get("/Default.aspx?mode=topics&ForumID=" + forum));
			Assert.DoesNotContain("CRT_", site.Html);
		}

		[Fact]
		public void Topic_gates_keep_members_from_posting_where_they_may_not()
		{
			int member = Db.Member();
			Site site = new Site();
			site.LogIn(Db.Email(member));
			int archived = Db.Forum(true), privateForum = Db.Forum(), postRole = Db.Forum(), open = Db.Forum();
			data.AddForumPrivateRole(privateForum, data.GetRoleID("Moderator"));
			data.AddForumPostRole(postRole, data.GetRoleID("Moderator"));
			Assert.Contains("This forum is archived.", site.Get("/Default.aspx?mode=topics&ForumID=" + archived));
			Assert.Contains("This forum is private.", site.Get("/Default.aspx?mode=topics&ForumID=" + privateForum));
			Assert.Contains("You are not authorized to post in this forum.", site.Get("/Default.aspx?mode=topics&ForumID=" + postRole));
			Assert.Contains("SubmitNewTopicButton", site.Get("/Default.aspx?mode=topics&ForumID=" + open));

			// One post by the member within the last day plus a quota of one post per day puts the
			// member at the limit, so the new topic is refused and only the topic from NewTopic
			// remains.
			data.CreateNewPost(NewTopic(open, DateTime.UtcNow), DateTime.UtcNow, "", "m", member, "x", false, false);
			Db.Sql("UPDATE People SET QuotaPosts = 1, QuotaDays = 1 WHERE PeopleID = @id", "id", member);
			site.Click("SubmitNewTopicButton", "NewTopicTitle", "over quota", "PostBox", "text");
			Assert.Single(data.GetTopics(open, TimeSpan.FromHours(1)));
			Assert.Contains("You have exceeded your post quota of 1 posts in 1 days.", site.Get("/Default.aspx?mode=topics&ForumID=" + open));
			// Clearing the quota and MemberApprove swaps the gate: the page shows the activation
			// message and no submit button.
			Db.Sql("UPDATE People SET QuotaPosts = 0, MemberApprove = false WHERE PeopleID = @id", "id", member);
			Assert.Contains("Your account has not yet been activated.", site.Get("/Default.aspx?mode=topics&ForumID=" + open));
			Assert.DoesNotContain("SubmitNewTopicButton", site.Html);
		}

		[Fact]
		public void A_reply_moves_the_last_post_and_mails_the_subscribers()
		{
			int forum = Db.Forum(), member = Db.Member(), subscriber = Db.Member();
			// The topic is an hour old, so the reply becomes the newest post of both the topic and
			// the forum.
			int topic = NewTopic(forum, DateTime.UtcNow.AddHours(-1));
			data.AddNotification(topic, subscriber);
			Site site = new Site();
			site.LogIn(Db.Email(member));
			site.Get("/Default.aspx?mode=thread&TopicID=" + topic);
			// An empty reply gives the blank message and stores nothing, which the Replies count
			// of 1 below relies on.
			Assert.Contains("Your reply must not be blank.", site.Click("SubmitReplyButton", "PostBox", ""));

			// Passing null removes FavoriteCheckBox from the posted form, as a browser does for an
			// unchecked box.
			string html = site.Click("SubmitReplyButton", "PostBox", "hello [i]there[/i]", "FavoriteCheckBox", null);
			Assert.Contains("hello <i>there</i>", html);
			Assert.Contains("mode=sendprivatemessage&amp;PeopleID=" + member, html);
			string name = data.GetPeople(member).Name;
			Assert.Equal(1, data.GetTopic(topic).Replies);
			Assert.Equal(name, data.GetTopic(topic).LastPostName);
			Assert.Equal(name, data.GetForumRecord(forum).LastPostName);
			Assert.True(Db.Mailed(Db.Email(subscriber)));

			Db.Sql("UPDATE Topics SET Closed = true WHERE TopicID = @id", "id", topic);
			// Closing the topic in the database and posting again from the stored page shows the
			// closed message instead.
			Assert.Contains("This topic has been closed.", site.Click("SubmitReplyButton", "PostBox", "again"));
		}

		[Fact]
		public void A_thread_quotes_pages_counts_views_and_keeps_subscriptions_and_favourites()
		{
			int forum = Db.Forum(), member = Db.Member();
			int older = NewTopic(forum, DateTime.UtcNow.AddHours(-2)), topic = NewTopic(forum, DateTime.UtcNow.AddHours(-1));
			int quoted = ((Post)data.GetPosts(topic)[0]).PostID;
			// Ten replies at one-minute steps after the topic's start make eleven posts; the first
			// page lacks reply 9 and links to page=2, where it appears.
			for (int i = 0; i < 10; i++)
				data.CreateNewPost(topic, DateTime.UtcNow.AddMinutes(-50 + i), "", "r" + i, 0, "reply " + i, false, false);
			Site site = new Site();
			site.LogIn(Db.Email(member));
			int views = data.GetTopic(topic).Views;
			// The quote parameter fills the reply box with the quoted post's author and text
			// inside quote markup, split by CRLF.
			string html = site.Get("/Default.aspx?mode=thread&TopicID=" + topic + "&quote=" + quoted);
			Assert.Contains("[quote][i]starter said:[/i]\r\nfirst post[/quote]", html);
			Assert.DoesNotContain("reply 9", html);
			Assert.Contains("page=2", html);
			Assert.Contains("reply 9", site.Get("/Default.aspx?mode=thread&TopicID=" + topic + "&page=2"));
			// The two thread page loads add two views; the postbacks below come after this count
			// is checked.
			Assert.Equal(views + 2, data.GetTopic(topic).Views);

			// Each checkbox is both the event target and a posted field set to on, as an
			// auto-postback checkbox sends.
			site.Click("FavoriteCheckBox", "FavoriteCheckBox", "on");
			Assert.True(data.FavoriteExists(topic, member));
			site.Click("NotifyNonContributeCheckBox", "NotifyNonContributeCheckBox", "on");
			Assert.True(data.NotificationExists(topic, member));
			// The next older topic is the one created an hour earlier, and the redirected address
			// is kept in site.Url.
			site.Click("NextOldTopButton");
			Assert.EndsWith("TopicID=" + older, site.Url.Query);
		}

		[Fact]
		public void Moderators_close_pin_move_and_delete_topics()
		{
			int forum = Db.Forum(), target = Db.Forum();
			int stays = NewTopic(forum, DateTime.UtcNow.AddHours(-3)), topic = NewTopic(forum, DateTime.UtcNow);
			data.UpdateForum(forum, data.GetForumRecord(forum).Title, "", true, 0, DateTime.UtcNow, "mover", false, 0);
			Site admin = Db.Admin();
			admin.Get("/Default.aspx?mode=thread&TopicID=" + topic);
			// Each click posts from the page the previous click returned, so close and pin are
			// applied in turn and the page then offers Open.
			admin.Click("OpenCloseButton");
			admin.Click("PinButton");
			Assert.True(data.GetTopic(topic).Closed && data.GetTopic(topic).Pinned);
			Assert.Contains(">Open</a>", admin.Html);

			admin.Click("UpdateTopicButton", "ModeratorTitle", "renamed", "ModeratorForum", target.ToString());
			Assert.Equal("renamed", data.GetTopic(topic).Title);
			Assert.Equal(target, data.GetTopic(topic).ForumID);
			// The source forum keeps only the stays topic and its LastPostName must now read
			// poster.
			Assert.Equal("poster", data.GetForumRecord(forum).LastPostName);

			admin.Click("DeleteButton");
			// GetTopic on a deleted id returns a record with TopicID 0, while the other topic is
			// untouched and the admin lands on the topic list.
			Assert.Equal(0, data.GetTopic(topic).TopicID);
			Assert.Contains("mode=topics", admin.Url.ToString());
			Assert.Equal(stays, data.GetTopic(stays).TopicID);
		}

		[Fact]
		public void Recent_lists_topics_in_the_span_from_readable_forums()
		{
			int forum = Db.Forum(), privateForum = Db.Forum();
			data.AddForumPrivateRole(privateForum, data.GetRoleID("Moderator"));
			string fresh = Db.Unique("fresh"), old = Db.Unique("old"), hidden = Db.Unique("hidden");
			// Fresh is dated a minute ahead and old three days back, so with timespan=1 only fresh
			// shows; hidden is recent but in a private forum.
			Db.Topic(forum, DateTime.UtcNow.AddMinutes(1), fresh);
			Db.Topic(forum, DateTime.UtcNow.AddDays(-3), old);
			Db.Topic(privateForum, DateTime.UtcNow.AddHours(-1), hidden);
			string html = new Site().Get("/Default.aspx?mode=recent&timespan=1");
			Assert.Contains(fresh, html);
			Assert.DoesNotContain(old, html);
			Assert.DoesNotContain(hidden, html);
		}

		[Fact]
		public void Private_messages_are_read_and_deleted_from_the_inbox()
		{
			int member = Db.Member(), sender = Db.Member();
			string subject = Db.Unique("subject");
			// Db.Sql returns the id from RETURNING, cast here to int.
			int message = (int)Db.Sql("INSERT INTO PrivateMessages (ToPeopleID, FromPeopleID, Subject, PostTime, FullText) VALUES (@to, @from, @s, now(), 'body text') RETURNING PrivateMessageID",
				"to", member, "from", sender, "s", subject);
			Site site = new Site();
			site.LogIn(Db.Email(member));
			Assert.Contains(subject, site.Get("/Default.aspx?mode=privatemessages&box=inbox"));
			Assert.Contains("body text", site.Get("/Default.aspx?mode=privatemessages&message=" + message));
			Assert.True(data.GetPrivateMessage(message).IsRead);
			Assert.Contains("privatemessageid=" + message, site.Html);
			Site other = new Site();
			other.LogIn(Db.Email(Db.Member()));
			// Another member cannot open the message, and pressing DeleteButton on that page
			// leaves it undeleted.
			Assert.Contains("Message not found.", other.Get("/Default.aspx?mode=privatemessages&message=" + message));
			other.Click("DeleteButton");
			Assert.False(data.GetPrivateMessage(message).Deleted);

			site.Click("DeleteButton");
			Assert.True(data.GetPrivateMessage(message).Deleted);
			// After deleting, the inbox page no longer lists the subject while the deleted box
			// does.
			Assert.DoesNotContain(subject, site.Html);
			Assert.Contains(subject, site.Get("/Default.aspx?mode=privatemessages&box=deleted"));
		}

		[Fact]
		public void The_module_gives_roles_tracks_sessions_and_clears_idle_ones()
		{
			Site visitor = new Site();
			visitor.Get("/Default.aspx");
			// An anonymous visitor asking for the admin page gets the login page, not the task
			// list an admin sees.
			Assert.Contains("Log in", visitor.Get("/AdminEvents.aspx"));
			Assert.DoesNotContain("Choose a task", visitor.Html);
			Assert.Contains("Choose a task", Db.Admin().Get("/AdminEvents.aspx"));

			Guid idle = Guid.NewGuid();
			// A session last active two hours ago is added; the loop polls once a second for up to
			// 75 seconds until the site removes it.
			data.AddOnlineUser(idle, DateTime.UtcNow.AddHours(-2), new People());
			// The visitor's pfsession cookie is the SessionID of exactly one OnlineUsers row.
			Assert.Equal(1L, Db.Sql("SELECT count(*) FROM OnlineUsers WHERE SessionID = @s", "s", Guid.Parse(visitor.Cookie("pfsession"))));
			for (int i = 0; i < 75 && (long)Db.Sql("SELECT count(*) FROM OnlineUsers WHERE SessionID = @s", "s", idle) > 0; i++)
				System.Threading.Thread.Sleep(1000);
			Assert.Equal(0L, Db.Sql("SELECT count(*) FROM OnlineUsers WHERE SessionID = @s", "s", idle));
		}
	}
}
