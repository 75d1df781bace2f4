using UnityEngine;

/// <summary>
/// Rebuilds the credits list at Start: entries from top to bottom, then endEntry last.
/// </summary>
public class CreditsWriter : MonoBehaviour
{

	public CreditEntryBehaviour creditEntry;

	/// <summary>
	/// Entries will be written from top to bottom. And should not contain any punctuation marks (due errors in localization)
	/// </summary>
	public CreditEntry[] entries;
	/// <summary>
	/// Object to parent credits. Added at end of chain.
	/// </summary>
	public GameObject endEntry;

	void Start()
	{
		WriteEntries();
	}

	void WriteEntries()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			// Destroy is deferred to the end of the frame, so the child count stays the same while
			// this loop runs.
			Destroy(transform.GetChild(i).gameObject);
		}

		for (int i = 0; i < entries.Length; i++)
		{
			var temp = Instantiate(creditEntry);
			// Sibling order follows creation order, which is what puts endEntry at the bottom.
			temp.transform.SetParent(transform);
			temp.transform.localScale = Vector3.one;
			temp.Initialize(entries[i].name, entries[i].function);
		}

		var temporary = Instantiate(endEntry);
		temporary.transform.SetParent(transform);
		temporary.transform.localScale = Vector3.one;
	}

	[System.Serializable]
	public class CreditEntry
	{
		public string name;

		public string function;
	}
}
