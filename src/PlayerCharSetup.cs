/*
 * Chooses and applies the player character's gender and skin shade, and saves and restores that
 * choice. Start picks random values, which debug settings can replace. SetupPlayerCharacter later
 * applies them once: it keeps the matching mesh, skeleton and avatar, tints the materials, and
 * builds the pre-game inventory. The save methods store the gender, shade and initialized flag as
 * ints.
 */
using UnityEngine;
using System;

public class PlayerCharSetup : MonoBehaviour, ISaveDataContainer 
{

    public    GameObject[]  m_meshObjectList;
    public    GameObject[]  m_skeletonObjectList;
    public    Avatar[]      m_avatarObjectList;
    /// <summary>
    /// Index into the chosen renderer's materials array that gets the skin colour; m_hairMaterial
    /// works the same way for hair.
    /// </summary>
    public    int           m_skinMaterial;
    public    int           m_hairMaterial;
    public    Color[]       m_skinShades;
    public    Color[]       m_hairShades;

    [HideInInspector]
    public    ePlayerGender mv_gender;
    [HideInInspector]
    public    ePlayerSkinShade      mv_skinShade;
    [HideInInspector]
    public    System.Collections.Generic.List<int> mv_preGameInvSelection;

    [HideInInspector]
    public    Renderer       m_playerRenderer;

    private   bool           mv_initialized = false;
	
    void Awake ()
    {
	
	}
	
    void Start ()
    {
        int numGenders = GetNumGenders();
        mv_gender = (ePlayerGender)RandomPP.Range(0, numGenders);

        int numSkinShades = GetNumSkinShades();
        mv_skinShade = (ePlayerSkinShade)RandomPP.Range(0, numSkinShades);

        // Precedence is random, then values already stored on DebugCheats, then the explicit debug
        // character setup. The first random roll is stored, so later Starts reuse it.
        DebugCheats dbg = GameObject.FindGameObjectWithTag("GameController").GetComponent<DebugCheats>();
        if ((dbg != null) && dbg.mv_characterGenderSkinShadeStored)
        {
            mv_gender = dbg.mv_storedGender;
            mv_skinShade = dbg.mv_storedSkinShade;
        }
        else if (dbg != null)
        {
            dbg.StoreGenderSkinShade(mv_gender, mv_skinShade);
        }

        // debug user defined outfit, overriding randoms
        if ((dbg != null) && dbg.m_doDebugCharacterSetup)
        {
            mv_gender = dbg.m_debugCharacterGender;
            mv_skinShade = dbg.m_debugCharacterSkinShade;
        }
    }

    // called when player is selecting new outfit on desk
    public void SetGenderSkinShade(ePlayerGender theGender, ePlayerSkinShade theSkinShade)
    {
        DebugCheats dbg = GameObject.FindGameObjectWithTag("GameController").GetComponent<DebugCheats>();
        mv_gender = theGender;
        mv_skinShade = theSkinShade;
        dbg.StoreGenderSkinShade(mv_gender, mv_skinShade);
    }

    public void SetPreGameInventory(System.Collections.Generic.List<int> selection)
    {
        mv_preGameInvSelection = selection;
    }

    /// <summary>
    /// Counts enum names, so the random range in Start covers as many values as the enum declares.
    /// </summary>
    public int GetNumGenders()
    {
        var values = System.Enum.GetNames(typeof(ePlayerGender));
        return values.Length;
    }

    public int GetNumSkinShades()
    {
        var values = System.Enum.GetNames(typeof(ePlayerSkinShade));
        return values.Length;
    }

    /// <summary>
    /// The first call applies looks and inventory and sets mv_initialized. After that, calls only
    /// fetch the Animator, so a restored true flag skips setup entirely.
    /// </summary>
    public void SetupPlayerCharacter()
    {
        Animator animator = null;
        if (!mv_initialized)
		{
            if (SetupCharacterLooks(ref animator) == false)
            {
                Debug.LogError("PlayerCharSetup.SetupPlayerCharacter: Error, unable to set up player gender/skin tone.  This is bad!");
            }

            PlayerInventory inventory = GetComponent<PlayerInventory>();
            // mv_preGameInvSelection must be set through SetPreGameInventory beforehand, or
            // whatever value the field holds is passed.
            inventory.SetupPlayerInventory(mv_preGameInvSelection);

            mv_initialized = true;
        }
        else
        {
            animator = GetComponent<Animator>();
        }   
        return;
    }

