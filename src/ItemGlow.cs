using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pulses the emission (or specular, for legacy shaders) colour of this mesh and its child meshes
/// between the min and max glow values.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class ItemGlow : MonoBehaviour
{
	public bool m_autoStart;

	public Color m_glowColor = Color.white;

	[Range(0f, 1f)]
	public float m_minGlowValue;

	[Range(0f, 1f)]
	public float m_maxGlowValue = 1f;

	public float m_glowPeriod = 1f;

	public MeshRenderer m_specificGlowMesh;

	public bool m_doLegacyShader;

	[Header("Debug Only")]
	public bool m_forceStop;

	[ReadOnly]
	public float m_glowVal = 1f;

	protected MeshRenderer m_itemMeshRenderer;

	protected List<Material> m_itemMaterials;

	protected Renderer m_RendererForThisGameObject;

	protected bool m_animating;

	protected float m_timePassed;

	private bool mv_stopGlowing = true;

	[ReadOnly]
	public Color m_currentColor;

	private float m_midpoint;

	private PPClock m_clock;

	private DebugCheats m_debugCheats;

	private void Awake()
	{
		m_clock = GameObject.FindGameObjectWithTag("CentralSystems").GetComponent<PPClock>();
		GameObject gameObject = GameObject.FindGameObjectWithTag("GameController");
		m_debugCheats = gameObject.GetComponent<DebugCheats>();
		m_RendererForThisGameObject = GetComponent<Renderer>();
		m_itemMeshRenderer = GetComponent<MeshRenderer>();
		if (m_specificGlowMesh != null)
		{
			m_itemMeshRenderer = m_specificGlowMesh;
		}
		m_itemMaterials = new List<Material>();
		Material[] materials = m_itemMeshRenderer.materials;
		foreach (Material item in materials)
		{
			m_itemMaterials.Add(item);
		}
		MeshRenderer[] componentsInChildren = m_itemMeshRenderer.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer meshRenderer in componentsInChildren)
		{
			Material[] materials2 = meshRenderer.materials;
			foreach (Material item2 in materials2)
			{
				m_itemMaterials.Add(item2);
			}
		}
		// Legacy shaders get twice the max value. Half the span is the cosine amplitude: min 0.2,
		// max 1 gives a midpoint of 0.4 and a swing of 0.2 to 1.0.
		float num = ((!m_doLegacyShader) ? m_maxGlowValue : (m_maxGlowValue * 2f));
		float num2 = num - m_minGlowValue;
		m_midpoint = num2 / 2f;
	}

	private void Start()
	{
		if (m_autoStart)
		{
			StartGlowing();
		}
		else
		{
			StopGlowingNow();
		}
	}

	private void Update()
	{
		if (m_forceStop)
		{
			StopGlowing();
			m_forceStop = false;
		}
		else if (m_animating)
		{
			// Wrapping by the period keeps the time in [0, period), so the phase stays exact over
			// long play.
			m_timePassed = (m_timePassed + m_clock.deltaTime) % m_glowPeriod;
			// Only the visible glow is written, but time still advances, so the pulse stays in
			// phase when seen again.
			if (m_RendererForThisGameObject.isVisible)
			{
				UpdateGlow();
			}
		}
	}

	public void StartGlowing()
	{
		if (!m_debugCheats.m_debugDisableItemGlow)
		{
			m_animating = true;
			mv_stopGlowing = false;
		}
	}

	public void StopGlowingNow()
	{
		m_timePassed = 0f;
		m_animating = false;
		mv_stopGlowing = true;
		UpdateGlow();
	}

	/// <summary>
	/// Soft stop: the pulse continues until it falls near the minimum, so it does not snap off
	/// mid-glow.
	/// </summary>
	public void StopGlowing()
	{
		mv_stopGlowing = true;
	}

	public void UpdateGlow()
	{
		float num = m_timePassed / m_glowPeriod;
		float num2 = num * 2f * (float)Math.PI;
		float num3 = Mathf.Cos(num2);
		m_glowVal = m_minGlowValue + m_midpoint - num3 * m_midpoint;
		// Ends the pulse once within 0.01 of the minimum while a stop is pending; this is also how
		// StopGlowingNow reaches the minimum at once, since time zero gives the minimum.
		if (mv_stopGlowing && (double)m_glowVal < (double)m_minGlowValue + 0.01)
		{
			m_animating = false;
			m_timePassed = 0f;
			m_glowVal = m_minGlowValue;
		}
		m_currentColor = m_glowColor * m_glowVal;
		foreach (Material itemMaterial in m_itemMaterials)
		{
			if (!m_doLegacyShader)
			{
				itemMaterial.SetColor("_EmissionColor", m_currentColor);
			}
			else
			{
				itemMaterial.SetColor("_SpecColor", m_currentColor);
			}
		}
	}
}
