using System;

namespace ValvoDex
{
	/// <summary>
	/// A discussion topic in a forum, with its reply count and the time and name of its newest
	/// post.
	/// </summary>
	public class Topic
	{
		private int _TopicID;
		private int _ForumID;
		private string _Title;
		private int _Replies;
		private int _Views;
		private DateTime _LastPostTime;
		private string _LastPostName;
		private bool _Pinned;
		private bool _Closed;

		public Topic()
		{
			_TopicID = 0;
			_Title = "";
			_LastPostName = "";
		}

		public Topic(int TopicID)
		{
			IValvoDexData data = Data.Methods();
			Topic topic = data.GetTopic(TopicID);
			_TopicID = topic.TopicID;
			_ForumID = topic.ForumID;
			_Title = topic.Title;
			_Replies = topic.Replies;
			_Views = topic.Views;
			_LastPostTime = topic.LastPostTime;
			_LastPostName = topic.LastPostName;
			_Pinned = topic.Pinned;
			_Closed = topic.Closed;
		}

		/// <summary>
		/// Stores the topic with its first post, which also becomes its forum's last post.
		/// </summary>
		public int Create(Post first)
		{
			DateTime now = DateTime.UtcNow;
			_Replies = 0;
			_LastPostTime = now;
			_LastPostName = first.Name;
			IValvoDexData data = Data.Methods();
			_TopicID = data.CreateNewTopic(_ForumID, _Title, _LastPostTime, _LastPostName, _Pinned, _Closed);
			first.TopicID = _TopicID;
			first.PostTime = now;
			first.FirstInTopic = true;
			first.Create();
			return _TopicID;
		}

		/// <summary>
		/// Saves every field but Views, which only IncrementViews moves.
		/// </summary>
		public bool Update()
		{
			IValvoDexData data = Data.Methods();
			return data.UpdateTopic(_TopicID, _ForumID, _Title, _Replies, _LastPostTime, _LastPostName, _Pinned, _Closed);
		}

		/// <summary>
		/// Deletes the topic with its posts; the forum's last post falls back to its next newest
		/// topic.
		/// </summary>
		public void Delete()
		{
			IValvoDexData data = Data.Methods();
			data.DeleteTopic(_TopicID);
			Forum forum = new Forum(_ForumID);
			forum.Update();
		}

		public PostCollection GetPosts()
		{
			IValvoDexData data = Data.Methods();
			return data.GetPosts(_TopicID);
		}

		public void IncrementViews()
		{
			IValvoDexData data = Data.Methods();
			data.IncrementTopicViews(_TopicID);
			_Views++;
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

		public int ForumID
		{
			get
			{
				return _ForumID;
			}
			set
			{
				_ForumID = value;
			}
		}

		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				_Title = value;
			}
		}

		public int Replies
		{
			get
			{
				return _Replies;
			}
			set
			{
				_Replies = value;
			}
		}

		public int Views
		{
			get
			{
				return _Views;
			}
			set
			{
				_Views = value;
			}
		}

		public DateTime LastPostTime
		{
			get
			{
				return _LastPostTime;
			}
			set
			{
				_LastPostTime = value;
			}
		}

		public string LastPostName
		{
			get
			{
				return _LastPostName;
			}
			set
			{
				_LastPostName = value;
			}
		}

		public bool Pinned
		{
			get
			{
				return _Pinned;
			}
			set
			{
				_Pinned = value;
			}
		}

		public bool Closed
		{
			get
			{
				return _Closed;
			}
			set
			{
				_Closed = value;
			}
		}

		/// <summary>
		/// The forum's topic whose last post comes next after LastPostTime; 0 when there is none.
		/// </summary>
		public static int GetNextNewTopic(int ForumID, DateTime LastPostTime)
		{
			IValvoDexData data = Data.Methods();
			return data.GetNextNewTopic(ForumID, LastPostTime);
		}

		/// <summary>
		/// The forum's topic whose last post comes next before LastPostTime; 0 when there is none.
		/// </summary>
		public static int GetNextOldTopic(int ForumID, DateTime LastPostTime)
		{
			IValvoDexData data = Data.Methods();
			return data.GetNextOldTopic(ForumID, LastPostTime);
		}
	}
}
