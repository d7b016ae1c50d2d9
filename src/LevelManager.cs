/*
 * Owns the level being played or edited and rebuilds the scene from it through the required
 * ElementPlacer. Load methods read a Level from a file or TextAsset, record its path, and call
 * InstantiateCurrentLevel, which fires WillInstantiateLevel, clears every placed element, places
 * landscape and layout elements, handles solution elements by mode, then fires
 * DidInstantiateLevel. SaveCurrentLevelToDisk goes the other way: it copies the scene into the
 * level, writes it to _currentLevelPath and stores a PNG screenshot beside it. That path comes
 * from the last load from a path or from CreateNewCommunityLevel.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

[RequireComponent(typeof(ElementPlacer))]
public class LevelManager : MonoBehaviour {

    public UnityAction WillInstantiateLevel;
    public UnityAction DidInstantiateLevel;

    public Level CurrentLevel {
        get {
            return _currentLevel;
        }
    }

    public string currentLevelPath
    {
        get
        {
            return _currentLevelPath;
        }
        set
        {
            _currentLevelPath = value;
        }
    }

    #region Serializable fields

    /// <summary>
    /// Public so Unity serializes them; CurrentLevel and currentLevelPath read these same fields.
    /// </summary>
    public Level _currentLevel;
    public string _currentLevelPath;

    public ElementPlacer elementPlacer;

    #endregion // Serializable fields

    public void SaveCurrentLevelToDisk()
    {
        // Scene state is copied into the level first, so the file holds what is currently placed
        // rather than what was loaded.
        CurrentLevel.UpdateFromElementPlacer(elementPlacer);

        // FileMode.Create overwrites any existing file at this path.
        using (var stream = new FileStream(_currentLevelPath, FileMode.Create)) {
            using (var writer = new BinaryWriter(stream)) {
                CurrentLevel.ToBinaryWriter(writer);
            }
        }

        CameraLevelScreenshot cameraScreenshot = 
            Camera.main.GetComponent<CameraLevelScreenshot>();

        byte[] screenshot = cameraScreenshot.TakeLevelScreenshot(false);

        // Screenshot path is the level's localPath with a png extension, e.g. levels/a.bin becomes
        // levels/a.png.
        File.WriteAllBytes(LevelScreenshotPath(CurrentLevel), screenshot);

        MessageOverlay.Show("Level saved");
    }

    // Let the creator update levels with new landscape elements while editing the level
    public void UpdateLevelFromScene() {
        CurrentLevel.UpdateFromElementPlacer(elementPlacer);
    }

    /// <summary>
    /// Same steps as LoadLevelFromPath with edit forced to true.
    /// </summary>
    public void LoadEditLevelFromPath(string path)
    {
        _currentLevelPath = path;
        using (var stream = new FileStream(path, FileMode.Open)) {
            using (var reader = new BinaryReader(stream)) {
                _currentLevel = Level.FromBinayReader(reader);
            }
        }
        _currentLevel.localPath = path;
        
        InstantiateCurrentLevel(edit: true);
    }

	public void InstantiateLevel(Level level, bool edit=false) {
		_currentLevel = level;
		InstantiateCurrentLevel(edit);
	}

    /// <summary>
    /// Loads a previously saved level from path.
    /// Replaces the current game level, by instantianting the
    /// landscape, layout and solution elements from level.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="edit">If set to <c>true</c> edit.</param>
    public void LoadLevelFromPath(string path, bool edit=false) {
        _currentLevelPath = path;
        using (var stream = new FileStream(path, FileMode.Open)) {
            using (var reader = new BinaryReader(stream)) {
                _currentLevel = Level.FromBinayReader(reader);
            }
        }
        _currentLevel.localPath = path;
        
        InstantiateCurrentLevel(edit);
    }

    public void LoadLevelFromAsset(TextAsset levelAsset, bool edit=false) {
        // Assets have no file on disk, so the path is cleared and the level's localPath is left
        // unset.
        _currentLevelPath = null;        
        using (var stream = new MemoryStream(levelAsset.bytes)) {
            using (var reader = new BinaryReader(stream)) {
                _currentLevel = Level.FromBinayReader(reader);
            }
        }
        
        InstantiateCurrentLevel(edit);
    }

    public static string CreatedLevelsPath()
    {
        return Singleton<GameConfig>.Instance.LocalPlayerCreatedLevelsPath;
    }

    public static string[] AllCreatedLevelPaths()
    {
        return CreatedLocalLevelsGetter.AllCreatedLevelPathsInPortal(MultiplayerPortal.CurrentPortal);
    }

    public static string LevelScreenshotPath(Level level)
    {
        // Path.ChangeExtension replaces any existing extension or appends one if none exists.
        return Path.ChangeExtension(level.localPath, "png");
    }

    public Level CreateNewCommunityLevel(MultiplayerPortal portal) {
        _currentLevel = new Level();
        _currentLevel.GenerateNewLocalIdentifier();
        // The new level is not placed in the scene here; it only becomes the current level with a
        // target path.
        _currentLevelPath = Singleton<GameConfig>.Instance.GetLocalLevelCommunityPathForPortal(_currentLevel, portal);

        return _currentLevel;
    }

    #region Private Methods

    private void InstantiateCurrentLevel(bool edit)
    {
        if (WillInstantiateLevel != null) {
            WillInstantiateLevel();
        }

        // All three kinds are cleared before placing so elements from the previous level never
        // remain.
        elementPlacer.RemoveAllPlacedLayoutElements();
        elementPlacer.RemoveAllSolutionElements();
        elementPlacer.RemoveAllLandscapeElements();

        var landscapeElementsState = CurrentLevel.landscapeElements;
        List<ElementState> landscapeElementsStateList = landscapeElementsState.GetElementsState();
        foreach (var elemState in landscapeElementsStateList) {
            elementPlacer.PlaceLandscapeElement(elemState.GetElementType(),
                elemState.GetWorldPosition(), elemState.IsFlipped(), elemState.GetRotationZ());
        }

        var layoutElementsState = CurrentLevel.layoutElements;
        List<ElementState> layoutElementsStateList = layoutElementsState.GetElementsState();
        foreach (var elemState in layoutElementsStateList) {
            elementPlacer.PlaceLayoutElement(elemState.GetElementType(),
                elemState.GetWorldPosition(), elemState.IsFlipped(), elemState.GetRotationZ());
        }

        // In edit mode solution elements are placed at their saved position, flip and rotation
        // without sound; in play mode only their types are offered as possible solutions and the
        // saved positions are ignored.
        if (edit)
        {
            var solutionElementsState = CurrentLevel.solutionElements;
            List<ElementState> solutionElementsStateList = solutionElementsState.GetElementsState();
            foreach (var elemState in solutionElementsStateList) {
                elementPlacer.PlaceSolutionElementWithoutSound(elemState.GetElementType(),
                        elemState.GetWorldPosition(), elemState.IsFlipped(), elemState.GetRotationZ());
            }
        }
        else
        {
            var solutionElementsState = CurrentLevel.solutionElements;
            List<ElementState> solutionElementsStateList = solutionElementsState.GetElementsState();
            foreach (var elemState in solutionElementsStateList) {
                elementPlacer.AddPossibleSolutionElement(elemState.GetElementType());
            }
        }

        if (DidInstantiateLevel != null) {
            DidInstantiateLevel();
        }
    }

    #endregion // Private Methods

}
