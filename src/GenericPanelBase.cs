using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// The life cycle that bus panels (GenericPanelHandler) and telemetry panels (GenericPanelHandlerPI) share:
    /// the ignition key, the engine, the key-on self-test and the telltales registered by key.
    /// </summary>
    public abstract class GenericPanelBase<TKey> : AbstractHComponent
    {
        private const float SelfTestSeconds = 2f;

        [Inject] protected ICoroutineService coroutineService;

        private readonly Dictionary<TKey, List<Graphic>> _sprites = new Dictionary<TKey, List<Graphic>>();
        private IEnumerator<float> _selfTest;

        protected bool Initialized;
        protected virtual bool IsEngineRunning { get; set; }
        protected int KeyState = -1;
        protected bool IsInitialAnimation;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            InitDict();
        }

        /// <summary>Brings an initialized panel to the vehicle's current state.</summary>
        public override void ShowComponent(object screenData)
        {
            if (!Initialized) return;
            SetInitialValues();
            ShowCurrentState();
        }

        /// <summary>OnEngineRunning, then OnIgnitionKey, with the current values (a running engine knows its key; PI: only a running motor is heard).</summary>
        protected abstract void ShowCurrentState();

        protected abstract T GetValue<T>(TKey key, T defaultValue);

        protected float NeedleValueFor(TKey key)
        {
            return GetValue(key, 0f);
        }

        protected void ApplyIgnitionKey(int keyState)
        {
            int previousKeyState = KeyState;
            KeyState = keyState;

            if (KeyState == -1)
            {
                StopSelfTest();
                SetInitialValues();
                ForceDisplayIndicators(false);
            }
            else if (previousKeyState == -1 && !IsEngineRunning)
            {
                _selfTest = coroutineService.StartCoroutine(this, SelfTest());
            }
            else if (!IsInitialAnimation)
            {
                DisplayIndicators(false);
            }
        }

        protected void ApplyEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
            if (KeyState != -1 && !IsInitialAnimation)
                DisplayIndicators(false);
        }

        /// <summary>The key-on bulb check: every telltale on for a while, then the real values.</summary>
        private IEnumerator<float> SelfTest()
        {
            IsInitialAnimation = true;
            ForceDisplayIndicators(true);

            yield return CoroutineUtils.WaitForSeconds(SelfTestSeconds);

            ForceDisplayIndicators(false);
            IsInitialAnimation = false;
            DisplayIndicators(false);
        }

        private void StopSelfTest()
        {
            coroutineService.StopCoroutine(this, _selfTest);
            IsInitialAnimation = false;
        }

        protected virtual void InitDict()
        {
        }

        protected virtual void SetInitialValues()
        {
        }

        protected virtual void DisplayIndicators(bool state)
        {
            foreach (var sprites in _sprites)
            {
                bool value = GetValue(sprites.Key, state);
                foreach (var sprite in sprites.Value)
                    SetActive(sprite, value);
            }
        }

        protected virtual void ForceDisplayIndicators(bool state)
        {
            foreach (var sprites in _sprites.Values)
            {
                foreach (var sprite in sprites)
                    SetActive(sprite, state);
            }
        }

        protected void AddSprite(TKey key, Graphic sprite)
        {
            if (!_sprites.TryGetValue(key, out var sprites))
                _sprites[key] = sprites = new List<Graphic>();
            sprites.Add(sprite);
        }

        /// <summary>Lights the key's telltales by its value; they stay off while the key is off.</summary>
        protected void ApplyOnPanel(TKey key, bool value)
        {
            if (!_sprites.TryGetValue(key, out var sprites)) return;
            foreach (var sprite in sprites)
                SetActive(sprite, KeyState != -1 && value);
        }

        protected void SetActive(Graphic sprite, bool set)
        {
            Color color = sprite.color;
            color.a = set ? 1.0f : 0.0f;
            sprite.color = color;
        }
    }
}