    /// <summary>
    /// The gender's int value is used as an index into the mesh, skeleton and avatar arrays, so all
    /// three must be in the same order. Every other entry is destroyed, so a second run would find
    /// them gone. It returns false when the gender index is at or past the mesh list's length.
    /// </summary>
    private bool SetupCharacterLooks(ref Animator chosenAnimator)
    {
        bool gotValidGender = false;
        int chosenGender = (int)mv_gender;
        
        // Destroy all the other meshes
        for (int i = 0; i < m_meshObjectList.Length; i++)
        {
            if (i == chosenGender)
            {
                if ((m_meshObjectList[i] == null) || (m_skeletonObjectList[i] == null))
                {
                    Debug.LogError("Missing character mesh in player setup!");
                }

                m_meshObjectList[i].SetActive(true);
                m_skeletonObjectList[i].SetActive(true);
                
                chosenAnimator = GetComponent<Animator>();
                chosenAnimator.avatar = m_avatarObjectList[i];
                
                Renderer renderer = m_meshObjectList[i].GetComponent<Renderer>();
                
                // The same skin-shade index selects both colours. For example, shade 2 tints the
                // skin with m_skinShades[2] and the hair with m_hairShades[2]. Renderer.materials
                // hands back this renderer's own material instances, so the tint affects only this
                // character.
                renderer.materials[m_skinMaterial].color = m_skinShades[(int)mv_skinShade];
                renderer.materials[m_hairMaterial].color = m_hairShades[(int)mv_skinShade];

                gotValidGender = true;
                m_playerRenderer = renderer;
            }
            else
            {
                Destroy(m_meshObjectList[i]);
                Destroy(m_skeletonObjectList[i]);
            }
        }

        return gotValidGender;
    }

    public static Animator GetAnimator(GameObject myGameObject)
    {
        Animator theAnimator = null;
        // get the actual object we are hitting at.  so... all hit boxes need animator references...
        theAnimator = myGameObject.GetComponent<Animator>();

        return theAnimator;
    }

    public static Renderer GetRenderer(GameObject myGameObject)
    {
        Renderer renderer = myGameObject.GetComponentInChildren<Renderer>();
        return renderer;
    }

    /// <summary>
    /// Called when streaming the save game to disk, we may 
    /// also pass this data to Switch or somewhere else if needed
    /// </summary>
    /// <returns>Data structure to save</returns>
    public T GetSaveData<T>()
    {
        // Wraps the current gender, shade and initialized flag in a PlayerCharSetupSaveData and
        // converts it to the caller's requested type.
        return Serializer.singleton.GetSerializedData<T>(
            CreateSaveData(), 
            false
        );
    }

    protected PlayerCharSetupSaveData CreateSaveData()
    {
        return new PlayerCharSetupSaveData(
            mv_gender,
            mv_skinShade,
            mv_initialized
        );
    }

    /// <summary>
    /// Called when loading the save game data from disk, after a 
    /// new session has already spun up, our data is passed in and 
    /// here we set our internal game state data
    /// </summary>
    /// <param name="data">Data structure to restore</param>
    public void RestoreFromSave<T>(T data)
    {
        PlayerCharSetupSaveData serializedData
            = Serializer.singleton.GetDeserializedData<PlayerCharSetupSaveData, T>(data);

        // Null means the incoming data could not be turned back into PlayerCharSetupSaveData, so
        // the current state is left unchanged.
        if (serializedData == null)
        {
            Debug.Log("PlayerCharSetup.RestoreFromSave: Error, " +
				"save data passed in cannot cast to PlayerCharSetupSaveData.  Cannot restore. ");
            return;
        }

        try
        {
            // The stored ints are cast back to the enums without a range check.
            mv_gender = (ePlayerGender)serializedData.m_gender;
            mv_skinShade = (ePlayerSkinShade)serializedData.m_skinShade;
            // Restoring true here makes later SetupPlayerCharacter calls skip mesh and inventory
            // setup.
            mv_initialized = serializedData.m_initialized;
        }
        catch (NullReferenceException e)
        {
            Debug.Log("PlayerCharSetup.RestoreFromSave: Error, tried to restore " + 
           		"but some data was null. " + e.Message);
        }
    }
}

/// <summary>
/// Holds the enums as plain ints for serialization. The empty constructor allows an instance to be
/// created with no arguments.
/// </summary>
[System.Serializable]
public class PlayerCharSetupSaveData 
{
    public      int             m_gender;
    public      int             m_skinShade;
    public      bool            m_initialized;

    public PlayerCharSetupSaveData()
    {

    }

    public PlayerCharSetupSaveData(ePlayerGender gender, ePlayerSkinShade skinShade, bool initialized)
    {
        m_gender = (int)gender;
        m_skinShade = (int)skinShade;
        m_initialized = initialized;
    }
}
