/*
 * At start, removes repeated components from every object tagged Collectable, keeping only the
 * first component of each type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Helpers
{
    public class ComponentStripper : MonoBehaviour
    {
        void Start()
        {
            var gameObjectsWithCollectable = GameObject.FindGameObjectsWithTag("Collectable");

            foreach (var go in gameObjectsWithCollectable)
            {
                List<string> names = new List<string>();
                var components = go.GetComponents<Component>();
                // Types are compared by full name within each object: an object with two
                // BoxColliders keeps the first and destroys the second.
                foreach (var component in components)
                {
                    if (!names.Contains(component.GetType().FullName))
                    {
                        names.Add(component.GetType().FullName);
                    }
                    else
                    {
                        Destroy(component);
                    }
                }
            }
        }
    }
}
