/*
 * Converts live Unity components and math types into plain serializable snapshots and writes them
 * back. The main snapshot types copy selected properties in their constructors and, in a Create
 * method, put them back onto an existing component passed by ref, changing it in place rather than
 * building a new one. Vectors, colors and quaternions are flattened into Float2, Float3 and Float4
 * so the snapshots hold only plain floats, and enum properties are stored as ints and cast back.
 * Some restores add rules of their own: the animator skips curve-driven parameters, the agent
 * rebuilds its path, and the audio source reloads its clip by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
#region Animators
/// <summary>
/// Snapshot of an Animator: one state entry per layer, in layer order, and one entry per controller
/// parameter. The list index doubles as the layer index on restore, so a save only fits an animator
/// with the same layer count.
/// </summary>
[Serializable]
public class AnimatorData
{
    public List<AnimatorParameter> m_parameters;
    public List<AnimatorStateInfoData> m_AnimatorStateInfoData;

    public AnimatorData(Animator animator)
    {
        // Save the animator state data
        m_AnimatorStateInfoData = new List<AnimatorStateInfoData>();
        for (int x = 0; x < animator.layerCount; x++)
        {
            // GetCurrentAnimatorStateInfo reports the state each layer is in now, so a layer
            // caught mid-transition is recorded by the state it is leaving.
            AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(x);
            AnimatorStateInfoData newData = new AnimatorStateInfoData(currentStateInfo);
            m_AnimatorStateInfoData.Add(newData);
        }

        // Save the animator parameter data
        m_parameters = new List<AnimatorParameter>();
        // Trigger parameters are listed too, but AnimatorParameter stores no value for them and
        // CreateAnimator's switch has no Trigger case, so triggers are not restored.
        for (int x = 0; x < animator.parameters.Length; x++)
        {
            AnimatorControllerParameter currentParam = animator.parameters[x];
            AnimatorParameter newParam = new AnimatorParameter(animator, currentParam.name, currentParam.type);
            m_parameters.Add(newParam);
        }
    }

    public void CreateAnimator(ref Animator animator)
    {
        // When the layer counts differ, the indexes no longer line up, so nothing is restored:
        // neither the layer states nor the parameters.
        if (m_AnimatorStateInfoData.Count != animator.layerCount)
        {
            Debug.Log("Serialization.AnimatorData.CreateAnimator: Error, count mismatch for animator save data." +
                "  Cannot restore animation. (" + m_AnimatorStateInfoData.Count + " vs. " + animator.layerCount + ")");
            return;
        }
        // attempt to restore animator state, if exists
        for (int x = 0; x < animator.layerCount; x++)
        {
            AnimatorStateInfoData currentStateInfoData = m_AnimatorStateInfoData[x];
            // don't both restoring looping animations with no time passed
            if (currentStateInfoData.m_normalizedTime > 0)
            {
                // Plays by full path hash on layer x from the saved point, so a saved 0.75 jumps
                // three quarters into the state instead of starting it from the beginning.
                animator.Play(currentStateInfoData.m_fullPathHash, x, currentStateInfoData.m_normalizedTime);
            }
        }

        // restore animator parameters
        foreach (AnimatorParameter currentParam in m_parameters)
        {
            // A parameter driven by an animation curve gets its value from the clip, so it is left
            // alone.
            if (!animator.IsParameterControlledByCurve(currentParam.m_paramName))
            {
                // Each cast unboxes the value the constructor stored under the same m_type, so
                // every case reads back the boxed type it wrote.
                switch (currentParam.m_type)
                {
                    case AnimatorControllerParameterType.Int:
                        animator.SetInteger(currentParam.m_paramName, (int)currentParam.getData());
                        break;
                    case AnimatorControllerParameterType.Float:
                        animator.SetFloat(currentParam.m_paramName, (float)currentParam.getData());
                        break;
                    case AnimatorControllerParameterType.Bool:
                        animator.SetBool(currentParam.m_paramName, (bool)currentParam.getData());
                        break;
                }
            }
        }
    }
}

/// <summary>
/// Per-layer playback position: which state was running and how far into it.
/// </summary>
[Serializable]
public class AnimatorStateInfoData
{
    // using hash for name because I can't find string for state in animator for saving
    public int m_fullPathHash;
    public float m_normalizedTime; // percentage of animation

    public AnimatorStateInfoData(int fullPathHash, float length, bool loop,
        float normalizedTime, int shortNameHash, int tagHash)
    {
        m_fullPathHash = fullPathHash;
        m_normalizedTime = normalizedTime;
    }

    public AnimatorStateInfoData(AnimatorStateInfo info)
    {
        m_fullPathHash = info.fullPathHash;
        // For looping states keeps only the fraction of the current loop, so 2.75 (third loop,
        // three quarters in) is saved as 0.75; finished non-looping states are saved at their end.
        m_normalizedTime = info.loop ? info.normalizedTime % 1.0f : Mathf.Min(info.normalizedTime, 1.0f);
    }
}

/// <summary>
/// Name, type and current value of one parameter, read from the animator at construction. The value
/// is boxed as object so one field serves int, float and bool; for any other type it stays null.
/// </summary>
[Serializable]
public class AnimatorParameter
{
    public AnimatorControllerParameterType m_type;
    public string m_paramName;
    private object m_data;

    public AnimatorParameter(Animator anim, string paramName, AnimatorControllerParameterType type)
    {
        m_type = type;
        m_paramName = paramName;
        switch (type)
        {
            case AnimatorControllerParameterType.Int:
                m_data = anim.GetInteger(paramName);
                break;
            case AnimatorControllerParameterType.Float:
                m_data = anim.GetFloat(paramName);
                break;
            case AnimatorControllerParameterType.Bool:
                m_data = anim.GetBool(paramName);
                break;
        }
    }

    public object getData()
    {
        return m_data;
    }
}
#endregion
#region Unity Colliders
/// <summary>
/// Field-for-field copy of a capsule collider's shape and flags. direction is the capsule's axis
/// index: 0, 1 or 2 for X, Y or Z.
/// </summary>
[Serializable]
public struct CapsuleColliderData
{
    public Float3 m_center;
    public int m_direction;
    public float m_height;
    public float m_radius;
    public bool m_enabled;
    public float m_contactOffset;
    public bool m_isTrigger;

    public CapsuleColliderData(CapsuleCollider collider)
    {
        m_center = new Float3(collider.center);
        m_direction = collider.direction;
        m_height = collider.height;
        m_radius = collider.radius;
        m_enabled = collider.enabled;
        m_contactOffset = collider.contactOffset;
        m_isTrigger = collider.isTrigger;
    }

    public void CreateCapsuleCollider(ref CapsuleCollider collider)
    {
        collider.center = m_center.CreateVector3();
        collider.direction = m_direction;
        collider.height = m_height;
        collider.radius = m_radius;
        collider.enabled = m_enabled;
        collider.contactOffset = m_contactOffset;
        collider.isTrigger = m_isTrigger;
    }
}

/// <summary>
/// Same pattern as the capsule snapshot, for a sphere collider.
/// </summary>
[Serializable]
public struct SphereColliderData
{
    public Float3 m_center;
    public float m_radius;
    public bool m_enabled;
    public float m_contactOffset;
    public bool m_isTrigger;

    public SphereColliderData(SphereCollider collider)
    {
        m_center = new Float3(collider.center);
        m_radius = collider.radius;
        m_enabled = collider.enabled;
        m_contactOffset = collider.contactOffset;
        m_isTrigger = collider.isTrigger;
    }

    public void CreateSphereCollider(ref SphereCollider collider)
    {
        collider.center = m_center.CreateVector3();
        collider.radius = m_radius;
        collider.enabled = m_enabled;
        collider.contactOffset = m_contactOffset;
        collider.isTrigger = m_isTrigger;
    }
}

/// <summary>
/// Box version of the collider snapshot; both center and size are stored as Float3.
/// </summary>
[Serializable]
public struct BoxColliderData
{
    public Float3 m_center;
    public Float3 m_size;
    public bool m_enabled;
    public float m_contactOffset;
    public bool m_isTrigger;

    public BoxColliderData(BoxCollider collider)
    {
        m_center = new Float3(collider.center);
        m_size = new Float3(collider.size);
        m_enabled = collider.enabled;
        m_contactOffset = collider.contactOffset;
        m_isTrigger = collider.isTrigger;
    }

    public void CreateBoxCollider(ref BoxCollider collider)
    {
        collider.center = m_center.CreateVector3();
        collider.size = m_size.CreateVector3();
        collider.enabled = m_enabled;
        collider.contactOffset = m_contactOffset;
        collider.isTrigger = m_isTrigger;
    }
}
#endregion
#region Renderer, Shader
/// <summary>
/// Only maximumLOD is kept. It lives on the Shader object itself, so restoring it affects every
/// material that uses that shader, not just one renderer.
/// </summary>
[Serializable]
public struct ShaderData
{
    public int m_maximumLOD;

    public ShaderData(Shader theShader)
    {
        m_maximumLOD = theShader.maximumLOD;
    }

    public void CreateShader(ref Shader theShader)
    {
        theShader.maximumLOD = m_maximumLOD;
    }
}
#endregion
#region Bounds
/// <summary>
/// Stores center, extents, max, min and size, which overlap: center and extents alone already
/// define the box.
/// </summary>
[Serializable]
public struct BoundsData
{
    public Float3 m_center;
    public Float3 m_extents;
    public Float3 m_max;
    public Float3 m_min;
    public Float3 m_size;

    public BoundsData(Bounds bounds)
    {
        m_center = new Float3(bounds.center);
        m_extents = new Float3(bounds.extents);
        m_max = new Float3(bounds.max);
        m_min = new Float3(bounds.min);
        m_size = new Float3(bounds.size);
    }

    /// <summary>
    /// Bounds is a struct, so the ref is what carries these writes back to the caller's value. Each
    /// setter recomputes center and extents, so the later min, max and size writes decide the
    /// result; values saved together describe the same box.
    /// </summary>
    public void CreateBounds(ref Bounds bounds)
    {
        bounds.center = m_center.CreateVector3();
        bounds.extents = m_extents.CreateVector3();
        bounds.max = m_max.CreateVector3();
        bounds.min = m_min.CreateVector3();
        bounds.size = m_size.CreateVector3();
    }
}
#endregion
#region NavMeshAgent
/// <summary>
/// Replacement data for a component
/// </summary>
[Serializable]
public class NavMeshAgentData
{
    /// <summary>
    /// m_enabled and m_isOnNavMesh together decide whether CreateNavMeshAgent sends the agent
    /// toward the saved destination.
    /// </summary>
    public bool m_enabled;

    public Float3 m_destination;
    public float m_speed;
    public float m_acceleration;
    public float m_stoppingDistance;
    public float m_angularSpeed;
    public float m_height;
    public float m_radius;
    public float m_baseOffset;

    public bool m_hasPath;
    public bool m_isOnOffMeshLink;
    public bool m_isOnNavMesh;
    public int m_areaMask;
    public bool m_updatePosition;
    public Float3 m_nextPosition;
    public bool m_autoBraking;
    public bool m_autoRepath;
    public bool m_autoTraverseOffMeshLink;
    public int m_avoidancePriority;
    public int m_obstacleAvoidanceTypeEnum;

    public NavMeshAgentData(NavMeshAgent agent)
    {
        m_enabled = agent.enabled;

        m_destination = new Float3(agent.destination);
        m_speed = agent.speed;
        m_acceleration = agent.acceleration;
        m_stoppingDistance = agent.stoppingDistance;
        m_angularSpeed = agent.angularSpeed;
        m_height = agent.height;
        m_radius = agent.radius;
        m_baseOffset = agent.baseOffset;


        m_hasPath = agent.hasPath;
        m_isOnOffMeshLink = agent.isOnOffMeshLink;
        m_isOnNavMesh = agent.isOnNavMesh;
        m_areaMask = agent.areaMask;
        m_updatePosition = agent.updatePosition;
        m_nextPosition = new Float3(agent.nextPosition);
        m_autoBraking = agent.autoBraking;
        m_autoRepath = agent.autoRepath;
        m_autoTraverseOffMeshLink = agent.autoTraverseOffMeshLink;
        m_avoidancePriority = agent.avoidancePriority;
        m_obstacleAvoidanceTypeEnum = (int)agent.obstacleAvoidanceType;

        // Off-mesh agents are still saved; the warning includes the world position so the spot can
        // be found.
        if (!m_isOnNavMesh)
        {
            Vector3 position = agent.gameObject.transform.position;
            Debug.LogWarning("Found AI off mesh: " + agent.name + " at (" + position.x + "," + position.y + "," + position.z + ")");
        }
    }

    /// <summary>
    /// Restore runs in three stages: set the destination while the agent is still enabled, copy the
    /// tuning values and zero the velocity, then disable the agent and either re-enable it with a
    /// newly calculated path or just restore its enabled flag. In both branches the agent ends with
    /// enabled equal to the saved m_enabled.
    /// </summary>
    public void CreateNavMeshAgent(ref NavMeshAgent agent)
    {
        // create path for catchup
        NavMeshPath path = new NavMeshPath();

        // start moving toward destination, if no path, will catch up
        if(m_enabled && m_isOnNavMesh)
        {
            // ResetPath and SetDestination need an active agent placed on a NavMesh, so they run
            // only when both flags held at save time, and before the agent is disabled below.
            agent.ResetPath();
            agent.SetDestination(m_destination.CreateVector3());
        }

        // The tuning values are copied whether or not a destination was set above.
        agent.speed = m_speed;
        agent.acceleration = m_acceleration;
        agent.stoppingDistance = m_stoppingDistance;
        agent.angularSpeed = m_angularSpeed;
        agent.height = m_height;
        agent.radius = m_radius;
        agent.baseOffset = m_baseOffset;
        agent.areaMask = m_areaMask;
        agent.updatePosition = m_updatePosition; // this will cause big speed bursts when you load
        agent.autoBraking = m_autoBraking;
        agent.autoRepath = m_autoRepath;
        agent.autoTraverseOffMeshLink = m_autoTraverseOffMeshLink;
        agent.avoidancePriority = m_avoidancePriority;
        agent.obstacleAvoidanceType = (ObstacleAvoidanceType)m_obstacleAvoidanceTypeEnum;
        // The agent starts from rest rather than keeping whatever motion it had when the restore
        // began.
        agent.velocity = Vector3.zero;
        if (!m_updatePosition)
        {
            Debug.LogWarning("Serialization.NavMeshAgentData: Note, enemy is not updating position. " + agent.name);
        }

        // want to create path from my Destination to our current location and into the established path.  Use CalculatePath
        // disable agent
        agent.enabled = false;
        // A path is rebuilt only for agents that had one and that move their own transform.
        if ((m_hasPath) && (m_updatePosition))
        {
            if(m_isOnOffMeshLink && !m_autoTraverseOffMeshLink)
            {
                Debug.LogWarning("Serialization.NavMeshAgentData: Warning, enemy has special way to cross off-mesh link but save/load code is ignoring this. " + agent.name);
            }
            // reset agent's enabled state
            agent.enabled = m_enabled;
            // CalculatePath runs from the transform's current position to agent.destination using
            // the saved area mask; when it fails, SetPath is skipped and the agent keeps the path
            // it already has.
            if (NavMesh.CalculatePath(agent.transform.position, agent.destination, m_areaMask, path))
            {
                agent.SetPath(path);
            }
        }
        else
        {
            agent.enabled = m_enabled;
        }
    }
}
#endregion
#region Sound
/// <summary>
/// Snapshot of an AudioSource's settings and playback position. The clip is kept only by name.
/// </summary>
[Serializable]
public class AudioSourceData
{
    public bool m_enabled;
    public bool m_isPlaying; // attempt to restart at time?

    public string m_audioClipName;
    public bool m_bypassEffects;
    public bool m_bypassListenerEffects;
    public bool m_bypassReverbZones;
    public float m_dopplerLevel;
    public bool m_ignoreListenerPause;
    public bool m_ignoreListenerVolume;
    public bool m_loop;
    public float m_maxDistance;
    public float m_minDistance;
    public bool m_mute;
    public float m_panStereo;
    public int m_priority;
    public float m_reverbZoneMix;
    public bool m_playOnAwake;
    public float m_pitch;
    public int m_rolloffModeEnum;
    public float m_spatialBlend;
    public float m_spread;
    public bool m_spatialize;
    public float m_time;
    public int m_timeSamples;
    public int m_velocityUpdateModeEnum;
    public float m_volume;

    public AudioSourceData(AudioSource source)
    {
        m_enabled = source.enabled;
        m_isPlaying = source.isPlaying;

        // A source with no clip saves a null name, which CreateAudioSource treats as "keep the
        // current clip".
        m_audioClipName = null != source.clip ? source.clip.name : null;
        m_bypassEffects = source.bypassEffects;
        m_bypassListenerEffects = source.bypassListenerEffects;
        m_bypassReverbZones = source.bypassReverbZones;
        m_dopplerLevel = source.dopplerLevel;
        m_ignoreListenerPause = source.ignoreListenerPause;
        m_ignoreListenerVolume = source.ignoreListenerVolume;
        m_loop = source.loop;
        m_maxDistance = source.maxDistance;
        m_minDistance = source.minDistance;
        m_mute = source.mute;
        m_panStereo = source.panStereo;
        m_priority = source.priority;
        m_reverbZoneMix = source.reverbZoneMix;
        m_playOnAwake = source.playOnAwake;
        m_pitch = source.pitch;
        m_rolloffModeEnum = (int)source.rolloffMode;
        m_spatialBlend = source.spatialBlend;
        m_spread = source.spread;
        m_spatialize = source.spatialize;
        m_time = source.time;
        m_timeSamples = source.timeSamples;
        m_velocityUpdateModeEnum = (int)source.velocityUpdateMode;
        m_volume = source.volume;

        // A mixer group is not stored, so one being set is reported as an error while the rest of
        // the snapshot is still taken.
        if(null != source.outputAudioMixerGroup)
        {
            Debug.LogError("Serialization.AudioSourceData: Error, AudioSource has actual value for outputAudioMixerGroup.  System unable to restore that currently. " + source.name);
        }
    }

    public void CreateAudioSource(ref AudioSource source)
    {
        source.enabled = m_enabled;
        source.bypassEffects = m_bypassEffects;
        source.bypassListenerEffects = m_bypassListenerEffects;
        source.bypassReverbZones = m_bypassReverbZones;
        source.dopplerLevel = m_dopplerLevel;
        source.ignoreListenerPause = m_ignoreListenerPause;
        source.ignoreListenerVolume = m_ignoreListenerVolume;
        source.loop = m_loop;
        source.maxDistance = m_maxDistance;
        source.minDistance = m_minDistance;
        source.mute = m_mute;
        source.panStereo = m_panStereo;
        source.priority = m_priority;
        source.reverbZoneMix = m_reverbZoneMix;
        source.playOnAwake = m_playOnAwake;
        source.pitch = m_pitch;
        source.rolloffMode = (AudioRolloffMode) m_rolloffModeEnum;
        source.spatialBlend = m_spatialBlend;
        source.spread = m_spread;
        source.spatialize = m_spatialize;

        // restore the clip by name, keep the current one if it can't be loaded
        AudioClip previousClip = source.clip;
        // Resources.Load treats the name as a path under a Resources folder, so it finds the clip
        // only if one sits there under exactly that name; the as cast also gives null for an asset
        // that is not a clip.
        source.clip = string.IsNullOrEmpty(m_audioClipName) ? null : Resources.Load(m_audioClipName) as AudioClip;
        if (null == source.clip)
        {
            source.clip = previousClip;
        }

        // The position is set after the clip because it applies to whichever clip is assigned.
        // timeSamples sets the same position in samples and comes second, so its value is the one
        // in effect.
        source.time = m_time;
        source.timeSamples = m_timeSamples;
        source.velocityUpdateMode = (AudioVelocityUpdateMode) m_velocityUpdateModeEnum;
        source.volume = m_volume;

        // Playback resumes only for a source that was both playing and enabled when saved.
        if(m_isPlaying && m_enabled)
        {
            source.Play();
        }
    }
}
#endregion
#region Data for saving
/// <summary>
/// Serializable copy of a Vector3: m_a, m_b and m_c hold x, y and z.
/// </summary>
[Serializable]
public struct Float3
{
    public float m_a;
    public float m_b;
    public float m_c;
    
    public Float3(Vector3 vector3)
    {
        m_a = vector3.x;
        m_b = vector3.y;
        m_c = vector3.z;
    }

    public Vector3 CreateVector3()
    {
        return new Vector3(m_a, m_b, m_c);
    }
}

/// <summary>
/// Two-float copy of a Vector2, with m_a as x and m_b as y.
/// </summary>
[Serializable]
public struct Float2
{
    public float m_a;
    public float m_b;
    public Float2(Vector2 vector2)
    {
        m_a = vector2.x;
        m_b = vector2.y;
    }
    public Vector3 CreateVector2()
    {
        return new Vector3(m_a, m_b);
    }
}

// Note: this is not the same ordering as the original structures and may require re-ordering
[Serializable]
public struct Float4
{
    public float m_a;
    public float m_b;
    public float m_c;
    public float m_d;

    /// <summary>
    /// Fills m_a to m_d in r, g, b, a order, the same order the Color constructor uses and
    /// CreateColor reads.
    /// </summary>
    public Float4(float r, float g, float b, float a)
    {
        m_a = r;
        m_b = g;
        m_c = b;
        m_d = a;
    }
    // for rectangles
    public Float4(Vector4 vec4)
    {
        m_a = vec4.w;
        m_b = vec4.x;
        m_c = vec4.y;
        m_d = vec4.z;
    }
    // for colors
    public Float4(Color theColor)
    {
        m_a = theColor.r;
        m_b = theColor.g;
        m_c = theColor.b;
        m_d = theColor.a;
    }
    // for quaternions
    public Float4(Quaternion theQuaternion)
    {
        m_a = theQuaternion.x;
        m_b = theQuaternion.y;
        m_c = theQuaternion.z;
        m_d = theQuaternion.w;
    }
    public Color CreateColor()
    {
        return new Color(m_a, m_b, m_c, m_d);
    }
    public Quaternion CreateQuaternion()
    {
        return new Quaternion(m_a, m_b, m_c, m_d);
    }
}
#endregion
