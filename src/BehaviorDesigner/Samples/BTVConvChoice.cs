/*
 * Drives an NPC's conversation wheel. Up to six dialog banks, A to F, each tied to an eConvChoice,
 * are mapped onto four player choice slots, and choosing a slot plays the next line from that
 * bank's shuffled list. OnStart switches the voice manager into the ConversationChoice state,
 * builds the slot mapping and the player's choice types, then rebuilds every bank's clip list from
 * the morality system. OnUpdate reads the player's four choice flags and acts only when no line is
 * playing. After a bank line plays, it stores that bank's forever flag as the bank's validity and
 * rebuilds the choices.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Samples
{
    [TaskCategory("WN Voice")]
    [TaskDescription("ConversationChoice")]
    public class BTVConvChoice : Action
    {
        // basically, these are the currently active voice banks that this NPC has
        // this way, we can bank off dialog elsewhere if we need to.
        [Header("BANK A -------------")]
        public eConvChoice m_bankAChoice;
        /// <summary>
        /// After a line from bank A plays, this value is written into the voice manager's validity
        /// flag for bank 0. False drops the bank from the wheel, which is rebuilt right after; true
        /// keeps offering it.
        /// </summary>
        public bool m_chooseAForever;

        /// <summary>
        /// Always part of bank A's list. InitializeVoiceBankDialogs appends exactly one of IDark
        /// and ILight, one of RDark and RLight, and one of BothDark, BothLight and Mixed. Each
        /// array must be non-null, because List.AddRange throws on null.
        /// </summary>
        public AudioClip[] m_bankADialog;
        public AudioClip[] m_bankADialogIDark;
        public AudioClip[] m_bankADialogILight;

        public AudioClip[] m_bankADialogRDark;
        public AudioClip[] m_bankADialogRLight;

        public AudioClip[] m_bankADialogBothDark;
        public AudioClip[] m_bankADialogMixed;
        public AudioClip[] m_bankADialogBothLight;

        /// <summary>
        /// The assembled, shuffled clip list for bank A. It is created once in OnAwake, then
        /// cleared and refilled on each OnStart.
        /// </summary>
        private List<AudioClip> m_bankACurrentDialog;
        /// <summary>
        /// Position of the next clip in that list. It is reset to 0 when the list is rebuilt and
        /// wraps back to 0 after the last clip, so it stays in range.
        /// </summary>
        private int m_bankANextToPlayIndex;

        /// <summary>
        /// Banks B to F repeat bank A's layout and rules. In every switch below, bank B is index 1,
        /// and so on through bank F at index 5.
        /// </summary>
        [Header("BANK B -------------")]
        public eConvChoice m_bankBChoice;
        public bool m_chooseBForever;

        public AudioClip[] m_bankBDialog;
        public AudioClip[] m_bankBDialogIDark;
        public AudioClip[] m_bankBDialogILight;

        public AudioClip[] m_bankBDialogRDark;
        public AudioClip[] m_bankBDialogRLight;

        public AudioClip[] m_bankBDialogBothDark;
        public AudioClip[] m_bankBDialogMixed;
        public AudioClip[] m_bankBDialogBothLight;

        private List<AudioClip> m_bankBCurrentDialog;
        private int m_bankBNextToPlayIndex;

        [Header("BANK C -------------")]
        public eConvChoice m_bankCChoice;
        public bool m_chooseCForever;

        public AudioClip[] m_bankCDialog;
        public AudioClip[] m_bankCDialogIDark;
        public AudioClip[] m_bankCDialogILight;

        public AudioClip[] m_bankCDialogRDark;
        public AudioClip[] m_bankCDialogRLight;

        public AudioClip[] m_bankCDialogBothDark;
        public AudioClip[] m_bankCDialogMixed;
        public AudioClip[] m_bankCDialogBothLight;

        private List<AudioClip> m_bankCCurrentDialog;
        private int m_bankCNextToPlayIndex;

        [Header("BANK D -------------")]
        public eConvChoice m_bankDChoice;
        public bool m_chooseDForever;

        public AudioClip[] m_bankDDialog;
        public AudioClip[] m_bankDDialogIDark;
        public AudioClip[] m_bankDDialogILight;

        public AudioClip[] m_bankDDialogRDark;
        public AudioClip[] m_bankDDialogRLight;

        public AudioClip[] m_bankDDialogBothDark;
        public AudioClip[] m_bankDDialogMixed;
        public AudioClip[] m_bankDDialogBothLight;

        private List<AudioClip> m_bankDCurrentDialog;
        private int m_bankDNextToPlayIndex;

        [Header("BANK E -------------")]
        public eConvChoice m_bankEChoice;
        public bool m_chooseEForever;

        public AudioClip[] m_bankEDialog;
        public AudioClip[] m_bankEDialogIDark;
        public AudioClip[] m_bankEDialogILight;

        public AudioClip[] m_bankEDialogRDark;
        public AudioClip[] m_bankEDialogRLight;

        public AudioClip[] m_bankEDialogBothDark;
        public AudioClip[] m_bankEDialogMixed;
        public AudioClip[] m_bankEDialogBothLight;

        private List<AudioClip> m_bankECurrentDialog;
        private int m_bankENextToPlayIndex;

        [Header("BANK F -------------")]
        public eConvChoice m_bankFChoice;
        public bool m_chooseFForever;

        public AudioClip[] m_bankFDialog;
        public AudioClip[] m_bankFDialogIDark;
        public AudioClip[] m_bankFDialogILight;

        public AudioClip[] m_bankFDialogRDark;
        public AudioClip[] m_bankFDialogRLight;

        public AudioClip[] m_bankFDialogBothDark;
        public AudioClip[] m_bankFDialogMixed;
        public AudioClip[] m_bankFDialogBothLight;

        private List<AudioClip> m_bankFCurrentDialog;
        private int m_bankFNextToPlayIndex;

        // use this to remap if we have cross-bank choices due to banks being unused!
        private int[] m_choiceToBankMapping;

        private MoralitySystem m_moralitySystem;

        private BTVoiceManager m_voiceManager;
        private PlayerCore m_playerCore;
        private PPClock m_clock;

        private BTEnemyCore m_enemyCore;

        public BTVConvChoice()
        {

        }

        public override void OnAwake()
        {
            // The morality system and clock come from the object tagged CentralSystems, and the
            // player core from the object tagged Player. Both lookups must succeed, because the
            // later methods use these references without null checks.
            GameObject central = GameObject.FindGameObjectWithTag("CentralSystems");

            m_moralitySystem = central.GetComponent<MoralitySystem>();
            m_clock = central.GetComponent<PPClock>();

            m_enemyCore = GetComponent<BTEnemyCore>();
            m_voiceManager = GetComponent<BTVoiceManager>();

            GameObject player = GameObject.FindGameObjectWithTag("Player");
            m_playerCore = player.GetComponent<PlayerCore>();

            // The lists are created here so that InitializeVoiceBankDialogs can clear and refill
            // the same objects each time the task starts.
            m_bankACurrentDialog = new List<AudioClip>();
            m_bankANextToPlayIndex = 0;

            m_bankBCurrentDialog = new List<AudioClip>();
            m_bankBNextToPlayIndex = 0;

            m_bankCCurrentDialog = new List<AudioClip>();
            m_bankCNextToPlayIndex = 0;

            m_bankDCurrentDialog = new List<AudioClip>();
            m_bankDNextToPlayIndex = 0;

            m_bankECurrentDialog = new List<AudioClip>();
            m_bankENextToPlayIndex = 0;

            m_bankFCurrentDialog = new List<AudioClip>();
            m_bankFNextToPlayIndex = 0;

            // Four entries, one per wheel slot, each holding a bank index from 0 to 5, or -1 for
            // an empty slot.
            m_choiceToBankMapping = new int[4];
        }

        public override void OnStart()
        {
            // debugConvChoice is a static field initialized to false, so this warning appears only
            // if that field is changed.
            if(debugConvChoice)
            {
                Debug.LogWarning("ConvChoice Start called!");
            }
            // move our state to this
            m_voiceManager.ChangeConversationState(eConversationState.ConversationChoice);

            // initialize the player with what we actually can have
            InitializeVoiceManagerDialogChoices();

            // set up our dialog memory banks appropriately
            InitializeVoiceBankDialogs();
        }

        /// <summary>
        /// Maps a bank index from 0 to 5 to that bank's configured choice; any other index logs an
        /// error and yields none.
        /// </summary>
        private eConvChoice GetBankConversationChoice(int bankNum)
        {
            eConvChoice choice = eConvChoice.none;

            switch(bankNum)
            {
                case 0:
                {
                    choice = m_bankAChoice;
                    break;
                }
                case 1:
                {
                    choice = m_bankBChoice;
                    break;
                }
                case 2:
                {
                    choice = m_bankCChoice;
                    break;
                }
                case 3:
                {
                    choice = m_bankDChoice;
                    break;
                }
                case 4:
                {
                    choice = m_bankEChoice;
                    break;
                }
                case 5:
                {
                    choice = m_bankFChoice;
                    break;
                }
                default:
                {
                    Debug.LogError("passing in an invalid bank!");
                    break;
                }
            }
            return choice;
        }

        /// <summary>
        /// Returns every clip array of one bank, plus its working list, through out parameters, so
        /// callers can handle the six banks by index. An unsupported index logs an error and sets
        /// all outputs to null.
        /// </summary>
        private void GetBankDialogSets(int bankNum,
            out AudioClip[] baseDialog,
            out AudioClip[] dialogIDark,
            out AudioClip[] dialogILight,
            out AudioClip[] dialogRDark,
            out AudioClip[] dialogRLight,
            out AudioClip[] dialogBothDark,
            out AudioClip[] dialogMixed,
            out AudioClip[] dialogBothLight,
            out List<AudioClip> currentDialogList)
        {
            switch(bankNum)
            {
                case 0:
                {
                    baseDialog = m_bankADialog;
                    dialogIDark = m_bankADialogIDark;
                    dialogILight = m_bankADialogILight;
                    dialogRDark = m_bankADialogRDark;
                    dialogRLight = m_bankADialogRLight;
                    dialogBothDark = m_bankADialogBothDark;
                    dialogMixed = m_bankADialogMixed;
                    dialogBothLight = m_bankADialogBothLight;

                    currentDialogList = m_bankACurrentDialog;
                    break;
                }
                case 1:
                {
                    baseDialog = m_bankBDialog;
                    dialogIDark = m_bankBDialogIDark;
                    dialogILight = m_bankBDialogILight;
                    dialogRDark = m_bankBDialogRDark;
                    dialogRLight = m_bankBDialogRLight;
                    dialogBothDark = m_bankBDialogBothDark;
                    dialogMixed = m_bankBDialogMixed;
                    dialogBothLight = m_bankBDialogBothLight;
                    currentDialogList = m_bankBCurrentDialog;
                    break;
                }
                case 2:
                {
                            baseDialog = m_bankCDialog;
                            dialogIDark = m_bankCDialogIDark;
                            dialogILight = m_bankCDialogILight;
                            dialogRDark = m_bankCDialogRDark;
                            dialogRLight = m_bankCDialogRLight;
                            dialogBothDark = m_bankCDialogBothDark;
                            dialogMixed = m_bankCDialogMixed;
                            dialogBothLight = m_bankCDialogBothLight;
                            currentDialogList = m_bankCCurrentDialog;
                            break;
                }
                case 3:
                {
                            baseDialog = m_bankDDialog;
                            dialogIDark = m_bankDDialogIDark;
                            dialogILight = m_bankDDialogILight;
                            dialogRDark = m_bankDDialogRDark;
                            dialogRLight = m_bankDDialogRLight;
                            dialogBothDark = m_bankDDialogBothDark;
                            dialogMixed = m_bankDDialogMixed;
                            dialogBothLight = m_bankDDialogBothLight;
                            currentDialogList = m_bankDCurrentDialog;

                            break;
                }
                case 4:
                {
                    baseDialog = m_bankEDialog;
                    dialogIDark = m_bankEDialogIDark;
                    dialogILight = m_bankEDialogILight;
                    dialogRDark = m_bankEDialogRDark;
                    dialogRLight = m_bankEDialogRLight;
                    dialogBothDark = m_bankEDialogBothDark;
                    dialogMixed = m_bankEDialogMixed;
                    dialogBothLight = m_bankEDialogBothLight;

                    currentDialogList = m_bankECurrentDialog;
                    break;
                }
                case 5:
                {
                    baseDialog = m_bankFDialog;
                    dialogIDark = m_bankFDialogIDark;
                    dialogILight = m_bankFDialogILight;
                    dialogRDark = m_bankFDialogRDark;
                    dialogRLight = m_bankFDialogRLight;
                    dialogBothDark = m_bankFDialogBothDark;
                    dialogMixed = m_bankFDialogMixed;
                    dialogBothLight = m_bankFDialogBothLight;
                    currentDialogList = m_bankFCurrentDialog;
                    break;
                }
                default:
                {
                    Debug.LogError("Do not pass in a not-supported BankNum!");
                    baseDialog = null;
                    dialogIDark = null;
                    dialogILight = null;
                    dialogRDark = null;
                    dialogRLight = null;
                    dialogBothDark = null;
                    dialogMixed = null;
                    dialogBothLight = null;
                    currentDialogList = null;
                    break;
                }
            }
        }

        /// <summary>
        /// Writes a bank's next-to-play index by bank number. The value is stored as given, so
        /// callers must keep it inside the bank's list.
        /// </summary>
        private void SetBankNextToPlay(int bankNum, int setBankNextToPlay)
        {
            switch(bankNum)
            {
                case 0:
                {
                    m_bankANextToPlayIndex = setBankNextToPlay;
                    break;
                }
                case 1:
                {
                    m_bankBNextToPlayIndex = setBankNextToPlay;
                    break;
                }
                case 2:
                {
                    m_bankCNextToPlayIndex = setBankNextToPlay;
                    break;
                }
                case 3:
                {
                    m_bankDNextToPlayIndex = setBankNextToPlay;
                    break;
                }
                case 4:
                {
                    m_bankENextToPlayIndex = setBankNextToPlay;
                    break;
                }
                case 5:
                {
                    m_bankFNextToPlayIndex = setBankNextToPlay;
                    break;
                }
                default:
                {
                    Debug.LogError("Do not pass in a not-supported BankNum!");
                    break;
                }
            }
        }

        /// <summary>
        /// Returns a bank's working list together with its forever flag and current index. An
        /// unsupported index logs an error and yields a null list, false and 0.
        /// </summary>
        private List<AudioClip> GetCurrentBankDialog(int bankNum, out bool chooseForever, out int bankNextToPlay)
        {
            List<AudioClip> bankCurrentDialog = null;
            switch(bankNum)
            {
                case 0:
                {
                    bankCurrentDialog = m_bankACurrentDialog;
                    chooseForever = m_chooseAForever;
                    bankNextToPlay = m_bankANextToPlayIndex;
                    break;
                }
                case 1:
                {
                    bankCurrentDialog = m_bankBCurrentDialog;
                    chooseForever = m_chooseBForever;
                    bankNextToPlay = m_bankBNextToPlayIndex;
                    break;
                }
                case 2:
                {
                    bankCurrentDialog = m_bankCCurrentDialog;
                    chooseForever = m_chooseCForever;
                    bankNextToPlay = m_bankCNextToPlayIndex;
                    break;
                }
                case 3:
                {
                    bankCurrentDialog = m_bankDCurrentDialog;
                    chooseForever = m_chooseDForever;
                    bankNextToPlay = m_bankDNextToPlayIndex;
                    break;
                }
                case 4:
                {
                    bankCurrentDialog = m_bankECurrentDialog;
                    chooseForever = m_chooseEForever;
                    bankNextToPlay = m_bankENextToPlayIndex;
                    break;
                }
                case 5:
                {
                    bankCurrentDialog = m_bankFCurrentDialog;
                    chooseForever = m_chooseFForever;
                    bankNextToPlay = m_bankFNextToPlayIndex;
                    break;
                }
                default:
                {
                    Debug.LogError("Do not pass in a not-supported BankNum!");
                    bankCurrentDialog = null;
                    chooseForever = false;
                    bankNextToPlay = 0;
                    break;
                }
            }
            return bankCurrentDialog;
        }

        /// <summary>
        /// Fills m_choiceToBankMapping and the player's four choice types in two passes. The first
        /// pass scans banks 0 to 5 in order, gives each valid bank with a real choice the next free
        /// slot, and stops at four. A valid bank whose choice is none ends the scan, so later banks
        /// are not offered; unfilled slots become -1. In the second pass, empty slots, and slot 3
        /// while a follow or object choice is pending, take the pending special choice, with follow
        /// first.
        /// </summary>
        private void InitializeVoiceManagerDialogChoices()
        {
            string receiveObjectString;
            bool isPlayerFriend, stillNeedsObject;
            int numChoicesWeHave = 0;
            eConvChoice storeChoice;

            // go through all our banks
            for(int i = 0; i < 6; i++)
            {
                storeChoice = eConvChoice.none;
                // skip ones that we don't have valid
                if(m_voiceManager.mv_convChoiceBankValid[i])
                {
                    storeChoice = GetBankConversationChoice(i);
                    if(storeChoice != eConvChoice.none)
                    {
                        // Example: banks 0 and 2 are valid with choices, bank 1 is invalid, and
                        // bank 3 is valid with none. The slots become 0, 2, -1, -1, and the scan
                        // stops at bank 3.
                        m_choiceToBankMapping[numChoicesWeHave] = i;
                        numChoicesWeHave++;
                        if(numChoicesWeHave >= 4)
                        { 
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            for(; numChoicesWeHave < 4; numChoicesWeHave++)
            {
                m_choiceToBankMapping[numChoicesWeHave] = -1;
            }

            // check cases for if AI is speacial
            stillNeedsObject = m_voiceManager.CanReceiveObject(out receiveObjectString, out isPlayerFriend, out stillNeedsObject);
            // stillNeedsObject ends up holding CanReceiveObject's return value, because the
            // assignment happens after the call writes its out value. Each special choice is
            // placed at most once, since its flag is cleared as soon as it is used.
            bool stillHasFollowChoice = m_voiceManager.mv_canBeAskedToFollowPlayer;

            // figure out our translation from choice to actuality
            storeChoice = eConvChoice.none;
            for(int choiceTranslated = 0; choiceTranslated < 4; choiceTranslated++)
            {
                // Example: with mapping 0, 2, -1, -1 and both specials pending, slots 0 and 1 get
                // their bank choices, slot 2 gets InternalFollow and slot 3 gets
                // InternalReceiveObj. With all four slots mapped and both specials pending, slot 3
                // becomes InternalFollow, so neither its bank nor the object choice is offered.
                if(m_choiceToBankMapping[choiceTranslated] == -1 || 
                    ((stillNeedsObject || stillHasFollowChoice) && 
                    choiceTranslated == 3))
                {
                    storeChoice = eConvChoice.none;
                    if(stillHasFollowChoice)
                    {
                        // if we still want to follow, we can do this!
                        storeChoice = eConvChoice.InternalFollow;
                        stillHasFollowChoice = false;
                    }
                    else if(stillNeedsObject)
                    {
                        storeChoice = eConvChoice.InternalReceiveObj;
                        // The object string from CanReceiveObject is passed to the player core
                        // only when the receive-object choice is actually placed.
                        m_playerCore.mv_playerUseStringCurrent = receiveObjectString;
                        stillNeedsObject = false;
                    }
                }
                else
                {
                    storeChoice = GetBankConversationChoice(m_choiceToBankMapping[choiceTranslated]);
                }
                // A slot left empty with no special choice pending is set to none.
                m_playerCore.m_currentConvChoiceType[choiceTranslated] = storeChoice;
            }
        }

        /// <summary>
        /// Rebuilds every bank's working list from scratch and resets its index to 0. It adds the
        /// base clips, then the IDark or ILight set according to IsaacDark, then the RDark or
        /// RLight set according to RebeccaDark. Next it adds BothDark if BothPreachersDark holds,
        /// else BothLight if BothPreachersLight holds, else Mixed, and finally shuffles.
        /// </summary>
        private void InitializeVoiceBankDialogs()
        {
            // intialize our lists properly including different optional dialogs for bank a
            AudioClip[] baseDialog;
            AudioClip[] dialogIDark;
            AudioClip[] dialogILight;
            AudioClip[] dialogRDark;
            AudioClip[] dialogRLight;
            AudioClip[] dialogBothDark;
            AudioClip[] dialogMixed;
            AudioClip[] dialogBothLight;
            List<AudioClip> currentDialogList;

            // loop for all banks!
            for (int i = 0; i < 6; i++)
            {
                GetBankDialogSets(i, out baseDialog, out dialogIDark, out dialogILight, out dialogRDark, out dialogRLight, out dialogBothDark, out dialogMixed, out dialogBothLight, out currentDialogList);

                // Clearing the list and resetting the index together keep the index inside the new
                // list. Without the clear, clips from the previous start would remain in the list.
                currentDialogList.Clear();
                SetBankNextToPlay(i, 0);
                currentDialogList.AddRange(baseDialog);

                if(m_moralitySystem.IsaacDark())
                {
                    currentDialogList.AddRange(dialogIDark);
                }
                else
                {
                    currentDialogList.AddRange(dialogILight);
                }

                if(m_moralitySystem.RebeccaDark())
                {
                    currentDialogList.AddRange(dialogRDark);
                }
                else
                {
                    currentDialogList.AddRange(dialogRLight);
                }

                if(m_moralitySystem.BothPreachersDark())
                {
                    currentDialogList.AddRange(dialogBothDark);
                }
                else if(m_moralitySystem.BothPreachersLight())
                {
                    currentDialogList.AddRange(dialogBothLight);
                }
                else
                {
                    currentDialogList.AddRange(dialogMixed);
                }

                // The list goes to RandomPP.ShuffleDialogLinesList only after all sets are added,
                // so the play order comes from that call rather than from the order of the adds.
                RandomPP.ShuffleDialogLinesList(currentDialogList);
            }
        }

        /// <summary>
        /// Plays the clip at the bank's current index, then advances the index with wrap-around and
        /// stores it. Example: with 3 clips and index 2, the clip at index 2 plays and the stored
        /// index becomes 0. An empty list plays nothing, but the bank's forever flag is still
        /// returned, and OnUpdate writes it as the bank's validity.
        /// </summary>
        private bool PlayBankDialog(int whichBank)
        {
            bool chooseForever;
            int bankNextToPlay = -1;
            List<AudioClip> bankCurrentDialog = GetCurrentBankDialog(whichBank, out chooseForever, out bankNextToPlay);

            if(bankCurrentDialog.Count > 0)
            {
                AudioClip clipToPlay = bankCurrentDialog[bankNextToPlay];

                // before hiding the conversation wheel, play the VO
                PlayVoice(clipToPlay);

                bankNextToPlay++;
                if (bankNextToPlay >= bankCurrentDialog.Count)
                {
                    // loop through again
                    bankNextToPlay = 0;
                }
                SetBankNextToPlay(whichBank, bankNextToPlay);
            }
            return chooseForever;
        }

        /// <summary>
        /// Each frame checks the four choice flags. A raised flag is acted on only when no line is
        /// playing, and it is cleared either way, so a choice made during a line is dropped rather
        /// than queued. A bank choice also needs a mapped, still-valid bank and a type other than
        /// none.
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            bool lineStillPlaying = m_voiceManager.LinePlaying();

            // loop through and look for player choices by the player
            for (int i = 0; i < 4; i++)
            {
                if (m_playerCore.m_convPlayerChoice[i])
                {
                    if (!lineStillPlaying)
                    {
                        if (m_playerCore.m_currentConvChoiceType[i] == eConvChoice.InternalFollow)
                        {
                            m_playerCore.HaveEnemyFollow(m_enemyCore);
                        }
                        else if (m_playerCore.m_currentConvChoiceType[i] == eConvChoice.InternalReceiveObj)
                        {
                            m_voiceManager.ReceiveObject();
                        }
                        else
                        {
                            if (m_choiceToBankMapping[i] != -1 &&
                                m_voiceManager.mv_convChoiceBankValid[m_choiceToBankMapping[i]] &&
                                m_playerCore.m_currentConvChoiceType[i] != eConvChoice.none)
                            {
                                // PlayBankDialog must run before the rebuild below, because its
                                // return value decides whether this bank stays valid and is
                                // offered again.
                                m_voiceManager.mv_convChoiceBankValid[m_choiceToBankMapping[i]] = PlayBankDialog(m_choiceToBankMapping[i]);

                                // update choices with the new banks...
                                InitializeVoiceManagerDialogChoices();
                            }
                        }
                    }

                    // set our internal event of player's choice to false
                    m_playerCore.m_convPlayerChoice[i] = false;
                }
            }

            // The skip is handled after the choices and uses the line state read at the top of the
            // frame. The end time is zeroed only when a line was playing then.
            if (m_playerCore.m_skipDialogPressed)
            {
                m_playerCore.ClearSkipDialogButtonPresses();

                // since we didn't actually consume anything, reset the line playing
                if (lineStillPlaying)
                { 
                    m_voiceManager.mv_currentVoiceEndTime = 0.0f;
                }
            }

            // This task never finishes on its own; it reports Running until the behavior tree
            // stops it.
            return TaskStatus.Running;
        }

        /// <summary>
        /// Requires a non-null clip, because its length is read directly. It sets the voice end
        /// time to the clock time plus that length.
        /// </summary>
        private void PlayVoice(AudioClip clipToPlay)
        {
            m_enemyCore.PlayDialogOnMe(clipToPlay, 1.0f);
            m_voiceManager.mv_currentVoiceEndTime = m_clock.time + clipToPlay.length;
        }
        public override void OnEnd()
        {
            // Leaving the task while still in ConversationChoice moves the voice manager to Spoke;
            // any other state set in the meantime is left as it is.
            if (m_voiceManager.mv_conversationState == eConversationState.ConversationChoice)
            {
                // since we just didn't have any option to choose from, go to spoke
                m_voiceManager.ChangeConversationState(eConversationState.Spoke);
            }
        }
        public override void OnReset()
        {

        }

        /// <summary>
        /// Gates the warning logged in OnStart.
        /// </summary>
        static bool debugConvChoice = false;
    }
}
