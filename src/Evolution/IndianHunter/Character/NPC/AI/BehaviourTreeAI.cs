/*
 * Drives one NPC with a behaviour tree. The constructor attaches the parsed root, shares a group
 * blackboard with every AI whose root reports the same group identifier, and gives the tree its
 * own internal blackboard. Update executes the root once per call. A throttled OverlapSphere scan
 * sorts nearby InteractiveObjects into allied, neutral and enemy by team relationship.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter.Character.NPC.AI.BehaviourTree;
using Evolution.IndianHunter.Components;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI
{

    public sealed class BehaviourTreeAI : IArtificialIntelligence
    {
        /// <summary>
        /// update rate in ms
        /// </summary>
        private enum UpdateSteps
        {
            /// <summary>
            /// UpdateSuroundings divides these values by 1000, giving Fast 0.1 s, Medium 0.2 s and
            /// Slow 0.4 s.
            /// </summary>
            Fast = 100,
            Medium = 200,
            Slow = 400        
        };


    #region private

        NpcCharacter _Character;
        Transform _CharacterTransform;
        Evolution.IndianHunter.Components.CharacterInfo _Settings;

        /// <summary>
        /// Set one second in the past so that the first scan is due immediately.
        /// </summary>
        private float _NextUpdate = Time.timeSinceLevelLoad - 1f;
        private UpdateSteps _UpdateSteps = UpdateSteps.Slow;

        /// <summary>
        /// Static and shared across all AIs, keyed by group identifier; emptied when a level
        /// loads, so a herd starts without what its last visit left on the board.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, GroupBlackboard> groupBoardDictionary = null;
        

    #endregion

        public BehaviourTreeAI(NpcCharacter character, Evolution.IndianHunter.Components.CharacterInfo settings, Node root)
        {
            _CharacterTransform = character.transform;
            _Character = character;
            _Settings = settings;

            TreeRoot = root;

            // The dictionary is created once and never reset to null, so the LevelLoading handler
            // is attached only once.
            if(groupBoardDictionary == null)
            {
                groupBoardDictionary = new Dictionary<string, GroupBlackboard>();
                StateManager.LevelLoading += level => groupBoardDictionary.Clear();
            }

            // Reading GroupBoardIdentifier needs root.Character already set, which BTParser does.
            // The first AI with a given identifier creates the board and later ones reuse it. A
            // null identifier leaves the tree without a group board.
            if(root.GroupBoardIdentifier != null)
            {
                GroupBlackboard foundBoard;
                if(groupBoardDictionary.TryGetValue(root.GroupBoardIdentifier, out foundBoard))
                {
                    root.GroupBlackboard = foundBoard;
                }
                else
                {
                    root.GroupBlackboard = new GroupBlackboard();
                    groupBoardDictionary.Add(root.GroupBoardIdentifier, root.GroupBlackboard);
                }
            }
            // Each AI gets its own internal board. Both blackboard setters push the board to every
            // node already in the tree.
            root.InternalBlackboard = new InternalBlackboard();
            
            Memory = new Memory();
        }
        #region IArtificialIntelligence Members

        public ICharacter Character
		{
			get { return _Character; }
		}



        public void Update()
        {
            // Runs on every call with no throttling, and the state the root returns is ignored.
            TreeRoot.Execute();
        }

        public Memory Memory{
            get;
            private set;
        }

        #endregion

        private bool UpdateSuroundings(out InteractiveObject[] allied, out InteractiveObject[] neutral, out InteractiveObject[] enemies)
        {
            if (_NextUpdate <= Time.timeSinceLevelLoad)
            {
                // Runs only when a scan is due and gathers the colliders within DetectionDistance.
                var coliders = Physics.OverlapSphere(_CharacterTransform.position, _Settings.DetectionDistance);
                
                List<InteractiveObject> neutrals = new List<InteractiveObject>();
                List<InteractiveObject> allieds = new List<InteractiveObject>();
                List<InteractiveObject> enemys = new List<InteractiveObject>();

                
                var myTeam = _Character.Team;

                foreach (var p in from p in coliders
                                  where p.GetComponent<InteractiveObject>() != null
                                  select p.GetComponent<InteractiveObject>())
                {
                    
                    // Objects with no team count as neutral. Otherwise the relationship is read
                    // from their team for this AI's team, and any value other than the three cases
                    // below is dropped.
                    var relation = p.Team == null ? TeamRelationship.Neutral : p.Team[myTeam];
                    
                    switch (relation)
                    {
                        case TeamRelationship.Neutral:
                            {
                                neutrals.Add(p);
                                break;
                            }
                        case TeamRelationship.Allied:
                            {
                                allieds.Add(p);
                                break;
                            }
                        case TeamRelationship.Enemy:
                            {
                                enemys.Add(p);
                                break;
                            }
                    }                    
                }

                enemies = enemys.ToArray();
                allied = allieds.ToArray();
                neutral = neutrals.ToArray();

                // The random jitter of 1 to 10 ms spreads the AIs' scans apart. With Slow, the
                // next scan comes 0.401 to 0.41 s later.
                _NextUpdate = Time.timeSinceLevelLoad + ((int)_UpdateSteps / 1000.0f) + UnityEngine.Random.Range(0.001f, 0.01f);

                return true;
            }
            
            // When no scan is due, returns false and hands back the _Enemies, _Allieds and
            // _Neutrals fields instead of scanning.
            enemies = _Enemies;
            allied = _Allieds;
            neutral = _Neutrals;

            return false;
        }
        InteractiveObject[] _Enemies;
		InteractiveObject[] _Allieds;
		InteractiveObject[] _Neutrals;

        private Evolution.IndianHunter.Character.NPC.AI.BehaviourTree.Node TreeRoot;
    }
}
