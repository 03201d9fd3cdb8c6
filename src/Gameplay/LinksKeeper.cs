/*
 * Asset-backed singleton of link strings set in the inspector; for example, RateUsBlocker opens
 * RateUsLink through Application.OpenURL.
 */
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Utils.Attributes;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay
{
    [CreateAssetMenu(fileName = "LinksKeeper")]
    [ResourcePath("LinksKeeper")]
    public class LinksKeeper : ScriptableSingleton<LinksKeeper>
    {
        public string RateUsLink;
        public string ShareLink;
        public string FacebookLink;
        public string InstagramLink;
        public string TwitterLink;
        public string VkontakteLink;
        public string IdlersLink;
    }
}
