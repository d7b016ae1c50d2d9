/*
 * Asks for confirmation through the shared generic popup before leaving for the campaign world
 * map. The button is hidden and disabled while the game controller is in its prepare-for-upload
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ExitLevelButton : MonoBehaviour
{
    public GameController gameController;
    private Button button;

    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnButtonClick);
        gameController.OnPrepareForUploadStateEntered += HandleOnPrepareForUploadStateEntered;
        gameController.OnPrepareForUploadStateExited += OnPrepareForUploadStateExited;
    }

    void HandleOnPrepareForUploadStateEntered()
    {
        // Hiding the graphic and disabling the component makes the button both invisible and
        // unclickable; the exit handler reverses both.
        button.targetGraphic.enabled = false;
        button.enabled = false;
    }

    void OnPrepareForUploadStateExited()
    {
        button.targetGraphic.enabled = true;
        button.enabled = true;
    }

    void OnButtonClick()
    {
        Singleton<GenericPopup>.Instance.Show("Exit to the world map?", "ok", "cancel", delegate { Singleton<ApplicationManager>.Instance.GoToCampaignWorldMapScene(); });
    }
}
