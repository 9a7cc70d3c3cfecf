/*
 * Exercises the forum's pages end to end by driving a Site client against a live database. Each
 * test seeds rows through the Db helpers or IValvoDexData, requests a Default.aspx mode, then
 * submits a form button with field values. It checks both the returned HTML and the rows read back
 * from the data layer. Tests call Get before Click, so each button press goes to the page just
 * loaded. Titles and subjects come from Db.Unique, so the text checks pick out the rows made by
 * that test.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace ValvoDex.Tests
{
	/// <summary>
	/// The views ValvoDexLoader loads by mode, through the running site.
	/// </summary>
	public class ViewTests
	{
		/// <summary>
		/// Data access used to seed rows and read results straight from the store, bypassing the
		/// pages.
		/// </summary>
		private readonly IValvoDexData data = Db.Data;

		/// <summary>
		/// Each call builds a separate Site logged in with the member's e-mail, so one test can act
		/// as two members at once.
		/// </summary>
		private Site SignedIn(int member)
		{
			Site site = new Site();
			site.LogIn(Db.Email(member));
			return site;
		}

		[Fact]
		public void A_new_member_registers_activates_logs_in_and_posts()
		{
			string name = Db.Unique("new"), email = name + "@example.test";
			Site site = new Site();
			site.Get("/Default.aspx?mode=member");
			// Click takes the button name, then alternating field names and values.
			Assert.Contains("activation code has been sent", site.Click("RegisterButton", "NewName", name, "NewEmail", email, "NewPassword", "secret"));
			Assert.True(Db.Mailed(email));
			// Finds the message sent to this address in the mail log and captures the 36-character
			// code after "Your activation code is"; the lazy match stops at the first code after
			// that To line.
			string code = Regex.Match(Db.MailLog(), "To: <" + Regex.Escape(email) + ">[\\s\\S]*?Your activation code is ([0-9a-f-]{36})").Groups[1].Value;

			site.Get("/Default.aspx?mode=member");
			// The same address in upper case is refused, so the duplicate check ignores case; the
			// name and password here are throwaway values.
			Assert.Contains("banned or already registered", site.Click("RegisterButton", "NewName", "x", "NewEmail", email.ToUpper(), "NewPassword", "x"));
			string banned = Db.Unique("ban") + "@example.test";
			// The ban is written directly to the store, and registering that address then gives
			// the same refusal as a duplicate.
			data.AddEmailBan(banned);
			Assert.Contains("banned or already registered", site.Click("RegisterButton", "NewName", "x", "NewEmail", banned, "NewPassword", "x"));

			site.Get("/Default.aspx?mode=activate");
			// A freshly generated GUID is tried first and refused; only then does the mailed code
			// activate the account.
			Assert.Contains("That activation code is not correct.", site.Click("ActivateButton", "EmailBox", email, "CodeBox", Guid.NewGuid().ToString()));
			Assert.Contains("Your account is activated.", site.Click("ActivateButton", "EmailBox", email, "CodeBox", code));

			site.Get("/Default.aspx?mode=login");
			Assert.Contains("Login incorrect.", site.Click("LoginButton", "EmailBox", email, "PasswordBox", "wrong"));
			// The successful login posts the button by its full ASP.NET naming-container name,
			// ctl00$LoginButton, not the short name used just above.
			Assert.Contains("Signed in as " + email, site.Click("ctl00$LoginButton", "EmailBox", email, "PasswordBox", "secret"));
			int forum = Db.Forum();
			site.Get("/Default.aspx?mode=topics&ForumID=" + forum);
			string title = Db.Unique("hello");
			Assert.Contains(title, site.Click("SubmitNewTopicButton", "NewTopicTitle", title, "PostBox", "my first post"));
		}

		[Fact]
		public void The_mailers_login_link_signs_in_and_the_member_edits_the_profile()
		{
			int member = Db.Member();
			// List is set to true first, so the save below is seen to clear it.
			Db.Sql("UPDATE People SET List = true WHERE PeopleID = @id", "id", member);
			People p = data.GetPeople(member);
			Site site = new Site();
			// The login link carries the member id in p and a key in c; a random key is refused,
			// while the stored AuthorizationKey signs in and lands on the profile.
			Assert.Contains("This link is not valid.", site.Get("/Default.aspx?mode=login&p=" + member + "&c=" + Guid.NewGuid()));
			Assert.Contains("Your profile", site.Get("/Default.aspx?mode=login&p=" + member + "&c=" + p.AuthorizationKey));

			// Passing null for the mailing-list box leaves it unticked, which the asserts below
			// read back as List false.
			Assert.Contains("Your profile has been saved.", site.Click("SaveButton", "EditMailingListCheckBox", null, "EditPlainTextCheckBox", "on", "EditLoc", "Porto", "EditTimeZoneDropDown", "-3.5"));
			p = data.GetPeople(member);
			Assert.False(p.List);
			Assert.True(p.PlainText);
			Assert.Equal("Porto", p.Loc);
			Assert.Equal(-3.5, p.TimeZone);
			// The password still reads "pw", so saving the profile did not overwrite it.
			Assert.Equal("pw", p.Password);
		}

		[Fact]
		public void Info_shows_the_details_a_member_allows()
		{
			int shown = Db.Member(), hidden = Db.Member();
			// One update gives both members the location Faro, but sets ShowDetail true only for
			// the shown member through the comparison PeopleID = @s.
			Db.Sql("UPDATE People SET Loc = 'Faro', ShowDetail = (PeopleID = @s) WHERE PeopleID IN (@s, @h)", "s", shown, "h", hidden);
			Site site = new Site();
			Assert.Contains("Faro", site.Get("/Default.aspx?mode=info&PeopleID=" + shown));
			// site.Html holds the last response; the ampersand appears as &amp; because the link
			// is HTML-encoded.
			Assert.Contains("mode=sendprivatemessage&amp;PeopleID=" + shown, site.Html);
			Assert.DoesNotContain("Faro", site.Get("/Default.aspx?mode=info&PeopleID=" + hidden));
			// PeopleID 0 yields the not-found message.
			Assert.Contains("Member not found.", site.Get("/Default.aspx?mode=info&PeopleID=0"));
		}

		[Fact]
		public void A_member_is_emailed_through_smtp_unless_the_details_are_hidden()
		{
			int sender = Db.Member(), to = Db.Member(), hidden = Db.Member();
			Db.Sql("UPDATE People SET ShowDetail = false WHERE PeopleID = @h", "h", hidden);
			Site site = SignedIn(sender);
			string subject = Db.Unique("mail");
			site.Get("/Default.aspx?mode=email&PeopleID=" + to);
			Assert.Contains("Your e-mail has been sent.", site.Click("SendButton", "SubjectBox", subject, "BodyBox", "hi there"));
			// Both the subject and the To header are searched for in the mail log.
			Assert.True(Db.Mailed("Subject: " + subject));
			Assert.True(Db.Mailed("To: <" + Db.Email(to) + ">"));
			Assert.Contains("This member does not take e-mail.", site.Get("/Default.aspx?mode=email&PeopleID=" + hidden));
		}

		[Fact]
		public void A_private_message_is_sent_and_answered()
		{
			int sender = Db.Member(), to = Db.Member();
			string subject = Db.Unique("pm");
			Site site = SignedIn(sender);
			site.Get("/Default.aspx?mode=sendprivatemessage&PeopleID=" + to);
			// A body of a single space is refused, so whitespace alone counts as blank.
			Assert.Contains("must not be blank", site.Click("SendButton", "SubjectBox", subject, "BodyBox", " "));
			site.Click("SendButton", "SubjectBox", subject, "BodyBox", "[b]hello[/b]");
			Assert.Contains(subject, site.Html);
			// The newest message is first in the recipient's list, and its forum code is stored as
			// HTML.
			PrivateMessage message = (PrivateMessage)data.GetPrivateMessages(to)[0];
			Assert.Equal("<b>hello</b>", message.FullText);

			Site reader = SignedIn(to);
			// Opening a received message by privatemessageid prefills a reply whose subject starts
			// with "Re: ".
			Assert.Contains("Re: " + subject, reader.Get("/Default.aspx?mode=sendprivatemessage&privatemessageid=" + message.PrivateMessageID));
			// Clicking with no fields sends the prefilled reply back to the original sender.
			reader.Click("SendButton");
			Assert.Equal("Re: " + subject, ((PrivateMessage)data.GetPrivateMessages(sender)[0]).Subject);
			// The sender opening that same message id gets the not-found message, because only the
			// recipient can answer it.
			Assert.Contains("Member not found.", site.Get("/Default.aspx?mode=sendprivatemessage&privatemessageid=" + message.PrivateMessageID));
		}

		[Fact]
		public void A_member_edits_an_own_post_but_no_one_elses()
		{
			int member = Db.Member();
			int topic = Db.Topic(Db.Forum(), DateTime.UtcNow);
			int own = data.CreateNewPost(topic, DateTime.UtcNow, "", "m", member, "<b>old</b> text", false, true);
			int other = data.CreateNewPost(topic, DateTime.UtcNow, "", "o", Db.Member(), "theirs", false, false);
			Site site = SignedIn(member);
			// The stored HTML is turned back into forum code for editing.
			Assert.Contains("[b]old[/b] text", site.Get("/Default.aspx?mode=edit&PostID=" + own));
			// The saved forum code is shown as HTML and stored as HTML.
			Assert.Contains("new <i>text</i>", site.Click("SaveButton", "PostBox", "new [i]text[/i]"));
			Assert.Equal("new <i>text</i>", data.GetPost(own).FullText);
			Assert.Contains("You may only edit your own posts.", site.Get("/Default.aspx?mode=edit&PostID=" + other));
			// No SaveButton appears, so no edit form is offered for someone else's post.
			Assert.DoesNotContain("SaveButton", site.Html);
		}

		[Fact]
		public void Member_posts_list_the_topics_a_member_posted_in()
		{
			int member = Db.Member();
			string title = Db.Unique("mine");
			int topic = Db.Topic(Db.Forum(), DateTime.UtcNow, title);
			data.CreateNewPost(topic, DateTime.UtcNow, "", "m", member, "x", false, true);
			// Uses a fresh Site that is not logged in, so this listing does not need a login.
			Assert.Contains(title, new Site().Get("/Default.aspx?mode=memberposts&PeopleID=" + member));
		}

		[Fact]
		public void Subscriptions_and_favourites_list_the_members_topics()
		{
			int member = Db.Member();
			string subscribed = Db.Unique("sub"), favourite = Db.Unique("fav");
			data.AddNotification(Db.Topic(Db.Forum(), DateTime.UtcNow, subscribed), member);
			data.AddFavorite(Db.Topic(Db.Forum(), DateTime.UtcNow, favourite), member);
			Site site = SignedIn(member);
			Assert.Contains(subscribed, site.Get("/Default.aspx?mode=notify"));
			// Each list shows only its own kind of topic.
			Assert.DoesNotContain(favourite, site.Html);
			Assert.Contains(favourite, site.Get("/Default.aspx?mode=favorites"));
			Assert.DoesNotContain(subscribed, site.Html);
		}

		[Fact]
		public void Search_finds_topics_by_term_forum_and_type_and_refuses_a_blank_term()
		{
			string word = Db.Unique("word");
			int forum = Db.Forum(), other = Db.Forum();
			Db.Topic(forum, DateTime.UtcNow, word + " alpha");
			Db.Topic(other, DateTime.UtcNow, word + " beta");
			Site site = new Site();
			site.Get("/Default.aspx?mode=search");
			Assert.Contains("Please enter a search term.", site.Click("SearchButton", "SearchTermBox", " "));
			// Picking a forum limits the results to topics in that forum.
			string html = site.Click("SearchButton", "SearchTermBox", word, "SearchForumDropDown", forum.ToString());
			Assert.Contains(word + " alpha", html);
			Assert.DoesNotContain(word + " beta", html);
			// Forum "0" searches all forums, and ExactPhrase needs the whole phrase, so the alpha
			// topic drops out even though it contains the word.
			html = site.Click("SearchButton", "SearchTermBox", word + " beta", "SearchForumDropDown", "0", "SearchTypeDropDown", "ExactPhrase");
			Assert.Contains(word + " beta", html);
			Assert.DoesNotContain(word + " alpha", html);
		}
	}
}
