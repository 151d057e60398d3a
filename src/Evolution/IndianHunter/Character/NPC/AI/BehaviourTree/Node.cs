/*
 * Base of all behaviour-tree nodes. It holds the name, the child list, State, the character with
 * its AnimalExtension body, and the two blackboards. The blackboard setters push their value down
 * to every current descendant, while Character is set node by node. A tree is therefore built
 * first, with BTParser setting Character as it attaches each child, and the blackboards are
 * assigned on the root afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree {
	public partial class Node {
		public string name = "";
		protected bool DebugOutput = false;
		
		/// <summary>
		/// A call to new Node() resolves to this overload and leaves name empty; passing null to
		/// the other constructor gives the name "Node".
		/// </summary>
		public Node() {
			this.children = new List<Node>();
		}

		public Node(string name = null){
			this.children = new List<Node>();	
			if(name == null) {
				this.name = "Node";	
			} else {
				this.name = name;
			}
		}

		protected AnimalExtension body;
		protected NpcCharacter character;
		public virtual NpcCharacter Character {
			get {
				return this.character;
			}
			set {
				character = value;
				// A null character throws here, and body is null if the character has no
				// AnimalExtension.
				body = character.GetComponent<AnimalExtension>();
			}
		}

		protected InternalBlackboard internalBlackboard;
    	public InternalBlackboard InternalBlackboard{
	      get{ 
	        return internalBlackboard; 
	      }
	      set{ 
	        internalBlackboard = value;
	        // Only children present at this moment receive the board; nodes added later need it
	        // set again.
	        foreach(Node child in this.children)
	        {
	          child.InternalBlackboard = value; 
	        }
	      }
	    }
		
        public string GroupBoardIdentifier{
            get{
                // Reads body, so Character must be set first.
                return body.GroupIdentifier;
            }
        }

    protected GroupBlackboard groupBlackboard;
    public GroupBlackboard GroupBlackboard{
      get{ 
        return groupBlackboard; 
      }
      set{ 
        groupBlackboard = value;
        foreach(Node child in this.children)
        {
          child.GroupBlackboard = value; 
        }
      }
    }		
		public virtual List<Node> children { get; set;}
		protected virtual Node parent { get; set;}

		public virtual NodeState State { get; set;}

		public virtual void Stop(){
			foreach(Node child in this.children) {
				child.Stop();
			}
		}
		
		/// <summary>
		/// Does not set parent and does not pass on the character or the blackboards.
		/// </summary>
		public void AddChild(Node n){
			this.children.Add(n);
		}
	}

	public class ActionNode : Node {
		public ActionNode(string name = null):base(name){
			
		}
	}
}
