
    /*
     * A plain value struct holding a weapon's damage, distance, name and wind. ToString lists all
     * four in one line of text.
     */
    using UnityEngine;

namespace Evolution.IndianHunter
{
    public struct WeaponStats
    {
        public float damage;
        public float distance;
        public string name;
        public float wind;

        public override string ToString()
        {
            return string.Format("Damage: {0}, Distance: {1}, Name: {2}, Wind: {3}", this.damage, this.distance, this.name, this.wind);
        }
    }
}
