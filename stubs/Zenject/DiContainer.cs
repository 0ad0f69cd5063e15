// Stand-in for Zenject.DiContainer (Zenject library; not this program's code).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags DeclaredFields =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly Dictionary<Type, object> bindings = new Dictionary<Type, object>();

        public void BindInstance<T>(T instance)
        {
            bindings[typeof(T)] = instance;
        }

        public void Inject(object obj)
        {
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(DeclaredFields))
                {
                    object instance;
                    // A field with no binding for its exact type is left unchanged, unlike
                    // Zenject, which throws unless the injection is optional.
                    if (field.IsDefined(typeof(InjectAttribute), false) && bindings.TryGetValue(field.FieldType, out instance))
                    {
                        field.SetValue(obj, instance);
                    }
                }
            }
        }

        public void InjectGameObject(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>())
            {
                Inject(behaviour);
            }
        }
    }
}
