/*
 * Asks a Java ContactsMonitor, created lazily with the current activity, whether a contact exists.
 * The name and phone number are passed unchanged.
 */
using UnityEngine;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidContactsMonitor : AndroidContextualObject, IContactsMonitor
    {
        protected override string ClassName => "com.fenvito.systemutils.ContactsMonitor";
        
        public bool HasContact(string name, string phoneNumber)
        {
            return Instance.Call<bool>("hasContact", name, phoneNumber);
            
        }
    }
}
