/*
 * Implements IValvoDexData with a handful of private helpers, each of which opens a new
 * connection, runs one SQL text and closes it again. Command binds the name/value pairs, and
 * Execute returns the affected row count. Scalar returns one value, mapping database NULL to null,
 * and Count turns that into an int, with 0 when there is no row. Table loads a DataTable whose
 * rows the To... readers copy, column by column, into model objects. Lookups by ID return a new,
 * empty object when no row matches, and inserts hand back the new key through RETURNING.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using Npgsql;
using ValvoDex.InternalData;

namespace ValvoDex.DataModules
{
	/// <summary>
	/// The built-in data module. SQL Server cannot run on these machines, so it talks to
	/// PostgreSQL through Npgsql; the connection string is the ValvoDexConnectionString setting
	/// and the tables are those of schema.sql. Every value goes in as a parameter.
	/// </summary>
	public class SqlClient : IValvoDexData
	{
		public SqlClient()
		{
		}

		#region Helpers

		/// <summary>
		/// A new connection for each statement: the callers dispose it in a using block, so no two
		/// calls share a connection or a transaction.
		/// </summary>
		private NpgsqlConnection Open()
		{
			NpgsqlConnection conn = new NpgsqlConnection(ConfigurationSettings.AppSettings["ValvoDexConnectionString"]);
			conn.Open();
			return conn;
		}

		/// <summary>
		/// Builds a command; args are parameter names and values in pairs, named @name in sql.
		/// </summary>
		private NpgsqlCommand Command(NpgsqlConnection conn, string sql, object[] args)
		{
			NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
			// args must come in pairs: i steps by two and reads args[i + 1], so an odd count
			// throws IndexOutOfRangeException. For example, {"id", 5} binds @id to 5. A null value
			// is bound as an empty string, so a null string field is stored as '' rather than
			// NULL.
			for (int i = 0; i < args.Length; i += 2)
				cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? "");
			return cmd;
		}

		private int Execute(string sql, params object[] args)
		{
			// Callers that return bool compare this count with 0 to report whether any row
			// matched.
			using (NpgsqlConnection conn = Open())
			using (NpgsqlCommand cmd = Command(conn, sql, args))
				return cmd.ExecuteNonQuery();
		}

		private object Scalar(string sql, params object[] args)
		{
			using (NpgsqlConnection conn = Open())
			using (NpgsqlCommand cmd = Command(conn, sql, args))
			{
				// ExecuteScalar gives null for an empty result and DBNull for a NULL value; both
				// come out as null, so Count's ?? can treat them alike.
				object value = cmd.ExecuteScalar();
				return value == DBNull.Value ? null : value;
			}
		}

		private int Count(string sql, params object[] args)
		{
			// Serves both count(*) and single-ID queries: a missing row or NULL gives 0, which
			// callers read as "none". Convert.ToInt32 also accepts the 64-bit value that count(*)
			// returns.
			return Convert.ToInt32(Scalar(sql, args) ?? 0);
		}

		private DataTable Table(string sql, params object[] args)
		{
			// The reader is drained into the DataTable before the connection closes, so the rows
			// stay usable after return.
			DataTable dt = new DataTable();
			using (NpgsqlConnection conn = Open())
			using (NpgsqlCommand cmd = Command(conn, sql, args))
			using (NpgsqlDataReader reader = cmd.ExecuteReader())
				dt.Load(reader);
			return dt;
		}

		/// <summary>
		/// Only the first column of each row is kept, as text.
		/// </summary>
		private ArrayList Strings(string sql, params object[] args)
		{
			ArrayList list = new ArrayList();
			foreach (DataRow row in Table(sql, args).Rows)
				list.Add(row[0].ToString());
			return list;
		}

		private static string Like(string term)
		{
			// Backslash is escaped first, so the escapes added for % and _ are not doubled; the
			// term then matches literally under LIKE or ILIKE, whose default escape is backslash.
			// The % at each end makes it a contains-match. Example: 50%_off becomes %50\%\_off%,
			// and an empty term becomes %%, which matches everything.
			return "%" + term.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
		}

		#endregion

		#region Row readers

		/// <summary>
		/// The readers cast each column directly, so a NULL in any column they read throws
		/// InvalidCastException. Lookups by name succeed although PostgreSQL returns unquoted
		/// column names in lower case, because DataRow name lookup ignores case when no two columns
		/// differ only by case.
		/// </summary>
		private static Avatar ToAvatar(DataRow r)
		{
			Avatar a = new Avatar();
			a.AvatarID = (int)r["AvatarID"];
			a.Approved = (bool)r["Approved"];
			a.ImageFileName = (string)r["ImageFileName"];
			return a;
		}

		private static Category ToCategory(DataRow r)
		{
			Category c = new Category();
			c.ForumCategoryID = (int)r["ForumCategoryID"];
			c.Name = (string)r["Name"];
			c.ListOrder = (int)r["ListOrder"];
			return c;
		}

		private static Forum ToForum(DataRow r)
		{
			Forum f = new Forum();
			f.ForumID = (int)r["ForumID"];
			f.Title = (string)r["Title"];
			f.Des = (string)r["Des"];
			f.OnOffStatus = (bool)r["OnOffStatus"];
			f.ForumCategoryID = (int)r["ForumCategoryID"];
			f.LastPostTime = (DateTime)r["LastPostTime"];
			f.LastPostName = (string)r["LastPostName"];
			f.Archive = (bool)r["Archive"];
			f.ListOrder = (int)r["ListOrder"];
			return f;
		}

		private static Topic ToTopic(DataRow r)
		{
			Topic t = new Topic();
			t.TopicID = (int)r["TopicID"];
			t.ForumID = (int)r["ForumID"];
			t.Title = (string)r["Title"];
			t.Replies = (int)r["Replies"];
			t.Views = (int)r["Views"];
			t.LastPostTime = (DateTime)r["LastPostTime"];
			t.LastPostName = (string)r["LastPostName"];
			t.Pinned = (bool)r["Pinned"];
			t.Closed = (bool)r["Closed"];
			return t;
		}

		private static Post ToPost(DataRow r)
		{
			Post p = new Post();
			p.PostID = (int)r["PostID"];
			p.TopicID = (int)r["TopicID"];
			p.PostTime = (DateTime)r["PostTime"];
			p.IP = (string)r["IP"];
			p.Name = (string)r["Name"];
			p.PeopleID = (int)r["PeopleID"];
			p.FullText = (string)r["FullText"];
			p.ShowSig = (bool)r["ShowSig"];
			p.FirstInTopic = (bool)r["FirstInTopic"];
			return p;
		}

		private static People ToPeople(DataRow r)
		{
			People p = new People();
			p.PeopleID = (int)r["PeopleID"];
			p.Name = (string)r["Name"];
			p.Email = (string)r["Email"];
			p.Password = (string)r["Password"];
			p.Sig = (string)r["Sig"];
			p.Loc = (string)r["Loc"];
			p.DOB = (string)r["DOB"];
			p.AIM = (string)r["AIM"];
			p.ICQ = (string)r["ICQ"];
			p.YahooMessenger = (string)r["YahooMessenger"];
			p.MSNMessenger = (string)r["MSNMessenger"];
			p.Web = (string)r["Web"];
			p.List = (bool)r["List"];
			p.PlainText = (bool)r["PlainText"];
			p.ShowDetail = (bool)r["ShowDetail"];
			// The unboxing cast needs the column to be double precision; a real or numeric column
			// would not unbox to double.
			p.TimeZone = (double)r["TimeZone"];
			p.DaylightSavings = (bool)r["DaylightSavings"];
			p.QuotaPosts = (int)r["QuotaPosts"];
			p.QuotaDays = (int)r["QuotaDays"];
			p.PicApprove = (bool)r["PicApprove"];
			p.Photo = (bool)r["Photo"];
			// Needs a uuid column, which Npgsql returns as Guid.
			p.AuthorizationKey = (Guid)r["AuthorizationKey"];
			p.LastTime = (DateTime)r["LastTime"];
			p.AvatarID = (int)r["AvatarID"];
			p.HideVanity = (bool)r["HideVanity"];
			p.MemberApprove = (bool)r["MemberApprove"];
			return p;
		}

		private static PrivateMessage ToPrivateMessage(DataRow r)
		{
			PrivateMessage m = new PrivateMessage();
			m.PrivateMessageID = (int)r["PrivateMessageID"];
			m.ToPeopleID = (int)r["ToPeopleID"];
			m.FromPeopleID = (int)r["FromPeopleID"];
			m.Subject = (string)r["Subject"];
			m.PostTime = (DateTime)r["PostTime"];
			m.FullText = (string)r["FullText"];
			m.IsRead = (bool)r["IsRead"];
			m.Deleted = (bool)r["Deleted"];
			return m;
		}

		private static Emoticon ToEmoticon(DataRow r)
		{
			Emoticon e = new Emoticon();
			e.EmoticonID = (int)r["EmoticonID"];
			e.TextVersion = (string)r["TextVersion"];
			e.ImageFileName = (string)r["ImageFileName"];
			return e;
		}

		private AvatarCollection Avatars(string sql, params object[] args)
		{
			AvatarCollection list = new AvatarCollection();
			foreach (DataRow row in Table(sql, args).Rows)
				list.Add(ToAvatar(row));
			return list;
		}

		private ForumCollection Forums(string sql, params object[] args)
		{
			ForumCollection list = new ForumCollection();
			foreach (DataRow row in Table(sql, args).Rows)
				list.Add(ToForum(row));
			return list;
		}

		private TopicCollection Topics(string sql, params object[] args)
		{
			TopicCollection list = new TopicCollection();
			foreach (DataRow row in Table(sql, args).Rows)
				list.Add(ToTopic(row));
			return list;
		}

		private PeopleCollection PeopleList(string sql, params object[] args)
		{
			PeopleCollection list = new PeopleCollection();
			foreach (DataRow row in Table(sql, args).Rows)
				list.Add(ToPeople(row));
			return list;
		}

		private PrivateMessageCollection Messages(string sql, params object[] args)
		{
			PrivateMessageCollection list = new PrivateMessageCollection();
			foreach (DataRow row in Table(sql, args).Rows)
				list.Add(ToPrivateMessage(row));
			return list;
		}

		#endregion

		#region Avatars

		public Avatar GetAvatar(int AvatarID)
		{
			DataTable dt = Table("SELECT * FROM Avatars WHERE AvatarID = @id", "id", AvatarID);
			// A missing row gives a new Avatar instead of null, following the same pattern as the
			// other Get...Record and Get... lookups here.
			return dt.Rows.Count == 0 ? new Avatar() : ToAvatar(dt.Rows[0]);
		}

		public int CreateAvatar(bool Approved, string ImageFileName)
		{
			// Count reads the RETURNING value, giving the new AvatarID.
			return Count("INSERT INTO Avatars (Approved, ImageFileName) VALUES (@approved, @file) RETURNING AvatarID", "approved", Approved, "file", ImageFileName);
		}

		public bool UpdateAvatar(int AvatarID, bool Approved, string ImageFileName)
		{
			return Execute("UPDATE Avatars SET Approved = @approved, ImageFileName = @file WHERE AvatarID = @id", "approved", Approved, "file", ImageFileName, "id", AvatarID) > 0;
		}

		public void DeleteAvatar(int AvatarID)
		{
			// Members using the avatar are reset to AvatarID 0 before the avatar row is deleted.
			// Both statements go in one command, sharing the one bound @id.
			Execute("UPDATE People SET AvatarID = 0 WHERE AvatarID = @id; DELETE FROM Avatars WHERE AvatarID = @id", "id", AvatarID);
		}

		public AvatarCollection GetPeopleAvatars(int PeopleID)
		{
			return Avatars("SELECT a.* FROM Avatars a JOIN PeopleAvatars pa ON pa.AvatarID = a.AvatarID WHERE pa.PeopleID = @people ORDER BY a.AvatarID", "people", PeopleID);
		}

		public AvatarCollection GetUnapprovedAvatars()
		{
			return Avatars("SELECT * FROM Avatars WHERE NOT Approved ORDER BY AvatarID");
		}

		public void CreatePeopleAvatar(int PeopleID, int AvatarID)
		{
			// Adding a pair that already exists does nothing when the table has a unique key on
			// the pair; the same holds for the other ON CONFLICT DO NOTHING inserts.
			Execute("INSERT INTO PeopleAvatars (PeopleID, AvatarID) VALUES (@people, @avatar) ON CONFLICT DO NOTHING", "people", PeopleID, "avatar", AvatarID);
		}

		public void DeletePeopleAvatar(int PeopleID, int AvatarID)
		{
			Execute("DELETE FROM PeopleAvatars WHERE PeopleID = @people AND AvatarID = @avatar", "people", PeopleID, "avatar", AvatarID);
		}

		#endregion

		#region Categories

		public Category GetCategoryRecord(int ForumCategoryID)
		{
			DataTable dt = Table("SELECT * FROM ForumCategories WHERE ForumCategoryID = @id", "id", ForumCategoryID);
			return dt.Rows.Count == 0 ? new Category() : ToCategory(dt.Rows[0]);
		}

		public int CreateNewCategory(string Name, int ListOrder)
		{
			return Count("INSERT INTO ForumCategories (Name, ListOrder) VALUES (@name, @order) RETURNING ForumCategoryID", "name", Name, "order", ListOrder);
		}

		public bool UpdateCategory(int ForumCategoryID, string Name, int ListOrder)
		{
			return Execute("UPDATE ForumCategories SET Name = @name, ListOrder = @order WHERE ForumCategoryID = @id", "name", Name, "order", ListOrder, "id", ForumCategoryID) > 0;
		}

		/// <summary>
		/// The category's forums stay, with no category.
		/// </summary>
		public void DeleteCategory(int ForumCategoryID)
		{
			// The forums are moved to 0 in the same command, before the delete, so none points at
			// a removed category.
			Execute("UPDATE Forums SET ForumCategoryID = 0 WHERE ForumCategoryID = @id; DELETE FROM ForumCategories WHERE ForumCategoryID = @id", "id", ForumCategoryID);
		}

		/// <summary>
		/// Categories in ListOrder; Filter keeps only those holding an open forum.
		/// </summary>
		public CategoryCollection GetCategories(bool Filter)
		{
			CategoryCollection list = new CategoryCollection();
			// With Filter false, NOT @filter is true and every category returns; with it true,
			// only categories having at least one forum with OnOffStatus set return. Ties in
			// ListOrder fall back to ForumCategoryID, so the order stays stable.
			foreach (DataRow row in Table("SELECT * FROM ForumCategories c WHERE NOT @filter OR EXISTS (SELECT 1 FROM Forums f WHERE f.ForumCategoryID = c.ForumCategoryID AND f.OnOffStatus) ORDER BY ListOrder, ForumCategoryID", "filter", Filter).Rows)
				list.Add(ToCategory(row));
			return list;
		}

		#endregion

		#region Forums

		public Forum GetForumRecord(int ForumID)
		{
			DataTable dt = Table("SELECT * FROM Forums WHERE ForumID = @id", "id", ForumID);
			return dt.Rows.Count == 0 ? new Forum() : ToForum(dt.Rows[0]);
		}

		public int CreateNewForum(string Title, string Des, bool OnOffStatus, int ForumCategoryID, DateTime LastPostTime, string LastPostName, bool Archive, int ListOrder)
		{
			return Count("INSERT INTO Forums (Title, Des, OnOffStatus, ForumCategoryID, LastPostTime, LastPostName, Archive, ListOrder) VALUES (@title, @des, @on, @cat, @time, @name, @archive, @order) RETURNING ForumID",
				"title", Title, "des", Des, "on", OnOffStatus, "cat", ForumCategoryID, "time", LastPostTime, "name", LastPostName, "archive", Archive, "order", ListOrder);
		}

		public bool UpdateForum(int ForumID, string Title, string Des, bool OnOffStatus, int ForumCategoryID, DateTime LastPostTime, string LastPostName, bool Archive, int ListOrder)
		{
			return Execute("UPDATE Forums SET Title = @title, Des = @des, OnOffStatus = @on, ForumCategoryID = @cat, LastPostTime = @time, LastPostName = @name, Archive = @archive, ListOrder = @order WHERE ForumID = @id",
				"title", Title, "des", Des, "on", OnOffStatus, "cat", ForumCategoryID, "time", LastPostTime, "name", LastPostName, "archive", Archive, "order", ListOrder, "id", ForumID) > 0;
		}

		public void DeleteForum(int ForumID)
		{
			Execute("DELETE FROM Forums WHERE ForumID = @id", "id", ForumID);
		}

		/// <summary>
		/// Every forum, by its category's order, then its own; forums with no category last.
		/// </summary>
		public ForumCollection GetAllForums()
		{
			// The LEFT JOIN gives forums with no matching category row, such as category 0, a NULL
			// ListOrder, and NULLS LAST puts them after all the others.
			return Forums("SELECT f.* FROM Forums f LEFT JOIN ForumCategories c ON c.ForumCategoryID = f.ForumCategoryID ORDER BY c.ListOrder NULLS LAST, f.ListOrder, f.ForumID");
		}

		public ForumCollection GetArchivedForums()
		{
			return Forums("SELECT * FROM Forums WHERE Archive ORDER BY ListOrder, ForumID");
		}

		/// <summary>
		/// A category's forums (0: those with none); the flags leave out forums switched off and
		/// archived forums.
		/// </summary>
		public ForumCollection GetForumCollection(int ForumCategoryID, bool FilterOnOffStatus, bool FilterArchive)
		{
			// Each flag works as NOT flag OR test: false switches the filter off, and true keeps
			// only forums that pass. Example: (5, true, false) returns the forums of category 5
			// that are switched on, archived or not.
			return Forums("SELECT * FROM Forums WHERE ForumCategoryID = @cat AND (NOT @on OR OnOffStatus) AND (NOT @archive OR NOT Archive) ORDER BY ListOrder, ForumID",
				"cat", ForumCategoryID, "on", FilterOnOffStatus, "archive", FilterArchive);
		}

		public ArrayList GetForumPrivateRoles(int ForumID)
		{
			// Role names linked to the forum as private roles, in alphabetical order;
			// GetForumPostRoles reads the post roles the same way.
			return Strings("SELECT r.Role FROM ForumPrivateRoles fr JOIN Roles r ON r.RoleID = fr.RoleID WHERE fr.ForumID = @forum ORDER BY r.Role", "forum", ForumID);
		}

		public ArrayList GetForumPostRoles(int ForumID)
		{
			return Strings("SELECT r.Role FROM ForumPostRoles fr JOIN Roles r ON r.RoleID = fr.RoleID WHERE fr.ForumID = @forum ORDER BY r.Role", "forum", ForumID);
		}

		/// <summary>
		/// When the member last read the forum; DateTime.MinValue when never.
		/// </summary>
		public DateTime GetForumReadTime(int PeopleID, int ForumID)
		{
			object time = Scalar("SELECT ReadTime FROM ForumReadTimes WHERE PeopleID = @people AND ForumID = @forum", "people", PeopleID, "forum", ForumID);
			return time == null ? DateTime.MinValue : (DateTime)time;
		}

		public void SetForumReadTime(int PeopleID, int ForumID, DateTime ReadTime)
		{
			// An upsert: the first read inserts a row, and later ones overwrite ReadTime. It needs
			// a unique key on (PeopleID, ForumID), the target named in ON CONFLICT.
			Execute("INSERT INTO ForumReadTimes (PeopleID, ForumID, ReadTime) VALUES (@people, @forum, @time) ON CONFLICT (PeopleID, ForumID) DO UPDATE SET ReadTime = EXCLUDED.ReadTime",
				"people", PeopleID, "forum", ForumID, "time", ReadTime);
		}

		#endregion

		#region Topics

		public Topic GetTopic(int TopicID)
		{
			DataTable dt = Table("SELECT * FROM Topics WHERE TopicID = @id", "id", TopicID);
			return dt.Rows.Count == 0 ? new Topic() : ToTopic(dt.Rows[0]);
		}

		public int CreateNewTopic(int ForumID, string Title, DateTime LastPostTime, string LastPostName, bool Pinned, bool Closed)
		{
			return Count("INSERT INTO Topics (ForumID, Title, LastPostTime, LastPostName, Pinned, Closed) VALUES (@forum, @title, @time, @name, @pinned, @closed) RETURNING TopicID",
				"forum", ForumID, "title", Title, "time", LastPostTime, "name", LastPostName, "pinned", Pinned, "closed", Closed);
		}

		public bool UpdateTopic(int TopicID, int ForumID, string Title, int Replies, DateTime LastPostTime, string LastPostName, bool Pinned, bool Closed)
		{
			// Views is not in the SET list, so an update keeps the count kept by
			// IncrementTopicViews.
			return Execute("UPDATE Topics SET ForumID = @forum, Title = @title, Replies = @replies, LastPostTime = @time, LastPostName = @name, Pinned = @pinned, Closed = @closed WHERE TopicID = @id",
				"forum", ForumID, "title", Title, "replies", Replies, "time", LastPostTime, "name", LastPostName, "pinned", Pinned, "closed", Closed, "id", TopicID) > 0;
		}

		public void DeleteTopic(int TopicID)
		{
			Execute("DELETE FROM Topics WHERE TopicID = @id", "id", TopicID);
		}

		public void IncrementTopicViews(int TopicID)
		{
			// The increment happens inside SQL, so views from simultaneous requests are not lost
			// the way a read-then-write from C# could lose them.
			Execute("UPDATE Topics SET Views = Views + 1 WHERE TopicID = @id", "id", TopicID);
		}

		/// <summary>
		/// The forum's topic with the newest post; an empty Topic when it has none.
		/// </summary>
		public Topic GetLastTopic(int ForumID)
		{
			// TopicID DESC breaks ties between topics whose LastPostTime is equal.
			DataTable dt = Table("SELECT * FROM Topics WHERE ForumID = @forum ORDER BY LastPostTime DESC, TopicID DESC LIMIT 1", "forum", ForumID);
			return dt.Rows.Count == 0 ? new Topic() : ToTopic(dt.Rows[0]);
		}

		public TopicCollection GetTopics(int ForumID, TimeSpan objTimeSpan)
		{
			// The cutoff is now minus the span in UTC, so the stored times must be UTC for the
			// span to mean what it says.
			return Topics("SELECT * FROM Topics WHERE ForumID = @forum AND LastPostTime > @since ORDER BY LastPostTime DESC", "forum", ForumID, "since", DateTime.UtcNow - objTimeSpan);
		}

		/// <summary>
		/// One page (pageIndex from 1) of the forum's topics, pinned first, then newest last
		/// post first; totalPages is at least 1.
		/// </summary>
		public TopicCollection GetTopics(Forum forum, int pageIndex, int pageSize, out int totalPages)
		{
			int count = Count("SELECT count(*) FROM Topics WHERE ForumID = @forum", "forum", forum.ForumID);
			// Ceiling division: 45 topics at 20 a page give (45 + 19) / 20 = 3 pages, and 0 topics
			// give 0, raised to 1. A pageSize of 0 divides by zero here.
			totalPages = Math.Max(1, (count + pageSize - 1) / pageSize);
			// The offset for page 3 at 20 a page is 40; a pageIndex of 0 or below is held at
			// offset 0, which is the first page.
			return Topics("SELECT * FROM Topics WHERE ForumID = @forum ORDER BY Pinned DESC, LastPostTime DESC, TopicID DESC LIMIT @size OFFSET @skip",
				"forum", forum.ForumID, "size", pageSize, "skip", Math.Max(0, (pageIndex - 1) * pageSize));
		}

		public TopicCollection GetRecentTopics(TimeSpan objTimeSpan)
		{
			return Topics("SELECT * FROM Topics WHERE LastPostTime > @since ORDER BY LastPostTime DESC", "since", DateTime.UtcNow - objTimeSpan);
		}

		public TopicCollection GetNotifyTopics(int PeopleID)
		{
			// Only topics the member subscribed to, most recently active first; GetFavoriteTopics
			// follows the same pattern with Favorites.
			return Topics("SELECT t.* FROM Topics t JOIN Notify n ON n.TopicID = t.TopicID WHERE n.PeopleID = @people ORDER BY t.LastPostTime DESC", "people", PeopleID);
		}

		public TopicCollection GetFavoriteTopics(int PeopleID)
		{
			return Topics("SELECT t.* FROM Topics t JOIN Favorites f ON f.TopicID = t.TopicID WHERE f.PeopleID = @people ORDER BY t.LastPostTime DESC", "people", PeopleID);
		}

		/// <summary>
		/// Topics the member posted in during the span.
		/// </summary>
		public TopicCollection GetPeopleTopics(int PeopleID, TimeSpan objTimeSpan)
		{
			// The IN subquery lists each topic once, however many posts the member wrote in it
			// during the span.
			return Topics("SELECT * FROM Topics WHERE TopicID IN (SELECT TopicID FROM Posts WHERE PeopleID = @people AND PostTime > @since) ORDER BY LastPostTime DESC",
				"people", PeopleID, "since", DateTime.UtcNow - objTimeSpan);
		}

		public int GetNextNewTopic(int ForumID, DateTime LastPostTime)
		{
			// The nearest topic with a later last post, or 0 through Count when there is none;
			// GetNextOldTopic looks the other way.
			return Count("SELECT TopicID FROM Topics WHERE ForumID = @forum AND LastPostTime > @time ORDER BY LastPostTime LIMIT 1", "forum", ForumID, "time", LastPostTime);
		}

		public int GetNextOldTopic(int ForumID, DateTime LastPostTime)
		{
			return Count("SELECT TopicID FROM Topics WHERE ForumID = @forum AND LastPostTime < @time ORDER BY LastPostTime DESC LIMIT 1", "forum", ForumID, "time", LastPostTime);
		}

		/// <summary>
		/// Topics whose title or posts hold the term: every word, any word or the exact phrase,
		/// in letter case of any kind; ForumID 0 searches all forums. A blank term finds nothing.
		/// </summary>
		public TopicCollection SearchTopics(string SearchTerm, int ForumID, SearchType enumSearchType)
		{
			string term = (SearchTerm ?? "").Trim();
			// ExactPhrase keeps the whole trimmed term as one word; every other type splits on
			// spaces and tabs and drops empty pieces. Example: "  red  valve " becomes red and
			// valve.
			string[] words = enumSearchType == SearchType.ExactPhrase ? new string[] {term} : term.Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			// A blank term returns an empty collection before any query runs.
			if (term == "")
				return new TopicCollection();

			ArrayList args = new ArrayList();
			string[] conditions = new string[words.Length];
			for (int i = 0; i < words.Length; i++)
			{
				// Each word gets its own parameter, @w0, @w1 and so on, matched against the title
				// or the text of any of the topic's posts with ILIKE, which ignores case; Like
				// escapes the wildcards in the word.
				conditions[i] = "(t.Title ILIKE @w" + i + " OR EXISTS (SELECT 1 FROM Posts p WHERE p.TopicID = t.TopicID AND p.FullText ILIKE @w" + i + "))";
				args.Add("w" + i);
				args.Add(Like(words[i]));
			}
			args.Add("forum");
			args.Add(ForumID);
			// AnyWord joins the conditions with OR; every other type uses AND, and ExactPhrase has
			// only one condition.
			string join = enumSearchType == SearchType.AnyWord ? " OR " : " AND ";
			// Passing @forum = 0 switches off the forum filter; args.ToArray keeps the name/value
			// pairs in the order Command expects.
			return Topics("SELECT * FROM Topics t WHERE (" + string.Join(join, conditions) + ") AND (@forum = 0 OR t.ForumID = @forum) ORDER BY t.LastPostTime DESC", args.ToArray());
		}

		#endregion

		#region Posts

		public Post GetPost(int PostID)
		{
			DataTable dt = Table("SELECT * FROM Posts WHERE PostID = @id", "id", PostID);
			return dt.Rows.Count == 0 ? new Post() : ToPost(dt.Rows[0]);
		}

		public int CreateNewPost(int TopicID, DateTime PostTime, string IP, string Name, int PeopleID, string FullText, bool ShowSig, bool FirstInTopic)
		{
			return Count("INSERT INTO Posts (TopicID, PostTime, IP, Name, PeopleID, FullText, ShowSig, FirstInTopic) VALUES (@topic, @time, @ip, @name, @people, @text, @sig, @first) RETURNING PostID",
				"topic", TopicID, "time", PostTime, "ip", IP, "name", Name, "people", PeopleID, "text", FullText, "sig", ShowSig, "first", FirstInTopic);
		}

		public bool UpdatePost(int PostID, string FullText, bool ShowSig)
		{
			// Only the text and the signature flag change; author, time and IP stay as stored.
			return Execute("UPDATE Posts SET FullText = @text, ShowSig = @sig WHERE PostID = @id", "text", FullText, "sig", ShowSig, "id", PostID) > 0;
		}

		public PostCollection GetPosts(int TopicID)
		{
			PostCollection list = new PostCollection();
			// PostID breaks ties between posts with equal PostTime, so the thread order stays
			// stable.
			foreach (DataRow row in Table("SELECT * FROM Posts WHERE TopicID = @topic ORDER BY PostTime, PostID", "topic", TopicID).Rows)
				list.Add(ToPost(row));
			return list;
		}

		#endregion

		#region People

		public People GetPeople(int PeopleID)
		{
			DataTable dt = Table("SELECT * FROM People WHERE PeopleID = @id", "id", PeopleID);
			return dt.Rows.Count == 0 ? new People() : ToPeople(dt.Rows[0]);
		}

		/// <summary>
		/// The member with this e-mail address, in letter case of any kind; 0 when there is none.
		/// </summary>
		public int GetPeopleID(string Email)
		{
			// lower() on both sides makes the match ignore case; if two rows differ only in case,
			// Scalar returns the ID of whichever row the database returns first.
			return Count("SELECT PeopleID FROM People WHERE lower(Email) = lower(@email)", "email", Email);
		}

		public int CreatePeople(People people)
		{
			// The column list and the VALUES list must stay in the same order; RETURNING hands the
			// new PeopleID to Count.
			return Count("INSERT INTO People (Name, Email, Password, Sig, Loc, DOB, AIM, ICQ, YahooMessenger, MSNMessenger, Web, List, PlainText, ShowDetail, TimeZone, DaylightSavings, QuotaPosts, QuotaDays, " +
				"PicApprove, Photo, AuthorizationKey, LastTime, AvatarID, HideVanity, MemberApprove) VALUES (@name, @email, @password, @sig, @loc, @dob, @aim, @icq, @yahoo, @msn, @web, @list, @plain, @detail, " +
				"@zone, @dst, @qposts, @qdays, @picapprove, @photo, @key, @last, @avatar, @hide, @approve) RETURNING PeopleID", PeopleArgs(people));
		}

		public bool UpdatePeople(People people)
		{
			return Execute("UPDATE People SET Name = @name, Email = @email, Password = @password, Sig = @sig, Loc = @loc, DOB = @dob, AIM = @aim, ICQ = @icq, YahooMessenger = @yahoo, MSNMessenger = @msn, Web = @web, " +
				"List = @list, PlainText = @plain, ShowDetail = @detail, TimeZone = @zone, DaylightSavings = @dst, QuotaPosts = @qposts, QuotaDays = @qdays, PicApprove = @picapprove, Photo = @photo, " +
				"AuthorizationKey = @key, LastTime = @last, AvatarID = @avatar, HideVanity = @hide, MemberApprove = @approve WHERE PeopleID = @id", PeopleArgs(people)) > 0;
		}

		/// <summary>
		/// One argument list serves both CreatePeople and UpdatePeople, so a new People field must
		/// be added here and to both SQL texts.
		/// </summary>
		private static object[] PeopleArgs(People p)
		{
			return new object[] {"id", p.PeopleID, "name", p.Name, "email", p.Email, "password", p.Password, "sig", p.Sig, "loc", p.Loc, "dob", p.DOB, "aim", p.AIM, "icq", p.ICQ,
				"yahoo", p.YahooMessenger, "msn", p.MSNMessenger, "web", p.Web, "list", p.List, "plain", p.PlainText, "detail", p.ShowDetail, "zone", p.TimeZone,
				"dst", p.DaylightSavings, "qposts", p.QuotaPosts, "qdays", p.QuotaDays, "picapprove", p.PicApprove, "photo", p.Photo, "key", p.AuthorizationKey,
				"last", p.LastTime, "avatar", p.AvatarID, "hide", p.HideVanity, "approve", p.MemberApprove};
		}

		public void DeletePeople(int PeopleID)
		{
			// Online rows go first. @id <> 0 keeps a call with 0 from deleting every guest
			// session, since NonMembersOnline counts guests as rows with PeopleID 0.
			Execute("DELETE FROM OnlineUsers WHERE PeopleID = @id AND @id <> 0; DELETE FROM People WHERE PeopleID = @id", "id", PeopleID);
		}

		public ArrayList GetPeopleRoles(string Email)
		{
			// The e-mail is matched without regard to case, as in GetPeopleID.
			return Strings("SELECT r.Role FROM Roles r JOIN PeopleRoles pr ON pr.RoleID = r.RoleID JOIN People p ON p.PeopleID = pr.PeopleID WHERE lower(p.Email) = lower(@email) ORDER BY r.Role", "email", Email);
		}

		public void DeletePeopleRoles(int PeopleID)
		{
			Execute("DELETE FROM PeopleRoles WHERE PeopleID = @id", "id", PeopleID);
		}

		public void AddPeopleRole(int PeopleID, int RoleID)
		{
			Execute("INSERT INTO PeopleRoles (PeopleID, RoleID) VALUES (@people, @role) ON CONFLICT DO NOTHING", "people", PeopleID, "role", RoleID);
		}

		public int GetPeoplePostCount(int PeopleID, DateTime Since)
		{
			return Count("SELECT count(*) FROM Posts WHERE PeopleID = @people AND PostTime > @since", "people", PeopleID, "since", Since);
		}

		public int GetPoints(int PeopleID, DateTime Start, DateTime End)
		{
			// COALESCE gives 0 for a member with no points in the range; BETWEEN includes both
			// Start and End.
			return Count("SELECT COALESCE(SUM(Points), 0) FROM Points WHERE PeopleID = @people AND PointTime BETWEEN @start AND @end", "people", PeopleID, "start", Start, "end", End);
		}

		public PeopleCollection SearchPeopleByName(string Name)
		{
			// Like makes this a contains-match that ignores case; an empty name matches every
			// member. SearchPeopleByEmail works the same way on the address.
			return PeopleList("SELECT * FROM People WHERE Name ILIKE @term ORDER BY Name", "term", Like(Name));
		}

		public PeopleCollection SearchPeopleByEmail(string Email)
		{
			return PeopleList("SELECT * FROM People WHERE Email ILIKE @term ORDER BY Name", "term", Like(Email));
		}

		public PeopleCollection SearchPeopleByRole(string Role)
		{
			// The role name must match exactly, case included.
			return PeopleList("SELECT p.* FROM People p JOIN PeopleRoles pr ON pr.PeopleID = p.PeopleID JOIN Roles r ON r.RoleID = pr.RoleID WHERE r.Role = @role ORDER BY p.Name", "role", Role);
		}

		public PeopleCollection SearchPeopleByOptIn()
		{
			return PeopleList("SELECT * FROM People WHERE List ORDER BY Name");
		}

		public PeopleCollection SearchPeopleByUnapprovedPic()
		{
			// Members with a photo flagged but not yet approved.
			return PeopleList("SELECT * FROM People WHERE Photo AND NOT PicApprove ORDER BY Name");
		}

		public PeopleCollection GetAllPeople()
		{
			return PeopleList("SELECT * FROM People ORDER BY Name");
		}

		public ArrayList GetEmailBanList()
		{
			return Strings("SELECT Email FROM EmailBans ORDER BY Email");
		}

		public void AddEmailBan(string Email)
		{
			Execute("INSERT INTO EmailBans (Email) VALUES (@email) ON CONFLICT DO NOTHING", "email", Email);
		}

		public void DeleteEmailBan(string Email)
		{
			// The ban is removed only on an exact, case-sensitive match of the stored text.
			Execute("DELETE FROM EmailBans WHERE Email = @email", "email", Email);
		}

		#endregion

		#region Private messages

		public PrivateMessage GetPrivateMessage(int PrivateMessageID)
		{
			DataTable dt = Table("SELECT * FROM PrivateMessages WHERE PrivateMessageID = @id", "id", PrivateMessageID);
			return dt.Rows.Count == 0 ? new PrivateMessage() : ToPrivateMessage(dt.Rows[0]);
		}

		public int CreatePrivateMessage(int ToPeopleID, int FromPeopleID, string Subject, DateTime PostTime, string FullText)
		{
			return Count("INSERT INTO PrivateMessages (ToPeopleID, FromPeopleID, Subject, PostTime, FullText) VALUES (@to, @from, @subject, @time, @text) RETURNING PrivateMessageID",
				"to", ToPeopleID, "from", FromPeopleID, "subject", Subject, "time", PostTime, "text", FullText);
		}

		public bool UpdatePrivateMessage(int PrivateMessageID, bool IsRead, bool Deleted)
		{
			// After creation, only the read and deleted flags can change.
			return Execute("UPDATE PrivateMessages SET IsRead = @read, Deleted = @deleted WHERE PrivateMessageID = @id", "read", IsRead, "deleted", Deleted, "id", PrivateMessageID) > 0;
		}

		public PrivateMessageCollection GetPrivateMessages(int PeopleID)
		{
			// The inbox leaves out messages marked Deleted; GetPrivateDeletedMessages returns just
			// those.
			return Messages("SELECT * FROM PrivateMessages WHERE ToPeopleID = @people AND NOT Deleted ORDER BY PostTime DESC", "people", PeopleID);
		}

		public PrivateMessageCollection GetPrivateMessagesSent(int PeopleID)
		{
			// The sent list does not test Deleted, so it still shows messages the addressee has
			// deleted.
			return Messages("SELECT * FROM PrivateMessages WHERE FromPeopleID = @people ORDER BY PostTime DESC", "people", PeopleID);
		}

		public PrivateMessageCollection GetPrivateDeletedMessages(int PeopleID)
		{
			return Messages("SELECT * FROM PrivateMessages WHERE ToPeopleID = @people AND Deleted ORDER BY PostTime DESC", "people", PeopleID);
		}

		public int GetNewPrivateMessageCount(int PeopleID)
		{
			// Counts messages that are neither read nor deleted.
			return Count("SELECT count(*) FROM PrivateMessages WHERE ToPeopleID = @people AND NOT IsRead AND NOT Deleted", "people", PeopleID);
		}

		#endregion

		#region Emoticons

		public Emoticon GetEmoticon(int EmoticonID)
		{
			DataTable dt = Table("SELECT * FROM Emoticons WHERE EmoticonID = @id", "id", EmoticonID);
			return dt.Rows.Count == 0 ? new Emoticon() : ToEmoticon(dt.Rows[0]);
		}

		public int CreateNewEmoticon(string TextVersion, string ImageFileName)
		{
			return Count("INSERT INTO Emoticons (TextVersion, ImageFileName) VALUES (@text, @file) RETURNING EmoticonID", "text", TextVersion, "file", ImageFileName);
		}

		public bool UpdateEmoticon(int EmoticonID, string TextVersion, string ImageFileName)
		{
			return Execute("UPDATE Emoticons SET TextVersion = @text, ImageFileName = @file WHERE EmoticonID = @id", "text", TextVersion, "file", ImageFileName, "id", EmoticonID) > 0;
		}

		public void DeleteEmoticon(int EmoticonID)
		{
			Execute("DELETE FROM Emoticons WHERE EmoticonID = @id", "id", EmoticonID);
		}

		public EmoticonCollection GetEmoticons()
		{
			EmoticonCollection list = new EmoticonCollection();
			foreach (DataRow row in Table("SELECT * FROM Emoticons ORDER BY EmoticonID").Rows)
				list.Add(ToEmoticon(row));
			return list;
		}

		#endregion

		#region Favorites, notifications and friends

		public void AddFavorite(int TopicID, int PeopleID)
		{
			Execute("INSERT INTO Favorites (TopicID, PeopleID) VALUES (@topic, @people) ON CONFLICT DO NOTHING", "topic", TopicID, "people", PeopleID);
		}

		public void DeleteFavorite(int TopicID, int PeopleID)
		{
			Execute("DELETE FROM Favorites WHERE TopicID = @topic AND PeopleID = @people", "topic", TopicID, "people", PeopleID);
		}

		public bool FavoriteExists(int TopicID, int PeopleID)
		{
			return Count("SELECT count(*) FROM Favorites WHERE TopicID = @topic AND PeopleID = @people", "topic", TopicID, "people", PeopleID) > 0;
		}

		public void AddNotification(int TopicID, int PeopleID)
		{
			Execute("INSERT INTO Notify (TopicID, PeopleID) VALUES (@topic, @people) ON CONFLICT DO NOTHING", "topic", TopicID, "people", PeopleID);
		}

		public void DeleteNotification(int TopicID, int PeopleID)
		{
			Execute("DELETE FROM Notify WHERE TopicID = @topic AND PeopleID = @people", "topic", TopicID, "people", PeopleID);
		}

		public bool NotificationExists(int TopicID, int PeopleID)
		{
			return Count("SELECT count(*) FROM Notify WHERE TopicID = @topic AND PeopleID = @people", "topic", TopicID, "people", PeopleID) > 0;
		}

		public ArrayList GetNotifyEmail(int TopicID)
		{
			// The subscribers' addresses for the topic, in alphabetical order.
			return Strings("SELECT p.Email FROM Notify n JOIN People p ON p.PeopleID = n.PeopleID WHERE n.TopicID = @topic ORDER BY p.Email", "topic", TopicID);
		}

		public void AddFriend(int PeopleID, int FriendPeopleID)
		{
			Execute("INSERT INTO Friends (PeopleID, FriendPeopleID) VALUES (@people, @friend) ON CONFLICT DO NOTHING", "people", PeopleID, "friend", FriendPeopleID);
		}

		public void DeleteFriend(int PeopleID, int FriendPeopleID)
		{
			Execute("DELETE FROM Friends WHERE PeopleID = @people AND FriendPeopleID = @friend", "people", PeopleID, "friend", FriendPeopleID);
		}

		public PeopleCollection GetFriends(int PeopleID)
		{
			// The people this member added as friends; GetFriendsOf reverses the join to find who
			// added this member.
			return PeopleList("SELECT p.* FROM People p JOIN Friends f ON f.FriendPeopleID = p.PeopleID WHERE f.PeopleID = @people ORDER BY p.Name", "people", PeopleID);
		}

		public PeopleCollection GetFriendsOf(int PeopleID)
		{
			return PeopleList("SELECT p.* FROM People p JOIN Friends f ON f.PeopleID = p.PeopleID WHERE f.FriendPeopleID = @people ORDER BY p.Name", "people", PeopleID);
		}

		#endregion

		#region Online users

		public void AddOnlineUser(Guid SessionID, DateTime LastTime, People people)
		{
			// The row takes the member's ID as given; a People object with ID 0 makes a guest row,
			// as counted by NonMembersOnline.
			Execute("INSERT INTO OnlineUsers (SessionID, PeopleID, LastTime) VALUES (@session, @people, @time)", "session", SessionID, "people", people.PeopleID, "time", LastTime);
		}

		/// <summary>
		/// Marks the session seen now; false when it is not known (never added, or cleared).
		/// </summary>
		public bool UpdateOnlineUser(Guid SessionID)
		{
			// The seen time here is UtcNow, while AddOnlineUser stores the caller's time;
			// ClearExpiredSessions compares the same column, so callers should pass UTC times too.
			return Execute("UPDATE OnlineUsers SET LastTime = @time WHERE SessionID = @session", "time", DateTime.UtcNow, "session", SessionID) > 0;
		}

		public void RemoveOnlineUser(People people)
		{
			// @people <> 0 keeps a guest People object from removing every guest session.
			Execute("DELETE FROM OnlineUsers WHERE PeopleID = @people AND @people <> 0", "people", people.PeopleID);
		}

		public void RemoveOnlineUser(Guid SessionID)
		{
			Execute("DELETE FROM OnlineUsers WHERE SessionID = @session", "session", SessionID);
		}

		public bool IsOnline(People people)
		{
			// The same guard means a guest is never reported online.
			return Count("SELECT count(*) FROM OnlineUsers WHERE PeopleID = @people AND @people <> 0", "people", people.PeopleID) > 0;
		}

		public void ClearAllSessions()
		{
			Execute("DELETE FROM OnlineUsers");
		}

		public void ClearExpiredSessions(DateTime Cutoff)
		{
			// Removes every session not seen since before the cutoff.
			Execute("DELETE FROM OnlineUsers WHERE LastTime < @cutoff", "cutoff", Cutoff);
		}

		public int TotalUsersOnline()
		{
			// Counts sessions, so a member with two sessions counts twice, and guests count too;
			// this total need not equal the sum of the three counts below.
			return Count("SELECT count(*) FROM OnlineUsers");
		}

		/// <summary>
		/// Members online who show their details; the others count in AnonMembersOnline.
		/// </summary>
		public PeopleCollection MembersOnline()
		{
			// The IN subquery lists each member once, however many sessions the member has.
			return PeopleList("SELECT * FROM People WHERE ShowDetail AND PeopleID IN (SELECT PeopleID FROM OnlineUsers) ORDER BY Name");
		}

		public int AnonMembersOnline()
		{
			// Counts members, not sessions, like MembersOnline.
			return Count("SELECT count(*) FROM People WHERE NOT ShowDetail AND PeopleID IN (SELECT PeopleID FROM OnlineUsers)");
		}

		public int NonMembersOnline()
		{
			// Counts guest sessions, the rows stored with PeopleID 0.
			return Count("SELECT count(*) FROM OnlineUsers WHERE PeopleID = 0");
		}

		#endregion

		#region Roles

		public DataTable GetAllRoles()
		{
			// The aliases are quoted so the columns keep the capitals RoleID and Role; PostgreSQL
			// returns unquoted names in lower case.
			return Table("SELECT RoleID AS \"RoleID\", Role AS \"Role\" FROM Roles ORDER BY Role");
		}

		public int CreateNewRole(string Role)
		{
			// Count reads the new RoleID from RETURNING.
			return Count("INSERT INTO Roles (Role) VALUES (@role) RETURNING RoleID", "role", Role);
		}

		public void DeleteRole(int RoleID)
		{
			Execute("DELETE FROM Roles WHERE RoleID = @id", "id", RoleID);
		}

		public void DeleteRole(string Role)
		{
			Execute("DELETE FROM Roles WHERE Role = @role", "role", Role);
		}

		public int GetRoleID(string Role)
		{
			// 0 when no role has that exact name.
			return Count("SELECT RoleID FROM Roles WHERE Role = @role", "role", Role);
		}

		public void AddForumPrivateRole(int ForumID, int RoleID)
		{
			Execute("INSERT INTO ForumPrivateRoles (ForumID, RoleID) VALUES (@forum, @role) ON CONFLICT DO NOTHING", "forum", ForumID, "role", RoleID);
		}

		public void DeleteForumPrivateRole(int ForumID, int RoleID)
		{
			Execute("DELETE FROM ForumPrivateRoles WHERE ForumID = @forum AND RoleID = @role", "forum", ForumID, "role", RoleID);
		}

		public void AddForumPostRole(int ForumID, int RoleID)
		{
			Execute("INSERT INTO ForumPostRoles (ForumID, RoleID) VALUES (@forum, @role) ON CONFLICT DO NOTHING", "forum", ForumID, "role", RoleID);
		}

		public void DeleteForumPostRole(int ForumID, int RoleID)
		{
			Execute("DELETE FROM ForumPostRoles WHERE ForumID = @forum AND RoleID = @role", "forum", ForumID, "role", RoleID);
		}

		#endregion

		#region Board counters

		public int TotalPosts()
		{
			// The bigint from count(*) is converted to int by Count; TotalTopics and
			// TotalRegisteredUsers do the same.
			return Count("SELECT count(*) FROM Posts");
		}

		public int TotalTopics()
		{
			return Count("SELECT count(*) FROM Topics");
		}

		public int TotalRegisteredUsers()
		{
			return Count("SELECT count(*) FROM People");
		}

		#endregion
	}
}
