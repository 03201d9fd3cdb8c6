/*
 * Runs a dialog whose Content rigidbody can be grabbed and flung with the pointer. Pointer events
 * only record a target point and whether the pointer holds the dialog. FixedUpdate moves the
 * Pointer body to that point and, while held, joins Content to Pointer with a FixedJoint. If the
 * drag force exceeds BreakForce, it removes Content's own ConfigurableJoint, unless
 * ConfirmationRequired is set. On release, the pointer joint is dropped and Content is thrown at
 * the averaged pointer speed. Update closes the dialog once both joints are gone and Content has
 * left the camera's view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
	public class PhysicalDialog : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
	{
		private Camera				_camera;
		/// <summary>
		/// Computed once in Awake, so later camera moves are not reflected in the off-screen check.
		/// </summary>
		private Bounds				_cameraBounds;
		private BoxCollider 		_contentCollider;

		private Joint				_pointerJoint;
		private Joint 				_contentJoint;

		private bool				_capturedByPointer;
		private Vector3 			_pointerPosition;
		/// <summary>
		/// Fed each physics step and cleared on every new press, so the throw speed reflects only
		/// the current drag.
		/// </summary>
		private FloatAverager		_pointerSpeedAverager;
		private bool 				_isShown;

		public Rigidbody 			Pointer;
		public Rigidbody			Content;
		public bool					ConfirmationRequired;
		public float				BreakForce = 50f;
		public float				MaxReleaseSpeed = 20f;


		protected virtual void Awake()
		{
			_camera = Camera.main;
			_cameraBounds = _camera.OrthographicBounds();

			_contentCollider = Content.GetComponent<BoxCollider>();
			_contentJoint = Content.GetComponent<ConfigurableJoint>();

			_pointerSpeedAverager = new FloatAverager(0.1f);
		}

		/// <summary>
		/// The _isShown flag makes OnShow, OnHide and OnClose run only on a real state change. A
		/// dialog that was never shown ignores Hide and Close.
		/// </summary>
		public void Show()
		{
			if (!_isShown)
			{
				OnShow();
				_isShown = true;
			}
		}

		public void Hide()
		{
			if (_isShown)
			{
				OnHide();
				_isShown = false;
			}
		}

		public void Close()
		{
			if (_isShown)
			{
				OnClose();
				_isShown = false;
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			var ray = _camera.ScreenPointToRay(eventData.position);

			// Capture starts when the ray hits any collider within 100 units. A press on empty
			// space leaves the pointer free.
			if (Physics.Raycast(ray, out RaycastHit hit, 100f))
			{
				_capturedByPointer = true;
				_pointerPosition = hit.point;

				_pointerSpeedAverager.Clear();
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			_pointerPosition = _camera.ScreenToWorldPoint(eventData.position);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_capturedByPointer = false;
			_pointerPosition = _camera.ScreenToWorldPoint(eventData.position);
		}

		/// <summary>
		/// Detaches and destroys both joints, clears ConfirmationRequired and drops Content at 25
		/// units per second. Update then closes the dialog once Content falls out of view.
		/// </summary>
		public void Release()
		{
			if (_contentJoint != null)
			{
				_contentJoint.connectedBody = null;
			}

			if (_pointerJoint != null)
			{
				_pointerJoint.connectedBody = null;
			}

			Destroy(_contentJoint);
			Destroy(_pointerJoint);

			ConfirmationRequired = false;
			Content.velocity = Vector3.down * 25;
		}

		protected virtual void OnShow()
		{
			gameObject.SetActive(true);
		}

		protected virtual void OnHide()
		{
			Content.isKinematic = true;
		}

		protected virtual void OnClose()
		{
			
		}

		private void Update()
		{
			if (Content == null)
			{
				return;
			}

			if (!ConfirmationRequired)
			{
				// Destroyed joints compare equal to null through Unity's overloaded equality, so
				// this becomes true once both are removed.
				bool released = _contentJoint == null && _pointerJoint == null;
				
				if (released && !_cameraBounds.Intersects(_contentCollider.bounds))
				{
					Close();
				}
			}
		}

		private void FixedUpdate()
		{
			if (Content == null)
			{
				return;
			}

			// This is the speed needed to reach the target in one step. For example, a 0.2-unit
			// move with a 0.02 s step gives 10 units/s. Z is zeroed so that only motion in the
			// screen plane counts.
			Vector3 pointerActualVelocity = (_pointerPosition - Pointer.position) / Time.fixedDeltaTime;
			pointerActualVelocity.z = 0f;
			
			_pointerSpeedAverager.AddSample(pointerActualVelocity.magnitude);
			Pointer.MovePosition(_pointerPosition);

			if (_pointerJoint == null)
			{
				if (_capturedByPointer)
				{
					// The joint is created without a body. The next FixedUpdate connects it to
					// Pointer.
					_pointerJoint = Content.gameObject.AddComponent<FixedJoint>();
				}
			}

			else
			{
				if (_pointerJoint.connectedBody != Pointer)
				{
					_pointerJoint.connectedBody = Pointer;
				}
				
				if (_contentJoint != null && !ConfirmationRequired)
				{
					if (_pointerJoint.currentForce.magnitude > BreakForce)
					{
						Pointer.mass = 100f;

						_contentJoint.connectedBody = null;
						Destroy(_contentJoint);
					}
				}

				if (!_capturedByPointer)
				{
					Pointer.velocity = Vector3.zero;
					Pointer.angularVelocity = Vector3.zero;

					// Angular velocity is saved before the joint is destroyed and restored one
					// physics step later, together with the throw.
					Vector3 lastAngularVelocity = Content.angularVelocity;
					
					this.WaitForFixedUpdate(() =>
					{
						// For example, an averaged speed of 35 with MaxReleaseSpeed 20 gives 20,
						// applied along the last pointer direction.
						float magnitude = Mathf.Min(_pointerSpeedAverager.Value, MaxReleaseSpeed);
						
						//Final content velocity depends on last velocity of the pointer
						
						Content.velocity += pointerActualVelocity.normalized * magnitude;
						Content.angularVelocity = lastAngularVelocity;
					});
					
					_pointerJoint.connectedBody = null;
					Destroy(_pointerJoint);
				}
			}
		}
	}
}
