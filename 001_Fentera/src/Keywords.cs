/*
 * Expands an owner's keywords into a distinct list that includes their parent chains. Only
 * keywords that have data from GetData are yielded.
 */
using System.Collections.Generic;

public static class Keywords
{
    public static KeywordData GetData(Keyword a_keyword)
    {
        return null;
    }

	/// <summary>
	/// For each keyword, its ancestors come first, nearest parent first, then the keyword itself;
	/// repeats are skipped. For example, owner keywords [B, C], both with parent A, yield A, B, C.
	/// </summary>
	public static IEnumerable <Keyword> GetDistinctKeywords( IKeywordOwner a_owner )
	{
		List<Keyword> usedKeywords = new List<Keyword>();

		foreach( Keyword keyword in a_owner.Keywords )
        {
            var data = Keywords.GetData( keyword );
            if( data != null )
            {
                var parentKeywords = GetParentKeywords( data );

                foreach( var parentKeyword in parentKeywords )
                {
                    if( !usedKeywords.Contains( parentKeyword ) )
                    {
                        usedKeywords.Add( parentKeyword );
                        yield return parentKeyword;
                    }
                }

                if ( !usedKeywords.Contains( keyword ) )
                {
                    usedKeywords.Add( keyword );
                    yield return keyword;
                }
            }
		}
	}

	/// <summary>
	/// Recurses up the Parent chain, yielding the parent, then the parent's parent, up to the root.
	/// </summary>
	private static IEnumerable<Keyword> GetParentKeywords( KeywordData a_data )
	{
		if( a_data.Parent != null )
		{
			yield return a_data.Parent.Keyword;

			foreach( Keyword parentKeyword in GetParentKeywords( a_data.Parent ) )
			{
				yield return parentKeyword;
			}
		}
	}
}
