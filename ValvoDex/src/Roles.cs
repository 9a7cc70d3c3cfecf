/*
 * Static role-management methods each get a data-access object from Data.Methods() and pass the
 * call straight to it, returning its result. The four forum role add and delete methods also evict
 * a per-forum entry from the ASP.NET application cache afterwards, so a later read rebuilds it
 * from the changed data. Those four read HttpContext.Current, so they need to run within a web
 * request.
 */
using System.Data;
using System.Collections;
using System.Web;
using ValvoDex.InternalData;

namespace ValvoDex
{
    /// <summary>
    /// All the public roles management methods for PF.
    /// </summary>
    public class Roles
    {
        public static DataTable GetAllRoles()
        {
            IValvoDexData PFData = Data.Methods();
            return PFData.GetAllRoles();
        }

        public static int CreateNewRole(string Role)
        {
            IValvoDexData PFData = Data.Methods();
            return PFData.CreateNewRole(Role);
        }

        /// <summary>
        /// Removes a role by its numeric ID; the overload below takes the role name instead.
        /// </summary>
        public static void DeleteRole(int RoleID)
        {
            IValvoDexData PFData = Data.Methods();
            PFData.DeleteRole(RoleID);
        }

        public static void DeleteRole(string Role)
        {
            IValvoDexData PFData = Data.Methods();
            PFData.DeleteRole(Role);
        }

        public static ArrayList ForumPrivateRoles(int ForumID)
        {
            IValvoDexData PFData = Data.Methods();
            return PFData.GetForumPrivateRoles(ForumID);
        }

        public static ArrayList ForumPostRoles(int ForumID)
        {
            IValvoDexData PFData = Data.Methods();
            return PFData.GetForumPostRoles(ForumID);
        }

        public static void AddForumPrivateRole(int ForumID, int RoleID)
        {
            IValvoDexData PFData = Data.Methods();
            PFData.AddForumPrivateRole(ForumID, RoleID);

            // The cache entry is evicted only after the database write, so anything that rebuilds
            // it reads the new role list. For ForumID 7 the key is "pfcanread7".
            System.Web.Caching.Cache cache = System.Web.HttpContext.Current.Cache;
            // The entry is removed only when it is present.
            if (cache["pfcanread" + ForumID.ToString()] != null)
                cache.Remove("pfcanread" + ForumID.ToString());
        }

        public static void DeleteForumPrivateRole(int ForumID, int RoleID)
        {
            IValvoDexData PFData = Data.Methods();
            PFData.DeleteForumPrivateRole(ForumID, RoleID);

            System.Web.Caching.Cache cache = System.Web.HttpContext.Current.Cache;
            if (cache["pfcanread" + ForumID.ToString()] != null)
                cache.Remove("pfcanread" + ForumID.ToString());
        }

        public static void AddForumPostRole(int ForumID, int RoleID)
        {
            IValvoDexData PFData = Data.Methods();
            PFData.AddForumPostRole(ForumID, RoleID);

            // Post-role changes clear only the "pfcanpost" key, leaving the forum's "pfcanread"
            // entry cached.
            System.Web.Caching.Cache cache = System.Web.HttpContext.Current.Cache;
            if (cache["pfcanpost" + ForumID.ToString()] != null)
                cache.Remove("pfcanpost" + ForumID.ToString());
        }

        public static void DeleteForumPostRole(int ForumID, int RoleID)
        {
            IValvoDexData PFData = Data.Methods();
            PFData.DeleteForumPostRole(ForumID, RoleID);

            System.Web.Caching.Cache cache = System.Web.HttpContext.Current.Cache;
            if (cache["pfcanpost" + ForumID.ToString()] != null)
                cache.Remove("pfcanpost" + ForumID.ToString());
        }

        /// <summary>
        /// Retrieves the role ID for a role supplied.
        /// </summary>
        public static int GetRoleID(string Role)
        {
            // Looks up the role by name in the data layer.
            IValvoDexData PFData = Data.Methods();
            return PFData.GetRoleID(Role);
        }
    }
}
