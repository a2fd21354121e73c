using UnityEngine;
using Xunit;

/// <summary>Tex.Set's sheet cells and ClickCheck's press and release, through the pointer and its ray.</summary>
public class TexAndClickTests {
	static Vector2 Offset(Renderer r) { return r.material.offsets["_MainTex"]; }

	[Fact]
	public void TexPicksTheCellOfASheet() {
		Tex tex = new GameObject("t").AddComponent<Tex>();
		Renderer r = new GameObject("r").AddComponent<Renderer>();
		tex.Set(r, 5, true, 64, 64, 8);
		Assert.Equal(new Vector2(5 * 64 / 2048f, 0), Offset(r));
		tex.Set(r, 10, true, 64, 64, 8);
		Assert.Equal(new Vector2(2 * 64 / 2048f, -64 / 2048f), Offset(r));
		// Length per column, and a negative cell wraps to the row above cell 0.
		tex.Set(r, 10, false, 64, 32, 8);
		Assert.Equal(new Vector2(64 / 2048f, -2 * 32 / 2048f), Offset(r));
		tex.Set(r, -1, true, 64, 64, 8);
		Assert.Equal(new Vector2(7 * 64 / 2048f, 64 / 2048f), Offset(r));
	}

	static ClickCheck Button(out Collider col) {
		new GameObject("UI Camera");
		GameObject g = new GameObject("button");
		col = g.AddComponent<Collider>();
		ClickCheck b = g.AddComponent<ClickCheck>();
		b.Call("Start");
		Physics.target = g;
		return b;
	}

	static void Press(ClickCheck b, bool down, bool up) {
		Input.down = down;
		Input.up = up;
		b.BtnOn(0);
		Input.down = Input.up = false;
	}

	[Fact]
	public void ClickCheckSeesAPressAndReleaseOverItsCollider() {
		using (new Scene(run: false)) {
			ClickCheck b = Button(out Collider col);
			Press(b, true, false);
			Assert.True(b.OnDrag());
			Assert.False(b.OnCheck());
			Assert.True(b.OnCheckDown());
			Assert.False(b.OnCheckDown());
			Press(b, false, true);
			Assert.True(b.OnCheck());
			Press(b, false, false);
			Assert.False(b.OnCheck());
			Assert.False(b.OnDrag());
			// A hidden button's collider takes no press.
			col.enabled = false;
			Press(b, true, false);
			Assert.False(b.OnDrag());
		}
	}
}
