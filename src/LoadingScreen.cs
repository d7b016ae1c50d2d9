/*
 * A persistent loading-screen singleton driven by Show and Hide animator triggers. ShowScreen
 * plays the show animation right away. HideScreen only sets a static flag, and the actual Hide
 * happens the next time FinishedRotating is called.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Canvas))]
[Prefab("Loading Screen Canvas")]
public class LoadingScreen : Singleton<LoadingScreen>
{
    private Animator animator;
    /// <summary>
    /// This flag is static, so a hide requested through HideScreen is remembered until
    /// FinishedRotating consumes it.
    /// </summary>
    private static bool shouldHide = false;

    void Awake()
    {
        animator = GetComponent<Animator>();
	    // Keeps the canvas alive across scene loads so it can cover the transition.
	    DontDestroyOnLoad(gameObject);
    }

    public void Show()
    {
        // Re-triggering while the show animation is still running would be redundant, so the call
        // is skipped.
        if(IsPlayingShowScreenAnimation())
        {
            return;
        }
        // Each trigger clears the opposite one so a stale trigger cannot fire a reverse transition
        // later.
        animator.ResetTrigger("Hide");
        animator.SetTrigger("Show");
    }

    public void Hide()
    {
        animator.ResetTrigger("Show");
        animator.SetTrigger("Hide");
    }

    // Static helper methods

    public static void ShowScreen()
    {
        Instance.Show();
    }

    public static void HideScreen()
    {
        shouldHide = true;
    }

    public static bool IsPlayingShowScreenAnimation()
    {
        Animator anim = Instance.animator;
        AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo(0);
        bool currentAnimationIsShow = animState.IsName("ShowLoadingScreen");

        // The show counts as playing if the state is ShowLoadingScreen and it is either
        // transitioning or not yet finished. For example, a normalizedTime of 0.4 means 40%
        // through.
        return currentAnimationIsShow 
            && (anim.IsInTransition(0) || animState.normalizedTime < 1.0f);
    }

    public void FinishedRotating()
    {
        if(shouldHide)
        {
            Instance.Hide();
            shouldHide = false;
        }
    }
}
