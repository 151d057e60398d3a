using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace Evolution.Serialization
{
    /// <summary>
    /// JsonFx converter for Quaternion: written as {"x":…,"y":…,"z":…,"w":…} instead of every public
    /// member (eulerAngles …), and read back from that object.
    /// </summary>
    public class QuaternionConverter : JsonConverter
    {
        public override bool CanConvert(Type type)
        {
            return type == typeof(Quaternion);
        }

        public override Dictionary<string, object> WriteJson(Type type, object value)
        {
            Quaternion q = (Quaternion)value;
            return new Dictionary<string, object> { { "x", q.x }, { "y", q.y }, { "z", q.z }, { "w", q.w } };
        }

        /// <summary>
        /// A missing component reads as 0, except w, which reads as 1 (identity).
        /// </summary>
        public override object ReadJson(Type type, Dictionary<string, object> values)
        {
            return new Quaternion(Get(values, "x", 0f), Get(values, "y", 0f), Get(values, "z", 0f), Get(values, "w", 1f));
        }

        private float Get(Dictionary<string, object> values, string key, float missing)
        {
            object o;
            return values.TryGetValue(key, out o) ? CastFloat(o) : missing;
        }
    }
}
