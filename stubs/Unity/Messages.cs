// Stand-in for the engine's message calls (Awake, Update, ...) found by reflection (Unity engine; not this program's code).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(Behaviour behaviour, string message)
        {
            if (behaviour.destroyed)
            {
                return;
            }
            MethodInfo method = Find(behaviour.GetType(), message);
            if (method != null)
            {
                // An exception thrown here leaves Frame unwrapped, unlike Unity, which logs it and
                // goes on. A Start that returns IEnumerator is called but its result is dropped,
                // unlike Unity, which runs it as a coroutine.
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        // The first parameterless instance method of that name, from the most derived type up to MonoBehaviour.
        private static MethodInfo Find(Type type, string message)
        {
            lock (cache)
            {
                MethodInfo found;
                if (cache.TryGetValue((type, message), out found))
                {
                    return found;
                }
                for (Type level = type; level != null && level != typeof(MonoBehaviour) && level != typeof(Behaviour); level = level.BaseType)
                {
                    foreach (MethodInfo method in level.GetMethods(Declared))
                    {
                        if (method.Name == message && !method.IsGenericMethodDefinition && method.GetParameters().Length == 0)
                        {
                            found = method;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                cache[(type, message)] = found;
                return found;
            }
        }
    }
}
