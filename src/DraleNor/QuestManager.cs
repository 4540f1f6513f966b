/*
 * Groups quest markers by repair stage and then by tool name, and decides when a group is
 * finished. AddQestObject creates a QestObject for a scene transform and files it, building the
 * inner dictionary and list when needed. ShowArrow and HideArrow toggle every arrow in one group.
 * CheckingComplictQuest only reports whether a group is done. CheckComplictQuest, once a group is
 * done, tells the active car to check its stage and notifies the game page. DistroyObject drops
 * every group.
 */
using System.Collections.Generic;

using UnityEngine;

namespace DraleNor
{
    public class QuestManager : IService, IQuestManager
    {
        /// <summary>
        /// Two-level map from repair stage to tool name to markers; one tool name can hold several
        /// markers.
        /// </summary>
        private Dictionary<Enumerators.StateRepair, Dictionary<string, List<QestObject>>> _questObject;

        public bool isWorking { get; set; }

        public QuestManager()
        {
            isWorking = false;
            _questObject = new Dictionary<Enumerators.StateRepair, Dictionary<string, List<QestObject>>>();
        }

        public void Init()
        {
            
        }

        public void Update()
        {
            
        }

        public void FixedUpdate()
        {
            
        }

        public QestObject AddQestObject(Enumerators.StateRepair repair, string nameTool, Transform gameObj)
        {
            // There are three cases. If the stage and tool both exist, the marker is appended. If
            // the stage exists but the tool is new, a one-item list is added. If the stage is new,
            // a new inner map and list are created. Each case builds the QestObject the same way.
            if (_questObject.ContainsKey(repair))
            {
                if (_questObject[repair].ContainsKey(nameTool))
                {
                    QestObject newquest = new QestObject(this, gameObj, repair, nameTool);
                    _questObject[repair][nameTool].Add(newquest);

                    return newquest;
                }


                QestObject newquestObeject = new QestObject(this, gameObj,repair,nameTool);
                _questObject[repair].Add(nameTool,new List<QestObject>(){newquestObeject}); 

                return newquestObeject;
            }



            _questObject.Add(repair,new Dictionary<string, List<QestObject>>());
            _questObject[repair].Add(nameTool,new List<QestObject>());
            
            
            QestObject newFoestObject = new QestObject(this, gameObj, repair, nameTool);
            _questObject[repair][nameTool].Add(newFoestObject);

            return newFoestObject;
        }

        public void ShowArrow(Enumerators.StateRepair repair, string nameTool)
        {
            // An unknown stage or tool returns without doing anything.
            if (!_questObject.ContainsKey(repair) || !_questObject[repair].ContainsKey(nameTool))
            {
                return;
            }

            
            foreach (QestObject a in _questObject[repair][nameTool])
            {
                a.Show();
            }
        }

        public void HideArrow(Enumerators.StateRepair repair, string nameTool)
        {
            if (!_questObject.ContainsKey(repair) || !_questObject[repair].ContainsKey(nameTool))
            {
                return;
            }

            
            foreach (QestObject a in _questObject[repair][nameTool])
            {
                a.Hide();
            }
            
        }

        public bool CheckingComplictQuest(Enumerators.StateRepair repair, string nameTool)
        {
            // A group that was never registered counts as complete, so tools without markers pass
            // the check.
            if (!_questObject.ContainsKey(repair) || !_questObject[repair].ContainsKey(nameTool))
            {
                return true;
            }


            // A single incomplete marker returns false. An empty list falls through to true.
            foreach (QestObject a in _questObject[repair][nameTool])
            {
                if (!a.Complict)
                {
                    return false;
                }
            }

            return true;
        }

        public void CheckComplictQuest(Enumerators.StateRepair repair, string nameTool)
        {
            // The page is fetched before the check. The as-cast leaves null if the page is missing
            // or of another type, which the guard at the end handles.
            GamePage gamePage   = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;
            
            // An unregistered group skips the loop and is treated as complete, the same as in
            // CheckingComplictQuest. Any incomplete marker returns before the car or page is
            // notified.
            if (_questObject.ContainsKey(repair) && _questObject[repair].ContainsKey(nameTool))
            {
                foreach (QestObject a in _questObject[repair][nameTool])
                {
                    if (!a.Complict)
                    {
                        return;
                    }
                }
            }
            

            // Only the First and Second stages notify the car, and those two need an active
            // GameCar because the result is used directly. Other stages go straight to the page
            // notification.
            switch (repair)
            {
                case Enumerators.StateRepair.First:
                    AppManager.GameManager.Get().GetGameCarActiv().ChackFinalFirstStat();
                    break;
                case Enumerators.StateRepair.Second:
                    AppManager.GameManager.Get().GetGameCarActiv().ChackFinalSecondStat();
                    break;
            }

            if (gamePage != null)
            {
                gamePage.ConmlictQuest(nameTool);
            }
                
            
            
        }

        public void DistroyObject()
        {
            // Swapping in a new map forgets all markers but leaves their arrow objects in the
            // scene.
            _questObject = new Dictionary<Enumerators.StateRepair, Dictionary<string, List<QestObject>>>();
        }
    }
}
