/// <summary>
/// Serializable pair of an integer id and discount, set through the two-argument constructor or
/// directly.
/// </summary>
[System.Serializable]
public class offer_discount
{
    public int id;
    public int discount;

    public offer_discount()
    {
    }

    public offer_discount( int _id, int _discount )
    {
        this.id = _id;
        this.discount = _discount;
    }
}
