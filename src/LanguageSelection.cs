using UnityEngine;

/// <summary>
/// Fills the attached popup list with the known languages and switches the active language when one is chosen.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// When no languages are known, the items from the inspector stay, and choosing one still
		// sets the language.
		if (Localization.knownLanguages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);
			// The value is set before the handler is added below, so this start-up selection does
			// not write the language back.
			mList.value = Localization.language;
		}

		EventDelegate.Add(mList.onChange, OnChange);
	}

	/// <summary>
	/// UIPopupList.current is the list that raised this change.
	/// </summary>
	void OnChange () { Localization.language = UIPopupList.current.value; }
}
