/*
 * Keeps the upload button non-interactive until Focus is called, which enables it and plays the
 * focus animation. Unfocus reverses this, and it also runs when the game controller leaves the
 * prepare-for-upload state. Clicks start the level uploader.
 */
using UnityEngine;
using UnityEngine.UI;

public class UploadLevelButton : MonoBehaviour
{
    public LevelUploader levelUploader;
    public Button button;
    public GameController gameController;
    public Animator animator;

    private bool isFocused;



    void Awake()
    {
        button.interactable = false;
    }

    // Use this for initialization
    void Start()
    {
        gameController.OnPrepareForUploadStateExited += HandleOnPrepareForUploadStateExited;

        button.onClick.AddListener(HandleOnClickButton);
    }

    private void HandleOnClickButton()
    {
        levelUploader.Upload();
    }

    void HandleOnPrepareForUploadStateExited()
    {
        Unfocus();
    }

    public void Focus()
    {
        // The isFocused guard stops repeated calls from re-triggering the animation; Unfocus uses
        // the same guard.
        if (isFocused)
        {
            return;
        }

        isFocused = true;
        button.interactable = true;
        this.animator.SetTrigger("Focus");
    }

    public void Unfocus()
    {
        if (!isFocused)
        {
            return;
        }

        isFocused = false;
        button.interactable = false;
        this.animator.SetTrigger("Unfocus");
    }
}
