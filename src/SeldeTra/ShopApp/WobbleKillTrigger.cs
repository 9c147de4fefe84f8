/*
 * Destroys the parent object of any collider tagged "Wobble" that enters this trigger.
 */
using UnityEngine;

namespace SeldeTra.ShopApp
{
    public class WobbleKillTrigger : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Wobble")
            {
                // The parent is destroyed rather than the collider's own object, which removes
                // everything under that parent.
                Destroy(other.transform.parent.gameObject);
            }
        }
    }
}
