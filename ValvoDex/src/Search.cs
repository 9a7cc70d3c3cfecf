using ValvoDex.InternalData;

namespace ValvoDex
{
    /// <summary>
    /// Search functions for PF.
    /// </summary>
    public class Search
    {
        /// <summary>
        /// Search the forum topics, given the specified search type.
        /// </summary>
        /// <param name="SearchTerm">The term to look for.</param>
        /// <param name="ForumID">The ID of the forum to search.</param>
        /// <param name="enumSearchType">The search type.</param>
        /// <returns>A strong-typed collection of topics that match the parameters.</returns>
        public static TopicCollection GetTopics(string SearchTerm, int ForumID, SearchType enumSearchType)
        {
            // Passes the term, forum and search type to the data provider unchanged; any matching
            // rules, including for an empty term, belong to the provider.
            IValvoDexData PFData = Data.Methods();
            return PFData.SearchTopics(SearchTerm, ForumID, enumSearchType);
        }
    }
}
