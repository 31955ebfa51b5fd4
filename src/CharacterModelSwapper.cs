/*
 * Picks one of several character variants on an object, destroys the rest and returns the chosen
 * Animator; it also saves and restores the colour choices held by a child BTEnemyColor.
 * SetupCharacterModel takes the index from the object manager's record when loading a save with a
 * UniqueSaveID, otherwise at random, with m_forceCharacterNumber overriding both. It then
 * registers the choice and calls SwapCharacterModel. m_characterInitialized, set once the swap
 * runs, makes later calls return the cached animator, so SetupCharacter, GetEmotesSet and Start
 * can call setup in any order. The save data class carries texture and material indices between
 * BTEnemyColor and the serializer.
 */
using UnityEngine;

/// <summary>
/// Serializable so the Serializer singleton can write and read these index fields.
/// </summary>
[ System.Serializable ]
public class CharacterModelSwapperSaveData
{
	public int m_textureReplacementIndexUsed;
	public int m_skinMaterialIndexStored;
	public int m_hairMaterialIndexStored;
	public int m_hatMaterialIndexStored;
	public int m_shirtMaterialIndexStored;
	public int m_pantsMaterialIndexStored;
	
	public CharacterModelSwapperSaveData()
	{
	}
	
	/// <summary>
	/// Copies indices from a BTEnemyColor; a null argument throws here, after CreateSaveData has
	/// logged it.
	/// </summary>
	public CharacterModelSwapperSaveData( BTEnemyColor enemyColor )
	{
		m_textureReplacementIndexUsed = enemyColor.m_textureReplacementIndexStored;
		m_skinMaterialIndexStored = enemyColor.m_skinMaterialIndexStored;
		m_hairMaterialIndexStored = enemyColor.m_hairMaterialIndexStored;
		m_hatMaterialIndexStored = enemyColor.m_hatMaterialIndexStored;
		m_shirtMaterialIndexStored = enemyColor.m_shirtMaterialIndexStored;
		m_pantsMaterialIndexStored = enemyColor.m_pantsMaterialIndexStored;
	}
}


public class CharacterModelSwapper : MonoBehaviour, ISaveDataContainer
{
	public GameObject[]	m_meshList;
	public GameObject[] m_skeletonList;
	public GameObject[] m_animatorObjectList;
	public Avatar[] m_newAvatarList;
	public EmotesSet[] m_emotesSetList;

	/// <summary>
	/// Guards DoAwakeInit so it runs once whether Awake or an early SetupCharacterModel call comes
	/// first.
	/// </summary>
	private bool m_awakeInitDone = false;
	private bool m_characterInitialized = false;
	private PPObjectManager m_objectManager;
	private DebugCheats m_debugCheats;
	private UniqueSaveID m_uniqueSaveIDComponent;

	[HideInInspector]
	public int m_whichCharacterToUse = 0;

	/// <summary>
	/// Cached result of the one-time swap, returned by later setup calls.
	/// </summary>
	private Animator mv_theChosenAnimator;

	/// <summary>
	/// -1 means no override; any other value replaces the saved or random choice.
	/// </summary>
	public int m_forceCharacterNumber = -1;

	void Awake ()
	{
		DoAwakeInit();
	}

	void DoAwakeInit()
	{
		if( m_awakeInitDone )
		{
			// no point repeating this
			return;
		}

		m_awakeInitDone = true;

		// The tags of the central systems and game controller should never change
		// so it should always be safe to use cached game object references
		GameObject centralSystemsGameObject = GameObject.FindGameObjectWithTag( "CentralSystems" );
		// Both tagged objects must exist here; FindGameObjectWithTag returns null otherwise and
		// the GetComponent call throws.
		m_objectManager = centralSystemsGameObject.GetComponent<PPObjectManager>();
		
		GameObject gameController = GameObject.FindGameObjectWithTag( "GameController" );
		m_debugCheats = gameController.GetComponent<DebugCheats>();

		m_uniqueSaveIDComponent = GetComponent<UniqueSaveID>();
	}
	
	// Use this for initialization
	void Start()
	{
		SetupCharacterModel();
	}

	public Animator SetupCharacterModel()
	{
		if( !m_characterInitialized )
		{
			// This might get called before Awake by BTEnemyCore, so call this to make sure
			// we have a reference to the central object manager before starting...
			DoAwakeInit();

			// -1 marks no choice yet, so a lookup that also yields -1 falls through to the random
			// pick.
			m_whichCharacterToUse = -1;

			// The savegame check ensures we don't regenerate character models if
			// the checkpoint is restarted... (this would cause the actors to change their
			// models between lives when they come back to life after being placed down)
			if( m_uniqueSaveIDComponent && m_debugCheats.LoadingFromASave() )
			{
				m_whichCharacterToUse = m_objectManager.GetCharacterModelChoice( m_uniqueSaveIDComponent.m_uniqueID );
			}

			if( m_whichCharacterToUse == -1 )
			{
				// With three meshes this calls Range(0, 3); the result indexes m_meshList in
				// SwapCharacterModel.
				m_whichCharacterToUse = RandomPP.Range( 0, m_meshList.Length );
			}

			// This is used for cutscenes sometimes...
			if( m_forceCharacterNumber != -1 )
			{
				m_whichCharacterToUse = m_forceCharacterNumber;
			}

			if( m_uniqueSaveIDComponent )
			{
				// Recording the final choice, forced or not, lets a reload from save rebuild the
				// same variant instead of rolling again.
				m_objectManager.RegisterCharacterModelChoice( m_uniqueSaveIDComponent.m_uniqueID, m_whichCharacterToUse );
			}

			return SwapCharacterModel( m_whichCharacterToUse );
		}

		return mv_theChosenAnimator;
	}

