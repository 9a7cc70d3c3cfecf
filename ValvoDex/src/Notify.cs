/*
 * Adds, removes or checks one person's notification for one topic, and lists the e-mail addresses
 * to notify for a topic; NotifyMailer reads that same list.
 */
using System.Collections;

namespace ValvoDex
{
	public class Notify
	{
		private int _PeopleID;
		private int _TopicID;

		public Notify(int PeopleID, int TopicID)
		{
			_PeopleID = PeopleID;
			_TopicID = TopicID;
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

		public int TopicID
		{
			get
			{
				return _TopicID;
			}
			set
			{
				_TopicID = value;
			}
		}

		public void Create()
		{
			IValvoDexData data = Data.Methods();
			// The data calls take the topic first and the person second, the reverse of the
			// constructor.
			data.AddNotification(_TopicID, _PeopleID);
		}

		public void Delete()
		{
			IValvoDexData data = Data.Methods();
			data.DeleteNotification(_TopicID, _PeopleID);
		}

		public bool Exists()
		{
			IValvoDexData data = Data.Methods();
			return data.NotificationExists(_TopicID, _PeopleID);
		}

		public static ArrayList GetNotifyEmail(int TopicID)
		{
			IValvoDexData data = Data.Methods();
			return data.GetNotifyEmail(TopicID);
		}
	}
}
