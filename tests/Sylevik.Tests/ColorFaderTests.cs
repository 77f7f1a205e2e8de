/*
 * Tests a ColorFader that fades its colour's alpha over a set duration and hands the colour each
 * frame to a material, a sprite and a GUI overlay. Overlay reads the overlay's private texture
 * field by reflection and returns its first pixel, so the GUI colour can be compared without
 * drawing.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The ColorFader family: a colour faded over time and handed to materials, sprites and a GUI overlay.</summary>
public class ColorFaderTests : LooseComponentTest
{
	static Color Overlay(ColorFaderGUI gui)
	{
		var texture = (Texture2D)typeof(ColorFaderGUI).GetField("texture", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gui);
		return texture.GetPixel(0, 0);
	}

	[Fact]
	public void FaderFadesInAndOutAndHandsItsColourOn()
	{
		var fader = Build<ColorFader>("Curtain", f => {
			f.playAutomatically = true;
			f.targetColor = new Color(1, 0, 0, 1);
			f.fadeDuration = 1;
			f.gameObject.AddComponent<MeshRenderer>();
			f.gameObject.AddComponent<SpriteRenderer>();
			f.gameObject.AddComponent<ColorFaderMaterial>();
			f.gameObject.AddComponent<ColorFaderSprite>();
		});
		var renderer = fader.GetComponent<MeshRenderer>();
		var sprite = fader.GetComponent<SpriteRenderer>();
		var gui = Build<ColorFaderGUI>("Overlay", g => g.fader = fader);
		var fadeOut = Build<ColorFaderFade>("FadeOutButton", b => { b.fader = fader; b.fadeIn = false; });

		StandIn.Frame();
		StandIn.Run(0.5f);
		// Halfway through the 1 s fade the alpha is near 0.5; the tolerance allows for frame
		// stepping.
		Near(0.5f, fader.color.a, 0.05f);
		Assert.True(renderer.enabled);
		Assert.Equal(fader.color, renderer.material.GetColor("_Color"));
		Assert.Equal(fader.color, sprite.color);
		Assert.Equal(fader.color, Overlay(gui));
		StandIn.Run(0.6f);
		Assert.Equal(new Color(1, 0, 0, 1), sprite.color);

		fadeOut.Run();
		StandIn.Run(0.5f);
		Near(0.5f, sprite.color.a, 0.05f);
		StandIn.Run(0.6f);
		Assert.Equal(new Color(1, 0, 0, 0), sprite.color);
		Assert.Equal(new Color(1, 0, 0, 0), Overlay(gui));
		// At zero alpha the mesh renderer is switched off instead of drawing a clear material.
		Assert.False(renderer.enabled);
		// OnGUI is called while faded out; the empty Lines at the end shows it logged nothing.
		gui.SendMessage("OnGUI");

		// Faded in again, the alpha goes to 1 even for a clear target; no time sets it at once.
		fader.targetColor = new Color(0, 0, 1, 0);
		fader.FadeIn();
		StandIn.Run(1.1f);
		Assert.Equal(new Color(0, 0, 1, 1), sprite.color);
		Assert.True(renderer.enabled);
		fader.Fade(new Color(0, 1, 0, 1), 0);
		Assert.Equal(new Color(0, 1, 0, 1), sprite.color);
		Assert.Empty(Lines);
	}
}
