/*
 * Each time it is enabled, raises its great-grandparent by 0.5 units on y, so repeated enabling
 * keeps lifting it.
 */
using UnityEngine;

namespace Game.Helpers
{
    public class HoverBoard : MonoBehaviour
    {
        void OnEnable()
        {
            var position = gameObject.transform.parent.transform.parent.transform.parent.transform.position;
            gameObject.transform.parent.transform.parent.transform.parent.transform.position = new Vector3(position.x, position.y + 0.5f, position.z);
        }
    }
}
