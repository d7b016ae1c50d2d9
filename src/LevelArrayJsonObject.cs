/*
 * Parses a JSON array of levels into LevelJSONObject entries for counting, indexing and taking out
 * one by one.
 */
using System.Collections.Generic;

public class LevelArrayJsonObject
{
	List<LevelJSONObject> levels;

	public LevelArrayJsonObject( string jsonString )
	{
		levels = new List<LevelJSONObject>();
		JSONObject jsonArray = new JSONObject(jsonString);
		// Text that is not a JSON array leaves the collection empty instead of throwing.
		if ( jsonArray.list == null )
		{
			return;
		}
		for (int i = 0; i < jsonArray.list.Count; i++)
		{
			levels.Add( new LevelJSONObject(jsonArray.list[i]) );
		}
	}

	public int Count
	{
		get
		{
			return levels.Count;
		}
	}

	public bool IsEmpty
	{
		get
		{
			return levels.Count == 0;
		}
	}

	public LevelJSONObject this[int index]
	{
		get
		{
			return levels[index];
		}
	}

	public LevelJSONObject GetAndRemove( int index )
	{
		// Later entries move down by one, so the index of every following level drops by one.
		LevelJSONObject levelJsonObject = levels[index];
		levels.RemoveAt(index);
		return levelJsonObject;
	}
}
