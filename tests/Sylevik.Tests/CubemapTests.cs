/*
 * Checks that CubemapManager ranks local cubemaps by their volume weight at the camera, keeps the
 * nearest ones, normalises their weights and writes a cubemap, position and weight into each slot
 * of its box-projected materials. Probes are sphere or box volumes carrying a LocalCubemap, and
 * StandIn.Frame() runs the manager. Moving the camera between frames changes which slots are
 * filled and with what weight.
 */
using UnityEngine;
using Xunit;

/// <summary>Blending the local cubemaps around the camera into box-projected materials.</summary>
public class CubemapTests : LooseComponentTest
{
	/// <summary>
	/// Puts a LocalCubemap on a new sphere volume and gives it its own empty cubemap, so a material
	/// slot's texture can be traced back to its probe.
	/// </summary>
	static LocalCubemap Probe(string name, Vector3 position, float inner, float outer)
	{
		var volume = Build<LocalCubemapSphereVolume>(name, v => { v.innerRadius = inner; v.outerRadius = outer; }, position);
		var probe = volume.gameObject.AddComponent<LocalCubemap>();
		probe.cubemap = new Cubemap { name = name };
		probe.volume = volume;
		return probe;
	}

	[Fact]
	public void ManagerBlendsTheNearestCubemapsIntoItsMaterials()
	{
		MainCamera(Vector3.zero);
		var hall = Probe("Hall", new Vector3(0, 0, 0), 1, 4);
		// Door has inner radius 0, so at distance 2 its weight is (4 - 2) / 4 = 0.5. Garden, 100
		// away, lies outside its outer radius of 4.
		var door = Probe("Door", new Vector3(2, 0, 0), 0, 4);
		Probe("Garden", new Vector3(100, 0, 0), 1, 4);
		// Box centred at z 1.25 with half sizes 2 outer and 0.5 inner. The camera is 1.25 off
		// centre, so its weight is (2 - 1.25) / (2 - 0.5) = 0.5, halfway up the ramp.
		var box = Build<LocalCubemapBoxVolume>("Closet", v => { v.outerBounds = new Bounds(Vector3.zero, new Vector3(4, 4, 4)); v.innerBounds = new Bounds(Vector3.zero, new Vector3(1, 1, 1)); }, new Vector3(0, 0, 1.25f));
		var closet = box.gameObject.AddComponent<LocalCubemap>();
		closet.volume = box;
		closet.cubemap = new Cubemap { name = "Closet" };
		var floor = new Material(Shader.Find("Reflective/BoxProjected"));
		var manager = Build<CubemapManager>("Cubemaps", m => {
			m.materials.Add(floor);
			m.volumes.Add(Build<BoxVolume>("Room", v => v.bounds = new Bounds(new Vector3(0, 1, 0), new Vector3(2, 2, 2)), new Vector3(5, 0, 0)));
		});
		StandIn.Frame();

		// Raw weights: hall 1, closet halfway up its ramp 0.5, door 0.5; the nearest three, in order.
		Assert.Equal(new[] { hall, closet, door }, manager.GetKCubemaps(Vector3.zero, 3));
		Assert.Same(closet.cubemap, floor.GetTexture("_EnvBoxCube1"));
		Assert.Equal((Vector4)new Vector3(2, 0, 0), floor.GetVector("_EnvBoxPos2"));
		// Weights are normalised over the raw total of 2: the hall gets 1/2, and the closet and
		// the door each get 0.5/2.
		Near(0.5f, floor.GetFloat("_EnvBoxWeight0"));
		Near(0.25f, floor.GetFloat("_EnvBoxWeight1"));
		Near(0.25f, floor.GetFloat("_EnvBoxWeight2"));
		Assert.True(floor.HasProperty("_EnvBoxMatrix"));

		// Out of every volume but the hall's, the unused slots get a cubemap at no weight.
		Camera.main.transform.position = new Vector3(-3.5f, 0, 0);
		StandIn.Frame();
		// At x -3.5 the hall weighs (4 - 3.5) / 3. The door is 5.5 away, and the closet's box
		// reaches only to x -2, so the hall alone takes the whole weight.
		Near(1, floor.GetFloat("_EnvBoxWeight0"));
		Assert.NotNull(floor.GetTexture("_EnvBoxCube1"));
		Assert.Equal(0, floor.GetFloat("_EnvBoxWeight1"));
		Assert.Equal(0, floor.GetFloat("_EnvBoxWeight2"));

		// A box off the local origin ramps about its own centre.
		var shed = Build<LocalCubemapBoxVolume>("Shed", v => { v.outerBounds = new Bounds(new Vector3(0, 0, 4), new Vector3(4, 4, 4)); v.innerBounds = new Bounds(new Vector3(0, 0, 4), Vector3.one); });
		// z 5.25 is 1.25 from the shed's centre at z 4, the same half-ramp as the closet.
		Near(0.5f, shed.GetRawWeight(new Vector3(0, 0, 5.25f)));
	}

	[Fact]
	public void ManagerWithNoLocalCubemapPadsItsMaterialsAtNoWeight()
	{
		MainCamera(Vector3.zero);
		var floor = new Material(Shader.Find("Reflective/BoxProjected"));
		Build<CubemapManager>("Cubemaps", m => {
			m.materials.Add(floor);
			m.volumes.Add(Build<BoxVolume>("Room", v => v.bounds = new Bounds(Vector3.zero, new Vector3(2, 2, 2))));
		});
		StandIn.Frame();
		Assert.True(floor.HasProperty("_EnvBoxWeight2"));
		Assert.Equal(0, floor.GetFloat("_EnvBoxWeight0"));
	}
}
