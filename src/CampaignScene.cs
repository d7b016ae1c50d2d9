/*
 * Drives the campaign world-map scene. Awake saves the frame-rate, vsync and multitouch settings
 * and changes them, and OnDestroy puts them back. Start walks the graph of map marks from
 * firstLevel, showing or hiding each mark and indexing single-player level marks by identifier. It
 * then scrolls to the last unlocked mark and starts a coroutine that places friend progress
 * markers. The static lastEnteredLevelIdentifier carries the unfinished level the player entered
 * across scene loads. This lets the marks that level unlocks play the unlock sound when the player
 * returns to the map.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

public class CampaignScene : BaseBehaviour
{
    public WorldMapMark firstLevel;
    public RectTransform map;
    public RectTransform canvas;

    public float mapHeight;

    public ScrollRect scrollRect;

    [Header("Audio Feedback")]
    public AudioClip levelUnlockedClip;
    public AudioClip levelPlayClip;
    public AudioSource sfxPlayer;

    public FriendsService friendsService;

    private int previousFrameRate;
    private int previousVsyncCount;

    public FriendProgressMapMark friendProgressMapMark;
    private Dictionary<string, WorldMapSPLevelMark> levelMarksByName = new Dictionary<string, WorldMapSPLevelMark>();

    //remembered by script but do not need persistence through scenes
    private WorldMapMark lastReachedMark;

    #region Singleton Scene Transition
    /// <summary>
    /// Static, so it survives the scene reload. It is set only when the entered level was
    /// unfinished, and Start clears it once the traversal has used it.
    /// </summary>
    static string lastEnteredLevelIdentifier = null;
    private SoundEffectsBetweenTransitions soundFXbetweenLoads;
    public void WillEnterLevel(Level level)
    {
        if (!Singleton<Player>.Instance.IsCampaignLevelFinished(level))
        {
            lastEnteredLevelIdentifier = level.campaignIdentifier;
        }
        if (soundFXbetweenLoads == null)
        {
            soundFXbetweenLoads = SoundEffectsBetweenTransitions.sharedInstance;
        }
        soundFXbetweenLoads.PlaySoundEffect(levelPlayClip);
        
    }
    #endregion

    #region Lifecyle
    void Awake()
    {
        // The previous values are kept so that OnDestroy can restore them when the scene ends.
        previousFrameRate = Application.targetFrameRate;
        Application.targetFrameRate = 60;
        previousVsyncCount = QualitySettings.vSyncCount;
        QualitySettings.vSyncCount = 0;

        Input.multiTouchEnabled = false;
        soundFXbetweenLoads = SoundEffectsBetweenTransitions.sharedInstance;
    }

    void OnDestroy()
    {
        Application.targetFrameRate = previousFrameRate;
        QualitySettings.vSyncCount = previousVsyncCount;

        Input.multiTouchEnabled = true;
    }

    // Use this for initialization
    void Start()
    {
        HandleWorldMapMark(firstLevel, false, false);
        // The identifier is cleared after the traversal, so a later return to the map does not
        // mark the same connections as new again.
        lastEnteredLevelIdentifier = null;

        if (lastReachedMark != null) {
            ScrollToMark(lastReachedMark);
            var markNodeInfo = lastReachedMark.GetComponent<WorldMapSPLevelMark>();
            if (markNodeInfo != null) {
                markNodeInfo.Focus();
            }
        }

        StartCoroutine(DisplayFriendsProgressOverlay());
    }

    #endregion

    /// <summary>
    /// Maps the mark's centre to a normalized scroll position. For example, take canvas 1000x600,
    /// map width 3000, mapHeight 2000 and a mark at (1500, 900). Then x = (1500-500)/(3000-1000) =
    /// 0.5 and y = (900-300)/(2000-600) ≈ 0.43. Marks near the edges are clamped to 0 or 1.
    /// </summary>
    void ScrollToMark(WorldMapMark mark) {
        var rectTransform = mark.GetComponent<RectTransform>();
        var position = rectTransform.anchoredPosition;

        position.x -= canvas.sizeDelta.x/2;
        position.y -= canvas.sizeDelta.y/2;

        float mapWidth = map.sizeDelta.x;
        position.x /= mapWidth - canvas.sizeDelta.x;
        position.y /= mapHeight - canvas.sizeDelta.y;

        position.x = Mathf.Clamp(position.x, 0, 1);
        position.y = Mathf.Clamp(position.y, 0, 1);

        scrollRect.normalizedPosition = position;
    }

     /// <summary>
     /// Recursive depth-first walk over connectedTo with no visited set. A mark reachable by
     /// several paths is handled once per path, and the dictionary entry is simply overwritten.
     /// lastReachedMark ends up as the last unlocked mark visited.
     /// </summary>
     void HandleWorldMapMark(WorldMapMark mapMark, bool isLocked, bool isNew = false) {
        if(isLocked) {
            mapMark.Hide();
        }
        else {
            if (isNew) {
                sfxPlayer.PlayOneShot(levelUnlockedClip);    
            }
            mapMark.Show(isNew);


            lastReachedMark = mapMark;

        }

        // An unlocked portal mark reports its portal type to Player and stops the walk there. A
        // locked portal mark falls through to the level-mark check.
        var markNodeInfo = mapMark.GetComponent<WordMapMPPortalMark>();
        if (markNodeInfo != null && !isLocked) {
            Player.Instance.MultiplayerMarkIsUnlocked(markNodeInfo.portalType);
            return;
        }

        var levelMarkNodeInfo = mapMark.GetComponent<WorldMapSPLevelMark>();
        if(levelMarkNodeInfo == null) {
            return;
        }

        levelMarksByName[levelMarkNodeInfo.Identifier] = levelMarkNodeInfo;

        // This flag locks the connected marks: a finished level unlocks everything it connects to.
        var levelMarkLocked = !Player.Instance.IsCampaignLevelFinished(levelMarkNodeInfo.Level);

        foreach(var connectedMark in mapMark.connectedTo) {
            if(connectedMark == null) {
                continue;
            }

            // This is true when this level is the one just entered while unfinished. If the level
            // is now finished, its connections show as new and play the unlock clip.
            var isNewMark = lastEnteredLevelIdentifier == levelMarkNodeInfo.Level.campaignIdentifier;

            HandleWorldMapMark(connectedMark, levelMarkLocked, isNewMark);
        }
    }

    /// <summary>
    /// Waits for the friends request and skips the current player. Friends whose last completed
    /// level has no indexed mark get no marker. Show is called so that the level carrying a
    /// friend's marker is visible even if the walk hid it.
    /// </summary>
    IEnumerator DisplayFriendsProgressOverlay() {
        var friendsIncludingSelfRequest = friendsService.GetFriendsIncludingSelf();

        yield return friendsIncludingSelfRequest.coroutine;
        var friends = friendsIncludingSelfRequest.Value;

        for (var i = 0; i < friends.Count; i++)
        {
            GamePlayer friend = friends[i];
            if (friend.IsCurrentPlayer) // i.e. its you 
            {
                continue;
            }

            string lastCompletedLevelName = friend.LastCompletedLevelName;

            //Add the other marks for other friends on the levels
            WorldMapSPLevelMark levelMark = null;
            levelMarksByName.TryGetValue(lastCompletedLevelName, out levelMark);

            if (levelMark != null)
            {
                levelMark.Show();
                var clonedMark = Instantiate(friendProgressMapMark);

                // Passing false keeps the clone's local layout values, so the marker is placed
                // relative to the level mark.
                clonedMark.GetComponent<RectTransform>().SetParent(levelMark.GetComponent<RectTransform>(), false);

                clonedMark.SetPlayer(friend);
            }
        }
    }
}
