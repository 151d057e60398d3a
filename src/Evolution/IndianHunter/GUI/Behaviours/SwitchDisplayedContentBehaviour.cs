/*
 * Works like a set of tabs: a click shows the control named by ActiveView and hides every other
 * control listed in Content. It logs each change and warns about names it cannot find.
 */
using System;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class SwitchDisplayedContentBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Fields

		private string[] _Content;

		private string _ActiveView;

		#endregion

		#region Properties

		/// <summary>
		/// Content is formated as "First view; second view; third view;"
		/// </summary>
		/// <value>The content.</value>
		public string Content 
		{
			set 
			{
				// Split keeps spaces, so "Map; Stats;" yields "Map" and " Stats" plus a trailing
				// empty entry. Names must match ActiveView exactly.
				_Content = value.Split(';');
			}
		}

		public string ActiveView 
		{
			get 
			{
				return _ActiveView;
			}
			set 
			{
				_ActiveView = value;
			}
		}

		#endregion

		#region Methods

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
		}

		#endregion

		#region Event-Handling

		private void HandleTargetClicked()
		{
            REFACTOR_LEGACY_TODO.ButtonClicked();
			// Content must be assigned before a click, since _Content is null until then and the
			// loop would throw.
			foreach (var content in _Content)
			{
				var tempComp = UIContext.Instance.GetComponent<Control>(content, true);
				if (tempComp != null)
				{
					// Uses an exact, case-sensitive string comparison.
					if (content == _ActiveView)
					{
						tempComp.Visible = true;
						UnityEngine.Debug.Log("Set Visible TRUE on: " + content);
					}
					else
					{
						tempComp.Visible = false;
						UnityEngine.Debug.Log("Set Visible False on: " + content);
					}
				}
				else
				{
					UnityEngine.Debug.LogWarning("SwitchDisplayedContentBehaviour hasnt found: " + content);
				}
			}
		}

		#endregion
	}
}
