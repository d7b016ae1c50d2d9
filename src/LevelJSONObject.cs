/*
 * Gives a read-only view over one level entry from the server's JSON, with each property mapped to
 * one field key. The likes and timesPlayed properties fall back to 0 when their key is absent,
 * while the other properties read their key directly.
 */
using UnityEngine;

public class LevelJSONObject
{
	JSONObject jsonObject;

	public LevelJSONObject( JSONObject jsonObject )
	{
		this.jsonObject = jsonObject;
	}

	public LevelJSONObject( string jsonString )
	{
		this.jsonObject = new JSONObject(jsonString);
	}

	public string assetURL
	{
		get
		{
			return jsonObject["file"].str;
		}
	}
	public string backendIdentifier
	{
		get
		{
			return jsonObject["id"].str;
		}
	}
	public int likes
	{
		get
		{
			// The number is cast to int, which drops any fraction, so 4.7 becomes 4.
			return jsonObject.HasField("likes") ? (int)jsonObject["likes"].n : 0;
		}
	}

	public int dislikes
	{
		get
		{
			return (int)jsonObject["dislikes"].n;
		}
	}

	public int timesPlayed
	{
		get
		{
			return jsonObject.HasField("timesPlayed") ? (int)jsonObject["timesPlayed"].n : 0;
		}
	}

	public int version
	{
		get
		{
			return (int)jsonObject["version"].n;
		}
	}

	public string imageURL
	{
		get
		{
			return jsonObject["image"].str;
		}
	}

	public string createdByPlayerIdentifier
	{
		get
		{
			return jsonObject["createdBy"].str;
		}
	}

}
