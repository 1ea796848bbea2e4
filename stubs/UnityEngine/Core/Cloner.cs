// Stand-in for Unity's Instantiate: clones a hierarchy with its components, copying fields the way Unity's
// serializer does (references into the cloned hierarchy are remapped to the clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_PlainStruct = new Dictionary<Type, bool>();
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        const BindingFlags Decl = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool pose, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            GameObject.s_Building++;
            try
            {
                clone = CloneTree(src, map);
                foreach (var kv in map)
                    if (kv.Key is Component sc) CopyComponent(sc, (Component)kv.Value, map);
            }
            finally { GameObject.s_Building--; }
            clone.m_Name = src.m_Name + "(Clone)";
            Transform st = src.transform, ct = clone.transform;
            Vector3 wp = st.position, ws = st.lossyScale;
            Quaternion wr = st.rotation;
            if (!Object.IsNull(parent)) ct.Attach(parent); else ct.Attach(null);
            if (pose) { ct.position = pos; ct.rotation = rot; }
            else if (Object.IsNull(parent) || worldStays) { ct.position = wp; ct.rotation = wr; ct.SetLossyScale(ws); }
            clone.RefreshActive(true);
            return original is Component oc ? map[oc] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name) { m_ActiveSelf = src.m_ActiveSelf, m_Layer = src.m_Layer, m_Tag = src.m_Tag, isPlaceholder = src.isPlaceholder, hideFlags = src.hideFlags };
            Transform st = src.transform;
            Transform t = st.GetType() == typeof(Transform) ? go.transform : go.SwapTransform(st.GetType());
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[src] = go; map[st] = t;
            foreach (var c in src.m_Components)
                if (!(c is Transform)) map[c] = go.CreateComponent(c.GetType());
            foreach (var ch in st.m_Children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform.m_Parent = t;
                t.m_Children.Add(cg.transform);
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in FieldsOf(src.GetType()))
            {
                var v = Copy(f.GetValue(src), map, 0, f.DeclaringType.Assembly == s_Engine);
                if (v != Skip) f.SetValue(dst, v);
            }
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
        }

        // Duplicates arrays and collections held by a freshly member-wise cloned asset.
        internal static void DeepenFields(Object copy)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Decl))
                {
                    var v = Copy(f.GetValue(copy), map, 0, true);
                    if (v != Skip) f.SetValue(copy, v);
                }
        }

        // Fields copied by Instantiate: engine types keep all their state; project types follow Unity's
        // serialization rules (public or [SerializeField], not readonly, of a serializable type).
        static FieldInfo[] FieldsOf(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var r)) return r;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(Decl))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (t.Assembly == s_Engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && Serializable(f.FieldType)))
                            list.Add(f);
                    }
                return s_Fields[type] = list.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == s_Engine) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System") && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static bool PlainStruct(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            lock (s_PlainStruct)
            {
                if (s_PlainStruct.TryGetValue(t, out var r)) return r;
                s_PlainStruct[t] = true;
                r = true;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.FieldType.IsValueType || !PlainStruct(f.FieldType)) { r = false; break; }
                return s_PlainStruct[t] = r;
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth, bool engine)
        {
            // A null field stays null on the clone; Unity's serializer has no null for plain
            // serializable classes and gives such a field a new default instance on Instantiate.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Delegate) return Skip;
            // The copy keeps the runtime type of the value, so a derived object in a base-typed
            // field stays derived; Unity's default serializer, without SerializeReference,
            // rebuilds it as the declared field type.
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (depth > 10) return Skip;
            if (t.IsValueType)
            {
                if (PlainStruct(t)) return v;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var fv = Copy(f.GetValue(v), map, depth + 1, engine);
                    if (fv != Skip) f.SetValue(v, fv);
                }
                return v;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                Type et = t.GetElementType();
                if (et.IsValueType && PlainStruct(et)) Array.Copy(a, na, a.Length);
                else for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, depth + 1, engine); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var ne = Copy(e, map, depth + 1, engine); if (ne != Skip) nl.Add(ne); }
                return nl;
            }
            if (v is IDictionary d && engine && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d)
                {
                    var nv = Copy(e.Value, map, depth + 1, engine);
                    nd[Copy(e.Key, map, depth + 1, engine)] = nv == Skip ? null : nv;
                }
                return nd;
            }
            if (t.Assembly != s_Engine && t.Namespace != null && t.Namespace.StartsWith("System")) return Skip;
            object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(Decl))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!(bt.Assembly == s_Engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && Serializable(f.FieldType)))) continue;
                    var fv = Copy(f.GetValue(v), map, depth + 1, bt.Assembly == s_Engine);
                    if (fv != Skip) f.SetValue(n, fv);
                }
            return n;
        }
    }
}
