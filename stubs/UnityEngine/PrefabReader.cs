// Stand-in for the Unity engine (not Unity itself): reads the project's prefabs, kept as plain text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// One object a line, two spaces of indentation a level, the first line the root:
    ///   NAME [| active=false pos=x,y,z scale=x,y,z rot=x,y,z] [| Component key=value ...] ...
    /// Values: numbers, true/false, enum names, #RRGGBB[AA], x,y[,z], sprites by resource path,
    /// objects of the prefab by path from the root ('.' the root; a component of the field's type
    /// is taken from it), comma-separated arrays, "quoted" values with spaces, and dotted keys for
    /// fields of array elements (Animations.1.EndPosition=400,0,0).
    /// </summary>
    internal static class PrefabReader
    {
        public static GameObject Read(string[] lines)
        {
            var stack = new List<GameObject>();
            var values = new List<(Component component, string key, string value)>();
            foreach (var line in lines.Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                var parts = line.Trim().Split(new[] { " | " }, StringSplitOptions.None);
                var go = new GameObject(parts[0].Trim(), true);
                if (depth > 0) go.transform.ParentTo(stack[depth - 1].transform);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (var part in parts.Skip(1))
                {
                    var words = Words(part);
                    if (words[0].Contains('='))
                    {
                        foreach (var (key, value) in words.Select(Pair)) SetObjectValue(go, key, value);
                        continue;
                    }
                    var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                        .First(t => t.Name == words[0] && typeof(Component).IsAssignableFrom(t));
                    var component = go.AddComponent(type);
                    values.AddRange(words.Skip(1).Select(Pair).Select(p => (component, p.key, p.value)));
                }
            }
            foreach (var (component, key, value) in values) Set(component, key.Split('.'), value, stack[0]);
            return stack[0];
        }

        private static List<string> Words(string text)
        {
            var words = new List<string>();
            var word = "";
            bool quoted = false;
            foreach (var c in text + " ")
            {
                if (c == '"') quoted = !quoted;
                else if (c == ' ' && !quoted) { if (word.Length > 0) words.Add(word); word = ""; }
                else word += c;
            }
            return words;
        }

        private static (string key, string value) Pair(string word)
        {
            int i = word.IndexOf('=');
            return (word.Substring(0, i), word.Substring(i + 1));
        }

        private static void SetObjectValue(GameObject go, string key, string value)
        {
            switch (key)
            {
                case "active": go.SetActive(bool.Parse(value)); break;
                case "pos": go.transform.localPosition = (Vector3)Parse(value, typeof(Vector3), null); break;
                case "scale": go.transform.localScale = (Vector3)Parse(value, typeof(Vector3), null); break;
                case "rot": go.transform.localEulerAngles = (Vector3)Parse(value, typeof(Vector3), null); break;
                default: throw new FormatException("unknown object value " + key);
            }
        }

        private static void Set(object target, string[] key, string value, GameObject root)
        {
            var type = target.GetType();
            var field = type.GetField(key[0]);
            var property = field == null ? type.GetProperty(key[0]) : null;
            var memberType = field?.FieldType ?? property?.PropertyType ?? throw new FormatException($"{type.Name} has no {key[0]}");
            if (key.Length == 1)
            {
                var parsed = Parse(value, memberType, root);
                if (field != null) field.SetValue(target, parsed);
                else property.SetValue(target, parsed);
                return;
            }
            var array = (Array)field.GetValue(target);
            int index = int.Parse(key[1]);
            var elementType = memberType.GetElementType();
            if (array == null || array.Length <= index)
            {
                var grown = Array.CreateInstance(elementType, index + 1);
                array?.CopyTo(grown, 0);
                for (int i = 0; i < grown.Length; i++)
                    if (grown.GetValue(i) == null) grown.SetValue(Activator.CreateInstance(elementType), i);
                field.SetValue(target, array = grown);
            }
            Set(array.GetValue(index), key.Skip(2).ToArray(), value, root);
        }

        private static object Parse(string value, Type type, GameObject root)
        {
            if (type.IsArray)
            {
                var items = value.Split(',');
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Parse(items[i], type.GetElementType(), root), i);
                return array;
            }
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(int)) return int.Parse(value);
            if (type == typeof(float)) return float.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(Color)) return ParseColor(value);
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                var f = value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).Append(0).ToArray();
                return type == typeof(Vector3) ? (object)new Vector3(f[0], f[1], f[2]) : new Vector2(f[0], f[1]);
            }
            if (type == typeof(Sprite)) return Resources.Load<Sprite>(value) ?? throw new FormatException("no sprite " + value);
            var target = value == "." ? root.transform : root.transform.Find(value) ?? throw new FormatException("no object " + value);
            return type == typeof(GameObject) ? target.gameObject
                : target.gameObject.GetComponent(type) ?? throw new FormatException($"no {type.Name} on {value}");
        }

        public static Color ParseColor(string hex)
        {
            hex = hex.TrimStart('#');
            float Byte(int i) => i < hex.Length ? int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1;
            return new Color(Byte(0), Byte(2), Byte(4), Byte(6));
        }
    }
}
