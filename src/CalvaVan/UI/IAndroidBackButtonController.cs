/*
 * Registers either a GameObject or an action for the Android back button, each with an integer
 * priority.
 */
using System;

using UnityEngine;

namespace CalvaVan.UI
{
    public interface IAndroidBackButtonController
    {
		void SetBackEventObject(GameObject target, int priority);
		void SetBackEventObject(Action action, int priority);
    }
}
