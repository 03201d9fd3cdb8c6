/*
 * A cover stays put while its Rigidbody is kinematic. Release hands it to physics and destroys its
 * GameObject two seconds later. Repeat calls do nothing, because the kinematic check fails after
 * the first one.
 */
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Hints
{
    [RequireComponent(typeof(Rigidbody))]
    public class HintCover : MonoBehaviour
    {
        private Rigidbody _rigidbody;

        public bool IsReleased => !_rigidbody.isKinematic;

        private void Start()
        {
            _rigidbody = GetComponent<Rigidbody>();
        }

        public void Release()
        {
            if (_rigidbody.isKinematic)
            {
                _rigidbody.isKinematic = false;
                this.WaitForSeconds(2f, () => gameObject.SafeDestroy());
            }
        }
    }
}
