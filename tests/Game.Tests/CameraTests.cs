/*
 * Tests how the main camera frames the farm and answers input: the tutorial's first view,
 * one-finger drags that glide on after release and stop at an edge, drags blocked while a form is
 * open, pinch zoom held between 50 and 70 degrees of field of view, and the fixed pose of the door
 * tour. Each test builds its own Farm in a using block, drives it with scripted commands through
 * Do and with raw touches through Input.SetTouches, then reads Camera.main.
 */
using ELSANO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CameraTests
	{
		[Fact]
		public void TheFirstGuideStepFramesTheFirstPen()
		{
			using (Farm farm = new Farm(tutorial: true))
			{
				Assert.Equal(new Vector3(22, 37, 26), Camera.main.transform.position);
				Assert.Equal(60f, Camera.main.fieldOfView);
			}
		}

		[Fact]
		public void DragPansWithInertiaButNotPastTheEdgeNorUnderAForm()
		{
			using (Farm farm = VisitorTests.PastTheTutorial())
			{
				Transform cam = Camera.main.transform;
				Vector3 start = cam.position;
				farm.Do("drag 100 100 150 130 200 160");
				Vector3 released = cam.position;
				farm.Do("wait 2");
				// A drag toward larger screen x and y moves the camera to smaller world x and z.
				// After the release it keeps going the same way.
				Assert.True(released.x < start.x && released.z < start.z, "the farm follows the finger");
				Assert.True(cam.position.x < released.x && cam.position.z < released.z, "and glides on after the release");

				Vector3 before = cam.position;
				// This 2900-pixel drag along x starts from the spot the first glide left. It must
				// leave x unchanged, which the test reads as the camera being held at its edge.
				farm.Do("drag 100 100 3000 100");
				farm.Do("wait 2");
				Assert.Equal(before.x, cam.position.x);

				// With the form this click opens, the same drag that moved the camera before must
				// leave it exactly where it was.
				farm.Do("click MainView OnClickLoveNum");
				farm.Do("drag 100 100 150 130 200 160");
				farm.Do("wait 2");
				Assert.Equal(before, cam.position);
			}
		}

		[Fact]
		public void AFingerPansAsFarAsItMovesAndNotWhileItRests()
		{
			using (Farm farm = VisitorTests.PastTheTutorial())
			{
				Transform cam = Camera.main.transform;
				Input.SetTouches(new Touch(TouchPhase.Began, new Vector2(100, 100)));
				farm.Do("wait 0.1");
				Vector3 start = cam.position;
				Input.SetTouches(new Touch(TouchPhase.Moved, new Vector2(150, 100)));
				farm.Do("wait 0.1");
				// A 50-pixel move along x shifts x back by 50 times rate. For instance, a rate of
				// 0.1 moves it 5 units. The check is to three decimals.
				Assert.Equal(start.x - 50 * MainCameraController.Instance.rate, cam.position.x, 3);

				Vector3 moved = cam.position;
				// A stationary touch held for a full second must not move the camera, so no glide
				// carries on while the finger rests.
				Input.SetTouches(new Touch(TouchPhase.Stationary, new Vector2(150, 100)));
				farm.Do("wait 1");
				Assert.Equal(moved, cam.position);
			}
		}

		[Fact]
		public void PinchZoomsWithinItsRange()
		{
			using (Farm farm = VisitorTests.PastTheTutorial())
			{
				// Spreading from 300 to 400 pixels zooms in to the 50-degree floor. A far wider
				// spread, from 100 to 1100, still stays at 50. Pinching in from 400 to 200 widens
				// the view to the 70-degree ceiling.
				Pinch(farm, 300, 400);
				Assert.Equal(50f, Camera.main.fieldOfView, 3);
				Pinch(farm, 100, 1100);
				Assert.Equal(50f, Camera.main.fieldOfView, 3);
				Pinch(farm, 400, 200);
				Assert.Equal(70f, Camera.main.fieldOfView, 3);
			}
		}

		// Two fingers put down 'from' pixels apart, spread to 'to' pixels apart, lifted.
		static void Pinch(Farm farm, float from, float to)
		{
			// Both fingers sit at y 900, one at x 500 and one offset by from, so their gap is
			// exactly from. The Moved phase then sets the gap to to.
			Input.SetTouches(new Touch(TouchPhase.Began, new Vector2(500, 900)), new Touch(TouchPhase.Began, new Vector2(500 + from, 900)));
			farm.Do("wait 0.1");
			Input.SetTouches(new Touch(TouchPhase.Moved, new Vector2(500, 900)), new Touch(TouchPhase.Moved, new Vector2(500 + to, 900)));
			farm.Do("wait 0.1");
			// Clearing the touches ends the gesture, so the next Pinch starts with a fresh Began
			// pair instead of continuing this one.
			Input.ClearTouches();
			farm.Do("wait 0.1");
		}

		[Fact]
		public void TheTourTakesTheCameraToTheDoor()
		{
			using (Farm farm = VisitorTests.PastTheTutorial())
			{
				farm.Do("wait 600");
				farm.Do("click MainView/m_openDoor OnClickOpenDoorByAd");
				farm.Do("wait 1");
				// After the 600-second wait and the door button, one second is enough for the
				// camera to hold exactly this position and a 77.7-degree field of view.
				Assert.Equal(new Vector3(27.10925f, 37.4f, -2.8f), Camera.main.transform.position);
				Assert.Equal(77.7f, Camera.main.fieldOfView);
			}
		}
	}
}
