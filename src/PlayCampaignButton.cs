/*
 * Wires the attached button's click to the application manager's transition to the campaign level
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayCampaignButton : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        Singleton<ApplicationManager>.Instance.GoToCampaignLevelScene();
    }
}
