using UnityEngine;

namespace Evolution.CombatMiniGame
{
	/// <summary>
	/// Holds the values that are used to determine difficulty for gameplay.
	/// </summary>
	internal class CombatMiniGameParams {
		/// <summary>
		/// Defaults match the controller's base lock delays; UpdateCombatParameters overwrites them
		/// all before the values are used.
		/// </summary>
		private float _crosshairLockDelayMin = 2.5f;
		private float _crosshairLockDelayMax = 5f;
		/// <summary>
		/// The modifier is derived from range and wind. It can go negative or past 1, so the lock
		/// delays it scales have no floor.
		/// </summary>
		private float _modifierWeight = 1f;
		private float _windWeight = 1f;
		/// <summary>
		/// Used as the power bar's RotationSpeed; once computed it always lies between 2 and 8.
		/// </summary>
		private float _powerbarSpeed = 5f;

		/// <value>The crosshair lock delay min.</value>
		public float CrosshairLockDelayMin
		{
			get
			{
				return _crosshairLockDelayMin;
			}
			set
			{
				_crosshairLockDelayMin = value;
			}
		}

		/// <value>The crosshair lock delay max.</value>
		public float CrosshairLockDelayMax
		{
			get
			{
				return _crosshairLockDelayMax;
			}
			set
			{
				_crosshairLockDelayMax = value;
			}
		}

		/// <value>The modifier weight.</value>
		public float ModifierWeight
		{
			get
			{
				return _modifierWeight;
			}
			set
			{
				_modifierWeight = value;
			}
		}

		/// <value>The powerbar speed.</value>
		public float PowerbarSpeed
		{
			get
			{
				return _powerbarSpeed;
			}
			set
			{
				_powerbarSpeed = value;
			}
		}

		/// <value>The wind weight.</value>
		public float WindWeight
		{
			get
			{
				return _windWeight;
			}
			set
			{
				_windWeight = value;
			}
		}
	
		public override string ToString ()
		{
			return string.Format ("Combat Mini Game Difficulty: Crosshair Lock Delay Min: {0}, Crosshair Lock Delay Max: {1}, Modifier Weight: {2}, Powerbar Speed: {3}, Wind Weight: {4}", CrosshairLockDelayMin, CrosshairLockDelayMax, ModifierWeight, PowerbarSpeed, WindWeight);
		}
	}
}
