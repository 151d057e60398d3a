/*
 * Groups three serializable colours, one each for night, day and dawn or dusk.
 */
using System;
using UnityEngine;

namespace Evolution.Weather
{
    [Serializable]
    public class DayNightCycleColor
    {
        public Color Night;
        public Color Day;
        public Color DawnDusk;
    }
}
