using System;
using System.Collections.Generic;
using log4net;
using TMPro;
using UnityEngine;

/// <summary>
/// A screen shown by a MenuManager. The manager enters it, stacks it at a depth behind newer
/// screens, and finally makes it leave, after which the screen destroys itself.
/// </summary>
public abstract class MenuScreen : MonoBehaviour {

	protected static ILog logger = LogManager.GetLogger(typeof(MenuScreen));

	public bool ApplyRenderQueueOffsetToChildRenderers = true;

	/// <summary>
	/// 0 for the topmost screen, increasing for each screen stacked in front of this one.
	/// </summary>
	public int DepthLevel { get; protected set; }

	/// <summary>
	/// The manager this screen is parented under; null until the manager has taken the screen.
	/// </summary>
	public MenuManager ParentMenuManager {
		get {
			Transform t = transform.parent;
			while(t != null) {
				MenuManager manager = t.GetComponent<MenuManager>();
				if(manager != null) {
					return manager;
				}
				t = t.parent;
			}
			return null;
		}
	}

	/// <summary>
	/// True between SetupSelection and ReleaseSelection, while this screen takes input.
	/// </summary>
	protected bool selectionActive;

	/// <summary>
	/// Set once Load has prepared the screen.
	/// </summary>
	protected bool loaded;

	protected bool paused;
	protected bool isLeaving;

	protected LTDescr depthTween;
	protected float currentTransparency = 1f;
	protected Dictionary<Component, float> baseAlphas;

	protected virtual void Awake() {
	}

	protected virtual void Update() {
	}

	/// <summary>
	/// Called once by MenuManager.LoadScreen before the screen is first shown.
	/// </summary>
	public virtual void Load() {
		loaded = true;
	}

	/// <summary>
	/// Plays the in animations below this screen. Once those marked WaitForComplete have finished,
	/// EnterScreenComplete runs and then onComplete.
	/// </summary>
	public virtual void EnterScreen(Action onComplete) {
		DepthLevel = 0;
		isLeaving = false;
		ApplyTransparency(1f);

		MenuAnimateInBase[] animations = GetComponentsInChildren<MenuAnimateInBase>();
		int waitCount = 0;
		foreach(MenuAnimateInBase animation in animations) {
			if(animation.WaitForComplete) {
				waitCount++;
			}
		}

		int completeCount = 0;
		Action enterComplete = () => {
			EnterScreenComplete();
			if(onComplete != null) {
				onComplete();
			}
		};

		foreach(MenuAnimateInBase animation in animations) {
			if(animation.WaitForComplete) {
				animation.AnimateIn(() => {
					completeCount++;
					if(completeCount == waitCount) {
						enterComplete();
					}
				});
			} else {
				animation.AnimateIn(null);
			}
		}

		if(waitCount == 0) {
			enterComplete();
		}
	}

	public virtual void EnterScreenComplete() {
	}

	/// <summary>
	/// Starts leaving: onLeaveStart runs at the start of the leave, not the end. With animate, the
	/// out animations play first; the screen is then cleaned up and destroyed.
	/// </summary>
	public virtual void LeaveScreen(Action onLeaveStart, bool animate = true) {
		isLeaving = true;
		selectionActive = false;
		if(depthTween != null) {
			depthTween.cancel();
			depthTween = null;
		}

		MenuAnimateOutBase[] animations = (animate && gameObject.activeInHierarchy) ? GetComponentsInChildren<MenuAnimateOutBase>() : new MenuAnimateOutBase[0];
		if(animations.Length == 0) {
			if(onLeaveStart != null) {
				onLeaveStart();
			}
			FinishLeaving();
			return;
		}

		int completeCount = 0;
		foreach(MenuAnimateOutBase animation in animations) {
			animation.AnimateOut(() => {
				completeCount++;
				if(completeCount == animations.Length) {
					FinishLeaving();
				}
			});
		}

		if(onLeaveStart != null) {
			onLeaveStart();
		}
	}

