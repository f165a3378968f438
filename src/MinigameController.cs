/*
 * Runs a multi-step choice minigame in which the player must pick the side marked correct at each
 * step, in order. LoadMinigame stores the steps, callbacks and tries, then RunCurrentStep builds
 * the current step's UI and disables any side whose item cost the player cannot pay. ChoiseMade
 * records the pick as a result icon, takes the chosen items, and then advances, shows victory or
 * shows the loss window. LossButtonClick then restarts from the first step while tries remain, or
 * calls the loss callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// One step: the prompt, the item on each side with the count it costs, and which side is the right
/// answer.
/// </summary>
public class MinigameStep {
	public string stepText;
	public int leftID;
	public DataType leftType;
	public int leftCount;
	public int rightID;
	public DataType rightType;
	public int rightCount;
	public bool leftIsTrue;
}

public class MinigameController : MonoBehaviour {
	public UISoundPlayer uiSound;
	public Text mainText;
	public Text stepText;
	public Text lossText;
	public Text triesCounterLabel;
	/// <summary>
	/// Retries left after the current attempt. LoadMinigame spends one at once, so tries of 3 shows
	/// 2 and allows two restarts before the loss callback.
	/// </summary>
	private int triesCounter;
	
	public Transform stepsResultHolder;
	public GameObject stepResultReference;
	
	public Button leftButton;
	public GameObject approveLeft;
	public Button rightButton;
	public GameObject approveRight;

	public GameObject leftNotEnoughButt;
	public GameObject rightNotEnoughButt;

	public Image leftIcon;
	public GameObject leftCounter;
	public Text leftCount;
	public Image rightIcon;
	public GameObject rightCounter;
	public Text rightCount;

	public GameObject advicePrefab;
	public Material grayscaler;

	private List<MinigameStep> stepList;
	private int curStepIndex;

	private Item leftIt;
	private Item rightIt;

	public GameObject winWindow;
	public GameObject lossWindow;

	private OnSelectAnswer onWin;
	private OnSelectAnswer onLoss;

	/// <summary>
	/// Pending entry that RunCurrentStep adds to the results row. ChoiseMade destroys it before
	/// adding the real result entry.
	/// </summary>
	private GameObject questionMark;

	public void LoadMinigame(string _mainText, int tries, List<MinigameStep> _stepList, OnSelectAnswer winCallback, OnSelectAnswer lossCallback) {
		// Removes result icons from any earlier run before the holder is reused.
		ClearSteps();
		
		stepList = _stepList;
		mainText.text = _mainText;
		triesCounter = tries;
		curStepIndex = 0;
		onWin = winCallback;
		onLoss = lossCallback;

		triesCounter--;
		triesCounterLabel.text = Language.Get("minigame_tries") + " " + triesCounter.ToString();

		RunCurrentStep();
	}




	public void RunCurrentStep() {
		questionMark = Instantiate(stepResultReference);
		questionMark.transform.SetParent(stepsResultHolder);
		questionMark.transform.localPosition = Vector3.zero;
		questionMark.transform.localScale = Vector3.one;

		leftButton.gameObject.SetActive(true);
		rightButton.gameObject.SetActive(true);
		stepText.gameObject.SetActive(true);

		// Both sides are reset to enabled and uncolored first, because the checks below can only
		// disable a side.
		leftButton.interactable = true;
		leftIcon.material = null;
		leftNotEnoughButt.SetActive(false);
		rightButton.interactable = true;
		rightIcon.material = null;
		rightNotEnoughButt.SetActive(false);

		stepText.text = stepList[curStepIndex].stepText;
		// The item's count is set to the step's cost, which ChoiseMade later removes from the
		// player.
		leftIt = DataBaseManager.GetElement(stepList[curStepIndex].leftID, stepList[curStepIndex].leftType, false) as Item;
		leftIt.SetCount(stepList[curStepIndex].leftCount);
		// A cost of zero leaves the side selectable. Otherwise the player's held count must reach
		// it: a cost of 3 with 2 held grays the icon and disables the button.
		if(leftIt.GetCount()>0) {
			Item playerVersion = EventMapController.Instance.Player.Items.GetEquipment(leftIt.External_id, leftIt.Type);
			if(playerVersion==null || playerVersion.GetCount()<leftIt.GetCount()) {
				leftIcon.material = grayscaler;
				leftNotEnoughButt.SetActive(true);
				leftButton.interactable = false;
			}
		}

		rightIt = DataBaseManager.GetElement(stepList[curStepIndex].rightID, stepList[curStepIndex].rightType, false) as Item;
		rightIt.SetCount(stepList[curStepIndex].rightCount);
		if(rightIt.GetCount()>0) {
			Item playerVersion = EventMapController.Instance.Player.Items.GetEquipment(rightIt.External_id, rightIt.Type);
			if(playerVersion==null || playerVersion.GetCount()<rightIt.GetCount()) {
				rightIcon.material = grayscaler;
				rightNotEnoughButt.SetActive(true);
				rightButton.interactable = false;
			}
		}

		leftIcon.sprite = Resources.Load<Sprite>(leftIt.ImagePath);
		rightIcon.sprite = Resources.Load<Sprite>(rightIt.ImagePath);

		if(stepList[curStepIndex].leftCount>0) {
			leftCounter.SetActive(true);
			leftCount.text = stepList[curStepIndex].leftCount.ToString();
		} else {
			leftCounter.SetActive(false);
		}

		if(stepList[curStepIndex].rightCount>0) {
			rightCounter.SetActive(true);
			rightCount.text = stepList[curStepIndex].rightCount.ToString();
		} else {
			rightCounter.SetActive(false);
		}
	}

	public void ShowNotEnoughAdvice(bool isLeft) {
		GameObject go = Instantiate(advicePrefab);
		// The advice popup is parented to the icon of the side that was tapped.
		go.transform.parent = isLeft ? leftIcon.transform : rightIcon.transform;
		go.transform.localScale = Vector3.one;
		go.GetComponent<AdvicePopup>().SetupNewAdvice("NOT ENOUGH ITEMS");
	}
	IEnumerator DelayHideTooltip() {
		yield return new WaitForSeconds(0.05f);
		HideTooltip();
	}

	/// <summary>
	/// Selecting a side shows its approve marker, hides the other one and swaps the tooltip to that
	/// side's item.
	/// </summary>
	public void ShowApproveButton(bool isLeft) {
		HideTooltip();
		approveLeft.SetActive(isLeft);
		approveRight.SetActive(!isLeft);
		ShowTooltip(isLeft);
	}

	public void ShowTooltip(bool isLeft) {
		
		Item it = isLeft ? leftIt : rightIt;
		// Only Equipment and Resource items get a tooltip. Other Item kinds show none.
		if(it is Equipment) {
			EventMapController.Instance.tooltipController.ShowEquipTooltip(it as Equipment, false);
		} else if(it is Resource) {
			EventMapController.Instance.tooltipController.ShowResourceTooltip(it as Resource);
		}
	}

	public void HideTooltip() {
		EventMapController.Instance.tooltipController.HideTooltip();
	}

	public void ChoiseMade(bool isLeft) {
		if(questionMark!=null) {
			Destroy(questionMark);
		}
		HideTooltip ();
		GameObject go = Instantiate(stepResultReference);
		go.transform.SetParent(stepsResultHolder);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		MinigameElement mgEl = go.GetComponent<MinigameElement>();
		string imgPath = isLeft ? leftIt.ImagePath : rightIt.ImagePath;
		// The result entry shows the chosen item's image and whether the pick matched leftIsTrue.
		mgEl.ChooseVariant(imgPath, isLeft==stepList[curStepIndex].leftIsTrue);
		
		// The chosen side's cost is taken even when the pick is wrong. A zero-cost side removes
		// nothing.
		if(isLeft && leftIt.GetCount()>0) {
			EventMapController.Instance.Player.Items.RemoveEquipment(new ItemData(leftIt, leftIt.GetCount()));
		}
		if(!isLeft && rightIt.GetCount()>0) {
			EventMapController.Instance.Player.Items.RemoveEquipment(new ItemData(rightIt, rightIt.GetCount()));
		}

		if(isLeft==stepList[curStepIndex].leftIsTrue) {
			// A correct pick advances only while a further step exists, and on the last step it
			// ends in victory. After advancing, the tooltip reopens for the same side, now showing
			// the new step's item.
			if(curStepIndex+1 < stepList.Count) {
				curStepIndex++;
				uiSound.PlayMinigameCorrect();
				RunCurrentStep();
				ShowTooltip(isLeft);
			} else {
				ShowVictory();
			}
		} else {
			ShowLoss();
		}
	}
	
	void ShowVictory() 
	{
		uiSound.PlayMinigameCorrect();
		leftButton.gameObject.SetActive(false);
		rightButton.gameObject.SetActive(false);
		stepText.gameObject.SetActive(false);

		winWindow.SetActive(true);
	}

	public void WinButtonClick() {
		winWindow.SetActive(false);
		if(onWin!=null) {
			onWin.Invoke();
		}
	}

	public void SurrenderClick() {
		// Zeroing the tries sends LossButtonClick down the loss-callback path instead of
		// restarting.
		triesCounter = 0;

		lossWindow.SetActive(false);
		winWindow.SetActive(false);

		LossButtonClick ();
	}

	public void LossButtonClick() {
		lossWindow.SetActive(false);
		// With tries left, the run restarts at step 0 with cleared results and one fewer try.
		if(triesCounter == 0) {
			if(onLoss!=null) {
				onLoss.Invoke();
			}
		} else {
			ClearSteps();
			triesCounter--;

			triesCounterLabel.text = Language.Get("minigame_tries") + " " + triesCounter.ToString();
			curStepIndex = 0;
			RunCurrentStep();
		}
	}

	void ClearSteps() {
		// GetComponentsInChildren also returns the holder's own transform. The name comparison
		// keeps the holder and destroys the result entries.
		foreach(Transform child in stepsResultHolder.GetComponentsInChildren<Transform>()) {
			if(child.name!=stepsResultHolder.gameObject.name) {
				Destroy(child.gameObject);
			}
		}
	}

	void ShowLoss() 
	{
		uiSound.PlayMinigameIncorrect();
		leftButton.gameObject.SetActive(false);
		rightButton.gameObject.SetActive(false);
		stepText.gameObject.SetActive(false);

		// The wording tells the player whether LossButtonClick will restart the run or finish it.
		if(triesCounter>0) {
			lossText.text = Language.Get("minigame_try_again");
		} else {
			lossText.text = Language.Get("minigame_continue");
		}

		lossWindow.SetActive(true);
	}
}
