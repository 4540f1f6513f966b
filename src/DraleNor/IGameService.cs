/*
 * Declares game service members: level and prefab accessors, resource lookup by path, per-frame
 * Update and FixedUpdate hooks, and calls for state, play, teardown and animation.
 */
using UnityEngine;

namespace DraleNor
{
    public interface IGameService
    {
        Enumerators.Level Level { get; }
        GameObject Prefabs { get; }
        GameObject GetResources(string path);
        void Init();
        void Update();
        void FixedUpdate();
        void NextState();
        void PlayGame(Enumerators.Level level);
        void DistroyGame();
        void ChackFinalSecondStat();
        void OffAnimatoinRepairFirst();
        void FinishAnimation();
    }
}
