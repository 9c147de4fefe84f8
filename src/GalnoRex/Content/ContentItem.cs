/*
 * Declares the content type numbering and the shapes a content item takes: a mutable VO with
 * snake_case properties and a read-only IContentItem view with Id and Locked. Sync and country
 * detection return RSG promises.
 */
using System;
using GalnoRex.Content;
using UnityEngine;

// IMPORTANT!!! Don't change the ContentType enum values

namespace GalnoRex.Content
{
	/// <summary>
	/// Every value is explicit, and default(ContentType) is Unknown, so an unset or unrecognised
	/// zero reads as Unknown.
	/// </summary>
	public enum ContentType
	{
		Unknown = 0,
		credit = 1,
		sword = 2,
		character = 3,
		map_location = 4,
		character_video = 5,
		community_game = 6,
		time_game = 7,
		job = 8,
		map_location_item = 9,
		reward_collection = 10,
		reward_collection_upgrade = 11,
		episode = 12,
		story = 13,
		daily_reward = 14,
		trophy = 15,
		achievement = 16,
		game = 17,
		game_event = 18,
		reward_collection_skin = 19,
		app_translation = 20,
		tutorial_video = 21,
		tutorial_dialogue = 22
	}

	/// <summary>
	/// none is 0, so an unset filter type defaults to none.
	/// </summary>
	public enum CountryFilterType
	{
		none,
		blacklist,
		whitelist
	}
	public interface IContentItem
	{
		UInt32 Id { get; }
		bool Locked { get; }
	}

	public interface IContentItemVO
	{
		UInt32 id { get; set; }
		string name { get; set; }
		string description { get; set; }
		bool locked { get; set; }
		/// <summary>
		/// Nullable, so an item can leave its cool down and publish start unset.
		/// </summary>
		int? cool_down { get; set; }
		CountryFilter country_filter { get; set; }
		DateTimeOffset? publish_start { get; set; }
	}

	public interface IContentSyncable
	{
		ContentType ContentType { get; }
		RSG.IPromise SyncContent(ContentManager contentManager);
	}

	public interface ICountryDetector
	{
		string LastDetectedCountryCode { get; }

		RSG.IPromise<string> DetectCountry();
	}
}
