/*
 * Pulses the emission color of an item's materials along a cosine wave between a minimum and
 * maximum glow. With the legacy shader it pulses the specular color instead. The renderer's
 * materials and those of its child mesh renderers are all driven. Update advances a wrapped timer
 * while animating and recolors only when this object's renderer is visible. StopGlowing asks for a
 * soft stop that takes hold when the wave next nears its minimum. StopGlowingNow resets and
 * applies the minimum at once. StartGlowing does nothing while the debug cheat disabling item glow
 * is set.
 */
using System.Collections.Generic;
using UnityEngine;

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
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		m_debugCheats = gameController.GetComponent<DebugCheats>();
		m_RendererForThisGameObject = GetComponent<Renderer>();
		m_itemMeshRenderer = GetComponent<MeshRenderer>();
		if (m_specificGlowMesh != null)
		{
			m_itemMeshRenderer = m_specificGlowMesh;
		}
		m_itemMaterials = new List<Material>();
		foreach (Material material in m_itemMeshRenderer.materials)
		{
			m_itemMaterials.Add(material);
		}
		foreach (MeshRenderer meshRenderer in m_itemMeshRenderer.GetComponentsInChildren<MeshRenderer>())
		{
			foreach (Material material in meshRenderer.materials)
			{
				m_itemMaterials.Add(material);
			}
		}
		// The legacy shader path doubles the top of the range.
		float maxGlowValue = m_doLegacyShader ? m_maxGlowValue * 2f : m_maxGlowValue;
		// Half the amplitude. E.g. min 0 and max 1 give 0.5, so the wave spans 0 to 1. With legacy
		// it spans 0 to 2.
		m_midpoint = (maxGlowValue - m_minGlowValue) / 2f;
	}

	private void Start()
	{
		if (m_autoStart)
		{
			StartGlowing();
		}
		else
		{
			// Without auto start, materials begin at minimum glow.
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
			// Wraps within one period, e.g. period 1 at 1.02 becomes 0.02.
			m_timePassed = (m_timePassed + m_clock.deltaTime) % m_glowPeriod;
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

	public void StopGlowing()
	{
		mv_stopGlowing = true;
	}

	public void UpdateGlow()
	{
		float phase = m_timePassed / m_glowPeriod * 2f * Mathf.PI;
		// At time 0 the cosine is 1, giving the minimum. At half a period it gives min plus twice
		// the midpoint.
		m_glowVal = m_minGlowValue + m_midpoint - Mathf.Cos(phase) * m_midpoint;
		// Stopping only near the minimum lets the glow fade out instead of snapping. With the
		// timer at 0 this stops immediately.
		if (mv_stopGlowing && m_glowVal < m_minGlowValue + 0.01)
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
