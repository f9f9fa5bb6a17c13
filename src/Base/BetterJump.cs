/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
namespace Base
{

    public class BetterJump : MonoBehaviour
    {

    }
}
