/*
 * Plain data holder for a power entry's id, quantity, unit, float price and in-game price and
 * unit, filled field by field or through the full constructor.
 */
using UnityEngine;

public class Power
{
    public int power_id;
    public int power_qty;
    public int power_unit;
    public int gamePrice;
    public int gameUnit;
    public float power_price;

    /// <summary>
    /// Leaves every field at zero.
    /// </summary>
    public Power() { }

    /// <summary>
    /// Arguments take the float price third, before the unit, unlike the field declaration order.
    /// </summary>
    public Power(int _power_id, int _power_qty, float _power_price, int _power_unit, int _gamePrice, int _gameUnit)
    {
        power_id = _power_id;
        power_qty = _power_qty;
        power_price = _power_price;
        power_unit = _power_unit;
        gamePrice = _gamePrice;
        gameUnit = _gameUnit;
        
    }
}
