/*
 * Represents one forum member and reaches the data layer for everything about that member; most
 * methods get an IValvoDexData from Data.Methods() on each call and pass this object's fields or
 * PeopleID to it. The e-mail and ID constructors both end in Load, which copies a record the data
 * layer returns, while the default constructor builds a fresh member for Create. Update, Delete
 * and the role methods key on PeopleID, which stays 0 until Create or a load sets it; IsInRole and
 * Login key on Email instead. Static members search and list members and manage the e-mail ban
 * list without an instance.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Web.Security;

namespace ValvoDex
{
	/// <summary>
	/// A member of the forum. The signed-in name is the member's e-mail address; an unknown
	/// person loads with PeopleID 0.
	/// </summary>
	public class People
	{
		private int _PeopleID;
		private string _Name;
		private string _Email;
		private string _Password;
		private string _Sig;
		private string _Loc;
		private string _DOB;
		private string _AIM;
		private string _ICQ;
		private string _YahooMessenger;
		private string _MSNMessenger;
		private string _Web;
		private bool _List;
		private bool _PlainText;
		private bool _ShowDetail;
		/// <summary>
		/// Hours that TimeAdjust adds to UTC times; DaylightSavings adds one more, so 5.5 with
		/// DaylightSavings shows 10:00 UTC as 16:30.
		/// </summary>
		private double _TimeZone;
		private bool _DaylightSavings;
		private int _QuotaPosts;
		private int _QuotaDays;
		private bool _PicApprove;
		private bool _Photo;
		/// <summary>
		/// Sent with PeopleID in mailed login links; a new Guid is made at construction and again
		/// by Update(true).
		/// </summary>
		private Guid _AuthorizationKey;
		private DateTime _LastTime;
		private int _AvatarID;
		private bool _HideVanity;
		private bool _MemberApprove;

		/// <summary>
		/// Defaults for a member not yet stored: PeopleID 0 until Create, ShowDetail on, and
		/// AuthorizationKey and LastTime taken at construction rather than at Create.
		/// </summary>
		public People()
		{
			_PeopleID = 0;
			_Name = "";
			_Email = "";
			_Password = "";
			_Sig = "";
			_Loc = "";
			_DOB = "";
			_AIM = "";
			_ICQ = "";
			_YahooMessenger = "";
			_MSNMessenger = "";
			_Web = "";
			_ShowDetail = true;
			_AuthorizationKey = Guid.NewGuid();
			_LastTime = DateTime.UtcNow;
		}

		/// <summary>
		/// The address is resolved to an ID first and that record is loaded, so an address with no
		/// member loads as ID 0.
		/// </summary>
		public People(string Email)
		{
			IValvoDexData data = Data.Methods();
			Load(data.GetPeople(data.GetPeopleID(Email)));
		}

		public People(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			Load(data.GetPeople(PeopleID));
		}

		/// <summary>
		/// Copies each field of a record the data layer built, so both lookup constructors end in
		/// the same state; a field added to the class must be copied here too, or loaded members
		/// keep its default.
		/// </summary>
		private void Load(People people)
		{
			_PeopleID = people.PeopleID;
			_Name = people.Name;
			_Email = people.Email;
			_Password = people.Password;
			_Sig = people.Sig;
			_Loc = people.Loc;
			_DOB = people.DOB;
			_AIM = people.AIM;
			_ICQ = people.ICQ;
			_YahooMessenger = people.YahooMessenger;
			_MSNMessenger = people.MSNMessenger;
			_Web = people.Web;
			_List = people.List;
			_PlainText = people.PlainText;
			_ShowDetail = people.ShowDetail;
			_TimeZone = people.TimeZone;
			_DaylightSavings = people.DaylightSavings;
			_QuotaPosts = people.QuotaPosts;
			_QuotaDays = people.QuotaDays;
			_PicApprove = people.PicApprove;
			_Photo = people.Photo;
			_AuthorizationKey = people.AuthorizationKey;
			_LastTime = people.LastTime;
			_AvatarID = people.AvatarID;
			_HideVanity = people.HideVanity;
			_MemberApprove = people.MemberApprove;
		}

		/// <summary>
		/// Stores a new member; refused (0) when the e-mail address is banned or already taken.
		/// </summary>
		public int Create()
		{
			IValvoDexData data = Data.Methods();
			foreach (string banned in data.GetEmailBanList())
				if (string.Compare(banned, _Email, true) == 0)
					return 0;
			// A nonzero ID means the address already belongs to a member.
			if (data.GetPeopleID(_Email) != 0)
				return 0;
			// The new ID is kept so later Update, Delete and role calls on this object reach the
			// new row.
			_PeopleID = data.CreatePeople(this);
			return _PeopleID;
		}

		/// <summary>
		/// Saves every field; NewKey gives the member a new AuthorizationKey first, which voids
		/// links mailed with the old one.
		/// </summary>
		public bool Update(bool NewKey)
		{
			// The key is replaced before the save so the new one is stored by the same
			// UpdatePeople call.
			if (NewKey)
				_AuthorizationKey = Guid.NewGuid();
			IValvoDexData data = Data.Methods();
			return data.UpdatePeople(this);
		}

		public void Delete()
		{
			IValvoDexData data = Data.Methods();
			data.DeletePeople(_PeopleID);
		}

		public bool IsInRole(string Role)
		{
			IValvoDexData data = Data.Methods();
			// Roles are looked up by Email, not PeopleID, so the address held in this object,
			// saved or not, decides the answer.
			return data.GetPeopleRoles(_Email).Contains(Role);
		}

		public void DeleteRoles()
		{
			IValvoDexData data = Data.Methods();
			data.DeletePeopleRoles(_PeopleID);
		}

		public void AddRole(int RoleID)
		{
			IValvoDexData data = Data.Methods();
			data.AddPeopleRole(_PeopleID, RoleID);
		}

		/// <summary>
		/// True when the member has made QuotaPosts posts in the last QuotaDays days; a
		/// QuotaPosts of 0 means no quota.
		/// </summary>
		public bool IsOverPostQuota()
		{
			if (_QuotaPosts == 0)
				return false;
			IValvoDexData data = Data.Methods();
			// Counts posts since now minus QuotaDays: with QuotaPosts 3 and QuotaDays 2, a third
			// post within the last 48 hours makes this true.
			return data.GetPeoplePostCount(_PeopleID, DateTime.UtcNow.AddDays(-_QuotaDays)) >= _QuotaPosts;
		}

		/// <summary>
		/// True when the warning points of the last ValvoDexPointSpanHours hours meet
		/// ValvoDexPointLimit.
		/// </summary>
		public bool IsOverPoints()
		{
			DateTime now = DateTime.UtcNow;
			// One reading of the clock ends the window and, less the span, starts it; with a span
			// of 24 and a limit of 5, five points since this time yesterday make this true. Both
			// settings are read on every call.
			int points = Points.GetPoints(_PeopleID, now.AddHours(-Convert.ToDouble(ConfigurationSettings.AppSettings["ValvoDexPointSpanHours"])), now);
			return points >= Convert.ToInt32(ConfigurationSettings.AppSettings["ValvoDexPointLimit"]);
		}

		public int GetTotalPosts()
		{
			IValvoDexData data = Data.Methods();
			// DateTime.MinValue as the start counts every post the member has made.
			return data.GetPeoplePostCount(_PeopleID, DateTime.MinValue);
		}

		public bool IsOnline()
		{
			return OnlineUsers.IsOnline(this);
		}

		public int GetNewPrivateMessageCount()
		{
			IValvoDexData data = Data.Methods();
			return data.GetNewPrivateMessageCount(_PeopleID);
		}

		/// <summary>
		/// Checks Email and Password against the stored member and, when they match, sets the
		/// forms-authentication cookie; persist keeps it past the browser session.
		/// </summary>
		public bool Login(bool persist)
		{
			IValvoDexData data = Data.Methods();
			// Only Email and Password need to be set beforehand; this object's other fields are
			// not loaded, even when the login succeeds.
			People stored = data.GetPeople(data.GetPeopleID(_Email));
			// An unknown address loads as PeopleID 0 and fails before the password is compared;
			// the comparison is exact and case-sensitive.
			if (stored.PeopleID == 0 || stored.Password != _Password)
				return false;
			// The cookie carries the stored Email, the name that People(string) and TimeAdjust
			// read back from the signed-in identity.
			FormsAuthentication.SetAuthCookie(stored.Email, persist);
			return true;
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

		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name = value;
			}
		}

		public string Email
		{
			get
			{
				return _Email;
			}
			set
			{
				_Email = value;
			}
		}

		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				_Password = value;
			}
		}

		public string Sig
		{
			get
			{
				return _Sig;
			}
			set
			{
				_Sig = value;
			}
		}

		public string Loc
		{
			get
			{
				return _Loc;
			}
			set
			{
				_Loc = value;
			}
		}

		public string DOB
		{
			get
			{
				return _DOB;
			}
			set
			{
				_DOB = value;
			}
		}

		public string AIM
		{
			get
			{
				return _AIM;
			}
			set
			{
				_AIM = value;
			}
		}

		public string ICQ
		{
			get
			{
				return _ICQ;
			}
			set
			{
				_ICQ = value;
			}
		}

		public string YahooMessenger
		{
			get
			{
				return _YahooMessenger;
			}
			set
			{
				_YahooMessenger = value;
			}
		}

		public string MSNMessenger
		{
			get
			{
				return _MSNMessenger;
			}
			set
			{
				_MSNMessenger = value;
			}
		}

		public string Web
		{
			get
			{
				return _Web;
			}
			set
			{
				_Web = value;
			}
		}

		public bool List
		{
			get
			{
				return _List;
			}
			set
			{
				_List = value;
			}
		}

		public bool PlainText
		{
			get
			{
				return _PlainText;
			}
			set
			{
				_PlainText = value;
			}
		}

		public bool ShowDetail
		{
			get
			{
				return _ShowDetail;
			}
			set
			{
				_ShowDetail = value;
			}
		}

		public double TimeZone
		{
			get
			{
				return _TimeZone;
			}
			set
			{
				_TimeZone = value;
			}
		}

		public bool DaylightSavings
		{
			get
			{
				return _DaylightSavings;
			}
			set
			{
				_DaylightSavings = value;
			}
		}

		public int QuotaPosts
		{
			get
			{
				return _QuotaPosts;
			}
			set
			{
				_QuotaPosts = value;
			}
		}

		public int QuotaDays
		{
			get
			{
				return _QuotaDays;
			}
			set
			{
				_QuotaDays = value;
			}
		}

		public bool PicApprove
		{
			get
			{
				return _PicApprove;
			}
			set
			{
				_PicApprove = value;
			}
		}

		public bool Photo
		{
			get
			{
				return _Photo;
			}
			set
			{
				_Photo = value;
			}
		}

		public Guid AuthorizationKey
		{
			get
			{
				return _AuthorizationKey;
			}
			set
			{
				_AuthorizationKey = value;
			}
		}

		public DateTime LastTime
		{
			get
			{
				return _LastTime;
			}
			set
			{
				_LastTime = value;
			}
		}

		public int AvatarID
		{
			get
			{
				return _AvatarID;
			}
			set
			{
				_AvatarID = value;
			}
		}

		public bool HideVanity
		{
			get
			{
				return _HideVanity;
			}
			set
			{
				_HideVanity = value;
			}
		}

		public bool MemberApprove
		{
			get
			{
				return _MemberApprove;
			}
			set
			{
				_MemberApprove = value;
			}
		}

		public static PeopleCollection SearchPeopleByName(string Name)
		{
			IValvoDexData data = Data.Methods();
			return data.SearchPeopleByName(Name);
		}

		public static PeopleCollection SearchPeopleByEmail(string Email)
		{
			IValvoDexData data = Data.Methods();
			return data.SearchPeopleByEmail(Email);
		}

		public static PeopleCollection SearchPeopleByRole(string Role)
		{
			IValvoDexData data = Data.Methods();
			return data.SearchPeopleByRole(Role);
		}

		public static PeopleCollection SearchPeopleByOptIn()
		{
			IValvoDexData data = Data.Methods();
			return data.SearchPeopleByOptIn();
		}

		public static PeopleCollection SearchPeopleByUnapprovedPic()
		{
			IValvoDexData data = Data.Methods();
			return data.SearchPeopleByUnapprovedPic();
		}

		public static PeopleCollection GetAllPeople()
		{
			IValvoDexData data = Data.Methods();
			return data.GetAllPeople();
		}

		public static ArrayList GetEmailBanList()
		{
			IValvoDexData data = Data.Methods();
			return data.GetEmailBanList();
		}

		/// <summary>
		/// Create checks this list, so a ban refuses later sign-ups with that address.
		/// </summary>
		public static void AddEmailBan(string Email)
		{
			IValvoDexData data = Data.Methods();
			data.AddEmailBan(Email);
		}

		public static void DeleteEmailBan(string Email)
		{
			IValvoDexData data = Data.Methods();
			data.DeleteEmailBan(Email);
		}

		/// <summary>
		/// Returns 0 when no member has the address; Create relies on that.
		/// </summary>
		public static int GetPeopleID(string Email)
		{
			IValvoDexData data = Data.Methods();
			return data.GetPeopleID(Email);
		}
	}
}
