/*
 * Spawning hooks, each taking an x position: set starting parameters, update and clean up.
 */
namespace Levels.Procedural {
public interface ISpawningComponent
    {
        void SetStartingParams(float xPosition);
        void UpdateSpawnComponent(float xPosition);
        void CleanUpSpawnComponent(float xPosition);
    }
}
