/*
 * Per-language font sizes; FontChanger uses English for unlisted languages.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontSizeSet : MonoBehaviour {
	
	public int m_fontSizeEnglish;
	public int m_fontSizeChinese;
	public int m_fontSizeRussian;
	public int m_fontSizeJapanese;
}
