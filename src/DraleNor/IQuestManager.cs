/*
 * Declares quest members keyed by an Enumerators.StateRepair and a tool name: adding a QestObject
 * tied to a Transform, arrow show and hide, two checks and a settable isWorking flag.
 */
using UnityEngine;

namespace DraleNor
{
    public interface IQuestManager
    {
        QestObject AddQestObject(Enumerators.StateRepair repair, string nameTool, Transform gameObject);
        void DistroyObject();
        void ShowArrow(Enumerators.StateRepair repair, string nameTool);
        void HideArrow(Enumerators.StateRepair repair, string nameTool);
        void CheckComplictQuest (Enumerators.StateRepair repair, string nameTool);
        bool CheckingComplictQuest(Enumerators.StateRepair repair, string nameTool);
        bool isWorking { get; set; }
    }
}
