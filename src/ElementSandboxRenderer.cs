/*
 * Swaps a set of sprite renderers between their own materials and shared overlay materials loaded
 * from Resources, and animates their color for tints and alpha flashes. Start records each
 * renderer's material by index so that HideOverlay can put it back. The overlay and restore
 * methods therefore expect Start to have run and the array to keep its order. Tint and Flash share
 * one coroutine slot, so starting either one stops whichever was running. Each Flash repetition is
 * a chain of six alpha fades.
 */
using UnityEngine;
using System.Collections;
using Vexe.Runtime.Types;

public class ElementSandboxRenderer : BaseBehaviour {

	public SpriteRenderer[] spriteRenderers;
	/// <summary>
	/// Static, so each overlay material is loaded at most once and then shared by every instance;
	/// the getter loads it again only while the cached reference is null.
	/// </summary>
	private static Material _redOverlayMaterial = null;
	private Material redOverlayMaterial {
		get {
			if (_redOverlayMaterial == null) {
				_redOverlayMaterial = (Material)Resources.Load ("ElementRedOverlayMaterial", typeof(Material));
			}
			return _redOverlayMaterial;
		}
	}
	private static Material _darkOverlayMaterial;
	private Material darkOverlayMaterial {
		get {
			if (_darkOverlayMaterial == null) {
				_darkOverlayMaterial = (Material)Resources.Load ("ElementDarkOverlayMaterial", typeof(Material));
			}
			return _darkOverlayMaterial;
		}
	}

	private static Material _whiteOverlayMaterial;
	private Material whiteOverlayMaterial {
		get {
			if (_whiteOverlayMaterial == null) {
				_whiteOverlayMaterial = (Material)Resources.Load ("ElementWhiteOverlayMaterial", typeof(Material));
			}
			return _whiteOverlayMaterial;
		}
	}

	private Material[] spriteRenderersOriginalMaterials;

	private Coroutine tintRoutine;

	void Start(){
		// This snapshot runs parallel to spriteRenderers, and HideOverlay restores entry i to
		// renderer i.
		spriteRenderersOriginalMaterials = new Material[spriteRenderers.Length];
		for (int i = 0; i < spriteRenderers.Length; i++) {
			spriteRenderersOriginalMaterials [i] = spriteRenderers [i].material;
		}
	}

	public void Tint (Color tintColor, float duration){
		// Only one color animation should write the renderers at a time, or two coroutines would
		// overwrite each other's color every frame.
		if (tintRoutine != null) {		
			StopCoroutine (tintRoutine);
		}
		tintRoutine = StartCoroutine (tintCoroutine (tintColor, duration));
	}

	public void Flash(float duration, int times = 1) {
		if (tintRoutine != null) {
			StopCoroutine (tintRoutine);
		}
		tintRoutine = StartCoroutine (flashCoroutine (duration, times));
	}

	[Show]
	public void ShowRedOverlay(){
		for (int i = 0; i < spriteRenderers.Length; i++) {
			spriteRenderers [i].material = redOverlayMaterial;
		}
	}

	[Show]
	public void ShowDarkOverlay(){
		for (int i = 0; i < spriteRenderers.Length; i++) {
			spriteRenderers [i].material = darkOverlayMaterial;
		}
	}

	[Show]
	public void ShowWhiteOverlay(){
		for (int i = 0; i < spriteRenderers.Length; i++) {
			spriteRenderers [i].material = whiteOverlayMaterial;
		}
	}

	[Show]
	public void HideOverlay(){
		for (int i = 0; i < spriteRenderers.Length; i++) {
			spriteRenderers [i].material = spriteRenderersOriginalMaterials [i];
		}
	}

	IEnumerator flashCoroutine(float duration, int times = 1){
		// A repetition is six fades, so each fade gets a sixth of the duration: a duration of 1.2
		// gives 0.2 s per fade, and times = 2 runs for about 2.4 s.
		float partialDuration = duration / 6f;
		while (times > 0) {
			yield return StartCoroutine (fadeToCoroutine (0.5f, partialDuration));
			yield return StartCoroutine (fadeToCoroutine (1f, partialDuration));
			yield return StartCoroutine (fadeToCoroutine (0.5f, partialDuration));
			yield return StartCoroutine (fadeToCoroutine (1f, partialDuration));
			yield return StartCoroutine (fadeToCoroutine (0.5f, partialDuration));
			yield return StartCoroutine (fadeToCoroutine (1.5f, partialDuration));
			times--;
		}
	}	

	IEnumerator tintCoroutine (Color tintColor, float duration) {
		float t = 0.0f;

		// t grows by deltaTime / duration each frame, so the loop lasts about duration seconds.
		// With duration 0.5 at 60 fps, t gains about 0.033 per frame, which takes about 30 frames.
		// The lerp uses t from before the increment.
		while (t < 1) {		
			
			Color updatedTintColor = Color.Lerp (tintColor, Color.white, t);

			t += Time.deltaTime / duration;

			foreach (var eachRenderer in spriteRenderers) {
				eachRenderer.color = updatedTintColor;
			}

			yield return null;
		}
	}

	IEnumerator fadeToCoroutine(float alpha, float duration){
		float t = 0.0f;
		// The starting alpha comes from the first renderer only, so at least one renderer is
		// required, and all renderers then share one alpha.
		float updatedAlpha = spriteRenderers [0].color.a;

		while (t < 1) {

			// Each step lerps from the previous frame's alpha rather than from the starting value,
			// so the value nears the target faster than a linear fade would.
			updatedAlpha = Mathf.Lerp (updatedAlpha, alpha, t);

			t += Time.deltaTime / duration;

			foreach (var eachRenderer in spriteRenderers) {
				// Only alpha changes; each renderer keeps its own RGB.
				Color updatedAlphaColor = eachRenderer.color;
				updatedAlphaColor.a = updatedAlpha;
				eachRenderer.color = updatedAlphaColor;
			}

			yield return null;
		}

	}


}
