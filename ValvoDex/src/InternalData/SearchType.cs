namespace ValvoDex.InternalData
{
	/// <summary>
	/// How Search.GetTopics matches the term against topic titles and post text.
	/// </summary>
	public enum SearchType
	{
		AllWords,
		AnyWord,
		ExactPhrase
	}
}
