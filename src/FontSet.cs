/*
 * Per-language fonts; FontChanger uses the English one when another is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontSet : MonoBehaviour {
	
	public Font m_fontEnglish;
	public Font m_fontChinese;
	public Font m_fontRussian;
	public Font m_fontJapanese;
}
