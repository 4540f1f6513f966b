/*
 * GameBase only creates an empty Scenes list for derived classes; its constructor is internal.
 */
using System.Collections.Generic;
using UnityEngine;


namespace DraleNor
{
    public class GameBase
    {
        protected List<Scene> Scenes;

        internal GameBase()
        {
            this.Scenes = new List<Scene>();
        }
    }

    public class Scene
    {        
        public Scene()
        {            
        }
    }    
}
