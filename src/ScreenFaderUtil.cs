/*
 * Runs two independent screen fades, one for state changes and one cosmetic, each on its own
 * persistent GameObject that is created on first access. A fade starts a coroutine that lerps
 * CurrentColor and then calls the completion delegate. Unless hold is set, the coroutine also
 * clears IsFading. After each ScreenFader camera render, OnCustomPostRender draws a full-screen
 * quad in the active color.
 */
using System;
using System.Collections;
using log4net;
using UnityEngine;

public class ScreenFaderUtil : MonoBehaviour
{
	public bool IsFading { get; protected set; }
	public Color CurrentColor { get; protected set; }

	public static ScreenFaderUtil StateChangeFader
	{
		get
		{
			// OnDestroy clears this field, so the next access builds a new fader.
			if (ScreenFaderUtil.stateChangeFader == null)
			{
				ScreenFaderUtil.stateChangeFader = new GameObject("ScreenFadeUtil_StateChange").AddComponent<ScreenFaderUtil>();
			}
			return ScreenFaderUtil.stateChangeFader;
		}
	}

	public static ScreenFaderUtil CosmeticFader
	{
		get
		{
			if (ScreenFaderUtil.cosmeticFader == null)
			{
				ScreenFaderUtil.cosmeticFader = new GameObject("ScreenFadeUtil_Cosmetic").AddComponent<ScreenFaderUtil>();
			}
			return ScreenFaderUtil.cosmeticFader;
		}
	}

	private void Awake()
	{
		// Survives scene loads. One material is created once and shared by both faders.
		UnityEngine.Object.DontDestroyOnLoad(this);
		if (ScreenFaderUtil.fadeMaterial == null)
		{
			ScreenFaderUtil.fadeMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		}
	}

	private void OnDestroy()
	{
		if (this == ScreenFaderUtil.stateChangeFader)
		{
			ScreenFaderUtil.stateChangeFader = null;
		}
		else if (this == ScreenFaderUtil.cosmeticFader)
		{
			ScreenFaderUtil.cosmeticFader = null;
		}
	}

	private static void DrawQuad(Color color, Vector3[] frustumCorners)
	{
		// Only depth is cleared, so scene geometry cannot hide the quad. With LoadOrtho,
		// GL.Begin(7) draws a quad, and the corners (0,0) to (1,1) cover the whole screen.
		GL.Clear(true, false, Color.black);
		ScreenFaderUtil.fadeMaterial.color = color;
		ScreenFaderUtil.fadeMaterial.SetPass(0);
		GL.PushMatrix();
		GL.LoadOrtho();
		GL.Color(ScreenFaderUtil.fadeMaterial.color);
		GL.Begin(7);
		GL.Vertex3(0f, 0f, -12f);
		GL.Vertex3(0f, 1f, -12f);
		GL.Vertex3(1f, 1f, -12f);
		GL.Vertex3(1f, 0f, -12f);
		GL.End();
		GL.PopMatrix();
	}

	private static void DrawQuadSwitch(Color color, Vector3[] frustumCorners)
	{
		// Draws the quad through the passed corners in the current matrices instead of
		// screen-space ortho coordinates.
		GL.Clear(true, false, Color.black);
		ScreenFaderUtil.fadeMaterial.color = color;
		ScreenFaderUtil.fadeMaterial.SetPass(0);
		GL.PushMatrix();
		GL.Color(ScreenFaderUtil.fadeMaterial.color);
		GL.Begin(7);
		foreach (Vector3 corner in frustumCorners)
		{
			GL.Vertex3(corner.x, corner.y, corner.z);
		}
		GL.End();
		GL.PopMatrix();
	}