	public EmotesSet GetEmotesSet()
	{
		SetupCharacterModel();

		EmotesSet theChosenEmotesSet = null;
		// The bounds check returns null when the index has no emotes entry, such as with an empty
		// m_emotesSetList.
		if( m_whichCharacterToUse >= 0 && m_whichCharacterToUse < m_emotesSetList.Length )
		{
			theChosenEmotesSet = m_emotesSetList[m_whichCharacterToUse];
		}

		return theChosenEmotesSet;
	}

	public Animator SwapCharacterModel( int whichCharacterToUse )
	{
		if( !m_characterInitialized )
		{
			// Every non-chosen index is destroyed in all three lists, so non-empty skeleton and
			// animator lists must be at least as long as m_meshList and in the same order.
			for( int i=0; i<m_meshList.Length; i++ )
			{
				if( i != whichCharacterToUse )
				{
					Destroy( m_meshList[i] );
					if( m_skeletonList.Length > 0 )
					{
						Destroy( m_skeletonList[i] );
					}
					if( m_animatorObjectList.Length > 0 )
					{
						Destroy( m_animatorObjectList[i] );
					}
				}
			}

			// The chosen variant is activated explicitly, as it is the one entry the loop leaves
			// in place.
			m_meshList[ whichCharacterToUse ].SetActive( true );
			if( m_skeletonList.Length > 0 )
			{
				m_skeletonList[ whichCharacterToUse ].SetActive( true );
			}
			if( m_animatorObjectList.Length > 0 )
			{
				m_animatorObjectList[ whichCharacterToUse ].SetActive( true );
				mv_theChosenAnimator = m_animatorObjectList[ whichCharacterToUse ].GetComponent<Animator>();
			}
			else
			{
				// Find the animator in this object or its children
				mv_theChosenAnimator = GetComponentInChildren<Animator>();
			}

			// When avatars are supplied they are indexed by the same choice as the meshes.
			if( m_newAvatarList.Length > 0 )
			{
				Animator theAnimator = GetComponentInChildren<Animator>() ;
				theAnimator.avatar = m_newAvatarList[ whichCharacterToUse ];
			}

			// Set only here, so SetupCharacterModel stops choosing again after the first swap.
			m_characterInitialized = true;
		}

		return mv_theChosenAnimator;
	}

	// This will guarantee that an animator found will be correctly set up with a model chosen.
	public static Animator SetupCharacter( GameObject myGameObject )
	{
		Animator theAnimator;

		// Objects without a swapper simply return the first Animator in their hierarchy.
		CharacterModelSwapper swapper = myGameObject.GetComponent<CharacterModelSwapper>();
		if( swapper != null )
		{
			theAnimator = swapper.SetupCharacterModel();
		}
		else
		{
			theAnimator = myGameObject.GetComponentInChildren<Animator>();
		}

		return theAnimator;
	}

	public T GetSaveData< T >()
	{
		// Serializes a fresh snapshot of the child BTEnemyColor's indices into the type the caller
		// asks for.
		return Serializer.singleton.GetSerializedData< T >( CreateSaveData() );
	}

	protected CharacterModelSwapperSaveData CreateSaveData()
	{
		BTEnemyColor theEnemyColor = GetComponentInChildren< BTEnemyColor >() ;

		if( theEnemyColor == null )
		{
			Debug.LogError( "enemy color was null at save time! object" + gameObject.name + " " + gameObject.transform.position );
		}

		return new CharacterModelSwapperSaveData( theEnemyColor );
	}

	public void RestoreFromSave< T >( T data )
	{
		// A null result is treated as data of the wrong type, and nothing is restored.
		CharacterModelSwapperSaveData theSaveData = Serializer.singleton.GetDeserializedData< CharacterModelSwapperSaveData, T >( data );
		if( theSaveData == null )
		{
			Debug.LogError( "CharacterModelSwapper.RestoreFromSave: Error, save data passed in cannot cast to CharacterModelSwapper.  Cannot restore. " );
			return;
		}

		try
		{
			BTEnemyColor enemyColor = GetComponentInChildren< BTEnemyColor >();
			if( enemyColor == null )
			{
				// After this log the next assignment dereferences null, which the catch below
				// reports with the object name.
				Debug.LogError( "Why was enemyColor set to null???" );
			}

			enemyColor.m_skinMaterialIndexStored = theSaveData.m_skinMaterialIndexStored;
			enemyColor.m_hairMaterialIndexStored = theSaveData.m_hairMaterialIndexStored;
			enemyColor.m_hatMaterialIndexStored = theSaveData.m_hatMaterialIndexStored;
			enemyColor.m_shirtMaterialIndexStored = theSaveData.m_shirtMaterialIndexStored;
			enemyColor.m_pantsMaterialIndexStored = theSaveData.m_pantsMaterialIndexStored;
			
			// Colours come from the restored indices first; when m_materialSwapID is not -1 the
			// replacement texture result decides success instead.
			bool colorAndMaterialRestored = enemyColor.SetupMaterialColors();
			
			if( enemyColor.m_materialSwapID != -1 )
			{
				colorAndMaterialRestored = enemyColor.SetupReplacementTexture( theSaveData.m_textureReplacementIndexUsed );
			}
			
			if( !colorAndMaterialRestored )
			{
				// Either failure ends in FallbackStoredColorSetup, so the enemy still receives
				// colours.
				enemyColor.FallbackStoredColorSetup();
			}
		}
		catch( System.NullReferenceException ex )
		{
			Debug.LogError( "CharacterModelSwapper.RestoreFromSave: Error, tried to restore but some data was null. " + ex.Message + " for " + gameObject.name );
		}
	}
}
