/*
 * Registers as the debug logging service. Its log, warning and error methods and its Init, Update
 * and FixedUpdate hooks all have empty bodies, so any message passed in is discarded.
 */
namespace DraleNor
{
    public class DebugManager : IDebugManager, IService
    {


        public void Init()
        {
           
        }

        public void Update()
        {
           
        }

        public void FixedUpdate()
        {
            
        }


        public void LogErrorDebug(string errorMessage)
        {
            
        }

        public void LogDebug(string message)
        {
            
        }

        public void LogWarningDebug(string message)
        {
            
        }
    }
}
