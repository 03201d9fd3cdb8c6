/*
 * Turns an Animator state's enter and exit callbacks into the Enter and Exit delegates, which are
 * invoked through the SafeInvoke extension. Code can then react to a state without subclassing.
 * StateName is never read in this class; it is stored for callers that look up the handler.
 */
namespace com.fenvito.blackbox.Framework.Animations
{
    using System;
    using com.fenvito.blackbox.Utils;
    using UnityEngine;

    public class AnimatorStateHandler : StateMachineBehaviour
    {
        public string StateName;

        public Action Enter;

        public Action Exit;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            Enter.SafeInvoke();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            Exit.SafeInvoke();
        }
    }
}
