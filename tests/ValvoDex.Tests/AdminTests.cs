/*
 * Integration tests that work the admin page through a Site signed in as an Admin member: they
 * click named buttons with form values and then check the database directly through IValvoDexData.
 * Each test creates its own categories, forums, roles and members with names from Db.Unique. Open
 * reloads AdminEvents.aspx and then picks a panel from its menu, so each step starts from a fresh
 * page.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ValvoDex.Tests
{
	/// <summary>
	/// AdminEvents.aspx, driven through its panels by a member of role Admin.
	/// </summary>
	public class AdminTests
	{
		private readonly IValvoDexData data = Db.Data;
		private readonly Site admin = Db.Admin();

		private void Open(string menuButton)
		{
			admin.Get("/AdminEvents.aspx");
			admin.Click(menuButton);
		}

		/// <summary>
		/// SingleOrDefault gives 0 when no category has the name, which the delete check relies on.
		/// </summary>
		private int CategoryID(string name)
		{
			return data.GetCategories(false).Cast<Category>().Where(c => c.Name == name).Select(c => c.ForumCategoryID).SingleOrDefault();
		}

		/// <summary>
		/// Index in the listed order, -1 when the category is gone; a smaller index is shown
		/// earlier.
		/// </summary>
		private int Position(int categoryID)
		{
			return data.GetCategories(false).Cast<Category>().ToList().FindIndex(c => c.ForumCategoryID == categoryID);
		}

		/// <summary>
		/// Refreshes the mailer's status for up to ten seconds until it matches pattern.
		/// </summary>
		private void MailerStatus(string pattern)
		{
			// Up to 40 tries 250 ms apart; the sleep sits in the loop's step, so the first check
			// runs on the current page without waiting.
			for (int i = 0; i < 40 && !Regex.IsMatch(admin.Html, pattern); i++, System.Threading.Thread.Sleep(250))
				Open("MailerStatusButton");
			Assert.Matches(pattern, admin.Html);
		}

		[Fact]
		public void Categories_are_added_ordered_and_deleted()
		{
			string first = Db.Unique("cat"), second = Db.Unique("cat");
			Open("AddCategoryButton");
			Assert.Contains("Category created.", admin.Click("DoAddCategoryButton", "NewCategoryName", first));
			admin.Click("DoAddCategoryButton", "NewCategoryName", second);
			int a = CategoryID(first), b = CategoryID(second);
			// The category added later is listed ahead of the earlier one.
			Assert.True(Position(b) < Position(a));

			int before = Position(a);
			Open("OrderCategoriesButton");
			// Moving the selected category up lowers its index by exactly one.
			admin.Click("CategoryUpButton", "OrderCategoryListBox", a.ToString());
			Assert.Equal(before - 1, Position(a));

			Open("DeleteCategoryButton");
			Assert.Contains("Category deleted.", admin.Click("DoDeleteCategoryButton", "DeleteCategoryDropDown", a.ToString()));
			Assert.Equal(0, CategoryID(first));
		}

		[Fact]
		public void Forums_are_added_ordered_and_edited_in_the_grid()
		{
			string cat = Db.Unique("cat"), one = Db.Unique("forum"), two = Db.Unique("forum");
			int catID = data.CreateNewCategory(cat, 0);
			Open("AddForumButton");
			Assert.Contains("Forum created.", admin.Click("DoAddForumButton", "NewForumTitle", one, "NewForumDes", "about", "NewForumCategoryDropDown", catID.ToString()));
			admin.Click("DoAddForumButton", "NewForumTitle", two, "NewForumDes", "", "NewForumCategoryDropDown", catID.ToString());
			var forums = data.GetForumCollection(catID, false, false).Cast<Forum>().ToList();
			// As with categories, the newer forum is listed first.
			Assert.Equal(new[] {two, one}, forums.Select(f => f.Title));

			Open("OrderForumsButton");
			// Choosing the category is itself a postback, which fills the forum list box.
			admin.Click("ForumOrderCategoryDropDown", "ForumOrderCategoryDropDown", catID.ToString());
			// Moves the first-listed forum, two, below one.
			admin.Click("LinkButton2", "ForumOrderListBox", forums[0].ForumID.ToString());
			Assert.Equal(new[] {one, two}, data.GetForumCollection(catID, false, false).Cast<Forum>().Select(f => f.Title));

			Open("ForumPropertiesButton");
			admin.Click(admin.Link("Edit", ">" + one + "<"));
			// A null value leaves the OnOffStatus box unchecked, and a category of 0 takes the
			// forum out of its category; forums[1] is the forum named one.
			admin.Click(admin.Link("Update"), "Title", one + "x", "Des", "new des", "ForumCatID", "0", "OnOffStatus", null, "Archive", "on");
			Forum edited = data.GetForumRecord(forums[1].ForumID);
			Assert.Equal(one + "x", edited.Title);
			Assert.Equal("new des", edited.Des);
			Assert.Equal(0, edited.ForumCategoryID);
			Assert.False(edited.OnOffStatus);
			Assert.True(edited.Archive);
		}

		[Fact]
		public void Roles_are_added_deleted_and_given_to_forums_at_once()
		{
			string role = Db.Unique("role");
			int forum = Db.Forum(), member = Db.Member();
			Open("AddRoleButton");
			Assert.Contains("Role added.", admin.Click("DoAddRoleButton", "NewRoleTextBox", role));
			int roleID = data.GetRoleID(role);
			Assert.NotEqual(0, roleID);

			Site visitor = new Site();
			visitor.LogIn(Db.Email(member));
			string title = data.GetForumRecord(forum).Title;
			// Before it has private roles, the forum is shown to a member without the role.
			Assert.Contains(title, visitor.Get("/Default.aspx"));
			Open("ForumRolesButton");
			admin.Click("ForumRoleSelectDropDown", "ForumRoleSelectDropDown", forum.ToString());
			admin.Click("LinkButton3", "AllForumRoles", roleID.ToString());
			// The same role is added as both a private role and a posting role.
			admin.Click("LinkButton5", "AllForumRoles", roleID.ToString());
			Assert.Equal(new[] {role}, data.GetForumPrivateRoles(forum).Cast<string>());
			Assert.DoesNotContain(title, visitor.Get("/Default.aspx"));

			// Removing the private role shows the forum again but leaves the posting role in
			// place.
			admin.Click("LinkButton4", "PrivateForumRoles", role);
			Assert.Empty(data.GetForumPrivateRoles(forum));
			Assert.Contains(title, visitor.Get("/Default.aspx"));
			Assert.Equal(new[] {role}, data.GetForumPostRoles(forum).Cast<string>());
			admin.Click("LinkButton6", "PostForumRoles", role);
			Assert.Empty(data.GetForumPostRoles(forum));

			Open("DeleteRoleButton");
			Assert.Contains("Role deleted.", admin.Click("DoDeleteRoleButton", "DeleteRoleDropDown", roleID.ToString()));
			Assert.Equal(0, data.GetRoleID(role));
		}

		[Fact]
		public void Members_are_found_edited_given_roles_and_deleted()
		{
			string name = Db.Unique("member");
			int member = Db.Member(name);
			Open("EditMemberButton");
			// Part of the name, with its first three letters dropped, still finds the member.
			Assert.Contains(name, admin.Click("LinkButton7", "MemberSearchText", name.Substring(3), "SearchBy", "NameRadio"));
			admin.Click("LinkButton7", "MemberSearchText", "example.test", "SearchBy", "EmailRadio");
			Assert.Contains(name, admin.Html);

			admin.Click("LinkButton8", "MemberSearchList", member.ToString());
			Assert.Contains(Db.Email(member), admin.Html);
			// A null value unchecks the first role box and the second carries Moderator, so
			// Moderator ends up as the member's only role.
			admin.Click("SubmitEditButton", "EditLoc", "Lisbon", "EditTimeZoneDropDown", "5.5", "EditQuotaPosts", "3", "EditQuotaDays", "2",
				"EditMailingListCheckBox", "on", "EditMemberRoles$0", null, "EditMemberRoles$1", data.GetRoleID("Moderator").ToString());
			People p = data.GetPeople(member);
			Assert.Equal("Lisbon", p.Loc);
			Assert.Equal(5.5, p.TimeZone);
			Assert.Equal(3, p.QuotaPosts);
			Assert.True(p.List);
			Assert.Equal(new[] {"Moderator"}, data.GetPeopleRoles(p.Email).Cast<string>());
			Assert.Contains(name, admin.Click("LinkButton7", "MemberSearchText", "Moderator", "SearchBy", "RoleRadio"));

			admin.Click("LinkButton8", "MemberSearchList", member.ToString());
			admin.Click("DeleteMemberButton");
			// A deleted member loads as PeopleID 0.
			Assert.Equal(0, data.GetPeople(member).PeopleID);
		}

		[Fact]
		public void Email_bans_are_added_and_removed_and_photos_approved_or_rejected()
		{
			string banned = Db.Unique("ban") + "@example.test";
			Open("BanEmailButton");
			admin.Click("LinkButton9", "NewBanEmail", banned);
			Assert.Contains(banned, data.GetEmailBanList().Cast<string>());
			admin.Click("LinkButton10", "BanEmailList", banned);
			Assert.DoesNotContain(banned, data.GetEmailBanList().Cast<string>());

			string approve = Db.Unique("photo"), reject = Db.Unique("photo");
			int a = Db.Member(approve), r = Db.Member(reject);
			// Photo is set directly so both members appear on the approval panel.
			Db.Sql("UPDATE People SET Photo = true WHERE PeopleID IN (@a, @r)", "a", a, "r", r);
			Open("ApprovePicButton");
			admin.Click(admin.Link("Approve", approve));
			admin.Click(admin.Link("Reject", reject));
			Assert.True(data.GetPeople(a).PicApprove && data.GetPeople(a).Photo);
			// Rejecting clears both flags; approving sets PicApprove and keeps Photo.
			Assert.False(data.GetPeople(r).PicApprove || data.GetPeople(r).Photo);
			Assert.DoesNotContain(approve, admin.Html);
		}

		[Fact]
		public void A_mass_mailing_can_be_stopped_and_the_next_one_to_a_role_goes_out_with_the_opt_out_link()
		{
			string everyone = Db.Unique("news");
			// Fifty extra members make the mailing last long enough to be stopped partway.
			for (int i = 0; i < 50; i++)
				Db.Member();
			Open("EmailMembersButton");
			admin.Click("DoMailingButton", "MailTo", "AllEmailRadio", "EmailMembersSubject", everyone, "EmailMembersBody", "hello everyone");
			MailerStatus("[1-9][0-9]* of [0-9]+ delivered");
			string second = Db.Unique("news");
			Open("EmailMembersButton");
			// A second mailing is refused while the first is still sending.
			Assert.Contains("There is already a mailing in progress.", admin.Click("DoMailingButton", "MailTo", "AllEmailRadio", "EmailMembersSubject", second, "EmailMembersBody", "second"));
			int sent = Regex.Matches(Db.MailLog(), "Subject: " + everyone).Count;
			// Waits up to ten seconds for two more mails with either subject, so the check below
			// comes after the sender has had time to take up a queued second mailing.
			for (int i = 0; i < 100 && Regex.Matches(Db.MailLog(), "Subject: (" + everyone + "|" + second + ")").Count < sent + 2; i++)
				System.Threading.Thread.Sleep(100);
			Assert.DoesNotContain(second, Db.MailLog());
			admin.Click("MailerStopButton");
			MailerStatus("Mailing STOPPED");
			// Fewer mails than members shows the stop took effect before everyone was reached.
			Assert.True(Regex.Matches(Db.MailLog(), "Subject: " + everyone).Count < Convert.ToInt32(Db.Sql("SELECT count(*) FROM People")));

			string role = Db.Unique("role"), subject = Db.Unique("news");
			int member = Db.Member();
			// The member is the only one given the new role, so the mailing has exactly one
			// recipient.
			data.AddPeopleRole(member, data.CreateNewRole(role));
			People p = data.GetPeople(member);
			Open("EmailMembersButton");
			admin.Click("DoMailingButton", "MailTo", "RoleEmailRadio", "EmailRoleDropDown", role, "EmailMembersSubject", subject, "EmailMembersBody", "hello all");
			Assert.True(Db.Mailed(subject));
			// Each mail carries a login link built from the member's PeopleID and
			// AuthorizationKey.
			Assert.True(Db.Mailed("?mode=login&p=" + p.PeopleID + "&c=" + p.AuthorizationKey));
			Open("MailerStatusButton");
			Assert.Contains("Mailing Complete", admin.Html);
			Assert.Contains("1 messages delivered.", admin.Html);
		}
	}
}
