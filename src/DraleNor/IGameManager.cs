/*
 * Declares access to a GameManager and to the active GameCar.
 */
using UnityEngine;

namespace DraleNor
{
    public interface IGameManager
    {
        GameManager Get();
        GameCar GetGameCarActiv();
    }
}
