/*
 * Category record whose create, update and delete calls go to the data layer, plus lookups for the
 * forums and categories it groups. Nothing here is cached, so each call, the ID constructor
 * included, reaches the data layer.
 */
using System.Web;

namespace ValvoDex
{
	public class Category
	{
		private int _ForumCategoryID;
		private string _Name;
		private int _ListOrder;

		public Category()
		{
			_ForumCategoryID = 0;
			_Name = "";
			_ListOrder = 0;
		}

		/// <summary>
		/// Fields are copied from the record the data layer returns; its ID, not the argument, ends
		/// up in _ForumCategoryID.
		/// </summary>
		public Category(int ForumCategoryID)
		{
			IValvoDexData data = Data.Methods();
			Category category = data.GetCategoryRecord(ForumCategoryID);
			_ForumCategoryID = category.ForumCategoryID;
			_Name = category.Name;
			_ListOrder = category.ListOrder;
		}

		public int Create()
		{
			IValvoDexData data = Data.Methods();
			// The returned ID is kept so a later Update or Delete on this object targets the new
			// row.
			int forumcategoryid = data.CreateNewCategory(_Name, _ListOrder);
			_ForumCategoryID = forumcategoryid;
			return forumcategoryid;
		}

		public bool Update()
		{
			IValvoDexData data = Data.Methods();
			return data.UpdateCategory(_ForumCategoryID, _Name, _ListOrder);
		}

		public void Delete()
		{
			IValvoDexData data = Data.Methods();
			data.DeleteCategory(_ForumCategoryID);
		}

		public int ForumCategoryID
		{
			get
			{
				return _ForumCategoryID;
			}
			set
			{
				_ForumCategoryID = value;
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

		public int ListOrder
		{
			get
			{
				return _ListOrder;
			}
			set
			{
				_ListOrder = value;
			}
		}

		public static ForumCollection GetAllForums()
		{
			IValvoDexData data = Data.Methods();
			return data.GetAllForums();
		}

		public static ForumCollection GetArchivedForums()
		{
			IValvoDexData data = Data.Methods();
			return data.GetArchivedForums();
		}

		/// <summary>
		/// Uses this object's ID, so on a fresh Category it asks for category 0; both flags are
		/// passed through unchanged.
		/// </summary>
		public ForumCollection GetForumCollection(bool FilterOnOffStatus, bool FilterArchive)
		{
			IValvoDexData data = Data.Methods();
			return data.GetForumCollection(_ForumCategoryID, FilterOnOffStatus, FilterArchive);
		}

		public static CategoryCollection GetCategories(bool Filter)
		{
			IValvoDexData data = Data.Methods();
			return data.GetCategories(Filter);
		}
	}
}
