/*
 * Toggles a layer object that blocks input. It starts off once the singleton is set up, and
 * HintScreen turns it on during its open and close tweens.
 */
using DG.Tweening;
using com.fenvito.blackbox.Core;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay
{
    public class InputBlock : MonoSingleton<InputBlock>
    {
        [SerializeField] private GameObject _blockLayer;

        public bool IsActive { get { return _blockLayer.activeSelf; } }

        protected override void Awake()
        {
            base.Awake();
            Activate(false);
        }

        public void Activate(bool active)
        {
            _blockLayer.SetActive(active);
        }
    }
}
