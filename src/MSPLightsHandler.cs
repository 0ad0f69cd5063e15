using UnityEngine.UI;

namespace TellaDor.HUD
{
    public abstract class MSPLightsHandler : GenericPanelHandler
    {
        /// <summary>Each blinker shows its bus value; both stay off while the key is off, as set in the self-test.</summary>
        protected void CheckBlinkers(Image left, Image right)
        {
            if (IsInitialAnimation) return;
            SetActive(left, KeyState != -1 && GetValue(DataBusKey.LeftBlinkerLights, false));
            SetActive(right, KeyState != -1 && GetValue(DataBusKey.RightBlinkerLights, false));
        }
    }
}
