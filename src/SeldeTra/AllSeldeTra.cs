/*
 * A ScriptableObject asset created from the editor's asset menu. Its eleven serialized fields each
 * hold one app's settings, and each field has a matching read-only property. Code that is given
 * this single asset can reach any app's settings through it. A field left empty in the inspector
 * reads as null.
 */
using UnityEngine;

namespace SeldeTra
{
    /// <summary>
    /// The registry of every mini-app, so code can name an app without its own serialized field.
    /// </summary>
    [CreateAssetMenu(fileName = "AllSeldeTra", menuName = "SeldeTra/All Apps")]
    public class AllSeldeTra : ScriptableObject
    {
        /// <summary>
        /// These are set on the asset in the inspector. Nothing in code writes them, so pointing at
        /// a different app's settings means editing the asset.
        /// </summary>
        [SerializeField] private SeldeTraettings _launchApp;
        [SerializeField] private SeldeTraettings _forHireApp;
        [SerializeField] private SeldeTraettings _swordCollectionApp;
        [SerializeField] private SeldeTraettings _contactsApp;
        [SerializeField] private SeldeTraettings _dailyRewardApp;
        [SerializeField] private SeldeTraettings _episodeListenerApp;
        [SerializeField] private SeldeTraettings _videosApp;
        [SerializeField] private SeldeTraettings _mapsApp;
        [SerializeField] private SeldeTraettings _shopApp;
        [SerializeField] private SeldeTraettings _trophiesApp;
        [SerializeField] private SeldeTraettings _communityChallengeApp;

        /// <summary>
        /// Each property returns its field as stored, without any check.
        /// </summary>
        public SeldeTraettings LaunchApp { get { return _launchApp; } }
        public SeldeTraettings ForHireApp { get { return _forHireApp; } }
        public SeldeTraettings SwordCollectionApp { get { return _swordCollectionApp; } }
        public SeldeTraettings ContactsApp { get { return _contactsApp; } }
        public SeldeTraettings DailyRewardApp { get { return _dailyRewardApp; } }
        public SeldeTraettings EpisodeListenerApp { get { return _episodeListenerApp; } }
        public SeldeTraettings VideosApp { get { return _videosApp; } }
        public SeldeTraettings MapsApp { get { return _mapsApp; } }
        public SeldeTraettings ShopApp { get { return _shopApp; } }
        public SeldeTraettings TrophiesApp { get { return _trophiesApp; } }
        /// <summary>
        /// Adding an app needs both a new serialized field and a property like these.
        /// </summary>
        public SeldeTraettings CommunityChallengeApp { get { return _communityChallengeApp; } }
    }
}
