/*
 * Registers as the data service with save and load entry points that take a save key. Those entry
 * points and the lifecycle hooks all have empty bodies, so calls to them change nothing.
 */
using UnityEngine;

namespace DraleNor
{
    public class DataManager : SaveDateControllerBase, IDataManager, IService
    {
        public void Init()
        {
           
        }

        public void SaveData(Enumerators.SaveData saveKey)
        {
            
        }

        private void LoadData(Enumerators.SaveData saveKey)
        {
            
        }
        public void Update()
        {
           
        }

        public void FixedUpdate()
        {

        }
    }
}
