/*
 * Moves this object along a UnitsPath through a PathFollower that it adds on Awake. It snaps to
 * the path start before moving, and to the path end once movement completes, before the caller's
 * callback runs.
 */
using System;
using UnityEngine;

namespace LORRETEC.Game.MainMenu
{
	public class CameraPathMover : MonoBehaviour
	{
		private PathFollower pathFollower;

		public float movingSpeed = 5f;

		private void Awake()
		{
			pathFollower = gameObject.AddComponent<PathFollower>();
			// The speed is copied only once, so later edits to movingSpeed have no effect.
			pathFollower.moveSpeed = movingSpeed;
			pathFollower.rotateSpeed = 0f;
		}

		public void StartPath(UnitsPath path, Action callback)
		{
			TeleportToTheStartPoint(path);
			Action pathCompleteCallback = () => { TeleportToTheEndPoint(path); callback(); };
			pathFollower.StartMovement(path, pathCompleteCallback);
		}

		public void TeleportToTheStartPoint(UnitsPath path)
		{
			transform.position = path.GetStart().position;
		}

		public void TeleportToTheEndPoint(UnitsPath path)
		{
			transform.position = path.GetEnd().position;
		}
	}
}
