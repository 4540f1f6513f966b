/*
 * Plays the sound for this object's configured tools: USE_GPL when Tools is GPL, plus a separate
 * sound for the ToolsSecond values SPRAY_WITH_OIL and METAL_BRUSH.
 */
using UnityEngine;

namespace DraleNor
{
    public class EventUseTool : MonoBehaviour
    {
        public Enumerators.Tools Tools;
        public Enumerators.ToolsSecond ToolsSecond;
        public Enumerators.ToolsThird ToolsThird;

        public void UseTool()
        {
            if (Tools == Enumerators.Tools.GPL)
            {
                AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_GPL);
            }

            // This check is independent of the GPL one, so a single call can play two sounds.
            // Other ToolsSecond values play nothing.
            switch (ToolsSecond)
            {
                case Enumerators.ToolsSecond.SPRAY_WITH_OIL:
                    AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_SPRAY_WITH_OIL);
                    break;

                case Enumerators.ToolsSecond.METAL_BRUSH:
                    AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_METAL_BRUSH);
                    break;
            }
        }
    }
}
