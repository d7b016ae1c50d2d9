/*
 * A map marker that shows a player's photo in its raw image, loaded from the player's picture URL.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class FriendProgressMapMark : MonoBehaviour
{
    public RawImage photoImage;

    // Use this for initialization
    void Awake()
    {
    }

    public void SetPlayer(GamePlayer player)
    {
        photoImage.LoadFromURL( player.PictureURL );
    }
}
