using Base;
using UnityEngine;

namespace Levels.Helpers.Position
{
    /// <summary>
    /// This script exists simply to produce some variation in some assets. This is applied to a game object in the inspector.
    /// </summary>
    public class RandomRotation : MonoBehaviour
    {
        public Global.MinMax RandomX = new Global.MinMax
        {
            Minimum = 0,
            Maximum = 360
        };

        public Global.MinMax RandomY = new Global.MinMax
        {
            Minimum = 0,
            Maximum = 360
        };

        public Global.MinMax RandomZ = new Global.MinMax
        {
            Minimum = 0,
            Maximum = 360
        };

        private void Start()
        {
            var xRot = UnityEngine.Random.Range(RandomX.Minimum, RandomX.Maximum);
            var yRot = UnityEngine.Random.Range(RandomY.Minimum, RandomY.Maximum);
            var zRot = UnityEngine.Random.Range(RandomZ.Minimum, RandomZ.Maximum);

            gameObject.transform.Rotate(xRot, yRot, zRot);
        }
    }
}
