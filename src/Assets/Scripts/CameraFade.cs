/*
 * FadeIn sets alpha to 1; Update lowers it linearly, clamped at 0, so it reaches 0 after 0.5
 * seconds.
 */
using UnityEngine;

/**
 * Fades the screen in from black.
 */
public class CameraFade : MonoBehaviour
{
	private const float FADE_IN_TIME = 0.5f;
	private float alpha;

	public void FadeIn()
	{
		alpha = 1f;
	}

	private void Update()
	{
		if (alpha > 0f)
		{
			alpha -= Time.deltaTime / FADE_IN_TIME;
			if (alpha < 0f)
			{
				alpha = 0f;
			}
		}
	}
}
