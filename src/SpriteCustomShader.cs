using UnityEngine;

// Feeds the sprite shader's additive tint (added to the sprite's colour)
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteCustomShader : MonoBehaviour
{
	public Color additiveTint = Color.clear;

	private SpriteRenderer spriteRenderer;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void LateUpdate()
	{
		spriteRenderer.material.SetColor("_AdditiveTint", additiveTint);
	}
}
