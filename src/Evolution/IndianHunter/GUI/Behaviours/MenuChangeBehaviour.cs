/*
 * Makes a button switch screens. Each click assigns State to StateManager.ActiveUI, and State can
 * be loaded from XML through UIStateConverter. The click handler is attached in Initialize and
 * detached in Deinitialize.
 */
using System.Xml.Serialization;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class MenuChangeBehaviour : BehaviourGenericBase<IHButton>
	{
		UIState _State;

		[XmlTypeConverter(typeof(UIStateConverter))]
		public UIState State
		{
			get { return _State; }
			set { _State = value; }
		}
		

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
		}

		void HandleTargetClicked()
		{
			StateManager.ActiveUI = State;
		}
	}
}
