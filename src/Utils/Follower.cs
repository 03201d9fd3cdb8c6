/*
 * Each LateUpdate moves this transform toward _target and passes the _axis mask to the SetPosition
 * extension. With a positive _smoothing the position eases in through SmoothDamp; otherwise the
 * target's position is copied directly, and only when it has changed.
 */
using com.fenvito.blackbox.PlatformToolkit.Tests;
using UnityEngine;
using Framework.Enums;
using com.fenvito.blackbox.Framework.Extensions;

namespace com.fenvito.blackbox.Utils
{
    public class Follower : MonoBehaviour
    {
        [SerializeField]
        private Transform _target;
        [SerializeField, BitMask(true)]
        private Axis _axis;
        [SerializeField]
        private float _smoothing;

        private Transform _self;
        private Vector3 _lastCopiedPosition;
        /// <summary>
        /// SmoothDamp's running velocity; it must persist between frames for the easing to stay
        /// continuous.
        /// </summary>
        private Vector3 _velocity;

        private void Awake()
        {
            _self = transform;
        }

        public void SetTarget(Transform target)
        {
            _target = target;
        }

        private void LateUpdate()
        {
            if (_target != null && isActiveAndEnabled)
            {
                var targetPosition = _target.position;

                if (_smoothing > 0f)
                {
                    // _smoothing is SmoothDamp's approximate time in seconds to reach the target.
                    // The damping runs on all three axes from transform.position before the axis
                    // mask is applied.
                    Vector3 currentPosition = Vector3.SmoothDamp(transform.position, targetPosition, ref _velocity, _smoothing);
                    _self.SetPosition(currentPosition, _axis);
                }
                else
                {
                    // _lastCopiedPosition starts at the zero vector, so a target sitting exactly
                    // at the origin is not copied until it moves. The smoothing branch never
                    // updates it.
                    if (targetPosition != _lastCopiedPosition)
                    {
                        _self.SetPosition(targetPosition, _axis);
                        _lastCopiedPosition = targetPosition;
                    }
                }
            }
        }
    }
}
