/*
 * Recolours a carried body. Awake caches the first Renderer in the object or its children, and
 * SetColors writes the colours into the material slots picked by the index fields.
 */
using UnityEngine;

public class CarriedBody : MonoBehaviour 
{
	public int m_shirtMaterialIndex;
	public int m_skinMaterialIndex;
	public int m_hatMaterialIndex;
	public int m_hairMaterialIndex;
	
	private Renderer m_renderer;
	
	private void Awake()
	{
		// Get us ready for determining colors for variance!
		m_renderer = GetComponentInChildren<Renderer>();
	}
	
	public void SetColors(Color shirtColor, Color skinColor, Color hatColor)
	{
		m_renderer.materials[m_shirtMaterialIndex].color = shirtColor;
		m_renderer.materials[m_hatMaterialIndex].color = hatColor;
		// The hair slot receives the hat colour.
		m_renderer.materials[m_hairMaterialIndex].color = hatColor;
		// Skin is written last, so it wins if its index equals another slot's.
		m_renderer.materials[m_skinMaterialIndex].color = skinColor;
	}
}
