using UnityEngine;

// Steps of the combat tests: the mouse on a point of the world, aiming while walking, arming on the way east.
public static partial class Play
{
	/// <summary>Puts the mouse where the game's aim point lands on the ground point: the game takes the point under
	/// the mouse at the camera's floor distance (CameraMovement.m_relCameraPosMag), so the mouse goes where the camera
	/// sees the point above or below the ground point at that depth.</summary>
	public static void MouseAt(Vector3 ground)
	{
		Camera camera = Camera.main;
		Vector3 from = camera.transform.position, forward = camera.transform.forward;
		float depth = camera.GetComponent<CameraMovement>().m_relCameraPosMag;
		ground.y = from.y + (depth - (ground.x - from.x) * forward.x - (ground.z - from.z) * forward.z) / forward.y;
		Vector3 v = camera.WorldToViewportPoint(ground);
		Input.mousePosition = new Vector3(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height, 0f);
	}

	/// <summary>Holds the aim button with the mouse on the point (the player turns to it) and the move key for
	/// the frames (in aim mode the player walks a metre a second), then lets go of both.</summary>
	public static void AimWalk(Vector3 aimAt, KeyCode move, int frames)
	{
		MouseAt(aimAt);
		Input.SetKey(KeyCode.Mouse1, true);
		HostGame.Frames(10);
		Input.SetKey(move, true);
		HostGame.Frames(frames);
		Input.SetKey(move, false);
		Input.SetKey(KeyCode.Mouse1, false);
		HostGame.Frames(2);
	}

	/// <summary>New game, then east along the spawn line picking up the bullets (and the pistol they bring)
	/// and the chloroform, both equipped from the inventory; the player stops 1.8 m behind the east guard.</summary>
	public static void NewGameArmed()
	{
		NewGame();
		Arm();
	}

	/// <summary>The walk east and the equipping of <see cref="NewGameArmed"/>.</summary>
	public static void Arm()
	{
		AimWalk(new Vector3(20f, 0f, 0f), KeyCode.D, 250);
		foreach (KeyCode key in new KeyCode[] { KeyCode.I, KeyCode.Space, KeyCode.S, KeyCode.Space, KeyCode.I })
			HostGame.Press(key);
	}
}
