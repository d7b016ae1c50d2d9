/*
 * Shows a picture from a URL in a RawImage once its download is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class RawImageExtensions {
	// Downloads the image at url and shows it once it arrives
	public static void LoadFromURL(this RawImage rawImage, string url) {
		// A null or empty URL is ignored, so a player without a picture keeps the current texture.
		if (string.IsNullOrEmpty(url)) {
			return;
		}
		// The coroutine runs on the RawImage itself, so it stops when that object is disabled or
		// destroyed.
		rawImage.StartCoroutine(LoadFromURLRoutine(rawImage, url));
	}

	private static IEnumerator LoadFromURLRoutine(RawImage rawImage, string url) {
		WWW www = new WWW(url);
		yield return www;

		// After a failed download the image keeps its previous texture.
		if (!string.IsNullOrEmpty(www.error)) {
			AGLog.sLogError(AGLog.Topic.WWW, url + " : " + www.error);
			yield break;
		}
		// The 2x2 size does not matter, because LoadImageIntoTexture resizes the texture to the
		// downloaded image.
		Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		www.LoadImageIntoTexture(texture);
		rawImage.texture = texture;
	}
}
