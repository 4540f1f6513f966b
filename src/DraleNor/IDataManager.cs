namespace DraleNor
{
    /// <summary>
    /// The data service's contract. No caller uses a member through it; the saving members are on
    /// SaveDateControllerBase.
    /// </summary>
    public interface IDataManager
    {
    }
}
