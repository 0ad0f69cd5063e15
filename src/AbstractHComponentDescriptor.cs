/*
 * Base for HUD layout components; its nested Needle holds a pivot and a value range that is mapped
 * onto an angle range.
 */
using System;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>The serialized layout of a HUD component.</summary>
    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        [Serializable]
        public class Needle
        {
            public Transform Pivot;
            public float MinValue;
            public float MaxValue;
            public float MinAngle;
            public float MaxAngle;
        }
    }
}
