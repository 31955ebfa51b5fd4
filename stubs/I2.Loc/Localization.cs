// Stand-in for I2 Localization (the plug-in is not here): the game's language source is not in the tree,
// so a term reads as itself.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string Term) { return Term; }
	}

	public static class LocalizationManager
	{
		public static string CurrentLanguage { get; set; } = "English";

		internal static void Reset() { CurrentLanguage = "English"; }
	}

	public class Localize : MonoBehaviour
	{
		public string mTerm = "";

		public string Term { get { return mTerm; } set { SetTerm(value); } }

		/// <summary>Sets the term and writes its text into the object's Text, if it has one.</summary>
		public void SetTerm(string primary)
		{
			mTerm = primary;
			Text text = GetComponent<Text>();
			if (text != null) text.text = ScriptLocalization.Get(primary);
		}
	}
}
