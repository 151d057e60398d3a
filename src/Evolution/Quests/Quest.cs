/*
 * Runs one node of a quest tree built from QuestInfo: each node owns the child quests and
 * conditions created at construction and moves between Inactive, Active, Completed and Failed.
 * Changes flow upward. A condition that completes, or a child that completes or fails, makes the
 * node ask Info.StateManager for its state, and a Completed or Failed answer stops the subtree and
 * sets the state. Every state change sends a STATE_CHANGE action on the QUESTS channel, runs the
 * completion or failure triggers and follow-up quest activations, and then raises StateChanged,
 * which is how a parent hears from its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.Common;
using Evolution.Components.Character.Quests;
using UnityEngine;

namespace Evolution.Quests
{
    public sealed class Quest : IPriorityItem
    {
        private QuestState _State;
        private QuestStateChangedHandler _StateChanged;
        private readonly List<Quest> _Childs = new List<Quest>();
        private readonly List<Condition> _Conditions = new List<Condition>();
        protected internal IEnumerable<Condition> Conditions { get { return _Conditions; } }
        public IEnumerable<Quest> Childs { get { return _Childs; } }
        public QuestManager Manager { get { return Context.Manager; } }
        public QuestContext Context { get; private set; }
        public QuestInfo Info { get; private set; }
        public Quest Parent { get; private set; }
        public QuestState State
        {
            get { return _State; }
            // Setting the same value does nothing, so no action, trigger or event fires twice.
            // _State is written before anything runs, so handlers that read State see the new
            // value.
            private set
            {
                if (value != _State)
                {
                    _State = value;

                    new ActionData(this, "STATE_CHANGE", GetActionState(value), value).Send("QUESTS");

                    if (_State == QuestState.Failed)
                    {
                        // On failure, follow-up quests start before the failure triggers run; on
                        // completion, the triggers run first and the quests start after.
                        ActivateQuest(Info.FailedQuestActivations);

                        foreach (TriggerInfo trigger in Info.FailedTriggers)
                        {
                            trigger.CreateConditionObject(Context).Execute();
                        }
                    }
                    else if (_State == QuestState.Completed)
                    {
                        foreach (TriggerInfo trigger in Info.CompleteTriggers)
                        {
                            trigger.CreateConditionObject(Context).Execute();
                        }

                        ActivateQuest(Info.CompleteQuestActivations);
                    }

                    if (_StateChanged != null) _StateChanged(this, value);
                }
            }
        }
        public bool IsPaused { get; private set; }
        public int Priority { get { return this.Info.DefaultPriority; } }

        public event QuestStateChangedHandler StateChanged
        {
            add { _StateChanged += value; }
            remove { _StateChanged -= value; }
        }

        public Quest(QuestContext context, QuestInfo info)
        {
            Info = info;
            Context = context;
            // Every quest in the tree registers with this same context, each parent before its
            // children.
            context.Register(this);

            // The object initializer sets Parent only after the child's constructor returns, so
            // Parent is still null inside that child's own constructor.
            this._Childs.AddRange(info.Childs.Select(p => new Quest(context, p) { Parent = this }));

            if (Info.Location != null)
            {
                Debug.Log("Gettin Here:" + Info.Location.Length);
                // LocationObject keeps the order of Location, and a name that GameObject.Find
                // cannot find leaves its slot null. The array is stored on the QuestInfo, so each
                // new Quest built from the same info replaces it.
                Info.LocationObject = new GameObject[Info.Location.Length];
                int counter = 0;
                foreach (string loc in Info.Location)
                {
                    GameObject go = GameObject.Find((Info.Location[counter]));
                    if (go != null)
                    {
                        Info.LocationObject[counter] = go;
                        Debug.Log("Found Location: " + Info.LocationObject[counter].name + " at Pos: " + Info.LocationObject[counter].transform.position);
                    }
                    counter++;
                }
            }

            foreach (Quest child in _Childs)
            {
                child.StateChanged += HandleChildStateChanged;
            }
            Condition condition;
            foreach (ConditionInfo conditionInfo in info.Conditions)
            {
                _Conditions.Add(condition = conditionInfo.CreateConditionObject(Context));
                condition.StateChanged += HandleConditionStateChanged;
            }
        }

        /// <summary>
        /// Only a condition that turns completed triggers a check; a condition going back to
        /// incomplete is ignored.
        /// </summary>
        private void HandleConditionStateChanged(Condition condition, bool completed)
        {
            if (completed)
            {
                CheckConditions();
            }
        }
        private void HandleChildStateChanged(Quest quest, QuestState state)
        {
            // A child becoming Active or Inactive triggers no check, so Start and Reset on
            // children never cascade upward.
            if ((state == QuestState.Completed) || (state == QuestState.Failed))
            {
                CheckConditions();
            }
        }

        private void CheckConditions()
        {
            // Any answer other than Completed or Failed, such as Active, leaves the quest as it
            // is.
            switch (Info.StateManager.IsQuestCompleted(this))
            {
                default:
                    return;
                case QuestState.Completed:
                    StopAll();

                    State = QuestState.Completed;
                    break;
                case QuestState.Failed:
                    StopAll();

                    State = QuestState.Failed;
                    break;
            }
        }

        /// <summary>
        /// IsPaused starts false, so Resume does nothing until Pause has run. Neither Pause nor
        /// Resume changes State.
        /// </summary>
        public void Resume()
        {
            if (IsPaused)
            {
                IsPaused = false;

                foreach (TriggerInfo trigger in Info.StartTriggers)
                {
                    trigger.CreateConditionObject(Context).Execute();
                }

                foreach (Quest info in _Childs)
                {
                    info.Resume();
                }

                foreach (Condition condition in _Conditions)
                {
                    condition.Resume();
                }
            }
        }

        public void Pause()
        {
            if (!IsPaused)
            {
                IsPaused = true;

                foreach (TriggerInfo trigger in Info.StopTriggers)
                {
                    trigger.CreateConditionObject(Context).Execute();
                }

                foreach (Quest info in _Childs)
                {
                    info.Pause();
                }

                foreach (Condition condition in _Conditions)
                {
                    condition.Pause();
                }
            }
        }

        /// <summary>
        /// Unlike Complete, Stop sets Failed before stopping anything, so failure triggers and
        /// follow-up quests run while conditions and children are still live. It also fails a quest
        /// that was never started. Children are stopped with Stop, so each of them fails too.
        /// </summary>
        public void Stop()
        {
            if (State != QuestState.Failed)
            {
                State = QuestState.Failed;

                foreach (Condition condition in _Conditions)
                {
                    condition.Stop();
                }

                foreach (Quest info in _Childs)
                {
                    info.Stop();
                }

                foreach (TriggerInfo trigger in Info.StopTriggers)
                {
                    trigger.CreateConditionObject(Context).Execute();
                }
            }
        }

        /// <summary>
        /// Completes an active quest as its conditions would: the subtree stops, then the state is
        /// set.
        /// </summary>
        public void Complete()
        {
            if (State == QuestState.Active)
            {
                StopAll();

                State = QuestState.Completed;
            }
        }

        /// <summary>
        /// Stops conditions and fires stop triggers through the whole subtree without changing any
        /// state, so the children keep their current State.
        /// </summary>
        private void StopAll()
        {
            foreach (Condition condition in _Conditions)
            {
                condition.Stop();
            }

            foreach (Quest info in _Childs)
            {
                info.StopAll();
            }

            foreach (TriggerInfo trigger in Info.StopTriggers)
            {
                trigger.CreateConditionObject(Context).Execute();
            }
        }

        public void Start()
        {
            // Start on an already active quest does nothing, but a completed or failed quest can
            // be started again.
            if (State != QuestState.Active)
            {
                State = QuestState.Active;

                foreach (TriggerInfo trigger in Info.StartTriggers)
                {
                    trigger.CreateConditionObject(Context).Execute();
                }

                foreach (Quest child in _Childs)
                {
                    // Children that are not active by default stay inactive until a follow-up
                    // activation or a direct Start reaches them.
                    if (child.Info.IsActiveByDefault)
                    {
                        child.Start();
                    }
                }

                foreach (Condition condition in _Conditions)
                {
                    condition.Start();
                }
            }
        }

        /// <summary>
        /// Only this quest and its direct children go back to Inactive. Each goes through the
        /// setter, so each sends a state change. Conditions are not stopped, and deeper descendants
        /// keep their state.
        /// </summary>
        public void Reset()
        {
            State = QuestState.Inactive;

            foreach (Quest child in Childs)
            {
                child.State = QuestState.Inactive;
            }
        }

        private void ActivateQuest(IEnumerable<QuestReferenceInfo> quests)
        {
            Quest quest;
            foreach (QuestReferenceInfo reference in quests)
            {
                quest = reference.GetReference(this.Context);
                // A reference that resolves to nothing is skipped, and a quest that is already
                // active is not restarted.
                if ((quest != null) && (quest.State != QuestState.Active))
                {
                    quest.Start();
                }
            }
        }

        /// <summary>
        /// Any QuestState outside these four throws, and it does so after _State has already been
        /// written.
        /// </summary>
        private ActionState GetActionState(QuestState value)
        {
            switch (value)
            {
                case QuestState.Inactive: return ActionState.Paused;
                case QuestState.Active: return ActionState.Started;
                case QuestState.Completed: return ActionState.Stopped;
                case QuestState.Failed: return ActionState.Cancelled;
                default:
                    throw new ArgumentException("value");
            }
        }

        public override string ToString()
        {
            return string.Format("Quest: " + Info.Name);
        }
    }
}
