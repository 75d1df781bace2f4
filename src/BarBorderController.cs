/*
 * Two mirrored bar images rotate to mark a target fill, and each frame the code compares the live
 * score fidelity against that target. When the fidelity crosses the target in either direction,
 * the bars snap to their resting angle, get a punch, change colour, and the unlock stars are shown
 * or hidden. SetBarRotation sets the target and ClearBars removes it. The stars are moved to
 * another canvas and follow dummy transforms every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using static QuantumMoves;

public class BarBorderController : MonoBehaviour {

	public Image leftBar;
	public Image rightBar;

	public ParticleSystem leftParticle;
	public ParticleSystem righParticle;

	/// <summary>
	/// Static, so all instances share one angle for an empty bar. It is recomputed whenever the
	/// stored value is below 1: if zeroFidelityFill were 0.25, minFill = 180 - 0.25*2*180 = 90
	/// degrees.
	/// </summary>
	private static float minFill=-1;

	public Image unlockStarsLeft;
	public Image unlockStarsRight;

	public Transform unlockStarsLeftDummy;
	public Transform unlockStarsRightDummy;
	public Transform unlockStarsParent;

	// Use this for initialization
	void Awake () {

		// Reparenting moves the stars onto the canvas tagged DraggerCanvas, so PosRotStars must
		// copy the dummies' placement every frame to keep them aligned with the bars.
		unlockStarsParent = GameObject.FindGameObjectWithTag ("DraggerCanvas").transform;
		unlockStarsLeft.transform.SetParent (unlockStarsParent.transform);
		unlockStarsRight.transform.SetParent (unlockStarsParent.transform);

		if(minFill < 1){
			minFill = 180 - DragFidelity.zeroFidelityFill*2*180;
		}
		rightBar.color=leftBar.color = neutralColor;
	}
	
	// Update is called once per frame
	void Update () {

		PosRotStars (unlockStarsLeft.transform, unlockStarsLeftDummy);
		PosRotStars (unlockStarsRight.transform, unlockStarsRightDummy);

		// A fill of zero means there is no target, so no crossing is checked.
		if(fillamount <= 0)return;

		bool achivedFidelity = Frame.qFrame.running() && Frame.GetScoreFidelity () > fillamount;

		// Both branches act only on a change of state, so each crossing gives a single punch and
		// colour change.
		if (!achieved && achivedFidelity) {
			achieved = true;
			// Kills any running tween and snaps to the target angle, so the punch starts from rest
			// instead of stacking on the .4 s rotation.
			ResetRotation ();
			UnlockStars (true);
			leftBar.transform.DOPunchRotation (Vector3.forward * -20, .2f);
			rightBar.transform.DOPunchRotation (Vector3.forward * 20, .2f);
			rightBar.color = leftBar.color = achievedColor;
		} else if (achieved && !achivedFidelity) {
			achieved = false;
			ResetRotation ();
			leftBar.transform.DOPunchRotation (Vector3.forward * 10, .2f);
			rightBar.transform.DOPunchRotation (Vector3.forward * -10, .2f);
			UnlockStars (false);
			rightBar.color=leftBar.color = neutralColor;
		}
	}

	public void ResetRotation(){
		leftBar.transform.DOKill ();
		rightBar.transform.DOKill ();

		// The angle falls linearly from minFill at fill 0 to zero at fill 1; with minFill 90 and
		// fill 0.5 it is 45, applied with opposite signs to the two bars.
		float targetAngle = minFill - (minFill * fillamount);
		leftBar.transform.localRotation = Quaternion.Euler (Vector3.forward * targetAngle);
		rightBar.transform.localRotation = Quaternion.Euler (Vector3.forward * -targetAngle);
	}

	public float fillamount = 0;
	bool achieved = false;

	public Color neutralColor,achievedColor;

	public void SetBarRotation(float fillamount){
		this.fillamount = fillamount;
		// Resetting achieved lets the next Update punch again if the fidelity is already above the
		// new target.
		achieved = false;

		float targetAngle = minFill - (minFill * fillamount);
		
		// Starts both bars at the empty angle, then tweens them to the target over .4 s.
		leftBar.transform.localRotation = Quaternion.Euler (Vector3.forward * minFill);
		rightBar.transform.localRotation = Quaternion.Euler (-Vector3.forward * minFill);
		leftBar.transform.DOLocalRotate (Vector3.forward * targetAngle, .4f);
		rightBar.transform.DOLocalRotate (-Vector3.forward * targetAngle, .4f);
	}

	public void ClearBars(){
		leftBar.transform.DOKill ();
		rightBar.transform.DOKill ();
		// With fillamount at zero, Update stops comparing fidelity.
		fillamount = 0;
		leftBar.color = neutralColor;
		rightBar.color = neutralColor;
		UnlockStars (false);

		leftBar.transform.DOLocalRotate (Vector3.forward * minFill, .4f);
		rightBar.transform.DOLocalRotate (-Vector3.forward * minFill, .4f);
	}

	void PosRotStars(Transform stars, Transform dummy){
		stars.position = dummy.position;
		stars.rotation = dummy.rotation;
	}

	/// <summary>
	/// Hides the star images with a white tint at alpha 0, or shows them at alpha 0.9.
	/// </summary>
	void UnlockStars(bool show){
		bool enable = true;

		if (!show) {
			unlockStarsLeft.GetComponent<Image> ().color = new Color (1, 1, 1, 0);
			unlockStarsRight.GetComponent<Image> ().color = new Color (1, 1, 1, 0);
		}else if(show == enable) {
			unlockStarsLeft.GetComponent<Image> ().color = new Color (1, 1, 1, 0.9f);
			unlockStarsRight.GetComponent<Image> ().color = new Color (1, 1, 1, 0.9f);
		}
	}
}
