/*
 * Holds one private message and saves it through an IValvoDexData taken from Data.Methods() on
 * each call. A new message is built with the default constructor, filled through the properties
 * and stored by Create. A stored one is loaded by ID, and afterwards only its read and deleted
 * flags change, through Update. The static methods list the messages a member has received, sent
 * or deleted.
 */
using System;

namespace ValvoDex
{
	/// <summary>
	/// A private message between two members; Deleted moves it out of the recipient's inbox.
	/// </summary>
	public class PrivateMessage
	{
		private int _PrivateMessageID;
		private int _ToPeopleID;
		private int _FromPeopleID;
		private string _Subject;
		private DateTime _PostTime;
		private string _FullText;
		private bool _IsRead;
		private bool _Deleted;

		/// <summary>
		/// PostTime is taken when the object is built, not when Create runs, so a message stored
		/// later keeps its construction time.
		/// </summary>
		public PrivateMessage()
		{
			_PrivateMessageID = 0;
			_Subject = "";
			_FullText = "";
			_PostTime = DateTime.UtcNow;
		}

		public PrivateMessage(int PrivateMessageID)
		{
			IValvoDexData data = Data.Methods();
			PrivateMessage message = data.GetPrivateMessage(PrivateMessageID);
			_PrivateMessageID = message.PrivateMessageID;
			_ToPeopleID = message.ToPeopleID;
			_FromPeopleID = message.FromPeopleID;
			_Subject = message.Subject;
			_PostTime = message.PostTime;
			_FullText = message.FullText;
			_IsRead = message.IsRead;
			_Deleted = message.Deleted;
		}

		public int Create()
		{
			IValvoDexData data = Data.Methods();
			// IsRead and Deleted are not passed, so values set on the object before Create are not
			// stored with it.
			_PrivateMessageID = data.CreatePrivateMessage(_ToPeopleID, _FromPeopleID, _Subject, _PostTime, _FullText);
			return _PrivateMessageID;
		}

		public bool Update()
		{
			IValvoDexData data = Data.Methods();
			// Only the two flags are saved; changes to Subject, FullText or the people after
			// Create stay in memory only.
			return data.UpdatePrivateMessage(_PrivateMessageID, _IsRead, _Deleted);
		}

		public int PrivateMessageID
		{
			get
			{
				return _PrivateMessageID;
			}
			set
			{
				_PrivateMessageID = value;
			}
		}

		public int ToPeopleID
		{
			get
			{
				return _ToPeopleID;
			}
			set
			{
				_ToPeopleID = value;
			}
		}

		public int FromPeopleID
		{
			get
			{
				return _FromPeopleID;
			}
			set
			{
				_FromPeopleID = value;
			}
		}

		public string Subject
		{
			get
			{
				return _Subject;
			}
			set
			{
				_Subject = value;
			}
		}

		public DateTime PostTime
		{
			get
			{
				return _PostTime;
			}
			set
			{
				_PostTime = value;
			}
		}

		public string FullText
		{
			get
			{
				return _FullText;
			}
			set
			{
				_FullText = value;
			}
		}

		public bool IsRead
		{
			get
			{
				return _IsRead;
			}
			set
			{
				_IsRead = value;
			}
		}

		public bool Deleted
		{
			get
			{
				return _Deleted;
			}
			set
			{
				_Deleted = value;
			}
		}

		public static PrivateMessageCollection GetPrivateMessages(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetPrivateMessages(PeopleID);
		}

		public static PrivateMessageCollection GetPrivateMessagesSent(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetPrivateMessagesSent(PeopleID);
		}

		public static PrivateMessageCollection GetPrivateDeletedMessages(int PeopleID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetPrivateDeletedMessages(PeopleID);
		}
	}
}
