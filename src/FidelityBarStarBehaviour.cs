/*
 * Places a star marker along the fidelity bar by setting its pivot x to the target fidelity. Each
 * frame, it dims the marker to alpha 0.3 while the score fidelity is below the target. At or above
 * the target it shows full alpha, and it plays a punch-scale once each time the target is newly
 * reached.
 */
using UnityEngine;
using DG.Tweening;

public class FidelityBarStarBehaviour : MonoBehaviour
{
	Color normalColor;

	double fidelityTarget;

	bool isReached = false;

	void Start()
	{
		normalColor = GetComponent<UnityEngine.UI.Image>().color;
	}

	void Update()
	{
		if (QuantumMoves.Frame.GetScoreFidelity() < fidelityTarget)
		{
			SetAlpha(0.3f);
			isReached = false;
		}
		else
		{
			SetAlpha(1);
			// isReached limits the punch to the first frame the target is met. Dropping below the
			// target clears it again.
			if (!isReached) transform.DOPunchScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f, 0, 0.5f);
			isReached = true;
		}
	}

	public void Setup(double fidelity)
	{
		fidelityTarget = fidelity;
		RectTransform rect = GetComponent<RectTransform>();
		Vector2 tempVec = rect.pivot;
		tempVec.x = (float)fidelity;
		rect.pivot = tempVec;
	}

	public void SetAlpha(float alpha)
	{
		// Alpha is applied to the color cached in Start, so the dimmed and full states keep the
		// original RGB.
		Color temp = normalColor;
		temp.a = alpha;
		GetComponent<UnityEngine.UI.Image>().color = temp;
	}
}
