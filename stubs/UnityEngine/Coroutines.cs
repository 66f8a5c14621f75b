// Stand-in for the Unity engine (no Unity here): coroutines and Unity's serializer rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    /// <summary>
    /// The coroutine loop does not look for this type, so a coroutine yielding it resumes in the
    /// next frame's coroutine pass after Update, not at the end of the current frame as in Unity.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// This likewise resumes in the next frame after Update, whereas Unity resumes it right after
    /// the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int resumeFrame;
        internal float resumeTime;
        internal Func<bool> waitFor;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running.Where(c => c.owner == owner && which(c)).ToList()) { c.done = true; running.Remove(c); }
        }
        internal static void Stop(GameObject go)
        {
            foreach (Coroutine c in running.Where(c => c.owner.gameObject == go).ToList()) { c.done = true; running.Remove(c); }
        }
        internal static void Clear() { running.Clear(); }

        static bool Ready(Coroutine c)
        {
            return Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime && (c.waitFor == null || c.waitFor());
        }

        internal static void Tick()
        {
            foreach (Coroutine c in running.ToList())
                if (!c.done && c.owner && Ready(c)) Step(c);
        }

        static void Step(Coroutine c)
        {
            c.waitFor = null;
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.stack.Clear(); break; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.resumeFrame = Time.frameCount + 1;
                c.resumeTime = 0;
                if (current is WaitForSeconds w) { c.resumeFrame = 0; c.resumeTime = Time.time + w.seconds; }
                else if (current is Coroutine other) { c.resumeFrame = 0; c.waitFor = () => other.done; }
                else if (current is WWW www) { c.resumeFrame = 0; c.waitFor = () => www.isDone; }
                else if (current is AsyncOperation op) { c.resumeFrame = 0; c.waitFor = () => op.isDone; }
                return;
            }
            c.done = true;
            running.Remove(c);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }

    /// <summary>Unity's serializer rules: which fields a scene holds, their defaults, and how Instantiate copies them.</summary>
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static IEnumerable<FieldInfo> AllFields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsStatic && !f.IsLiteral && t != typeof(Behaviour) && t != typeof(MonoBehaviour)) yield return f;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }
        static bool IsSerializableElement(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || IsSerializableClass(t);
        }

        /// <summary>A loaded scene gives null lists, arrays, strings and [Serializable] classes empty values.</summary>
        internal static void ApplyDefaults(object target, int depth = 0)
        {
            if (depth > 7 || IsEngineType(target.GetType())) return;
            foreach (FieldInfo f in AllFields(target.GetType(), typeof(MonoBehaviour)).Where(IsSerialized))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    object value = Activator.CreateInstance(t);
                    ApplyDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        /// <summary>Copies what Instantiate copies, pointing references inside the cloned tree at the clones.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            bool engine = IsEngineType(from.GetType());
            foreach (FieldInfo f in AllFields(from.GetType(), engine ? typeof(Component) : typeof(MonoBehaviour)))
                if (engine || IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 7) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t);
                // Every field of the nested class is copied, private and unserialized ones
                // included, whereas Unity's Instantiate copies only the fields its serializer
                // keeps.
                foreach (FieldInfo f in AllFields(t, null)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
