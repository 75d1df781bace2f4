/*
 * Draws two mirrored fidelity bars, plus peak-fidelity markers, that follow the quantum frame.
 * Start hooks SetupBarBorders, ClearBorders and ResetFlags to the frame's start-propagating,
 * stop-propagating and reset events. Those handlers move through the isStarting, hasStarted and
 * hasEnded flags, and Update reads the flags to decide whether to zero the bars or track the live
 * fidelity. maxFidelity is static, so it is shared by every instance.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class DragFidelity : MonoBehaviour
{

	public Image rightBar;
	public Image leftBar;
	public Image rightMax;
	public Image leftMax;

	float animationTime = 0.7f;

	public bool hasStarted = false;
	public bool hasEnded = false;
	public bool isStarting = false;

	// min fidelity for bar to be visible
	public static float zeroFidelityFill = 0.07f;

	public BarBorderController barBorderPrefab;
	List<BarBorderController> barBorders = new List<BarBorderController>();

	/// <summary>
	/// Peak fidelity for the marker. It is held for maxFidelityTimeout seconds after each new peak,
	/// then drops by maxFidelityDropRate per second.
	/// </summary>
	public static ObscuredFloat maxFidelity;
	public ObscuredFloat maxFidelityCounter = 0;
	float maxFidelityTimeout = 0.5f;
	public float maxFidelityDropRate = 0.1f;

	void Start()
	{
		QuantumMoves.Frame.qFrame.onStartPropagating += SetupBarBorders;
		QuantumMoves.Frame.qFrame.onStopPropagating += ClearBorders;
		QuantumMoves.Frame.qFrame.onFrameReset += ResetFlags;

		rightBar.fillAmount = 0;
		leftBar.fillAmount = 0;

	}

	void ResetFlags()
	{
		hasStarted = false;
		hasEnded = false;
		isStarting = false;
		// The tween starts from rightBar's current fill and writes the same value to both bars, so
		// the bars shrink to zero together.
		DOTween.To(() => rightBar.fillAmount, x => 
		{
			rightBar.fillAmount = x;
			leftBar.fillAmount = x;
		}, 0.0f, animationTime);
	}

	#region New scheme

	public void SetupBarBorders()
	{
		maxFidelity = 0;
		hasEnded = false;
		isStarting = true;
		var angles = LevelManager.currentLevel.GetLevelConfig().starLimits;


		// The border pool grows to one border per star limit before rotations are set. Extra
		// borders are destroyed afterwards, so borders from an earlier level are reused.
		while (barBorders.Count < angles.Length)
		{
			var temp = Instantiate(barBorderPrefab);
			temp.transform.SetParent(transform);
			temp.transform.localScale = Vector3.one;
			temp.transform.localPosition = Vector3.zero;
			barBorders.Add(temp);
		}

		// Layout is forced up to date so that newly parented borders have a settled layout before
		// their rotations are set.
		Canvas.ForceUpdateCanvases();

		for (int i = 0; i < angles.Length; i++)
		{
			barBorders[i].SetBarRotation((float)angles[i]);
		}

		while (barBorders.Count > angles.Length)
		{
			var temp = barBorders[barBorders.Count - 1];
			barBorders.Remove(temp);
			Destroy(temp.gameObject);
		}

		SetStartFlag();

	}


	void SetStartFlag()
	{
		hasStarted = true;
		isStarting = false;

		animationTime = 0.7f;

	}


	void SetEndFlag()
	{
		hasEnded = true;
	}


	public void ClearBorders()
	{
		maxFidelity = 0;
		SetEndFlag();
		for (int i = 0; i < barBorders.Count; i++)
		{
			barBorders[i].ClearBars();
		}

		DOTween.To(() => rightBar.fillAmount, x => 
			{
				rightBar.fillAmount = x;
				leftBar.fillAmount = x;
			}, 0.0f, animationTime);

		DOTween.To(() => rightMax.fillAmount, x =>
		{
			rightMax.fillAmount = x;
			leftMax.fillAmount = x;
		}, 0.0f, animationTime);
	}

	#endregion

	void Update()
	{

		// The idle state reached through ResetFlags pins all four fills to zero every frame.
		if (!isStarting && !hasStarted && !hasEnded)
		{
			rightBar.fillAmount = 0;
			leftBar.fillAmount = 0;
			rightMax.fillAmount = 0;
			leftMax.fillAmount = 0;
		}
		else if (hasStarted && !hasEnded)
		{
			float curFid = (float)QuantumMoves.Frame.qFrame.fidelity();
			// Fidelity 0..1 maps to fill zeroFidelityFill..0.5, so each bar covers up to half of
			// its image. For example, fidelity 0.5 gives 0.07 + 0.43 * 0.5 = 0.285.
			float val = zeroFidelityFill + (0.5f - zeroFidelityFill) * curFid;
			if (QMFrame.useMaxFidelity) val -= 0.01f;
			rightBar.fillAmount = val;
			leftBar.fillAmount = val;

			if (QMFrame.useMaxFidelity && curFid > maxFidelity)
			{
				maxFidelity = curFid;
				maxFidelityCounter = 0;
			}

			if (QMFrame.useMaxFidelity)
			{
				// The counter is reset only by a new peak. Once past the timeout, the peak keeps
				// decaying each frame: at 0.1 per second, a peak of 0.8 falls to 0.7 after one
				// second.
				if (maxFidelityCounter < maxFidelityTimeout)
				{
					maxFidelityCounter += Time.deltaTime;
				}
				else
				{
					if (maxFidelity > 0)
						maxFidelity -= Time.deltaTime * maxFidelityDropRate;
				}

				var maxFidelityAmount = zeroFidelityFill + (0.5f - zeroFidelityFill) * maxFidelity;
				rightMax.fillAmount = maxFidelityAmount;
				leftMax.fillAmount = maxFidelityAmount;
			}
		}



	}


}
