/*
 * Declares the analytics category enums; each starts with none = 0, so an unset field reads as
 * none, and the later members count up from 1.
 */
namespace Miteza.Analytics 
{
	public enum AnalyticsSection
	{
		none = 0,
		home,
		account,
		reward,
		swords,
		maps,
		jobs,
		contacts,
		trophies,
		shop,
		games,
		collect,
		videos,
		settings
	}
	public enum AnalyticsSubSection
	{
		none = 0,
		active_job,
		password,
		create
	}
	public enum AnalyticsContentType
	{
		none = 0,
		game_start,
		video_start,
		video_end
	}
}
