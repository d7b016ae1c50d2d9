/*
 * Holds one level's landscape, layout and solution element lists, its bounds and identifiers, and
 * reads and writes them in a fixed binary layout. UpdateFromElementPlacer takes a snapshot of the
 * scene's placed objects into ElementStateLists and recomputes bounds from the live GameObjects.
 * ToBinaryWriter and initFromBinayReader must keep the same field order: version byte, local id,
 * name, backend id, the three element lists, collectable count, then bounds. The static loaders
 * wrap that reader for a file path, a TextAsset, or a coroutine that downloads the bytes and then
 * attaches backend metadata.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

public class Level 
{
    private string name = string.Empty;

    public string campaignIdentifier;
    public string backendIdentifier = string.Empty;
    public string createdByPlayerId = string.Empty;
    public string imageURL;

    public ElementStateList landscapeElements = new ElementStateList();
    public ElementStateList layoutElements = new ElementStateList();
    public ElementStateList solutionElements = new ElementStateList();
    public Bounds bounds = new Bounds();

    public string localPath;

    /// <summary>
    /// Written as the first byte of every serialized level; initFromBinayReader reads it back and
    /// discards it.
    /// </summary>
    public static byte serializeVersion = 1;

    /// <summary>
    /// Stored as a single byte in the format; it is recomputed from layoutElements only inside
    /// ToBinaryWriter, otherwise it holds whatever was last loaded.
    /// </summary>
    private byte numberOfCollectables = 0;

	public string localRandomIdentifier
	{
		get;
		private set;
	}

	public void UpdateFromElementPlacer(ElementPlacer elementPlacer)
    {
        // Each list is rebuilt from the placer's current objects, replacing the earlier states
        // entirely.
        landscapeElements = ElementStateList.FromGameObjects(elementPlacer.GetAllLandscapeElements());
        layoutElements = ElementStateList.FromGameObjects(elementPlacer.GetAllLayoutElements());
        solutionElements = ElementStateList.FromGameObjects(elementPlacer.GetAllSolutionElements());

        // Bounds come from the live GameObjects and their sprite renderers, not from the state
        // lists just built.
        CalculateLevelBounds(elementPlacer);
    }

	/// <summary>
	/// Moves all solution elements to layout elements.
	/// </summary>
	public void TransferAllSolutionElementsToLayout() {
		solutionElements.TransferTo(layoutElements);
	}

    private void UpdateNumberOfCollectables() {
        numberOfCollectables = 0;
        
        // This local list shadows the field, so the field is reached through this.layoutElements.
        List<ElementState> layoutElements = this.layoutElements.GetElementsState();
        for (int i = 0, j = layoutElements.Count; i < j; i++) {
            if (layoutElements[i].GetElementType() == ElementType.Collectable) {
                numberOfCollectables++;
            }
        }
    }

    public int GetNumberOfCollectables() {
        return numberOfCollectables;
    }

	public void GenerateNewLocalIdentifier() {
		DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0,
		                                          DateTimeKind.Utc);
		
		// The identifier is the whole number of seconds since epochStart, rounded by
		// Convert.ToInt32 and written as uppercase hex; for example 255 seconds gives "FF". Two
		// calls within the same second yield the same identifier.
		double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
		this.localRandomIdentifier = String.Format("{0:X}", Convert.ToInt32(timestamp));
	}

    private void CalculateLevelBounds(ElementPlacer elementPlacer) {                
        // A new Bounds has zero centre and size, so without moving the centre to the first layout
        // element the world origin would always be enclosed. With no layout elements the origin
        // stays inside.
        bounds = new Bounds();

        GameObject[] layoutElements = elementPlacer.GetAllLayoutElements();

        if (layoutElements.Length > 0) {
            // Example: first layout element at (5,3) and one sprite covering x 4..6, y 2..4 gives
            // bounds centred at (5,3) with size (2,2).
            bounds.center = layoutElements[0].transform.position;
        }

        ExtendBounds(ref bounds, layoutElements);
        ExtendBounds(ref bounds, elementPlacer.GetAllSolutionElements());
    }

    private void ExtendBounds(ref Bounds bounds, GameObject[] gameObjects)
    {        
        foreach (GameObject gameObject in gameObjects) {
            ExtendBounds(ref bounds, gameObject);
        }
    }

    private void ExtendBounds(ref Bounds bounds, GameObject gameObject)
    {
        // GetComponentsInChildren includes the object itself and skips inactive children by
        // default; disabled renderers are then skipped too, leaving bounds unchanged.
        SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        
        foreach (SpriteRenderer spriteRenderer in spriteRenderers) {
            if (spriteRenderer.enabled) {
                bounds.Encapsulate(spriteRenderer.bounds);
            }
        }
    }

    public override string ToString()
    {
        return "(Level) Local id:" + localRandomIdentifier + " ::: Backend id:" + backendIdentifier;
    }

    public bool HasBackendIdentifier() {
        // IsLive and IsCommunityLevel both rest on this; a null or empty backendIdentifier means
        // the level exists only locally.
        return !string.IsNullOrEmpty(backendIdentifier);
    }

    /// <summary>
    /// Stored on the backend.
    /// </summary>
    /// <returns><c>true</c>, if live was ised, <c>false</c> otherwise.</returns>
    public bool IsLive()
    {
        return HasBackendIdentifier();
    }

    /// <summary>
    /// Stored locally, on the player's device.
    /// </summary>
    /// <returns><c>true</c>, if local was ised, <c>false</c> otherwise.</returns>
    public bool IsLocal()
    {
        return !IsLive();
    }

    public bool IsCommunityLevel()
    {
        return HasBackendIdentifier();
    }

    #region Serialization

    public static Level FromBinayReader(BinaryReader reader) {
        Level level = new Level();
        level.initFromBinayReader(reader); 
        return level;
    }

    public static Level FromAsset(TextAsset asset) {
        Level level = new Level ();
        using (MemoryStream ms = new MemoryStream (asset.bytes)) {
            using (BinaryReader br = new BinaryReader (ms)) {
                level.initFromBinayReader (br);
            }
        }
        return level;
    }

    public static Level FromPath(string path) {
        Level level = null;
        // FileMode.Open throws if the file is missing. localPath is set only after a successful
        // read, and LevelManager derives the screenshot path from it.
        using (var stream = new FileStream(path, FileMode.Open)) {
            using (var reader = new BinaryReader(stream)) {
                level = FromBinayReader(reader);
            }
        }

        level.localPath = path;
        return level;
    }

    public void ToBinaryWriter(BinaryWriter writer) {
        // The write order here must match initFromBinayReader field for field, or every later
        // field is read from the wrong offset.
        writer.Write(serializeVersion);

        writer.Write(localRandomIdentifier);
        writer.Write(name);
        writer.Write(backendIdentifier);
        landscapeElements.ToBinaryWriter(writer);
        layoutElements.ToBinaryWriter(writer);
        solutionElements.ToBinaryWriter(writer);
        // Recounted just before writing so the stored count matches the layout being saved.
        UpdateNumberOfCollectables();
        writer.Write(numberOfCollectables);
        writer.Write(bounds);
    }

    public void ToPath(string path) {
        using (FileStream stream = new FileStream(path, FileMode.Create)) {
            using (BinaryWriter writer = new BinaryWriter(stream)) {
                ToBinaryWriter(writer);
            }
        }
    }

    public void initFromBinayReader(BinaryReader reader) {
        // Version byte consumed and ignored.
        reader.ReadByte();
        localRandomIdentifier = reader.ReadString();
        name = reader.ReadString();
        backendIdentifier = reader.ReadString();
        landscapeElements = ElementStateList.FromBinaryReader(reader);
        layoutElements = ElementStateList.FromBinaryReader(reader);
        solutionElements = ElementStateList.FromBinaryReader(reader);
        numberOfCollectables = reader.ReadByte();

        // Bounds are read only if bytes remain, so a stream that ends right after the collectable
        // count still loads, keeping the bounds the Level already had.
        if (!reachedEndOfBinaryReader(reader)) {
            reader.ReadBounds(ref bounds);
        }
    }

    private bool reachedEndOfBinaryReader(BinaryReader reader) 
    {
        // Needs a BaseStream that supports Position and Length, as the FileStream and MemoryStream
        // used by the loaders do.
        return reader.BaseStream.Position == reader.BaseStream.Length;
    }

    #region Level from backend

    /// <summary>
    /// Coroutine: yields the WWW until the download finishes, then yields either the error string
    /// or the parsed Level as its last value, so callers must check the type of Current. The
    /// backend id, image URL and creator id from the JSON object overwrite what the file held.
    /// </summary>
    public static IEnumerator FromJSONObject(LevelJSONObject levelJsonObject)
    {
        WWW assetDownload = new WWW(levelJsonObject.assetURL);
        yield return assetDownload;

        //Keep in mind that the assetDownload.error must be checked before
        //accessing assetDownload.bytes. At this time, if you try to access
        //assetDownload.bytes when the assetDownload.error is not null, you
        //will recieve an exception.
        if (!string.IsNullOrEmpty(assetDownload.error)) {
            yield return assetDownload.error;
        } else {
            Level level = null;
            using (MemoryStream ms = new MemoryStream (assetDownload.bytes)) {
                using (BinaryReader br = new BinaryReader (ms)) {
                    level = FromBinayReader(br);
                    level.backendIdentifier = levelJsonObject.backendIdentifier;
                    level.imageURL = levelJsonObject.imageURL;
					level.createdByPlayerId = levelJsonObject.createdByPlayerIdentifier;
                }
            }

            Singleton<AGLog>.Instance.Log(level);

            yield return level;
        }
    }
    
    #endregion // Level from backend
    
    #endregion // Serialization

}
