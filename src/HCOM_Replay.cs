/*
 * Connects the replay screen's slider, play and pause buttons to ISceneReplayService. Play starts
 * the replay from the slider value and runs a coroutine that refreshes the time label and moves
 * the slider once a second while the service reports playing. Pause, slider changes and each
 * replay progress event stop the replay and bring the play button back. Event handlers are
 * attached in InitializeComponent and detached in OnDisable.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_Replay : AbstractHComponent
	{
		public override string ComponentID
		{
			get
			{
				// Returns the runtime type's full name, including its namespace.
				return base.GetType().ToString();
			}
		}

		public override void ShowComponent(object screenData)
		{
		}

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);
			this.replayDescriptor = (HDES_Replay)descriptor;
			this.replayDescriptor.playButton.gameObject.SetActive(true);
			this.replayDescriptor.pauseButton.gameObject.SetActive(false);
			this.RefreshTime();
			this._sceneReplayService.OnReplayProgress += this.HandleOnSceneReplayProgress;
			this.replayDescriptor.slider.OnChangeValue += this.OnChangeValueSlider;
			this.replayDescriptor.slider.OnClick += this.HandleOnClick;
			this.replayDescriptor.playButton.OnClickButton += this.OnClickPlayButton;
			this.replayDescriptor.pauseButton.OnClickButton += this.OnClickPauseButton;
		}

		private void HandleOnSceneReplayProgress(float replayIndex)
		{
			this.replayDescriptor.slider.normalizedValue = replayIndex;
			this.RefreshTimePositionSlider();
			this.OnClickPauseButton();
		}

		private void OnChangeValueSlider()
		{
			// Slider changes seek the replay to the slider value and leave it stopped.
			this._sceneReplayService.RewindToIndex(this.replayDescriptor.slider.value);
			this.RefreshTimePositionSlider();
			this.OnClickPauseButton();
		}

		private void RefreshTimePositionSlider()
		{
			// Unlike RefreshTime, this derives the current time from the normalized replay
			// position and shows it as "current / last".
			this.replayDescriptor.replayTime.text = TimeUtils.GetTimeAsMMSString(this._sceneReplayService.GetRealTimeCurrentPositionSlider(this._sceneReplayService.CurrentReplayNormalized)) + " / " + TimeUtils.GetTimeAsMMSString(this._sceneReplayService.LastReplayTime);
		}

		private void HandleOnClick()
		{
			// StartCoroutine runs UpdateTime up to its first yield at once, so a playing replay
			// gets one label and slider refresh before PauseReplay.
			base.StartCoroutine(this.UpdateTime());
			this._sceneReplayService.PauseReplay();
		}

		private void OnClickPlayButton()
		{
			this._sceneReplayService.StartReplay(this.replayDescriptor.slider.value);
			this.replayDescriptor.playButton.gameObject.SetActive(false);
			this.replayDescriptor.pauseButton.gameObject.SetActive(true);
			base.StartCoroutine(this.UpdateTime());
		}

		private void OnClickPauseButton()
		{
			this._sceneReplayService.StopReplay();
			this.replayDescriptor.playButton.gameObject.SetActive(true);
			this.replayDescriptor.pauseButton.gameObject.SetActive(false);
		}

		private IEnumerator UpdateTime()
		{
			WaitForSeconds yieldInstruction = new WaitForSeconds(1f);
			while (this._sceneReplayService.IsPlaying)
			{
				this.RefreshTime();
				this.replayDescriptor.slider.value = this._sceneReplayService.CurrentReplayNormalized;
				yield return yieldInstruction;
			}
		}

		private void RefreshTime()
		{
			this.replayDescriptor.replayTime.text = TimeUtils.GetTimeAsMMSString(this._sceneReplayService.CurrentReplayTime) + " / " + TimeUtils.GetTimeAsMMSString(this._sceneReplayService.LastReplayTime);
		}

		private void OnDisable()
		{
			this.replayDescriptor.slider.OnChangeValue -= this.OnChangeValueSlider;
			this.replayDescriptor.playButton.OnClickButton -= this.OnClickPlayButton;
			this.replayDescriptor.slider.OnClick -= this.HandleOnClick;
			this.replayDescriptor.pauseButton.OnClickButton -= this.OnClickPauseButton;
			if (this._sceneReplayService != null)
			{
				this._sceneReplayService.OnReplayProgress -= this.HandleOnSceneReplayProgress;
			}
		}

		private HDES_Replay replayDescriptor;

		[Inject]
		private ISceneReplayService _sceneReplayService;
	}
}
