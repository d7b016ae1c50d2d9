/*
 * When the button on this object is clicked, opens the get-more-coins popup in its plain variant,
 * with no amount needed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class GetMoreCoinsButton : MonoBehaviour
{
    void Start () {
        GetComponent<Button>().onClick.AddListener(this.HandleOnButtonClick);
    }

    void HandleOnButtonClick() {
        GetMoreCoins.Show ();
    }
}
