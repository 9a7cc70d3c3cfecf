using System;
using System.Configuration;
using Npgsql;
using ValvoDex.DataModules;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ValvoDex.Tests
{
	/// <summary>
	/// Test data made through the data module, plus members inserted with SQL.
	/// </summary>
	static class Db
	{
		public static readonly SqlClient Data = new SqlClient();

		public static string Unique(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
		}

		public static int Member(string name = null)
		{
			name = name ?? Unique("member");
			return (int)Sql("INSERT INTO People (Name, Email, Password, AuthorizationKey, LastTime, MemberApprove) VALUES (@n, @e, 'pw', @k, now(), true) RETURNING PeopleID",
				"n", name, "e", name + "@example.test", "k", Guid.NewGuid());
		}

		public static string Email(int peopleID)
		{
			return Data.GetPeople(peopleID).Email;
		}

		/// <summary>
		/// A member with the Admin role, signed in on a new browser.
		/// </summary>
		public static Site Admin()
		{
			int id = Member();
			Data.AddPeopleRole(id, Data.GetRoleID("Admin"));
			Site site = new Site();
			site.LogIn(Email(id));
			return site;
		}

		public static object Sql(string sql, params object[] args)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(ConfigurationSettings.AppSettings["ValvoDexConnectionString"]))
			{
				conn.Open();
				NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
				for (int i = 0; i < args.Length; i += 2)
					cmd.Parameters.AddWithValue((string)args[i], args[i + 1]);
				return cmd.ExecuteScalar();
			}
		}

		/// <summary>
		/// Waits up to the given seconds for the SMTP sink's log (run/smtp.log) to hold text.
		/// </summary>
		public static bool Mailed(string text, int seconds = 15)
		{
			for (int i = 0; i < seconds * 2; i++, System.Threading.Thread.Sleep(500))
				if (MailLog().Contains(text))
					return true;
			return false;
		}

		public static string MailLog()
		{
			return System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../run/smtp.log"));
		}

		public static int Forum(bool archive = false)
		{
			return Data.CreateNewForum(Unique("forum"), "", true, 0, DateTime.UtcNow, "", archive, 0);
		}

		public static int Topic(int forumID, DateTime lastPost, string title = null, bool pinned = false)
		{
			return Data.CreateNewTopic(forumID, title ?? Unique("topic"), lastPost, "poster", pinned, false);
		}
	}
}
