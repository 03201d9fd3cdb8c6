/*
 * Turns two phone-call events, accepting and rejecting an incoming call, into two level
 * challenges. Awake creates and initializes a platform call monitor and registers one challenge
 * processor per flag. Update polls the monitor each frame, latches each flag once it has been
 * seen, and repaints the matching box painter. OnLoadingFinished paints each painter a hint colour
 * only while its challenge is still incomplete, OnUnloadingStarted repaints both, and OnDestroy
 * disposes the monitor.
 */
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.PlatformToolkit;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class IncomingCallLevel : LevelBase
    {
        public Box AcceptCallChallengeBox;
        public Box RejectCallChallengeBox;

        public BoxPainter AcceptedCallChallengeBoxPainter;
        public BoxPainter RejectedCallChallengeBoxPainter;

        /// <summary>
        /// These flags latch: once Update sets one, it stays true for the life of the level, so a
        /// single-frame report from the monitor is enough to complete that challenge.
        /// </summary>
        private bool _incomingCallAccepted;
        private bool _incomingCallRejected;

        private ICallsMonitor _callsMonitor;

        protected override void Awake()
        {
            base.Awake();

            _callsMonitor = PlatformTools.Create<ICallsMonitor>();
            _callsMonitor.Initialize();

            AddChallengeProcessor(() => _incomingCallAccepted);
            AddChallengeProcessor(() => _incomingCallRejected);
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            
            GameData.ChallengeData acceptCallChallengeData = Game.DataKeeper.Data.GetChallengeData(AcceptCallChallengeBox.AssignedChallengeId);
            GameData.ChallengeData rejectCallChallengeData = Game.DataKeeper.Data.GetChallengeData(RejectCallChallengeBox.AssignedChallengeId);

            // Completed challenges keep their current look; only pending ones get the hint colour,
            // green for accept and red for reject.
            if (!acceptCallChallengeData.Complete)
            {
                AcceptedCallChallengeBoxPainter.Paint(Color.green);
            }

            if (!rejectCallChallengeData.Complete)
            {
                RejectedCallChallengeBoxPainter.Paint(Color.red);
            }
        }

        protected override void Update()
        {
            base.Update();

            // The OR keeps an earlier detection even if the monitor reports false on every later
            // frame.
            _incomingCallAccepted = _incomingCallAccepted || _callsMonitor.IsAcceptedIncomingCall();
            _incomingCallRejected = _incomingCallRejected || _callsMonitor.IsRejectedIncomingCall();

            if (_incomingCallAccepted)
            {
                // While a flag is true, Repaint runs every frame, not only on the frame the flag
                // first flips.
                AcceptedCallChallengeBoxPainter.Repaint();
            }
            if (_incomingCallRejected)
            {
                RejectedCallChallengeBoxPainter.Repaint();
            }
        }

        public override void OnUnloadingStarted()
        {
            base.OnUnloadingStarted();
            
            // Both painters are repainted on unload, whether or not their call was ever detected.
            AcceptedCallChallengeBoxPainter.Repaint();
            RejectedCallChallengeBoxPainter.Repaint();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Releases the monitor that was created and initialized in Awake.
            _callsMonitor.Dispose();
        }
    }
}
