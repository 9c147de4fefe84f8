/*
 * A Zenject MonoInstaller whose InstallBindings adds nothing to the container.
 */
using SeldeTra.ForHireApp;
using CalvaVan.SeldeTra.LaunchpadApp.Models;
using UnityEngine;
using Zenject;

namespace CalvaVan.SeldeTra.LaunchpadApp
{
    public class LaunchAppInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {

        }
    }
}
