/*
 * Runs the Tests scene in this process through GameScene, whose log gathers output and whose
 * Frames and RunUntil pump the loop. The tests load a prefab from a bundle through PrefabManager
 * and request a scene through the resource manager. They set a gyro attitude and the screen
 * orientation for the camera, and let the gesture and tween run. They press keys that change the
 * time scale and run a context menu item. Screen.orientation is static, so the test that changes
 * it sets it back to LandscapeLeft.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs of the test scene (--scene Tests): prefabs and scenes through the resource manager, the
	/// gyro camera and the test components.
	/// </summary>
	public class ToolsTests
	{
		static int Count(GameScene scene, string text)
		{
			// Counts literal matches of the text in the scene's log.
			return Regex.Matches(scene.log.ToString(), Regex.Escape(text)).Count;
		}

		[Fact]
		public void PrefabFromABundleIsPlacedOnceUnderTheCameraWithItsLuaAndAnUnknownNameNot()
		{
			using (GameScene scene = new GameScene("Tests"))
			{
				scene.Frames(1);
				PrefabManager prefabs = scene.Find("PrefabManager").GetComponent<PrefabManager>();
				prefabs.CreatePrefab("TestPanel");
				scene.RunUntil(() => scene.Find("TestPanel") != null);
				// A second request for the same prefab and a request for an unknown name; the ten
				// frames give both time to finish.
				prefabs.CreatePrefab("TestPanel");
				prefabs.CreatePrefab("NoSuchPanel");
				scene.Frames(10);
				GameObject panel = scene.Find("TestPanel");
				// The panel hangs under the main camera, and its label text is set by the panel's
				// Lua.
				Assert.Equal(Camera.main.transform, panel.transform.parent);
				Assert.Equal("Lua runs on TestPanel", panel.GetComponent<UILabel>().text);
				Assert.Single(PlayerLoop.Objects, o => o.name == "TestPanel");
				Assert.Null(scene.Find("NoSuchPanel"));
				Assert.Contains("Error: RequestResource NoSuchPanel", scene.log.ToString());
			}
		}

		[Fact]
		public void SceneRequestedAsLuaAsksReachesTheScenesLuaScript()
		{
			using (GameScene scene = new GameScene("Tests"))
			{
				// Passing true requests it the way a scene is asked for; the proof is the scene's
				// Lua logging OnSceneLoaded.
				io.resourceManager.RequestResource("TestPanel", true);
				scene.Frames(3);
				Assert.Contains("OnSceneLoaded: SceneManager", scene.log.ToString());
			}
		}

		[Fact]
		public void GyroCameraLogsAndDrawsTheAttitudeOnlyWithAGyro()
		{
			using (GameScene scene = new GameScene("Tests"))
			{
				Quaternion attitude = Quaternion.Euler(30, 45, 0);
				// Setting an attitude gives the scene a gyro to read.
				PlayerLoop.gyroAttitude = attitude;
				scene.Frames(3);
				Transform camParent = Camera.main.transform.parent;
				Assert.Equal("camParent", camParent.name);
				// Compared as strings because Quaternion.ToString rounds, which absorbs float
				// error from building the rotation from Euler angles.
				Assert.Equal(Quaternion.Euler(90, 90, 0).ToString(), camParent.rotation.ToString());
				// In LandscapeLeft the logged rotation is the attitude times a 90° turn about z
				// (0.7071 is sin 45° and cos 45°); in LandscapeRight further down it is the
				// attitude itself.
				Assert.Contains("CamRot :" + (attitude * new Quaternion(0, 0, 0.7071f, 0.7071f)), scene.log.ToString());
				Assert.Contains("eulerAngles :(30.0, 45.0, 0.0)", scene.log.ToString());
				// With a gyro four GUI boxes are drawn; without one, none are.
				Assert.Equal(4, PlayerLoop.guiBoxes.Count);
			}
			using (GameScene scene = new GameScene("Tests"))
			{
				// No attitude is set here, so nothing is logged or drawn, but camParent is still
				// created.
				scene.Frames(3);
				Assert.Equal("camParent", Camera.main.transform.parent.name);
				Assert.DoesNotContain("CamRot", scene.log.ToString());
				Assert.Empty(PlayerLoop.guiBoxes);
			}
			Screen.orientation = ScreenOrientation.LandscapeRight;
			using (GameScene scene = new GameScene("Tests"))
			{
				Quaternion attitude = Quaternion.Euler(30, 45, 0);
				PlayerLoop.gyroAttitude = attitude;
				scene.Frames(3);
				Assert.Contains("CamRot :" + attitude, scene.log.ToString());
			}
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}

		[Fact]
		public void GestureSlidesBetweenRandomPointsAndTheTweenTurnsInLoopsAtTheKeysSpeed()
		{
			using (GameScene scene = new GameScene("Tests"))
			{
				scene.Frames(1);
				SlideGestureController gesture = scene.Find("TestGesture").GetComponentInChildren<SlideGestureController>();
				Transform turning = scene.Find("TestItween").transform;
				Assert.InRange(gesture.to.x, -500, 500);
				Assert.InRange(gesture.to.y, -300, 300);
				Assert.Equal(new Vector3(gesture.from.x, gesture.from.y, 0), gesture.transform.localPosition);
				scene.Frames(25);
				float turned = turning.eulerAngles.y;
				// After 25 frames the tween has turned between 100 and 108 degrees.
				Assert.InRange(turned, 100, 108);
				scene.Frames(10);
				Assert.Equal(new Vector3(gesture.to.x, gesture.to.y, 0), gesture.transform.localPosition);
				// eulerAngles wraps into 0 to 360, so after a further loop the angle reads lower
				// than before.
				Assert.InRange(turning.eulerAngles.y, 0, turned - 1);

				PlayerLoop.PressKey(KeyCode.S);
				scene.Frames(1);
				// S slows time to 0.01, and R sets it back to 1.
				Assert.Equal(0.01f, Time.timeScale);
				PlayerLoop.PressKey(KeyCode.R);
				scene.Frames(1);
				Assert.Equal(1f, Time.timeScale);
			}
		}

		[Fact]
		public void CornersAudioMenuItemAndStringSearchesLogTheirFindings()
		{
			using (GameScene scene = new GameScene("Tests"))
			{
				scene.Frames(3);
				// The corners of a 960 by 640 area centred on the origin, in this order; carriage
				// returns are removed so Windows line endings still match.
				Assert.Contains("(-480.0, -320.0, 0.0)\n(-480.0, 320.0, 0.0)\n(480.0, 320.0, 0.0)\n(480.0, -320.0, 0.0)", scene.log.ToString().Replace("\r", ""));
				Assert.InRange(Count(scene, "Audio is playing: False"), 4, 5);
				// Nothing plays yet, so every logged line reports False.
				Assert.Equal(0, Count(scene, "Audio is playing: True"));
				scene.Find("TestAudioSource").GetComponent<AudioSource>().Play();
				// The menu item runs "Do Something", which logs "Perform operation" exactly once
				// and no error.
				Assert.True(PlayerLoop.RunMenuItem(scene.Find("TestContextMenu"), "Do Something"));
				scene.Frames(3);
				Assert.InRange(Count(scene, "Audio is playing: True"), 4, 5);
				Assert.Equal(1, Count(scene, "Perform operation"));
				Assert.DoesNotContain("Error", scene.log.ToString());
			}
		}
	}
}
