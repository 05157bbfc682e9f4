/*
 * Base for binder pages that show one mission with Start and Back buttons; subclasses implement
 * SetMission and StartMission. Cancel on the page or on either button plays a page turn, marks
 * that a detail was seen and returns the binder to its table of contents. Back goes through the
 * input manager's cancel handling instead of calling OnExit directly.
 */
using UnityEngine;
using Assets.Scripts.Missions;
using log4net;
using Assets.Scripts.Services;

public abstract class DetailPage : MonoBehaviour 
{
	public BombBinder BombBinder;
	public MissionIdentifierText TextTitle;
	public TMPro.TextMeshPro TextDescription;
	public Selectable StartButton;
	public Selectable BackButton;

	public Selectable selectable { get; protected set; }

	protected Mission currentMission;
	protected int currentTOCPage, currentTOCIndex;

	public abstract void SetMission(Mission mission, Selectable parent, int curToCIndex, int curTOCPage);
	protected static ILog logger = LogManager.GetLogger(typeof(DetailPage));

	public virtual void Awake()
	{
		selectable = this.GetComponent<Selectable>();
		selectable.OnCancel += OnExit;
	}

	public virtual void Start()
	{
		StartButton.OnInteract += StartMission;
		BackButton.OnInteract += Back;
		StartButton.OnCancel += OnExit;
		BackButton.OnCancel += OnExit;
	}

	protected virtual void ResetText()
	{
		TextTitle.SetTerm("General/EMPTY");
		Localization.SetTerm("General/EMPTY", TextDescription.gameObject);
	}

	protected void SetupSelectable(Selectable parent)
	{
		// The page takes the opener's parent as its own parent, then selects its default child.
		selectable.Parent = parent.Parent;
		selectable.Init();
		KTInputManager.Instance.Select(selectable.GetDefaultChild());
	}

	protected virtual bool OnExit()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", this.transform);
		BombBinder.HasShownMissionDetailOnce = true;
		BombBinder.ShowInitialPage(true);
		return false;
	}

	protected abstract bool StartMission();

	protected bool Back()
	{
		KTInputManager.Instance.HandleCancel();
		return false;
	}
}
