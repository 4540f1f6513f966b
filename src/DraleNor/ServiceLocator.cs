using Utilites;

namespace DraleNor
{
    public interface IService
    {
        void Init();
        void Update();
        void FixedUpdate();
    }
    public interface IServiceLocator
    {
        /// <summary>
        /// GetService has no constraint to IService, so any type can be requested.
        /// </summary>
        T GetService<T>();
        void Update();
    }
}
