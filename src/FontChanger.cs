/*
 * Swaps font and font size on groups of UI Text for a chosen language: each of five FontSet fields
 * pairs with its own Text array, and each of seven FontSizeSet fields with another. ChangeAllFonts
 * applies all twelve pairs and skips any pair whose set is null. TestAllFonts instead checks that
 * each group currently holds its set's English font and size, logging an error per mismatch. Any
 * language without its own case gets the English value.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontChanger : MonoBehaviour {

	public FontSet m_font1Set;
	public Text[] m_font1ChangeObjects;

	public FontSet m_font2Set;
	public Text[] m_font2ChangeObjects;

	public FontSet m_font3Set;
	public Text[] m_font3ChangeObjects;

	public FontSet m_font4Set;
	public Text[] m_font4ChangeObjects;

	public FontSet m_font5Set;
	public Text[] m_font5ChangeObjects;

	public FontSizeSet m_fontSizeSet1;
	public Text[] m_fontSize1ChangeObjects;

	public FontSizeSet m_fontSizeSet2;
	public Text[] m_fontSize2ChangeObjects;

	public FontSizeSet m_fontSizeSet3;
	public Text[] m_fontSize3ChangeObjects;

	public FontSizeSet m_fontSizeSet4;
	public Text[] m_fontSize4ChangeObjects;

	public FontSizeSet m_fontSizeSet5;
	public Text[] m_fontSize5ChangeObjects;

	public FontSizeSet m_fontSizeSet6;
	public Text[] m_fontSize6ChangeObjects;

	public FontSizeSet m_fontSizeSet7;
	public Text[] m_fontSize7ChangeObjects;

	/// <summary>
	/// Fonts and sizes touch different properties, so one Text may sit in both a font group and a
	/// size group without the passes overwriting each other.
	/// </summary>
	public void ChangeAllFonts(eLanguages newLanguage) {
		ChangeFont (m_font1Set, m_font1ChangeObjects, newLanguage);
		ChangeFont (m_font2Set, m_font2ChangeObjects, newLanguage);
		ChangeFont (m_font3Set, m_font3ChangeObjects, newLanguage);
		ChangeFont (m_font4Set, m_font4ChangeObjects, newLanguage);
		ChangeFont (m_font5Set, m_font5ChangeObjects, newLanguage);


		ChangeFontSize (m_fontSizeSet1, m_fontSize1ChangeObjects, newLanguage);
		ChangeFontSize (m_fontSizeSet2, m_fontSize2ChangeObjects, newLanguage);
		ChangeFontSize (m_fontSizeSet3, m_fontSize3ChangeObjects, newLanguage);
		ChangeFontSize (m_fontSizeSet4, m_fontSize4ChangeObjects, newLanguage);
		ChangeFontSize (m_fontSizeSet5, m_fontSize5ChangeObjects, newLanguage);
		ChangeFontSize (m_fontSizeSet6, m_fontSize6ChangeObjects, newLanguage);
		ChangeFontSize (m_fontSizeSet7, m_fontSize7ChangeObjects, newLanguage);
	}

	void ChangeFontSize(FontSizeSet theFontSizeSet, Text[] changeObjects, eLanguages newLanguage) {
		if (theFontSizeSet != null) {
			// Starting from the English size covers every eLanguages value without a case, so such
			// a language keeps m_fontSizeEnglish; a zero stored for a listed language is applied
			// as is, because sizes have no null fallback like fonts.
			int newFontSize = theFontSizeSet.m_fontSizeEnglish;
			switch (newLanguage) {
			case eLanguages.Japanese:
				newFontSize = theFontSizeSet.m_fontSizeJapanese;
				break;
			case eLanguages.Chinsese:
				newFontSize = theFontSizeSet.m_fontSizeChinese;
				break;
			case eLanguages.Russian:
				newFontSize = theFontSizeSet.m_fontSizeRussian;
				break;
			}

			// When the set is present, changeObjects must be non-null and hold no null entries.
			for (int i = 0; i < changeObjects.Length; ++i) {
				changeObjects [i].fontSize = newFontSize;
			} // for
		} // if (theFontSizeSet != null)
	} // ChangeFontSize

	void ChangeFont(FontSet theFontSet, Text[] changeObjects, eLanguages newLanguage) {
		if (theFontSet != null) {
			Font newFont = null;


			switch (newLanguage) {
			case eLanguages.Japanese:
				newFont = theFontSet.m_fontJapanese;
				break;
			case eLanguages.Chinsese:
				newFont = theFontSet.m_fontChinese;
				break;
			case eLanguages.Russian:
				newFont = theFontSet.m_fontRussian;
				break;
			}

			// A null here comes from either an unassigned language font or a language with no
			// case, and both fall back to English.
			if (newFont == null) {
				newFont = theFontSet.m_fontEnglish;
			}
			for (int i = 0; i < changeObjects.Length; ++i) {
				changeObjects [i].font = newFont;
			} // for
		} // if (theFontSet != null)
	} // ChangeFont

	/// <summary>
	/// Every comparison is against the English font and size, so this is only meaningful while
	/// English is applied; it reads and logs and changes nothing.
	/// </summary>
	public void TestAllFonts() {

		Debug.Log ("??????????????????? Testing Fonts for " + name);
		TestFonts (m_font1Set, m_font1ChangeObjects, 1);
		TestFonts (m_font2Set, m_font2ChangeObjects, 2);
		TestFonts (m_font3Set, m_font3ChangeObjects, 3);
		TestFonts (m_font4Set, m_font4ChangeObjects, 4);
		TestFonts (m_font5Set, m_font5ChangeObjects, 5);


		TestSize (m_fontSizeSet1, m_fontSize1ChangeObjects, 1);
		TestSize (m_fontSizeSet2, m_fontSize2ChangeObjects, 2);
		TestSize (m_fontSizeSet3, m_fontSize3ChangeObjects, 3);
		TestSize (m_fontSizeSet4, m_fontSize4ChangeObjects, 4);
		TestSize (m_fontSizeSet5, m_fontSize5ChangeObjects, 5);
		TestSize (m_fontSizeSet6, m_fontSize6ChangeObjects, 6);
		TestSize (m_fontSizeSet7, m_fontSize7ChangeObjects, 7);

	}

	void TestFonts(FontSet theFontSet, Text[] changeObjects, int setNum) {
		if (theFontSet != null) {
			// This reads m_fontEnglish.name, so the English font must be assigned in any set being
			// tested.
			Debug.Log ("********** Testing fonts for " + theFontSet.m_fontEnglish.name);
			for (int i = 0; i < changeObjects.Length; ++i) {
				if (changeObjects [i].font != theFontSet.m_fontEnglish) {
					Debug.LogError ("Warning Font No Match - setNum " + setNum + " index " + i);
				}
			}

		} // if (theFontSet != null)
	} // TestFonts

	void TestSize(FontSizeSet theFontSizeSet, Text[] changeObjects, int setNum) {
		if (theFontSizeSet != null) {
			Debug.Log ("********** Testing fonts for size " + theFontSizeSet.m_fontSizeEnglish);
			for (int i = 0; i < changeObjects.Length; ++i) {
				if (changeObjects [i].fontSize != theFontSizeSet.m_fontSizeEnglish) {
					Debug.LogError ("Warning SIZE No Match - setNum " + setNum + " index " + i);
				}
			}

		} // if (theFontSizeSet != null)
	} // TestSize
}
