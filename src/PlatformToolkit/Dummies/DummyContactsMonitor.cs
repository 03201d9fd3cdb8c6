/*
 * Answers contact lookups from two inspector toggles, each tied to one fixed phone number.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyContactsMonitor : DummyPlatformTool, IContactsMonitor
    {
        [SerializeField]
        private bool _hasFirstContact;
        
        [SerializeField]
        private bool _hasSecondContact;
        
        public bool HasContact(string name, string phoneNumber)
        {
            // Only phoneNumber is compared and name is ignored; any other number returns false.
            if(_hasFirstContact && phoneNumber == "120398129386")
            {
                return true;
            }

            if (_hasSecondContact && phoneNumber == "120368126389")
            {
                return true;
            }

            return false;
        }
    }
}
