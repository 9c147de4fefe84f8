/*
 * Gives the reward prefab a nested factory type so Zenject can create instances.
 */
using UnityEngine;
using Common.Signals;
using Zenject;
using CalvaVan.UI;
using Common.Repositories;

namespace SeldeTra.ForHireApp
{
    public class JobRewardPrefab : MonoBehaviour
    {
        public class Factory : Factory<JobRewardPrefab>
        {
        }
    }
}
