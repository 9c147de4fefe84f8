/*
 * Binds one shared SwordAppController in the container.
 */
using CalvaVan.SeldeTra.SwordCollectionApp;
using UnityEngine;
using Zenject;

[CreateAssetMenu(menuName = "Installers/SwordCollectionGlobalInstaller", fileName = "SwordCollectionGlobalInstaller")]

public class SwordCollectionGlobalInstaller : ScriptableObjectInstaller
{
	public override void InstallBindings()
	{
		// NonLazy creates it during installation instead of on first injection.
		Container.Bind<SwordAppController>().AsSingle().NonLazy();
	}
}
