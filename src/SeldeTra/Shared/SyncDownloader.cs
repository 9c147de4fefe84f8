/*
 * Prefetches textures through the injected texture downloader so they are ready before the app
 * shows them. Initialize caches the content collections from the repositories and subscribes to
 * the login and job-started signals, and Dispose detaches both handlers. On login, the sword
 * images and then the landmark images download in one chain, and every skin image downloads in a
 * separate chain. When a job starts, its tasks are walked to collect character, icon, content and
 * location images, which then download one at a time. Each download is a factory that starts
 * nothing until a promise sequence invokes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Content;
using Common.Download;
using Common.Moddable;
using Common.Repositories;
using Common.Signals;
using SeldeTra.StoryApp;
using GalnoRex;
using GalnoRex.Content;
using GalnoRex.Signals;
using UnityEngine;
using Zenject;

namespace SeldeTra.Shared
{
	public class SyncDownloader : IDisposable, IInitializable
	{
		[Inject]
		LoggedInSignal _loggedInSignal;
		[Inject]
		IAssetDownloader<Texture2D> _textureDownloader;
		[Inject]
		SwordRepository _swordRepository;
		[Inject]
		MapLocationRepository _locationRepository;
		[Inject]
		PlayerJobRepository _jobRepository;
		[Inject]
		PlayerJobRepository _playerJobRepository;
		[Inject]
		CharacterRepository _characterRepository;
		[Inject]
		MapLocationItemRepository _locationItemRepository;
		[Inject]
		VlogRepository _vlogRepository;
		[Inject]
		VideoRepository _videoRepository;
		[Inject]
		PlayerJobStartedSignal _playerJobStartedSignal;
		[Inject]
		RewardCollectionSkinRepository _skinRepository;

		/// <summary>
		/// Filled in Initialize before the signal handlers are attached, so the handlers never read
		/// them unset; every lookup below searches these by Id.
		/// </summary>
		IEnumerable<Character> _contacts;
		IEnumerable<Sword> _swords;
		IEnumerable<MapLocation> _locations;
		IEnumerable<LocationItem> _locationItems;
		IEnumerable<VlogVideo> _vlogs;
		IEnumerable<EpisodeVideo> _videos;

		public void Initialize()
		{
			_contacts = _characterRepository.GetAllCharacters();
			_swords = _swordRepository.GetAllSwords();
			_locations = _locationRepository.GetAllLocations();
			_locationItems = _locationItemRepository.GetAllLocationItems();
			_vlogs = _vlogRepository.GetVlogs();
			_videos = _videoRepository.GetAllEpisodes();

			_loggedInSignal.Event += HandleLoggedIn;
			_playerJobStartedSignal.Event += PreloadJobImages;
		}

		public void Dispose()
		{
			// Matches the two subscriptions in Initialize; without it the signals would keep
			// calling into this object after disposal.
			_loggedInSignal.Event -= HandleLoggedIn;
			_playerJobStartedSignal.Event -= PreloadJobImages;
		}

		void HandleLoggedIn()
		{
			DownloadAllImages();
		}

		void PreloadJobImages(uint id)
		{
			var job = _jobRepository.GetPlayerJobById(id);

			// An id with no matching job preloads nothing.
			if (null == job) {
				return;
			}

			var imagesToLoad = GetJobImages(job);

			// Sequence invokes each factory only after the previous download resolves, so a job's
			// images load one at a time, and a rejection stops the rest of the list.
			RSG.Promise.Sequence(imagesToLoad).Done();
		}

		IEnumerable<Func<RSG.IPromise>> GetJobImages(PlayerJob job)
		{
			// Entries are not deduplicated: a character speaking in three dialogues of a job gives
			// three downloads of the same contact image.
			List<Func<RSG.IPromise>> images = new List<Func<RSG.IPromise>>();

			foreach (var task in job.Tasks) {
				foreach (var dialogue in task.dialogues) {
					var character = _contacts.FirstOrDefault(c => c.Id == dialogue.characterId);
					if (null != character) {
						images.Add(Download(character.ContactImage));
					}
				}

				// Tasks without an icon URL queue nothing for the icon.
				if (!string.IsNullOrEmpty(task.job_task_icon)) {
					images.Add(Download(task.job_task_icon));
				}

				// Task types not listed here add no content images.
				switch (task.type) {
					case JobVO.JobTaskType.view_sword:
						var sword = _swords.FirstOrDefault(s => s.Id == task.content_item_id);
						if (null != sword) {
							images.Add(Download(sword.ImageUrl));
						}
						break;
					case JobVO.JobTaskType.read_character_bio:
						var contact = _contacts.FirstOrDefault(c => c.Id == task.content_item_id);
						if (null != contact) {
							images.Add(Download(contact.ContactImage));
							images.Add(Download(contact.AlignmentImage));
							images.Add(Download(contact.FullImage));
						}
						break;
					case JobVO.JobTaskType.visit_map_location:
					case JobVO.JobTaskType.explore_map_location:
						FindAndAddLocation(images, task.map_location_id);
						break;
					case JobVO.JobTaskType.find_map_location_item:
						var loctationItem = _locationItems.FirstOrDefault(c => c.Id == task.content_item_id);
						if (null != loctationItem) {
							images.Add(Download(loctationItem.Image));
						}
						// Item tasks queue the item image and also the images of its map location.
						FindAndAddLocation(images, task.map_location_id);
						break;
					case JobVO.JobTaskType.watch_vlog:
						var vlog = _vlogs.FirstOrDefault(l => l.Id == task.content_item_id);
						if (null != vlog) {
							images.Add(Download(vlog.ThumbnailUrl));
						}
						break;
					case JobVO.JobTaskType.watch_cyoa:
						var cyoaVideo = _videos.FirstOrDefault(l => l.Id == task.content_item_id);
						if (null != cyoaVideo) {
							images.Add(Download(cyoaVideo.ThumbnailUrl));
						}
						break;
				}
			}

			return images;
		}

		void FindAndAddLocation(List<Func<RSG.IPromise>> images, uint id)
		{
			// Unknown location ids add nothing; a found location adds its landmark, its main image
			// and every street background, so three backgrounds give five entries.
			var location = _locations.FirstOrDefault(l => l.Id == id);
			if (null != location) {
				images.Add(Download(location.LandmarkImage));
				images.Add(Download(location.ImageUrl));

				foreach(var url in location.StreetBackgrounds)
					images.Add(Download(url));
			}
		}

		IEnumerable<string> GetAllSkins()
		{
			List<string> images = new List<string>();
			// Flattens the skins of every collection; each skin adds four URLs, so two collections
			// of three skins yield 24.
			var skins = _skinRepository.GetAllSkins().SelectMany(skin => skin.Skins);

			foreach (var skin in skins) {
				images.Add(skin.bottom_image);
				images.Add(skin.lock_image);
				images.Add(skin.top_closed_image);
				images.Add(skin.top_open_image);
			}

			return images;
		}

		void DownloadAllImages()
		{
			// Select is lazy: no factory is built until Sequence enumerates these.
			var images = _swords.Select(sword => Download(sword.ImageUrl));
			var landmarks = _locations.Select(loc => Download(loc.LandmarkImage));
			var skins = GetAllSkins().Select(s => Download(s));

			RSG.Promise.Sequence(skins).Done();
			// Skins run as their own chain alongside the sword chain; landmarks are passed through
			// a lambda to ThenSequence so they start only after every sword image has resolved.
			RSG.Promise.Sequence(images).ThenSequence(() => landmarks).Done();
		}

		Func<RSG.IPromise> Download(string url)
		{
			// Wrapped in a factory so the download starts only when called; Then swaps the texture
			// result for a plain resolved promise so it fits the non-generic IPromise sequences.
			return () => _textureDownloader.Download(url).Then(c => RSG.Promise.Resolved() );
		}
	}
}
