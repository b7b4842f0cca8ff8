/// <summary>
/// Serializable record holding a timestamp string, a condition string and two shop counters, filled
/// field by field through the four-argument constructor or left at defaults by the empty one.
/// </summary>
[System.Serializable]
public class averageCount
{
    public int shopNaturally;
    public int shopDefined;
    public string timeStamp;
    public string condition;

    public averageCount()
    {
    }

    public averageCount( string _timeStamp, string _condition, int _shopNaturally, int _shopDefined )
    {
        this.timeStamp = _timeStamp;
        this.shopNaturally = _shopNaturally;
        this.shopDefined = _shopDefined;
        this.condition = _condition;
    }
}
