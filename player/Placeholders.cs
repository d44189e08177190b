// Builds scene objects the way the editor's inspector wires them: every reference field of a script
// gets a blank placeholder (a child object with the component the field names, a blank sprite, a
// material), arrays get the sizes the code indexes, and the inspector values are set by each scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Placeholders
    {
        /// <summary>
        /// The array size used for any array field the scene does not size by name.
        /// </summary>
        const int DEFAULT_ARRAY = 6;

        public static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            return go;
        }

        public static Component Add(GameObject go, Type type)
        {
            // Builds AddComponent<T> by reflection for a component type known only at run time.
            MethodInfo add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type);
            return (Component)add.Invoke(go, null);
        }

        public static T Add<T>(Transform parent, string name) where T : Component, new()
        {
            return Child(parent, name).AddComponent<T>();
        }

        /// <summary>A new object with the script, its reference fields filled; sizes names array fields.</summary>
        public static T Script<T>(string name, Transform parent = null, params (string field, int size)[] sizes) where T : Component, new()
        {
            T c = Child(parent, name).AddComponent<T>();
            Fill(c, sizes);
            return c;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Walks up the base types but stops at the first type from the engine's own assembly,
            // so fields of MonoBehaviour and its bases are never touched. Only public fields and
            // fields marked SerializeField are yielded, as the inspector would show them.
            for (Type t = type; t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                        yield return f;
        }

        /// <summary>Fills every empty reference field of a script with a placeholder.</summary>
        public static void Fill(Component c, params (string field, int size)[] sizes)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                // The size named for this field, or -1 when the caller named none.
                int size = sizes.Where(s => s.field == f.Name).Select(s => s.size).DefaultIfEmpty(-1).First();
                object old = f.GetValue(c);
                // A field is kept if it holds a non-array value, or an array that is non-empty and
                // either unsized or already at the named size. Nulls, empty arrays and arrays of
                // another named size are remade. For example, an array already filled with six
                // entries and now named 16 is rebuilt.
                if (old != null && !(old is Array a && (a.Length == 0 || (size >= 0 && a.Length != size)))) continue;
                if (size < 0) size = DEFAULT_ARRAY;
                object v = Make(f.FieldType, f.Name, c.transform, size);
                // A type Make cannot build gives null, and the field is left as it was.
                if (v != null) f.SetValue(c, v);
            }
        }

        static object Make(Type type, string name, Transform parent, int size)
        {
            if (type.IsArray)
            {
                Type item = type.GetElementType();
                // Probes the element type with no parent. The array is made only if Make can build
                // an element on its own (a string or an engine asset), or if the elements are
                // components or GameObjects, which need the parent. Arrays of ints, floats or
                // colours are left alone.
                if (Make(item, name, null, 0) == null && !typeof(Component).IsAssignableFrom(item) && item != typeof(GameObject)) return null;
                Array a = Array.CreateInstance(item, size);
                // Each element is named after the field plus its index, for example beats0 to
                // beats15, and each is its own child of the script's object.
                for (int i = 0; i < size; i++) a.SetValue(Make(item, name + i, parent, size), i);
                return a;
            }
            if (type == typeof(GameObject)) return parent == null ? null : Child(parent, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (parent == null) return null;
                // Every object already has a Transform, so a plain child's transform is used
                // rather than adding one.
                if (type == typeof(Transform) || type == typeof(RectTransform)) return Child(parent, name).transform;
                Component c = Add(Child(parent, name), type);
                // Each Toggle gets an Image child named pointer.
                if (c is Toggle) Add<Image>(c.transform, "pointer");
                // Scripts outside the engine's assembly are filled in turn, so a nested window's
                // own fields get placeholders too.
                if (c is MonoBehaviour && c.GetType().Assembly != typeof(GameObject).Assembly) Fill(c);
                return c;
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // Other engine objects, such as sprites and materials, are made by their
                // parameterless constructor and named after the field. ScriptableObjects are
                // excluded.
                UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(type);
                o.name = name;
                return o;
            }
            // Strings start empty, and Game.Texts skips an empty text until a script sets one.
            if (type == typeof(string)) return "";
            return null;
        }

        /// <summary>Sets inspector values by field name.</summary>
        public static void Set(object script, params (string field, object value)[] values)
        {
            foreach (var v in values)
            {
                FieldInfo f = null;
                // Searches the type and then its base types, including non-public fields. A name
                // matching no field leaves f null, and SetValue then throws.
                for (Type t = script.GetType(); t != null && f == null; t = t.BaseType)
                    f = t.GetField(v.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(script, v.value);
            }
        }

        /// <summary>Moves the toggles under a menu panel and into one group, each labelled with its entry's name.</summary>
        public static void Menu(GameObject panel, params Toggle[] entries)
        {
            // Reuses the panel's ToggleGroup if it has one; otherwise it adds one.
            ToggleGroup group = panel.GetComponent<ToggleGroup>() ?? panel.AddComponent<ToggleGroup>();
            foreach (Toggle t in entries)
            {
                t.transform.SetParent(panel.transform);
                t.group = group;
                TMPro.TextMeshProUGUI label = Add<TMPro.TextMeshProUGUI>(t.transform, "label");
                // The label is the object's name in upper case. Fill names each toggle after its
                // field, so the field arcade reads ARCADE. Grid renames its toggles to fighter
                // names first.
                label.text = t.gameObject.name.ToUpperInvariant();
            }
        }

        public static void Under(Component parent, params Component[] children)
        {
            foreach (Component c in children) c.transform.SetParent(parent.transform);
        }
    }
}
