/*
 * Shows one objective entry in the level panel: an icon, a remaining count and a completed mark.
 * The entry is bound to either a BoardObjective or a BoardLevelItem, depending on which Set
 * overload is called. Each fixed step moves the displayed Value toward the remaining amount (Qtde
 * minus QtdeCompleted) at 20 per second, so the count animates instead of jumping. When it reaches
 * zero, the entry plays a sound, pulses the icon and, for board objectives, spawns a score effect.
 * Hovering fades in a localized help text for the bound item.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelObjective : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	[Header("Config")]
	public Image ObjectiveSprite;
	public TextMeshProUGUI label;
	public GameObject Completed;
	public CanvasGroup Help;
	public TextMeshProUGUI HelpText;

	[Header("RunTime")]
	public BoardObjective Objective;
	public BoardLevelItem ObjectiveItem;
	/// <summary>
	/// The count currently shown. It lags behind the real remaining amount and is moved toward it
	/// in FixedUpdate.
	/// </summary>
	public float Value;
	/// <summary>
	/// Selects whether FixedUpdate reads Objective or ObjectiveItem.
	/// </summary>
	public ObjectiveType ObjectiveType;


	// Start is called before the first frame update
	void Start()
	{

	}

	void FixedUpdate()
	{
		int objective_value;

		if (ObjectiveType == ObjectiveType.Objetive)
		{
			objective_value = (Objective.Qtde - Objective.QtdeCompleted);
		}
		else
		{
			objective_value = (ObjectiveItem.Qtde - ObjectiveItem.QtdeCompleted);
		}

		if (this.Value > objective_value)
		{
			// Example: Value 5, target 3, fixedDeltaTime 0.02 gives 5 - 0.4 = 4.6. The clamp keeps
			// Value from stepping past the target.
			this.Value = Mathf.Clamp(this.Value - (Time.fixedDeltaTime * 20), objective_value, this.Value);
		}
		
		if (this.Value < objective_value)
		{
			this.Value = Mathf.Clamp(this.Value + (Time.fixedDeltaTime * 20), this.Value, objective_value);
		}

		// The label shows the truncated value, so 4.6 displays as 4.
		this.label.SetText("{0}", (int)this.Value);

		// Value is held at zero even when more were completed than required and the target is
		// negative.
		if (this.Value < 0f)
		{
			this.Value = 0f;
		}

		if (this.Value <= 0f)
		{
			this.label.gameObject.SetActive(false);

			// The Completed object serves as a one-shot flag, so the sound, pulse and score fire
			// only on the step it first becomes active.
			if (!this.Completed.gameObject.activeSelf)
			{
				MasterAudio.PlaySound("sfx_task_completed");

				// Six yoyo loops of 0.5 s grow the icon to 1.2 times its size and back three
				// times.
				this.ObjectiveSprite.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.OutBack);

				if (this.ObjectiveType == ObjectiveType.Objetive)
				{
					ScoreEffect.Spawn(5000, transform.position, 1);
				}
				
			}

			this.Completed.gameObject.SetActive(true);
		}
		else
		{
			this.label.gameObject.SetActive(true);
			this.Completed.gameObject.SetActive(false);
		}
	}

	public void Set(string spriteId, BoardObjective _objective)
	{
		// The gold tile objective uses the coin sprite instead of the given id.
		Sprite sprite = Board.board.getTokenSprite((_objective == Board.board.Objectives.GoldTile) ? "golden_tile-coin" : spriteId);

		this.Objective = _objective;
		_objective.LevelObjective = this;
		this.ObjectiveSprite.sprite = sprite;

		// Starting Value at the remaining amount makes the first display immediate, with no
		// count-down.
		this.Value = this.Objective.Qtde - this.Objective.QtdeCompleted;
		this.ObjectiveType = ObjectiveType.Objetive;
	}

	public void Set(Sprite sprite, BoardLevelItem boardLevelItem)
	{
		this.ObjectiveSprite.gameObject.SetActive(true);
		this.ObjectiveItem = boardLevelItem;
		boardLevelItem.LevelObjective = this;
		this.ObjectiveSprite.sprite = sprite;

		this.Value = this.ObjectiveItem.Qtde - this.ObjectiveItem.QtdeCompleted;
		this.ObjectiveType = ObjectiveType.LevelItem;
	}

	public void Glow()
	{
		// Skipped while any tween on this transform is running, so repeated calls do not stack
		// scale tweens.
		if (!transform.IsTweening())
		{
			transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.InOutBounce).SetLoops(2, LoopType.Yoyo);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (ObjectiveItem.Item != "")
		{
			Help.gameObject.SetActive(true);
			Help.alpha = 0;

			HelpText.text = LocalizationManager.GetTranslation(ObjectiveItem.Item);

			DOTween.To(() => Help.alpha, x => Help.alpha = x, 1, 0.4f);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// The help panel is deactivated only after its 0.1 s fade-out completes.
		DOTween.To(() => Help.alpha, x => Help.alpha = x, 0, 0.1f).OnComplete(() => { Help.gameObject.SetActive(false); });
	}
}
