/*
 * Registers as the animation service and holds two lookup tables, one mapping first-set tools to
 * click points and one mapping second-set tools to click tools. Both tables start empty, and the
 * Init, Update and FixedUpdate hooks do nothing.
 */
using System.Collections.Generic;

namespace DraleNor
{
    public class AnimationManager : IService, IAnimationManager
    {
        public Dictionary<Enumerators.Tools, ClickPoint> ClickPointsFirst;
        public Dictionary<Enumerators.ToolsSecond, ClickTool> ClickPointsSecond;
        
        public AnimationManager()
        {
            ClickPointsFirst = new Dictionary<Enumerators.Tools, ClickPoint>();
            ClickPointsSecond = new Dictionary<Enumerators.ToolsSecond, ClickTool>();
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


        /// <summary>
        /// Returns this same instance rather than a new one.
        /// </summary>
        public AnimationManager Get()
        {
            return this;
        }
    }
}
