/*
 * Converts Vector2, Vector3 and Vector4 to a dictionary of their components and back. CanConvert
 * admits these three types, and both WriteJson and ReadJson branch on the exact type, with Vector4
 * as the fallthrough case.
 */
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

namespace Evolution.Serialization
{
    /// <summary>
    /// JsonFx converter for Vector2, Vector3 and Vector4: written as {"x":…,"y":…[,"z":…[,"w":…]]}
    /// instead of every public member (normalized, magnitude …), and read back from that object.
    /// </summary>
    public class VectorConverter : JsonConverter
    {
        public override bool CanConvert(Type type)
        {
            // Only exact matches count. The casts below depend on this check.
            return type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4);
        }

        public override Dictionary<string, object> WriteJson(Type type, object value)
        {
            if (type == typeof(Vector2))
            {
                Vector2 v = (Vector2)value;
                return new Dictionary<string, object> { { "x", v.x }, { "y", v.y } };
            }
            if (type == typeof(Vector3))
            {
                Vector3 v = (Vector3)value;
                return new Dictionary<string, object> { { "x", v.x }, { "y", v.y }, { "z", v.z } };
            }
            // Any type that is neither Vector2 nor Vector3 ends up here, so this cast assumes
            // CanConvert admitted only Vector4.
            Vector4 v4 = (Vector4)value;
            return new Dictionary<string, object> { { "x", v4.x }, { "y", v4.y }, { "z", v4.z }, { "w", v4.w } };
        }

        /// <summary>
        /// A missing component reads as 0.
        /// </summary>
        public override object ReadJson(Type type, Dictionary<string, object> values)
        {
            // x and y are read for every type, while z and w are read only where the type has
            // them. For example, {"x":1,"y":2,"w":5} read as a Vector3 gives (1,2,0).
            float x = Get(values, "x"), y = Get(values, "y");
            if (type == typeof(Vector2))
                return new Vector2(x, y);
            if (type == typeof(Vector3))
                return new Vector3(x, y, Get(values, "z"));
            return new Vector4(x, y, Get(values, "z"), Get(values, "w"));
        }

        private float Get(Dictionary<string, object> values, string key)
        {
            object o;
            // Values that are present are converted by CastFloat, and missing keys become 0.
            return values.TryGetValue(key, out o) ? CastFloat(o) : 0f;
        }
    }
}
