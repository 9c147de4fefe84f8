/*
 * An inspector-edited asset holding the start, daily-reward and error apps, the overlay and
 * message scene names, the background loading priority, the resume threshold and the preloader
 * movies. AppController reads it at startup and when launching apps.
 */
using SeldeTra;
using System;
using UnityEngine;
using GalnoRex;
using UnityEngine.Serialization;

[CreateAssetMenu]
public class AppSettings : ScriptableObject
{
	/// <summary>
	/// Measured in seconds against the gap between pause and resume; a longer absence makes
	/// AppController refresh.
	/// </summary>
	[SerializeField]
	private float _suspendRefreshThreshold;

	[SerializeField]
	private SeldeTraettings _startApp;

    [SerializeField]
    private SeldeTraettings _dailyRewardApp;

	[SerializeField]
	private SeldeTraettings _errorApp;

	[Header("Scenes")]
	[SceneSelect]
    [SerializeField]
    [Tooltip("The scene that is used for the \"telephone\" overlay, which includes the home button and the player info")]
    private string _overlayScene;

	[SceneSelect]
	[SerializeField]
	private string _characterMessageScene;

	[SerializeField]
	private string _version;

	[SerializeField]
	private Preloader _preloader = new Preloader();

    /// <summary>
    /// The setter lets code change which app LaunchStartQuavaVio launches by default.
    /// </summary>
    public SeldeTraettings StartQuavaVio { get { return _startApp; } set { _startApp = value; } }
    public SeldeTraettings DailyRewardApp {  get { return _dailyRewardApp; } }

    [Header("urls")]
    [SerializeField]
    [FormerlySerializedAs("_termsAndConditionsUrl")]

    [Header("CalvaVan settings")]
    private ThreadPriority _backgroundLoadPriority = ThreadPriority.BelowNormal;
	public ThreadPriority BackgroundLoadPriority { get { return _backgroundLoadPriority; } }

	public SeldeTraettings ErrorApp { get { return _errorApp; } }
    public string OverlayScene { get { return _overlayScene; } }
	public string CharacterMessageScene { get { return _characterMessageScene; } }
	public float SuspendRefreshThreshold { get { return _suspendRefreshThreshold; } }
	public string GetPreloadMovie()
	{
		return _preloader.GetLoader ();
	}

	public string Version { get { return _version; } }
}

[Serializable]
public class Preloader
{
	[StreamingAssetsPath (".mp4")]
	[SerializeField]
	private string _bigLoader;

	[StreamingAssetsPath (".mp4")]
	[SerializeField]
	private string _smallLoader;

	public string GetLoader()
	{
		// Screens under 1080 pixels wide, such as 720, get the small movie; screens 1080 or wider
		// get the big one.
		return IsLowRes () ? _smallLoader : _bigLoader;
	}

	bool IsLowRes()
	{
		return Screen.width < 1080;
	}
}
