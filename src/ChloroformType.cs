/*
 * Data-only component holding chloroform icons and a stun multiplier.
 */
using UnityEngine;

public class ChloroformType : MonoBehaviour
{
	public Sprite m_icon;
	public Sprite m_iconColor;
	public float m_extraStunMultiplier = 2f;
}
