using UnityEngine;

namespace Velnonor.Client
{
	/// <summary>
	/// What a projectile looks like in flight: from its launch point to the centre of its target
	/// along an arc, timed by the simulated projectile's elapsed and travel time. When the
	/// projectile is done it goes back to its pool (isPool) or is destroyed.
	/// </summary>
	public class DCProjectileView : MonoBehaviour
	{
		[Tooltip("Fetched from and released to PoolManager instead of instantiated and destroyed.")]
		public bool isPool = true;
		[Tooltip("Height of the arc's middle above the straight line.")]
		public float arcHeight = 1f;
		[Tooltip("Seconds shown when there is no projectile to follow.")]
		public float lifetimeWithoutProjectile = 0.5f;

		private DCProjectile projectile;
		private Vector3 start;
		private Vector3 end;
		private float shownTime;

		public bool Flying { get; private set; }

		/// <summary>
		/// Starts the flight of the projectile from startPos. A null projectile (a turret that
		/// shows one without a target) stays at startPos for lifetimeWithoutProjectile.
		/// </summary>
		public void Setup(DCProjectile projectile, Vector3 startPos)
		{
			this.projectile = projectile;
			start = startPos;
			end = startPos;
			shownTime = 0f;
			Flying = true;
			transform.position = startPos;
			UpdateTarget();
		}

		private void Update()
		{
			if (!Flying)
			{
				return;
			}
			shownTime += Time.deltaTime;
			float t;
			if (projectile == null)
			{
				t = lifetimeWithoutProjectile > 0f ? shownTime / lifetimeWithoutProjectile : 1f;
			}
			else
			{
				UpdateTarget();
				t = projectile.travelTime > FixedMath.Fix64.Zero ? (float)(projectile.elapsedTime / projectile.travelTime) : 1f;
				if (projectile.PendingDelete)
				{
					t = 1f;
				}
			}
			t = Mathf.Clamp01(t);
			if (projectile != null)
			{
				Vector3 mid = UnityUtils.CalculateMidpoint(start, end) + Vector3.up * arcHeight;
				Vector3 pos = UnityUtils.QuadraticCurveLerp(new Vector3[] { start, mid, end }, t);
				Vector3 dir = pos - transform.position;
				if (dir.sqrMagnitude > 0f)
				{
					transform.rotation = Quaternion.LookRotation(dir);
				}
				transform.position = pos;
			}
			if (t >= 1f)
			{
				Finish();
			}
		}

		/// <summary>
		/// Follows the target while it is in the game state; a gone target keeps its last point.
		/// </summary>
		private void UpdateTarget()
		{
			if (projectile == null)
			{
				return;
			}
			CGameEntity target = DCGameManager.Instance.GameState.GetEntity(projectile.targetId);
			if (target != null)
			{
				end = (Vector3)target.BoundingBox.Center;
			}
		}

		private void Finish()
		{
			Flying = false;
			projectile = null;
			if (isPool)
			{
				PoolManager.Release(gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
