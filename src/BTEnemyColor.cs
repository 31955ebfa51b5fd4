/*
 * Gives an enemy a random look once by tinting renderer materials. For each of skin, hair, hat,
 * shirt and pants with a material slot set (not -1) and a non-empty palette, it picks, stores and
 * applies a palette color. When a swap slot and textures exist, it also swaps in a random or
 * forced replacement texture. It then takes matching shirt, hat and skin colors from arrays
 * indexed like the textures. SetupMaterialColors and SetupReplacementTexture can be called from
 * outside and first run the one-time setup. If no shirt color results, the first entries of the
 * replacement color arrays are used.
 */
using UnityEngine;

public class BTEnemyColor : MonoBehaviour
{
	public Color[] m_skinColor;

	public Color[] m_hairColor;

	public Color[] m_hatColor;

	public Color[] m_shirtColor;

	public Color[] m_pantsColor;

	/// <summary>
	/// -1 means this body part has no material to tint; otherwise it is an index into the
	/// renderer's materials.
	/// </summary>
	public int m_skinMaterialID = -1;

	public int m_hairMaterialID = -1;

	public int m_hatMaterialID = -1;

	public int m_shirtMaterialID = -1;

	public int m_pantsMaterialID = -1;

	/// <summary>
	/// Palette index chosen at setup, or -1 when the part is not tinted.
	/// </summary>
	[HideInInspector]
	public int m_skinMaterialIndexStored;

	[HideInInspector]
	public int m_hairMaterialIndexStored;

	[HideInInspector]
	public int m_hatMaterialIndexStored;

	[HideInInspector]
	public int m_shirtMaterialIndexStored;

	[HideInInspector]
	public int m_pantsMaterialIndexStored;

	public int m_materialSwapID = -1;

	public Texture[] m_replacementTexture;

	public int m_forceReplacementTextureIndex = -1;

	public Color[] m_replacementTextureShirtColor;

	public Color[] m_replacementTextureSkinColor;

	public Color[] m_replacementTextureHatColor;

	public Color[] m_replacementTexturePantsColor;

	[HideInInspector]
	public int m_textureReplacementIndexStored = -1;

	/// <summary>
	/// Magenta remains only if no setup path assigns a color.
	/// </summary>
	[HideInInspector]
	public Color m_shirtColorStored = Color.magenta;

	[HideInInspector]
	public Color m_hatColorStored = Color.magenta;

	[HideInInspector]
	public Color m_skinColorStored = Color.magenta;

	private Renderer m_renderer;

	private bool m_startStuffDone;

	private void SetMaterialFromArray(int materialID, Color[] colorSet, int colorIndexPicked)
	{
		// The index comes from RandomPickMaterialColor over the same palette, so it stays in range
		// when the palette is non-empty.
		if (colorIndexPicked != -1 && materialID != -1 && colorSet.Length > 0)
		{
			// Renderer.materials yields per-renderer instances, so the tint affects only this
			// enemy.
			m_renderer.materials[materialID].color = colorSet[colorIndexPicked];
		}
	}

	private void Start()
	{
		DoStartStuff();
	}

	private void DoStartStuff()
	{
		// The flag is set before anything else, so the nested DoStartStuff call inside
		// SetupMaterialColors returns at once.
		if (!m_startStuffDone)
		{
			m_startStuffDone = true;
			m_textureReplacementIndexStored = -1;
			m_renderer = GetComponent<Renderer>();
			m_skinMaterialIndexStored = RandomPickMaterialColor(m_skinMaterialID, m_skinColor);
			m_hairMaterialIndexStored = RandomPickMaterialColor(m_hairMaterialID, m_hairColor);
			m_hatMaterialIndexStored = RandomPickMaterialColor(m_hatMaterialID, m_hatColor);
			m_shirtMaterialIndexStored = RandomPickMaterialColor(m_shirtMaterialID, m_shirtColor);
			m_pantsMaterialIndexStored = RandomPickMaterialColor(m_pantsMaterialID, m_pantsColor);
			bool shirtColorSet = SetupMaterialColors();
			if (m_materialSwapID != -1 && m_replacementTexture.Length > 0)
			{
				// A forced index overrides the random pick only when in range. E.g. with 3
				// textures, a forced 5 logs an error and keeps the random pick.
				int textureIndex = RandomPP.Range(0, m_replacementTexture.Length);
				if (m_forceReplacementTextureIndex != -1)
				{
					if (m_forceReplacementTextureIndex >= m_replacementTexture.Length)
					{
						Debug.LogError("Forced replacement texture out of range on " + base.gameObject.name);
					}
					else
					{
						textureIndex = m_forceReplacementTextureIndex;
					}
				}
				// The texture path's result replaces the earlier one, so a shirt color counts only
				// if the shirt-color array covers the chosen texture.
				shirtColorSet = SetupReplacementTexture(textureIndex);
			}
			if (!shirtColorSet)
			{
				FallbackStoredColorSetup();
			}
		}
	}