	public static void OnCustomPostRender(Vector3[] frustumCorners)
	{
		// When both fades are active, each channel takes the larger value. For example,
		// (0,0,0,0.5) and (0.2,0,0,0.3) give (0.2,0,0,0.5).
		if (ScreenFaderUtil.StateChangeFader.IsFading && ScreenFaderUtil.CosmeticFader.IsFading)
		{
			Color color = new Color(Mathf.Max(ScreenFaderUtil.StateChangeFader.CurrentColor.r, ScreenFaderUtil.CosmeticFader.CurrentColor.r), Mathf.Max(ScreenFaderUtil.StateChangeFader.CurrentColor.g, ScreenFaderUtil.CosmeticFader.CurrentColor.g), Mathf.Max(ScreenFaderUtil.StateChangeFader.CurrentColor.b, ScreenFaderUtil.CosmeticFader.CurrentColor.b), Mathf.Max(ScreenFaderUtil.StateChangeFader.CurrentColor.a, ScreenFaderUtil.CosmeticFader.CurrentColor.a));
			ScreenFaderUtil.DrawQuad(color, frustumCorners);
		}
		else if (ScreenFaderUtil.StateChangeFader.IsFading)
		{
			ScreenFaderUtil.DrawQuad(ScreenFaderUtil.StateChangeFader.CurrentColor, frustumCorners);
		}
		else if (ScreenFaderUtil.CosmeticFader.IsFading)
		{
			ScreenFaderUtil.DrawQuad(ScreenFaderUtil.CosmeticFader.CurrentColor, frustumCorners);
		}
	}

	public void FadeToBlack(float fadeDuration, bool hold, BombGame.VoidDelegate onComplete = null)
	{
		// Starting from the current color lets a fade that is already running continue smoothly
		// toward black.
		this.Fade(this.CurrentColor, Color.black, fadeDuration, hold, onComplete);
		if (this.OnStartFadeToBlack != null)
		{
			this.OnStartFadeToBlack();
		}
	}

	public void FadeIn(Color fromColor, float fadeDuration, bool hold, BombGame.VoidDelegate onComplete)
	{
		this.Fade(fromColor, new Color(0f, 0f, 0f, 0f), fadeDuration, hold, onComplete);
	}

	protected void Fade(Color fromColor, Color toColor, float fadeDuration, bool hold, BombGame.VoidDelegate onComplete)
	{
		// StopAllCoroutines below ends the earlier routine, so its pending delegate never runs and
		// only an error is logged.
		if (this.lastOnComplete != null)
		{
			ScreenFaderUtil.logger.ErrorFormat("Starting a fade but lastOnComplete is not null! The delegate you're relying on just got pre-empted! {0}", new object[] { this.lastOnComplete });
		}
		base.StopAllCoroutines();
		// A zero or negative duration shows the target color at once, and the routine makes a
		// single pass.
		if (fadeDuration <= 0f)
		{
			this.SetFade(toColor);
			fromColor = toColor;
		}
		base.StartCoroutine(this.FadeRoutine(fromColor, toColor, fadeDuration, hold, onComplete));
	}

	protected void SetFade(Color color)
	{
		this.IsFading = true;
		this.CurrentColor = color;
	}

	protected IEnumerator FadeRoutine(Color fromColor, Color toColor, float fadeDuration, bool hold, BombGame.VoidDelegate onComplete = null)
	{
		this.IsFading = true;
		this.lastOnComplete = onComplete;
		float time = 0f;
		while (time < 1f)
		{
			this.CurrentColor = Color.Lerp(fromColor, toColor, time);
			yield return new WaitForEndOfFrame();
			// With a duration of 2 and 0.5 s frames, time steps through 0, 0.25, 0.5, 0.75 and 1.
			if (fadeDuration <= 0f)
			{
				time = 1f;
			}
			else
			{
				time = Mathf.Clamp01(time + Time.deltaTime / fadeDuration);
			}
		}
		this.CurrentColor = toColor;
		// Waits a further frame so the final color is rendered before the fade is released.
		yield return new WaitForEndOfFrame();
		yield return null;
		if (!hold)
		{
			this.IsFading = false;
		}
		if (this.lastOnComplete != null)
		{
			// The stored delegate is cleared only if it still belongs to this routine.
			if (this.lastOnComplete == onComplete)
			{
				this.lastOnComplete = null;
			}
			onComplete();
		}
		yield break;
	}

	public Action OnStartFadeToBlack;

	protected BombGame.VoidDelegate lastOnComplete;

	private static ScreenFaderUtil stateChangeFader = null;

	private static ScreenFaderUtil cosmeticFader = null;

	private static readonly ILog logger = LogManager.GetLogger(typeof(ScreenFaderUtil));

	private static Material fadeMaterial = null;
}
