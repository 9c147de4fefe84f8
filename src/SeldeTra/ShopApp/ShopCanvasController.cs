/*
 * Drives the shop backdrop: while enabled, the animator gets an intro trigger and then a Wobble
 * trigger after each random wait of 2 to 20 seconds. Each click spawns a wobble, and once the
 * spawner's count reaches the limit, the floor is hidden and the playground is pushed back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SeldeTra.ShopApp
{
	public class ShopCanvasController : MonoBehaviour, IPointerClickHandler
	{
		const float minWobbleTrigger = 2.0f;
		const float maxWobbleTrigger = 20.0f;
		const int maxWobbleAmount = 70;

		[SerializeField]
		WobbleSpawner _wobbleSpawner;
		[SerializeField]
		Transform _playground;
		[SerializeField]
		GameObject _playgroundFloor;
		[SerializeField]
		Animator _ralphioAnimator;

		Vector3 _defaultRoomPosition;

		void Start()
		{
			_defaultRoomPosition = _playground.transform.localPosition;
		}

		void OnEnable()
		{
			_ralphioAnimator.SetTrigger("IntroTrigger");
			StartCoroutine(randomAnimation());
		}

		void OnDisable()
		{
			StopAllCoroutines();
		}

		IEnumerator randomAnimation()
		{

			// The loop ends once the component is disabled, and OnDisable also stops it while it
			// waits.
			while(enabled)
			{
				var randomTime = Random.Range(minWobbleTrigger, maxWobbleTrigger);
				yield return new WaitForSeconds(randomTime);
				_ralphioAnimator.SetTrigger("Wobble");
			}
		}

		#region IPointerClickHandler implementation
		public void OnPointerClick(PointerEventData eventData)
		{
			_wobbleSpawner.Spawn();

			// At exactly 70 wobbles the floor is already hidden because 70 < 70 fails, but the
			// room moves 40 units along negative z only from 71 on.
			_playground.transform.localPosition = _wobbleSpawner.WobbleCount > maxWobbleAmount ? _defaultRoomPosition - Vector3.forward * 40.0f : _defaultRoomPosition;
			_playgroundFloor.SetActive(_wobbleSpawner.WobbleCount < maxWobbleAmount);
		}
		#endregion


	}
}
