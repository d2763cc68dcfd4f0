// Replacement for UnityScript's runtime library (UnityScript.Lang): the JavaScript-style Array and parseInt.
using System;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array
    {
        readonly List<object> items;

        public Array(params object[] items) { this.items = new List<object>(items); }

        public object this[int index] { get { return items[index]; } set { items[index] = value; } }

        public int length { get { return items.Count; } }

        // A typed array of the items.
        public System.Array ToBuiltin(Type type)
        {
            var array = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
            return array;
        }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(string value) { return int.Parse(value); }
    }
}
