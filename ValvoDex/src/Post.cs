using System;

namespace ValvoDex
{
	/// <summary>
	/// One post in a topic; FullText holds the post as HTML.
	/// </summary>
	public class Post
	{
		private int _PostID;
		private int _TopicID;
		private DateTime _PostTime;
		private string _IP;
		private string _Name;
		private int _PeopleID;
		private string _FullText;
		private bool _ShowSig;
		private bool _FirstInTopic;

		public Post()
		{
			_PostID = 0;
			_PostTime = DateTime.UtcNow;
			_IP = "";
			_Name = "";
			_FullText = "";
		}

		public Post(int PostID)
		{
			IValvoDexData data = Data.Methods();
			Post post = data.GetPost(PostID);
			_PostID = post.PostID;
			_TopicID = post.TopicID;
			_PostTime = post.PostTime;
			_IP = post.IP;
			_Name = post.Name;
			_PeopleID = post.PeopleID;
			_FullText = post.FullText;
			_ShowSig = post.ShowSig;
			_FirstInTopic = post.FirstInTopic;
		}

		/// <summary>
		/// Stores the post. A reply also counts in its topic's replies and becomes the topic's
		/// last post; either way the forum's last post follows its newest topic.
		/// </summary>
		public int Create()
		{
			IValvoDexData data = Data.Methods();
			_PostID = data.CreateNewPost(_TopicID, _PostTime, _IP, _Name, _PeopleID, _FullText, _ShowSig, _FirstInTopic);
			Topic topic = new Topic(_TopicID);
			if (!_FirstInTopic)
			{
				topic.Replies++;
				topic.LastPostTime = _PostTime;
				topic.LastPostName = _Name;
				topic.Update();
			}
			Forum forum = new Forum(topic.ForumID);
			forum.Update();
			return _PostID;
		}

		/// <summary>
		/// Saves an edit of the post's text and signature choice.
		/// </summary>
		public bool Update()
		{
			IValvoDexData data = Data.Methods();
			return data.UpdatePost(_PostID, _FullText, _ShowSig);
		}

		public int PostID
		{
			get
			{
				return _PostID;
			}
			set
			{
				_PostID = value;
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

		public string IP
		{
			get
			{
				return _IP;
			}
			set
			{
				_IP = value;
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

		public bool ShowSig
		{
			get
			{
				return _ShowSig;
			}
			set
			{
				_ShowSig = value;
			}
		}

		public bool FirstInTopic
		{
			get
			{
				return _FirstInTopic;
			}
			set
			{
				_FirstInTopic = value;
			}
		}
	}
}
