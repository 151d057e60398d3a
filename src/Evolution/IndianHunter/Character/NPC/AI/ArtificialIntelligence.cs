/*
 * Drives an NPC from its quests. Quests added to the character's quest manager are put, with all
 * their children, into a priority queue when they carry AI info. Update takes one quest as
 * current, and the first time that quest is active it copies the quest's work list into a shared
 * work queue. A coroutine started in the constructor works through that queue one item at a time
 * (walking, turning, shooting, playing animations), waits frames between steps and clears the
 * current quest once the queue is empty. Update also keeps lists of nearby allies, neutrals and
 * enemies, rescanned on a timer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Evolution.Common;
using Evolution.Components.Character;
using Evolution.Components.Character.Quests;
using Evolution.Quests;
using Object = System.Object;

namespace Evolution.IndianHunter.Character.NPC.AI
{
    public sealed class ArtificialIntelligence : IArtificialIntelligence
    {
        /// <summary>
        /// Values are milliseconds; UpdateSuroundings divides them by 1000, so Slow gives a rescan
        /// every 0.4 s.
        /// </summary>
        private enum UpdateSteps { Fast = 100, Medium = 200, Slow = 400 }
        
        private NpcCharacter _Character;
        private Transform _CharacterTransform;
        private Queue<AIWork> _WorkQueue = new Queue<AIWork>();
        private PriorityQueue<Quest> _Quests = new PriorityQueue<Quest>();
        private Evolution.IndianHunter.Components.CharacterInfo  _Settings;
        private Quest _CurrentQuest;
        private Dictionary<Quest, AIWorkStorage> _WorkStorage = new Dictionary<Quest, AIWorkStorage>();
        private QuestManager _QuestManager;
        /// <summary>
        /// Starting one second in the past makes the first UpdateSuroundings call scan at once
        /// instead of returning empty cached arrays.
        /// </summary>
        private float _NextUpdate = (Time.timeSinceLevelLoad - 1.0f);
        private UpdateSteps _UpdateSteps = UpdateSteps.Slow;
        private InteractiveObject[] _Enemies;
        private InteractiveObject[] _Allieds;
        private InteractiveObject[] _Neutrals;

        public ICharacter Character
        {
            get { return _Character; }
        }

        public Memory Memory
        {
            get; private set;
        }

        public ArtificialIntelligence(NpcCharacter character, Evolution.IndianHunter.Components.CharacterInfo settings)
        {
            _CharacterTransform = character.transform;
            _Character = character;
            _Settings  = settings;
            Memory = new Memory();

            _QuestManager = _Character.Quests;
            _QuestManager.QuestAdded += HandleQuestAdded;

            // The work coroutine runs on the character's MonoBehaviour; this class is not one, so
            // its Update has to be called by its owner.
            _Character.StartCoroutine(UpdateWork());
        }

        private void HandleQuestAdded(Quest quest)
        {
            HandleChildRecusive(quest);
        }

        /// <summary>
        /// Walks the quest tree depth first, queueing a parent before its children, and skips
        /// quests without AI info while still visiting their children.
        /// </summary>
        private void HandleChildRecusive(Quest quest)
        {
            if (quest.Info.AIInfo != null)
                _Quests.Enqueue(quest);

            foreach (var child in quest.Childs)
                HandleChildRecusive(child);
        }

        public void Update()
        {
            InteractiveObject[] enemies;
            InteractiveObject[] allies;
            InteractiveObject[] neutrals;

            // The out arrays are stored only when a fresh scan ran; on other frames the method
            // hands back the cached ones.
            if (UpdateSuroundings(out allies, out neutrals, out enemies))
            {
                _Enemies = enemies;
                _Allieds = allies;
                _Neutrals = neutrals;
            }

            if (_CurrentQuest == null && _Quests.Count > 0)
            {
                // A quest that is still inactive goes back into the queue but stays current; since
                // no work gets queued for it, the coroutine clears _CurrentQuest, and a later
                // Update dequeues again.
                _CurrentQuest = _Quests.Dequeue();

                if (_CurrentQuest.State == QuestState.Inactive)
                    _Quests.Enqueue(_CurrentQuest); // Quest not started yet, try again.   
            }

            if (_CurrentQuest != null)
            {
                switch (_CurrentQuest.State)
                {
                    case QuestState.Active:
                        // Only the first active pass of a quest queues work, because ProcessQuest
                        // remembers each quest in _WorkStorage.
                        ProcessQuest(_CurrentQuest);
                        break;

                    case QuestState.Failed:
                        break;
                }
            }
        }

        /// <summary>
        /// Each pass drains the work queue in order and waits on every item before taking the next,
        /// so items never overlap.
        /// </summary>
        private IEnumerator UpdateWork()
        {
            while (true)
            {
                while (_WorkQueue.Count > 0)
                {
                    var work = _WorkQueue.Dequeue();

                    switch (work.Type)
                    {
                        case AIWorkType.GOTO:
                            {
                                var gotoWork = (AI_GOTO)work;
                                var target = GameObject.Find(gotoWork.Target);

                                if (target == null)
                                {
                                    Debug.Log("Cannot find target with name: " + gotoWork.Target);
                                    // Here continue jumps to the next work item in the inner loop,
                                    // so a missing target skips only this step.
                                    continue;
                                }

                                // The stopping distance is half the allowed distance, so with
                                // Distance 4 the agent aims to stop within 2 and the wait below
                                // ends once it is closer than 4.
                                _Character.SetDestination(target.transform.position, gotoWork.Distance / 2.0f, gotoWork.Speed);

                                yield return 0;

                                while (Vector3.Distance(target.transform.position, _CharacterTransform.position) >
                                       gotoWork.Distance)
                                {
                                    // The wait also ends when the agent has no path and none
                                    // pending, for example when the target is unreachable, so the
                                    // coroutine cannot hang.
                                    if (_Character.HasPath || _Character.PathPending)
                                    {
                                        yield return 0;
                                        continue;
                                    }

                                    break;
                                }

                                yield return 0;
                            }
                            break;

                        case AIWorkType.ROTATE_TO:
                            {
                                var rotateToWork = (AI_ROTATE_TO) work;
                                var target = GameObject.Find(rotateToWork.Target);

                                if (target == null)
                                {
                                    Debug.Log("Cannot find target with name: " + rotateToWork.Target);
                                    continue;
                                }

                                // Yielding the started coroutine pauses this loop until the turn
                                // has finished.
                                yield return _Character.StartCoroutine(RotateTo(target.transform, rotateToWork.Time));
                                yield return 0;
                            }

                            break;

                        case AIWorkType.SHOOT:
                        { 
                            Debug.Log("shoot");

                            if (_Character.NpcType == Evolution.IndianHunter.NPC.Akecheta)
                            {
                                Debug.Log("akecheta");
                                // For this NPC type a slot with the item is created in the
                                // inventory first, and the item is then attached to the right-hand
                                // slot if one is found.
                                _Character.Inventory.CreateSlot(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_01_WEIDENRING), false);
                                CharacterSheetSlot slot = null;
                                // Trys To Attach Item To Bow, may not work
                                if (_Character.Sheet.FindSlot(UsageType.RIGHT_HAND, out slot))
                                {
                                    Debug.Log("attach weidenring to " + slot.Info.Name);
                                    _Character.Sheet.AttachItem(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_01_WEIDENRING), slot);
                                }
                            }

                            _Character.State = CharacterState.CombatShoot;
                            // The queue stays blocked until the Shoot coroutine has finished.
                            yield return _Character.StartCoroutine(_Character.Shoot());
                            yield return 0;
                    }
                            break;

                        case AIWorkType.PLAY_ANIMATION:
                        Debug.Log("AI UpdateWork :: AI_PLAY_ANIMATION");
                        AI_PLAY_ANIMATION playAnimation = (AI_PLAY_ANIMATION)work;
                        NPCAnimationController controller = _Character.GetComponent<NPCAnimationController>(); //animation controller for char's idle animation

                        AnimationClip AnimClip = _Character.animation.GetClip(playAnimation.AnimationName);

                        // When the controller or clip is missing the step logs an error and moves
                        // on after one frame instead of waiting.
                        if (controller != null && AnimClip != null) // only play if controller is existing and animation is found
                        {
                                
                            //Stop and Play Animation
                            controller.animation.wrapMode = playAnimation.AnimationWrapMode;    
                            controller.PlayAnimation(AnimClip.name, playAnimation.IsIdle); // Play Clip on Alternative Animation Controller
                            
                            // Waits one clip length, so looped clips keep playing after the queue
                            // moves on.
                            yield return new WaitForSeconds(AnimClip.length);
                            
                        }
                        else
                        {
                            Debug.LogError("AI UpdateWork :: AI_PLAY_ANIMATION >> NPC has no NPCAnimationController Component! OR cant find Clip: " + playAnimation.AnimationName);
                        }
                        yield return 0;
                        

                        break;

                        default:
                            yield return 0;
                            break;
                    }
                }

                // Reached only when the queue is empty, which lets Update choose the next quest on
                // a later frame.
                _CurrentQuest = null;
                yield return 0;
            }
        }

        private IEnumerator RotateTo(Transform target, float time)
        {
            // The first frame is skipped, so the direction is taken one frame after the turn
            // starts.
            yield return 0;

            var endTime = Time.timeSinceLevelLoad + time;
            Vector3 lookPos = target.position - _Character.transform.position;
                    // Dropping the height difference keeps the NPC upright and turns it only about
                    // the vertical axis.
                    lookPos.y = 0;
            Quaternion rotation = Quaternion.LookRotation(lookPos);

            do
            {
                // The blend goes from near 0 to 1 as the time runs out. A time of 0 turns at
                // once.
                _Character.transform.rotation = Quaternion.Slerp(_Character.transform.rotation, rotation, time > 0 ? 1 - (endTime - Time.timeSinceLevelLoad) / time : 1.0f);
                yield return 0;
            }
            while (Time.timeSinceLevelLoad < endTime);
        }

        /// <summary>
        /// Queues a quest's work only the first time it is seen; later calls for the same quest
        /// find it in _WorkStorage and change nothing.
        /// </summary>
        private void ProcessQuest(Quest current)
        {
            AIWorkStorage workStorage;

            if (!_WorkStorage.TryGetValue(current, out workStorage))
            {
                workStorage = new AIWorkStorage() { Work = current.Info.AIInfo.Work, Index = 0 };
                _WorkStorage.Add(current, workStorage);

                foreach (var task in workStorage.Work)
                    _WorkQueue.Enqueue(task);
            }
        }

        private class AIWorkStorage
        {
            public int Index;
            public IList<AIWork> Work;
        }

        private bool UpdateSuroundings(out InteractiveObject[] allied, out InteractiveObject[] neutral, out InteractiveObject[] enemies)
        {
            if (_NextUpdate <= Time.timeSinceLevelLoad)
            {
                // Scans all colliders within the detection radius; colliders without an
                // InteractiveObject are dropped by the filter below.
                var collider = Physics.OverlapSphere(_CharacterTransform.position, _Settings.DetectionDistance);
                var alliedList  = new List<InteractiveObject>();
                var neutralList = new List<InteractiveObject>();
                var enemyList   = new List<InteractiveObject>();
                var myTeam     = _Character.Team;

                foreach (var other in collider.Select(p => p.GetComponent<InteractiveObject>()).
                                               Where(p => p != null))
                {
                    // The other object's team is asked how it stands toward this character's team;
                    // an object with no team counts as neutral.
                    var relation = other.Team != null ? other.Team[myTeam] : TeamRelationship.Neutral;
                  
                    switch (relation)
                    {
                        case TeamRelationship.Neutral:
                            neutralList.Add(other);
                            break;

                        case TeamRelationship.Friendly:
                            alliedList.Add(other);
                            break;

                        case TeamRelationship.Hostile:
                            enemyList.Add(other);
                            break;
                    }
                }

                enemies = enemyList.ToArray();
                allied = alliedList.ToArray();
                neutral = neutralList.ToArray();

                // A random 1–10 ms is added on top of the step so that many NPCs created together
                // do not all rescan on the same frame.
                _NextUpdate = Time.timeSinceLevelLoad + (int) _UpdateSteps / 1000.0f + UnityEngine.Random.Range(0.001f, 0.01f) ;
                return true;
            }

            enemies = _Enemies;
            allied = _Allieds;
            neutral = _Neutrals;

            return false;
        }
    }
}
