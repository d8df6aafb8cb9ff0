/*
 * Counts down the shared CPvpMenu.remainTime every frame and shows it as HH:MM:SS. While time is
 * left, a slider fills toward 1 over 1200 seconds and the ready sprite stays hidden. Once the time
 * goes negative, the slider stays at 1 and the ready sprite pulses.
 */
using System;
using UnityEngine;

public class CColoProgress : MonoBehaviour
{
	public UILabel RemainTime;

	public UISprite ReadySprite;

	public UISlider RemainProgress;

	private readonly float MAX_REMAIN_TIME = 1200f;

	private void Start()
	{
	}

	private void Update()
	{
		this.RemainTimeProgressProcess();
	}

	private void RemainTimeProgressProcess()
	{
		CPvpMenu.remainTime -= Time.deltaTime;
		if (CPvpMenu.remainTime >= 0f)
		{
			TimeSpan timeSpan = TimeSpan.FromSeconds((double)CPvpMenu.remainTime);
			this.RemainTime.text = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			// For example, with 900 seconds left the slider value is (1200 - 900) / 1200 = 0.25.
			this.RemainProgress.sliderValue = (this.MAX_REMAIN_TIME - CPvpMenu.remainTime) / this.MAX_REMAIN_TIME;
			if (this.ReadySprite.enabled)
			{
				this.ReadySprite.enabled = false;
			}
		}
		else
		{
			if (this.RemainProgress.sliderValue <= 1f)
			{
				this.RemainProgress.sliderValue = 1f;
			}
			if (!this.ReadySprite.enabled)
			{
				this.ReadySprite.enabled = true;
			}
			// Abs(sin(3t)) repeats every π/3, about 1.05 seconds, fading the sprite between 0 and
			// 1.
			this.ReadySprite.alpha = Mathf.Abs(Mathf.Sin(Time.time * 3f));
		}
	}
}
