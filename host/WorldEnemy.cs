// One enemy as the game's enemy prefab made it: the components the enemy scripts look up on themselves and
// on each other, and a behaviour tree put together from the project's tasks.
using System;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class World
{
    // Scene objects carry an ID of their own (the player has 1); spawned ones get -2 and below from SaveLoad.
    static int s_nextEnemyID = 1000;

    /// <summary>An enemy tagged "Enemy" at position whose BehaviorTree runs root. setup, if given, runs
    /// before the enemy wakes, as the prefab's inspector values were there before Awake (the sight ranges,
    /// health and leash distance are read in Awake; waypoints and flee points may also be set afterwards).</summary>
    public static GameObject Enemy(string name, Vector3 position, BehaviorDesigner.Runtime.Tasks.Task root, Action<GameObject> setup = null)
    {
        // Built inactive so that every component is there before the first Awake looks for the others.
        GameObject enemy = new GameObject(name);
        enemy.SetActive(false);
        enemy.tag = Tags.enemy;
        enemy.transform.position = position;

        enemy.AddComponent<Rigidbody>();
        CapsuleCollider capsule = enemy.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        // The sight sensor: BTEnemySight takes the trigger sphere's radius as its line-of-sight range.
        SphereCollider sight = enemy.AddComponent<SphereCollider>();
        sight.isTrigger = true;
        sight.radius = 10f;
        enemy.AddComponent<NavMeshAgent>();
        Animator animator = enemy.AddComponent<Animator>();
        animator.runtimeAnimatorController = Placeholders.Blank<RuntimeAnimatorController>("EnemyController");
        AudioSource audio = enemy.AddComponent<AudioSource>();
        enemy.AddComponent<UniqueSaveID>().m_uniqueID = s_nextEnemyID++;

        // One character model; BTEnemyColor recolours its materials by index (skin, hair, hat, shirt, pants).
        GameObject model = Part("Model", enemy);
        MeshRenderer renderer = model.AddComponent<MeshRenderer>();
        renderer.materials = new Material[] { Placeholders.Blank<Material>("Skin"), Placeholders.Blank<Material>("Hair"),
            Placeholders.Blank<Material>("Hat"), Placeholders.Blank<Material>("Shirt"), Placeholders.Blank<Material>("Pants") };
        BTEnemyColor color = model.AddComponent<BTEnemyColor>();
        color.m_skinMaterialID = 0;
        color.m_hairMaterialID = 1;
        color.m_hatMaterialID = 2;
        color.m_shirtMaterialID = 3;
        color.m_pantsMaterialID = 4;
        color.m_skinColor = new Color[] { new Color(0.92f, 0.74f, 0.6f, 1f), new Color(0.55f, 0.38f, 0.26f, 1f) };
        color.m_hairColor = new Color[] { new Color(0.4f, 0.28f, 0.16f, 1f), new Color(0.08f, 0.06f, 0.05f, 1f) };
        color.m_hatColor = new Color[] { Color.white, Color.red };
        color.m_shirtColor = new Color[] { Color.white, Color.red };
        color.m_pantsColor = new Color[] { Color.black, Color.blue };
        EmotesSet emotes = model.AddComponent<EmotesSet>();
        CharacterModelSwapper swapper = enemy.AddComponent<CharacterModelSwapper>();
        swapper.m_meshList = new GameObject[] { model };
        swapper.m_emotesSetList = new EmotesSet[] { emotes };

        BTEnemyCore core = enemy.AddComponent<BTEnemyCore>();
        core.m_mainAudioSource = audio;
        core.m_dialogAudioSource = Part("DialogAudio", enemy).AddComponent<AudioSource>();
        core.m_damageFrontParticleSystem = Part("DamageFront", enemy).AddComponent<ParticleSystem>();
        core.m_damageBackParticleSystem = Part("DamageBack", enemy).AddComponent<ParticleSystem>();
        enemy.AddComponent<BTEnemySight>();
        enemy.AddComponent<BTEnemyAnimation>();
        enemy.AddComponent<BTEnemyEmotes>();
        enemy.AddComponent<EnemySaver>();
        enemy.AddComponent<AIObjectOptimization>();
        enemy.AddComponent<BehaviorTree>().SetRoot(root);

        // The sight cone and spotted markers over the enemy's head.
        GameObject hud = Part("SightRadius", enemy);
        SightRadius sightRadius = hud.AddComponent<SightRadius>();
        GameObject cone = Part("SightCone", hud);
        sightRadius.m_sightConeRenderer = cone.AddComponent<CanvasRenderer>();
        cone.AddComponent<Image>();
        Placeholders.Fill(hud);

        // Placeholders.Fill(enemy) is not used: a null first waypoint, leash object, weapon prefab or seen
        // sound object means "none" to the enemy scripts, and a blank one would leash it, walk it to its own
        // child, give it a gun, or spawn a sound event without a SoundEvent.
        if (setup != null) setup(enemy);
        enemy.SetActive(true);
        return enemy;
    }

    static GameObject Part(string name, GameObject parent)
    {
        GameObject part = new GameObject(name);
        part.transform.SetParent(parent.transform, false);
        return part;
    }
}
