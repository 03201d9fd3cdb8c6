/*
 * Runs Start as a coroutine that loops for as long as the component lives. Each pass pushes the
 * Rigidbody2D on the same object with a random vector scaled by ForceMultiplier, then waits Delay
 * seconds.
 */
using com.fenvito.blackbox;
using UnityEngine;
using System.Collections;

namespace com.fenvito.blackbox.Utils
{
	public class AddForceConstantly : MonoBehaviour 
	{
		public float ForceMultiplier = 1f;
		public float Delay = 1f;

		private IEnumerator Start()
		{
			var rigidbody = GetComponent<Rigidbody2D>();

			while (true)
			{
				// Each component is drawn from [-1, 1] and the vector is not normalized, so its
				// length ranges up to about 1.41 times ForceMultiplier.
				rigidbody.AddForce(new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * ForceMultiplier);

				yield return new WaitForSeconds(Delay);
			}
		}
	}
}