	public void FallbackStoredColorSetup()
	{
		// Fallbacks always use entry 0 of each non-empty array.
		if (m_replacementTextureShirtColor.Length > 0)
		{
			m_shirtColorStored = m_replacementTextureShirtColor[0];
		}
		if (m_replacementTextureHatColor.Length > 0)
		{
			m_hatColorStored = m_replacementTextureHatColor[0];
		}
		if (m_replacementTextureSkinColor.Length > 0)
		{
			m_skinColorStored = m_replacementTextureSkinColor[0];
		}
	}

	private int RandomPickMaterialColor(int m_materialID, Color[] colorList)
	{
		int result = -1;
		if (m_materialID != -1 && colorList.Length > 0)
		{
			result = RandomPP.Range(0, colorList.Length);
		}
		return result;
	}

	public bool SetupMaterialColors()
	{
		DoStartStuff();
		bool result = false;
		SetMaterialFromArray(m_skinMaterialID, m_skinColor, m_skinMaterialIndexStored);
		if (m_skinMaterialID != -1)
		{
			// Read back from the material, so it holds the material's own color even when no
			// palette applied.
			m_skinColorStored = m_renderer.materials[m_skinMaterialID].color;
		}
		SetMaterialFromArray(m_hairMaterialID, m_hairColor, m_hairMaterialIndexStored);
		SetMaterialFromArray(m_hatMaterialID, m_hatColor, m_hatMaterialIndexStored);
		if (m_hatMaterialID != -1)
		{
			m_hatColorStored = m_renderer.materials[m_hatMaterialID].color;
		}
		SetMaterialFromArray(m_shirtMaterialID, m_shirtColor, m_shirtMaterialIndexStored);
		if (m_shirtMaterialID != -1)
		{
			// True whenever a shirt slot exists, even with an empty palette.
			result = true;
			m_shirtColorStored = m_renderer.materials[m_shirtMaterialID].color;
		}
		SetMaterialFromArray(m_pantsMaterialID, m_pantsColor, m_pantsMaterialIndexStored);
		return result;
	}

	public bool SetupReplacementTexture(int replacementTextureIndex)
	{
		DoStartStuff();
		bool result = false;
		// Index -1 leaves texture and colors untouched and returns false.
		if (m_materialSwapID != -1 && replacementTextureIndex != -1)
		{
			m_textureReplacementIndexStored = replacementTextureIndex;
			m_renderer.materials[m_materialSwapID].mainTexture = m_replacementTexture[m_textureReplacementIndexStored];
			// Color arrays may be shorter than the texture list. E.g. with 4 textures and 2 shirt
			// colors, index 3 keeps the previous shirt color and returns false.
			if (m_replacementTextureShirtColor.Length > m_textureReplacementIndexStored)
			{
				m_shirtColorStored = m_replacementTextureShirtColor[m_textureReplacementIndexStored];
				result = true;
			}
			if (m_replacementTextureHatColor.Length > m_textureReplacementIndexStored)
			{
				m_hatColorStored = m_replacementTextureHatColor[m_textureReplacementIndexStored];
			}
			if (m_replacementTextureSkinColor.Length > m_textureReplacementIndexStored)
			{
				m_skinColorStored = m_replacementTextureSkinColor[m_textureReplacementIndexStored];
			}
		}
		return result;
	}
}
