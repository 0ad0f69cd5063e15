/*
 * Extends the dashboard descriptor with a _hasCircles flag and three circle transforms.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_Tachometer : HDES_Dashboard
    {
        public bool _hasCircles;
        public Transform _circleGTransform;
        public Transform _circleOTransform;
        public Transform _circleRTransform;
    }
}
