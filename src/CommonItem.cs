/// <summary>
/// Holds a reward type and an integer amount; both are set together through SetItem and are only
/// read through the properties afterwards.
/// </summary>
public class CommonItem
{
    CommonRewardType _type;
    int _value;

    #region Properties
    public CommonRewardType Type
    {
        get
        {
            return _type;
        }
    }

    public int Value
    {
        get
        {
            return _value;
        }
    }
    #endregion

    public CommonItem()
    {
    }

    public void SetItem(CommonRewardType type, int value)
    {
        _type = type;
        _value = value;
    }
}
