/*
 * A tutorial particle bobs up and down by FlyAmount, one leg every FlyTime seconds, from Activate
 * until Complete. Complete stops the bobbing, fires the Active trigger, tints all three layers
 * with ActiveColor, and tweens the particle to its parent's origin over FlyToCenterTime before
 * firing Finish. Activate must come before Complete, because Complete stops the coroutine that
 * Activate stored.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

namespace com.fenvito.blackbox.Gameplay.Tutorial
{
    public class TutorialParticle : MonoBehaviour
    {
        private readonly int _activeTrigger = Animator.StringToHash("Active");
        private readonly int _finishTrigger = Animator.StringToHash("Finish");
        
        public Image Layer1;
        public Image Layer2;
        public Image Layer3;
        public Color ActiveColor;
        public float FlyAmount;
        public float FlyTime;
        public float FlyToCenterTime;

        private RectTransform _rectTransform;
        private Animator _animator;
        private Coroutine _flyAroundCoroutine;
        
        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _animator = GetComponent<Animator>();
        }

        public void Activate()
        {
            if (Random.value > .5f)
            {
                // Flipping the sign at random makes about half the particles start by moving down.
                FlyAmount *= -1;
            }

            _flyAroundCoroutine = StartCoroutine(FlyAround());
        }

        private IEnumerator FlyAround()
        {
            var waiter = new WaitForSeconds(FlyTime);

            while (true)
            {
                // Each leg waits exactly the tween's duration and then moves back by the same
                // amount, so the particle swings around where it was spawned.
                _rectTransform.DOLocalMove(_rectTransform.localPosition + Vector3.up * FlyAmount, FlyTime);
                yield return waiter;
                _rectTransform.DOLocalMove(_rectTransform.localPosition + Vector3.up * -FlyAmount, FlyTime);
                yield return waiter;
            }
        }

        public void Complete()
        {
            StopCoroutine(_flyAroundCoroutine);
            _animator.SetTrigger(_activeTrigger);

            Layer1.color = ActiveColor;
            Layer2.color = ActiveColor;
            Layer3.color = ActiveColor;

            StartCoroutine(FlyToCenter());
        }

        private IEnumerator FlyToCenter()
        {
            var waiter = new WaitForSeconds(FlyToCenterTime);
            // Local zero is the parent's origin, the same point TutorialLevel spreads its
            // particles around.
            _rectTransform.DOLocalMove(Vector3.zero, FlyToCenterTime);
            yield return waiter;
            _animator.SetTrigger(_finishTrigger);
        }
    }
}
