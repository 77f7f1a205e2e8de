/*
 * Tests the filter preset components and AspectPresetController. A presets component is built
 * inactive with named cutoffs, applies startPreset when activated and then animates toward
 * autoTargetPreset over animateDuration. Frames of dt seconds drive the animation. GoTo changes
 * the cutoff at once, while AnimateTo moves it over time.
 */
using Sylevik.Audio.Presets;
using Sylevik.Presets;
using UnityEngine;
using Xunit;

public class PresetsTests : GameTest
{
	/// <summary>
	/// 0.125 s frames make 0.25 s exactly two frames and 0.5 s four.
	/// </summary>
	const float dt = 0.125f;

	static AudioPassPreset Preset(string name, float cutoff)
	{
		return new AudioPassPreset { name = name, cutoffFrequency = cutoff };
	}

	static AudioLowPassPresets LowPass(string start, string autoTarget)
	{
		var go = new GameObject("Radio");
		go.SetActive(false);
		go.AddComponent<AudioLowPassFilter>();
		var presets = go.AddComponent<AudioLowPassPresets>();
		presets.presets = new[] { Preset("muffled", 1000f), Preset("bright", 5000f), Preset("open", 24000f), Preset("clear", 22000f) };
		presets.startPreset = start;
		presets.autoTargetPreset = autoTarget;
		presets.animateDuration = 0.5f;
		go.SetActive(true);
		return presets;
	}

	[Fact]
	public void FilterPresetsGoAndAnimateToANamedCutoff()
	{
		StandIn.Frame(dt);
		var lowPass = LowPass("muffled", "bright");
		var filter = lowPass.GetComponent<AudioLowPassFilter>();
		Assert.Equal(1000f, filter.cutoffFrequency);
		// A quarter second into the 0.5 s animation is halfway from 1000 to 5000 Hz, which is
		// 3000.
		StandIn.Run(0.25f, dt);
		Assert.Equal(3000f, filter.cutoffFrequency);
		StandIn.Run(0.5f, dt);
		Assert.Equal(5000f, filter.cutoffFrequency);
		Assert.True(filter.enabled);

		// At 22000 Hz and above the low-pass filter is off, and stays off.
		lowPass.GoTo("open");
		Assert.False(filter.enabled);
		lowPass.AnimateTo("clear");
		for (int frame = 0; frame < 8; frame++)
		{
			StandIn.Frame(dt);
			Assert.False(filter.enabled);
		}
		Assert.Equal(22000f, filter.cutoffFrequency);
		lowPass.AnimateTo("muffled");
		StandIn.Frame(dt);
		Assert.True(filter.enabled);

		var go = new GameObject("Phone");
		go.SetActive(false);
		var highFilter = go.AddComponent<AudioHighPassFilter>();
		var highPass = go.AddComponent<AudioHighPassPresets>();
		highPass.presets = new[] { Preset("thin", 2000f), Preset("full", 10f) };
		highPass.startPreset = "full";
		highPass.autoTargetPreset = "thin";
		highPass.animateDuration = 0.5f;
		go.SetActive(true);
		// The high-pass component follows the same pattern: it starts at "full" (10 Hz), reaches
		// "thin" (2000 Hz) within 1 s, and GoTo jumps back at once.
		Assert.Equal(10f, highFilter.cutoffFrequency);
		StandIn.Run(1f, dt);
		Assert.Equal(2000f, highFilter.cutoffFrequency);
		highPass.GoTo("full");
		Assert.Equal(10f, highFilter.cutoffFrequency);
	}

	[Fact]
	public void AspectPresetControllerAppliesThePresetNearestTheScreen()
	{
		StandIn.SetScreenSize(2048, 1536);
		// Null start and target presets leave the cutoff to the controller.
		var lowPass = LowPass(null, null);
		var go = new GameObject("Aspect");
		go.SetActive(false);
		var controller = go.AddComponent<AspectPresetController>();
		controller.aspects = new[]
		{
			new AspectPresetController.AspectPreset { aspect = 16f / 9f, preset = "bright" },
			new AspectPresetController.AspectPreset { aspect = 4f / 3f, preset = "muffled" },
		};
		controller.presets = new PresetsBase[] { lowPass };
		go.SetActive(true);
		// 2048×1536 is a 4:3 screen, so activation applies "muffled" at 1000 Hz. After the switch
		// to 1920×1080, which is 16:9, Run applies "bright" at 5000 Hz.
		Assert.Equal(1000f, lowPass.GetComponent<AudioLowPassFilter>().cutoffFrequency);

		StandIn.SetScreenSize(1920, 1080);
		controller.Run();
		Assert.Equal(5000f, lowPass.GetComponent<AudioLowPassFilter>().cutoffFrequency);
	}
}
