// Stand-in for UnityEngine.UI.Slider (Unity UI; not this program's code).
namespace UnityEngine.UI
{
    /// <summary>
    /// Exact equality here; Unity's Slider uses Mathf.Approximately, so nearly equal bounds give 0
    /// only there.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        private float min = 0f;
        private float max = 1f;
        private float current = 0f;

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                this.value = current;
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp(value, min, max); }
        }

        public float normalizedValue
        {
            get
            {
                if (max == min)
                {
                    return 0f;
                }
                return (current - min) / (max - min);
            }
            set { this.value = min + value * (max - min); }
        }
    }
}
