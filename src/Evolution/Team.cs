/*
 * Names a team and records symmetric relationships to other teams. Identity comes from an ID taken
 * from a static counter.
 */
using System;
using System.Collections.Generic;

namespace Evolution
{
    public class Team
    {
        private Dictionary<Team, TeamRelationship> _Relationships = new Dictionary<Team,TeamRelationship>(3);
        static int CurrentID;

        public int ID { get; private set; }
        /// <summary>
        /// Reading a team with no stored relationship returns default(TeamRelationship). Setting a
        /// relationship writes both teams' tables, so a[b] and b[a] agree after each set.
        /// </summary>
        public TeamRelationship this[Team team]
        {
            get
            {
                TeamRelationship rel;
                _Relationships.TryGetValue(team, out rel);
                return rel;
            }
            set
            {
                if (!Enum.IsDefined(typeof(TeamRelationship), value)) throw new ArgumentOutOfRangeException("value");
                _Relationships[team] = value;
                team._Relationships[this] = value;
            }
        }
        public string TeamName { get; private set; }

        public Team(string name)
        {
            if (name == null) throw new ArgumentNullException("name");

            TeamName = name;
            // IDs count up from 0 in creation order. Two teams are equal exactly when their IDs
            // match, whatever their names.
            ID = CurrentID++;
        }

        public override bool Equals(object obj)
        {
            return (obj is Team) && (((Team)obj).ID == ID);
        }

        public override int GetHashCode()
        {
            return ID;
        }
    }
}
