using UnityEngine;

namespace Game.Helpers
{
    public class HoverBoard : MonoBehaviour
    {
        void OnEnable()
        {
            var o = gameObject.transform.parent.transform.parent.transform.parent.transform.position;
            gameObject.transform.parent.transform.parent.transform.parent.transform.position = new Vector3(o.x, o.y + 0.5f, o.z);
        }
    }
}