	protected void FinishLeaving() {
		Cleanup();
		if(this != null) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Called just before the screen is destroyed.
	/// </summary>
	protected virtual void Cleanup() {
		if(depthTween != null) {
			depthTween.cancel();
			depthTween = null;
		}
	}

	/// <summary>
	/// Moves the screen to the manager's position and transparency steps for the given stack depth
	/// over StackMoveDuration. A screen that ends fully transparent is deactivated.
	/// </summary>
	public virtual void MoveToDepth(int depth, Action onComplete) {
		DepthLevel = depth;

		MenuManager manager = ParentMenuManager;
		Vector3 targetPosition = Vector3.zero;
		float targetTransparency = depth == 0 ? 1f : 0f;
		float duration = 0f;
		if(manager != null) {
			if(manager.StackLocalPositionSteps != null && manager.StackLocalPositionSteps.Length > 0) {
				targetPosition = manager.StackLocalPositionSteps[Mathf.Min(depth, manager.StackLocalPositionSteps.Length - 1)];
			}
			if(manager.StackTransparencySteps != null && manager.StackTransparencySteps.Length > 0) {
				targetTransparency = depth < manager.StackTransparencySteps.Length ? manager.StackTransparencySteps[depth] : 0f;
			}
			duration = manager.StackMoveDuration;
		}

		if(depthTween != null) {
			depthTween.cancel();
			depthTween = null;
		}

		if(targetTransparency > 0f && !gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		Action finish = () => {
			depthTween = null;
			transform.localPosition = targetPosition;
			ApplyTransparency(targetTransparency);
			if(targetTransparency <= 0f) {
				gameObject.SetActive(false);
			}
			if(onComplete != null) {
				onComplete();
			}
		};

		if(duration <= 0f || !gameObject.activeInHierarchy) {
			finish();
			return;
		}

		Vector3 startPosition = transform.localPosition;
		float startTransparency = currentTransparency;
		depthTween = LeanTween.value(gameObject, 0f, 1f, duration)
			.setEase(LeanTweenType.easeInOutQuad)
			.setOnUpdate((float t) => {
				transform.localPosition = Vector3.Lerp(startPosition, targetPosition, t);
				ApplyTransparency(Mathf.Lerp(startTransparency, targetTransparency, t));
			})
			.setOnComplete(finish);
	}

	public virtual void Pause() {
		paused = true;
		foreach(MenuAnimateInBase animation in GetComponentsInChildren<MenuAnimateInBase>()) {
			animation.Pause();
		}
		if(depthTween != null) {
			depthTween.pause();
		}
	}

	public virtual void Resume() {
		paused = false;
		foreach(MenuAnimateInBase animation in GetComponentsInChildren<MenuAnimateInBase>()) {
			animation.Resume();
		}
		if(depthTween != null) {
			depthTween.resume();
		}
	}

	/// <summary>
	/// Called when this screen becomes the top of the stack and may take input.
	/// </summary>
	public virtual void SetupSelection() {
		selectionActive = true;
	}

	/// <summary>
	/// Called when this screen stops taking input.
	/// </summary>
	public virtual void ReleaseSelection() {
		selectionActive = false;
	}

	/// <summary>
	/// Scales the alpha of the texts and vertex colours below this screen; the alphas they had when
	/// first faded count as full.
	/// </summary>
	protected void ApplyTransparency(float transparency) {
		if(Mathf.Approximately(transparency, currentTransparency) && baseAlphas == null) {
			currentTransparency = transparency;
			return;
		}
		if(baseAlphas == null) {
			baseAlphas = new Dictionary<Component, float>();
		}
		currentTransparency = transparency;

		foreach(TMP_Text text in GetComponentsInChildren<TMP_Text>(true)) {
			float baseAlpha;
			if(!baseAlphas.TryGetValue(text, out baseAlpha)) {
				baseAlpha = text.color.a;
				baseAlphas[text] = baseAlpha;
			}
			Color color = text.color;
			color.a = baseAlpha * transparency;
			text.color = color;
		}

		foreach(VertexColor vertexColor in GetComponentsInChildren<VertexColor>(true)) {
			float baseAlpha;
			if(!baseAlphas.TryGetValue(vertexColor, out baseAlpha)) {
				baseAlpha = vertexColor.VertColor.a;
				baseAlphas[vertexColor] = baseAlpha;
			}
			Color color = vertexColor.VertColor;
			color.a = baseAlpha * transparency;
			vertexColor.VertColor = color;
		}
	}
}
