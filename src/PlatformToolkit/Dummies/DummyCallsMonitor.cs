/*
 * Answers call-state queries from two serialized flags set in the inspector; Initialize does
 * nothing.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyCallsMonitor : DummyPlatformTool, ICallsMonitor
    {
        [SerializeField]
        private bool _acceptedIncommingCall;
        
        [SerializeField]
        private bool _rejectedIncomingCall;
        
        public void Initialize()
        {
        }

        public bool IsAcceptedIncomingCall()
        {
           // Renaming this serialized field would drop values already stored under its current
           // name.
           return _acceptedIncommingCall;
        }

        public bool IsRejectedIncomingCall()
        {
            return _rejectedIncomingCall;
        }
    }
}
