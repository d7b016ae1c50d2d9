/*
 * A singleton popup for getting more coins, shown with either its normal title or a title stating
 * how many are still needed. The static Show overloads route to the instance. The instance
 * switches between the two title roots and opens the Popup on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using Vexe.Runtime.Types;

[RequireComponent (typeof (Popup))]
[Prefab("Get More Coins")]
public class GetMoreCoins : Singleton<GetMoreCoins>
{
    public Text amountNeededText;

    public RectTransform normalTitleRectTransform;
    public RectTransform justNeedRectTransform;

    void Start ()
    {
        var popupHandler = Singleton<PopupCanvas>.Instance;
        // At Start the popup moves under the popup canvas, keeping its local layout values.
        this.gameObject.transform.SetParent(popupHandler.transform, false);
    }

    [Show]
    public static void Show()
    {
        Singleton<GetMoreCoins>.Instance._Show();
    }

    [Show]
    void _Show() {
        normalTitleRectTransform.gameObject.SetActive(true);
        justNeedRectTransform.gameObject.SetActive(false);
        // Only the plain variant asks the purchase manager to refresh before opening.
        Singleton<InAppPurchaseManager>.Instance.Refresh();

        GetComponent<Popup>().Show();
    }

    [Show]
    public static void Show (int amountNeeded)
    {
        Singleton<GetMoreCoins>.Instance._Show (amountNeeded);
    }

    void _Show (int amountNeeded)
    {
        // For example, amountNeeded 30 shows "30" beside the "just need" title.
        amountNeededText.text = amountNeeded.ToString();
        normalTitleRectTransform.gameObject.SetActive(false);
        justNeedRectTransform.gameObject.SetActive(true);

        GetComponent<Popup>().Show();
    }
}
