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
			using (NpgsqlConnection conn = new NpgsqlConnection(ConfigurationSettings.AppSettings["ValvoDexConnectionString"]))
			{
				conn.Open();
				NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO People (Name, Email, Password, AuthorizationKey, LastTime, MemberApprove) VALUES (@n, @e, 'pw', @k, now(), true) RETURNING PeopleID", conn);
				cmd.Parameters.AddWithValue("n", name);
				cmd.Parameters.AddWithValue("e", name + "@example.test");
				cmd.Parameters.AddWithValue("k", Guid.NewGuid());
				return (int)cmd.ExecuteScalar();
			}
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
