/*
 * A world-map button for one campaign level. It loads the level lazily from a text asset and shows
 * a sprite for the level's state: locked, not played, or the best gem count reached. A click
 * either asks the player for the gems still missing or enters the level. The button listener is
 * added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

[RequireComponent(typeof(WorldMapMark))]
public class WorldMapSPLevelMark : BaseBehaviour {
	public int numberOfRequiredGems;

	public Sprite notPlayedSprite;
	public Sprite playedSprite;
	public Sprite oneGemSprite;
	public Sprite twoGemsSprite;
	public Sprite threeGemsSprite;
	public Sprite lockedSprite;

	public TextAsset levelAsset;
	public CampaignScene campaignScene;
	public GameObject[] objectsToHide;
	public Button markButton;

	Animator animator;

	public enum FriendMarkAlignment {
		Left, Right, Bottom, Top
	}
	public FriendMarkAlignment friendMarkAlignment;

	public Image MarkImage;

    CanvasGroup canvasGroup;
	
	Level _level;
	public Level Level {
		get {
			// If levelAsset is null, _level stays null, so this returns null and tries to load
			// again on every access.
			if (_level == null) {
				LoadLevel();
			}

			return _level;
		}
	}

	/// <summary>
	/// The asset name is also what LoadLevel stores as the level's campaign identifier.
	/// </summary>
	public string Identifier {
		get {
			return levelAsset.name;
		}
	}

	public void Hide() {
		markButton.interactable = false;
		for (int i = 0; i < objectsToHide.Length; i ++) {
			objectsToHide[i].SetActive(false);
		}
	}

	public void Show() {
		markButton.interactable = true;
		for (int i = 0; i < objectsToHide.Length; i ++) {
			objectsToHide[i].SetActive(true);
		}
	}

	void UpdateGems() {
		Player player = Singleton<Player>.Instance;

		// The level stays locked until the player's total collected gems reach
		// numberOfRequiredGems.
		if (player.GetTotalCollectedGems() < numberOfRequiredGems) {
			MarkImage.sprite = lockedSprite;
		}
		else {
			if (!player.IsCampaignLevelFinished(Level)) {
				MarkImage.sprite = notPlayedSprite;
			}
			else {
				int numberOfGems = player.GetMaximumNumberOfCollectedGemsInCampaignLevel(Level);

				if (numberOfGems == 0) {
					MarkImage.sprite = playedSprite;
				}
				else if (numberOfGems == 1) {
					MarkImage.sprite = oneGemSprite;
				}
				else if (numberOfGems == 2) {
					MarkImage.sprite = twoGemsSprite;
				}
				else {
					MarkImage.sprite = threeGemsSprite;
				}
			}
		}
	}

	void Awake() {
		GetComponent<Button>().onClick.AddListener(OnClick);
		animator = GetComponent<Animator>();
	}

	void OnDestroy() {
		GetComponent<Button>().onClick.RemoveListener(OnClick);
	}

	void LoadLevel() {
		if (levelAsset != null) {
			_level = Level.FromAsset(levelAsset);
			_level.campaignIdentifier = levelAsset.name;

			// A campaign level loaded with a backend identifier logs an error and has the
			// identifier cleared, so it is handled as not live.
			if (_level.IsLive()) {
				Debug.LogError("ERROR : LEVEL HAS A BACKEND IDENTIFIER. PLEASE RUN TOOLS > LEVEL > PROCESS LEVELS FOR CAMPAIGN WITH ALL CAMPAIGN LEVELS SELECTED", levelAsset);
				_level.backendIdentifier = string.Empty;
			}
		}
	}

	void OnShow() {
        UpdateGems();

		// The lock badge is shown only when gems are required and the player has fewer than that.
		if (numberOfRequiredGems > 0 && numberOfRequiredGems > Singleton<Player>.Instance.GetTotalCollectedGems()) {
			GetComponent<WorldMapMark>().ShowLock(numberOfRequiredGems);
		}
	}

	void OnClick() {
		if (numberOfRequiredGems > 0 && numberOfRequiredGems > Singleton<Player>.Instance.GetTotalCollectedGems()) {
			// The request covers only the shortfall, so 5 required with 3 collected asks for 2.
			GetMoreCoins.Show((int)(numberOfRequiredGems - Singleton<Player>.Instance.GetTotalCollectedGems()));
		}
		else {
			campaignScene.WillEnterLevel(Level);
			Singleton<ApplicationManager>.Instance.GoToScene(ApplicationManager.Scene.SolveCampaignLevel, Level);
		}
	}

	[Show]
	void MarkAsNotFinished() {
		// This deletes the saved progress, then refreshes the sprite so the mark reads not played.
		Singleton<Player>.Instance.DeleteCampaignLevelProgress(Level);
		UpdateGems();
	}

	public void Focus() {
		animator.SetTrigger("Focus");
	}
}
