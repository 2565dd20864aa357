/*
 * Checks one rule at a time, the ones the race, HUD, advert and spawning behaviour depend on. Some
 * tests build a full Scene, and others add components to bare GameObjects and step time with
 * Engine.Frame. Private fields are read through Scene.Field. Most checks bracket a threshold, with
 * one value just below it and one just above.
 */
using System.Linq;
using RacingGameKit;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : SceneTest {
	[Fact]
	public void FormatTime () {
		RaceUI_SplitScreen ui = new GameObject ().AddComponent<RaceUI_SplitScreen> ();
		// Negative times clamp to zero. The flag drops the fraction part, and the last argument
		// sets how many fraction digits are kept.
		Assert.Equal ("00:00:00", ui.FormatTime (0, true, 2));
		Assert.Equal ("00:00:00", ui.FormatTime (-5, true, 2));
		Assert.Equal ("00:12:05", ui.FormatTime (12.05f, true, 2));
		Assert.Equal ("00:12:0", ui.FormatTime (12.05f, true, 1));
		Assert.Equal ("00:12", ui.FormatTime (12.05f, false, 2));
		// 3725.5 s is 62 min 5.5 s and shows as 02:05:50, so minutes above 59 wrap.
		Assert.Equal ("02:05:50", ui.FormatTime (3725.5f, true, 2));
	}

	[Fact]
	public void HudWaitsForBothPlayers () {
		GameObject manager = new GameObject ("Race Manager");
		Race_Manager race = manager.AddComponent<Race_Manager> ();
		RaceUI_SplitScreen ui = manager.AddComponent<RaceUI_SplitScreen> ();
		race.Player1 = new GameObject ("Player");
		race.Player1.AddComponent<Racer_Register> ();
		GameObject player2 = new GameObject ("Player 2");
		player2.AddComponent<Racer_Register> ();
		// With only Player1 set, two frames pass without any line naming RaceUI_SplitScreen. Once
		// Player2 is set, one frame is enough to pick up the second register by name.
		Engine.Frame (Scene.FrameTime);
		Engine.Frame (Scene.FrameTime);
		Assert.DoesNotContain ("RaceUI_SplitScreen.", Log);
		race.Player2 = player2;
		Engine.Frame (Scene.FrameTime);
		Assert.Equal ("Player 2", ((Racer_Detail) Scene.Field (ui, "Player2")).RacerName);
	}

	[Fact]
	public void ImageCountdown () {
		Scene scene = new Scene ();
		RaceUI_SplitScreen ui = scene.raceManager.GetComponent<RaceUI_SplitScreen> ();
		ui.CountdownWindowStyle = RaceUI_SplitScreen.enumCoundownStyle.Images;
		ui.StartRedTexture = new Texture2D (1, 1) { name = "red" };
		ui.StartYellowTexture = new Texture2D (1, 1) { name = "yellow" };
		ui.StartGreenTexture = new Texture2D (1, 1) { name = "green" };
		ui.StartBlankTexture = new Texture2D (1, 1) { name = "blank" };
		// Lights joins the bracketed texture names in the order they are drawn.
		string Lights () => string.Concat (GUI.drawn.Where (text => text.StartsWith ("[")));
		scene.Run ("press keypad");
		// In image mode red shows at once, yellow by 2.05 s, green by 3.05 s, and all lights are
		// gone between 4.8 s and 5.0 s.
		Assert.Equal ("[red][blank][blank]", Lights ());
		scene.Wait (2.05f);
		Assert.Equal ("[red][yellow][blank]", Lights ());
		scene.Wait (1);
		Assert.Equal ("[red][yellow][green]", Lights ());
		scene.Wait (1.75f);
		Assert.Equal ("[red][yellow][green]", Lights ());
		scene.Wait (0.2f);
		Assert.Equal ("", Lights ());
	}

	[Fact]
	public void ShortLapIsNotKept () {
		Scene scene = new Scene ();
		// A 59.5 s lap is not stored: bestTime keeps its -1 default, and the best text stays at
		// zero.
		scene.Run ("lap");
		scene.Wait (59.5f);
		scene.Run ("lap");
		Assert.Equal (-1, PlayerPrefs.GetFloat ("bestTime", -1));
		Assert.StartsWith ("Best Lap\n00:00:00\n", scene.finish.bestTimeTxt.text);
	}

	[Fact]
	public void HouseAdvertSlots () {
		// With the counter preset to 3, the full-screen tap after loading wraps back to
		// trackracing1.
		PlayerPrefs.SetInt ("avasp0", 3);
		Scene scene = new Scene ();
		scene.Wait (0.1f);
		scene.advert.isFullScreen = true;
		scene.Run ("tap");
		Assert.Equal ("trackracing1", Scene.Field (scene.advert, "slotIdReference"));

		// An unknown slot falls back to trackracingFallback. With canUseFallback false the slot
		// name is kept and nothing loads.
		scene.advert.ReloadAdWithSlotId ("trackracing3");
		Assert.Equal ("trackracingFallback", Scene.Field (scene.advert, "slotIdReference"));
		Assert.Equal ("com.example.moregames", Scene.Field (scene.advert, "url"));
		scene.advert.ReloadAdWithSlotId ("trackracing9");
		Assert.Equal ("trackracingFallback", Scene.Field (scene.advert, "slotIdReference"));
		scene.advert.canUseFallback = false;
		scene.advert.ReloadAdWithSlotId ("trackracing9");
		Assert.Equal ("trackracing9", Scene.Field (scene.advert, "slotIdReference"));
		Assert.False (scene.advert.loadedAd);
	}

	[Fact]
	public void HouseAdvertFallsBackToADownloadedSlot () {
		// With the counter at 7, the default icon is still shown at 4.9 s and a loaded advert by
		// 5.1 s. It lands on slot 1, 2 or the fallback, and the counter reads 1.
		PlayerPrefs.SetInt ("avasp0", 7);
		Scene scene = new Scene ();
		scene.Wait (4.9f);
		Assert.Equal ("default icon", scene.advert.GetComponent<MeshRenderer> ().material.mainTexture.name);
		scene.Wait (0.2f);
		Assert.True (scene.advert.loadedAd);
		Assert.Matches ("^trackracing(1|2|Fallback)$", (string) Scene.Field (scene.advert, "slotIdReference"));
		Assert.Equal (1, PlayerPrefs.GetInt ("avasp0", 0));
	}

	[Fact]
	public void ShakeFallsOffWithDistance () {
		// Each call uses a fresh scene and seed 5, so every distance draws the same random value.
		// Shake is full at 100, half at the midpoint 135, and zero at 170.
		float Shake (float distance) {
			Scene scene = new Scene ();
			UnityEngine.Random.InitState (5);
			scene.main.addExplosion (new Vector3 (0, 0, distance));
			return (float) Scene.Field (scene.main, "camShakeX");
		}
		float full = Shake (100);
		Assert.NotEqual (0, full);
		Assert.Equal (full * 0.5f, Shake (135), 4);
		Assert.Equal (0, Shake (170));
	}

	[Fact]
	public void SpawnPacingAndPoints () {
		Scene scene = new Scene ();
		// Rival totals of 4, 5, 6, 7, 8 and 13 are reached at 4, 14, 22, 28, 34 and 64 s. Each
		// count is checked 0.1 s before its time and 0.3 s after.
		foreach ((float time, int count) in new[] { (4f, 4), (14f, 5), (22f, 6), (28f, 7), (34f, 8), (64f, 13) }) {
			scene.Wait (time - 0.1f - Time.time);
			Assert.Equal (count - 1, scene.Rivals.Length);
			scene.Wait (0.4f);
			Assert.Equal (count, scene.Rivals.Length);
		}
		// Twenty more seconds add no rival, so 13 is the cap.
		scene.Wait (20);
		Assert.Equal (13, scene.Rivals.Length);
		Vector3[] points = scene.control.spawnObjects.Select (p => p.transform.position).ToArray ();
		// Spawn points cycle, so rival i stands at point i mod 4.
		Assert.Equal (Enumerable.Range (0, 13).Select (i => points[i % 4]), scene.Rivals.Select (r => r.transform.position));

		// An unregistered rival is replaced between 5.9 s and 6.1 s later.
		scene.control.unregister (scene.Rivals[0]);
		scene.Wait (5.9f);
		Assert.Equal (12, scene.Rivals.Length);
		scene.Wait (0.2f);
		Assert.Equal (13, scene.Rivals.Length);
	}

	[Fact]
	public void OnlyIdleRivalsAreRemoved () {
		Scene scene = Race ();
		AICarHandler[] rivals = scene.Rivals;
		// Only rival 0 has both speed and gear 1. Rival 1 only moves, and rival 2 is left alone.
		// After 8 s only rival 0 remains.
		rivals[0].rigidbody.velocity = new Vector3 (0, 0, 5);
		rivals[0].engine.CurrentGear = 1;
		rivals[1].rigidbody.velocity = new Vector3 (0, 0, 5);
		scene.Wait (7.8f);
		Assert.All (rivals, r => Assert.True (r != null));
		scene.Wait (0.2f);
		Assert.True (rivals[0] != null);
		Assert.True (rivals[1] == null && rivals[2] == null);
	}

	[Fact]
	public void InterstitialRetriesWhenNoneIsReady () {
		// With no interstitial created, the try at about 60 s shows nothing. After
		// CreateAdMobInterstitials, one shows between 64.9 s and 65.2 s, about five seconds after
		// that try.
		new GameObject ().AddComponent<ingameHandler> ();
		Engine.Frame (59.9f);
		Engine.Frame (0.2f);
		Assert.DoesNotContain ("Interstitial shown", Log);
		AVAdMobManager.Instance.CreateAdMobInterstitials ();
		Engine.Frame (4.8f);
		Assert.DoesNotContain ("Interstitial shown", Log);
		Engine.Frame (0.3f);
		Assert.Equal (1, Count ("Interstitial shown"));
	}
}
