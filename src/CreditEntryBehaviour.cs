/*
 * Fills a credits row's name and role Text elements through Localization.UpdateCreditsText.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditEntryBehaviour : MonoBehaviour
{
	public Text nameElement;

	public Text functionElement;

	public void Initialize(string name, string function)
	{
		Localization.UpdateCreditsText(nameElement, name);
		Localization.UpdateCreditsText(functionElement, function);
	}
}
