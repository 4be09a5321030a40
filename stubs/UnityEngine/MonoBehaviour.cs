// Stand-in for Unity's engine: MonoBehaviour, coroutines and the yield instructions, and the
// sending of messages (Awake, Start, Update, ...) found by name on a script's runtime type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines)
            {
                if (ReferenceEquals(c.owner, this))
                {
                    c.done = true;
                }
            }
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly IEnumerator m_routine;
        private object m_wait;
        private int m_frame;
        private double m_until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            m_routine = routine;
        }

        // A step is due from the frame after the last one, once what it yielded is over.
        internal bool Ready()
        {
            // WaitForEndOfFrame and WaitForFixedUpdate fall to the last case here, so they resume
            // like a plain yield in the next frame's coroutine pass. Unity resumes them at the end
            // of the frame or after FixedUpdate.
            return Host.frames > m_frame && m_wait switch
            {
                WaitForSeconds _ => Host.clock + 1e-6 >= m_until,
                WWW www => www.isDone,
                Coroutine coroutine => coroutine.done,
                AsyncOperation operation => operation.isDone,
                _ => true
            };
        }

        internal void Step()
        {
            try
            {
                if (!m_routine.MoveNext())
                {
                    done = true;
                    return;
                }
                m_wait = m_routine.Current;
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            m_frame = Host.frames;
            if (m_wait is WaitForSeconds wait)
            {
                m_until = Host.clock + wait.seconds;
            }
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // The method of that name with no parameter (else one) on the type or a base script type.
        private static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            if (cache.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= (found == null ? 1 : 0))
                    {
                        found = m;
                    }
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static void Send(Component target, string name, object argument = null)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null)
            {
                return;
            }
            object result;
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { argument });
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return;
            }
            if (result is IEnumerator routine && target is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
            }
        }
    }
}
