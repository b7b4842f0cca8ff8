/*
 * Holds an id and a fixed array of nine discount values.
 */
using UnityEngine;

public class inapp_discount {

	public int	id;
	public float[] discount_val = new float[9];
	
	public inapp_discount()
	{
	}
	public inapp_discount(int _id, float[] _discount_val)
	{
		id = _id;
		// Copies elements 0 through 8 into this object's own array, so the argument needs at least
		// nine elements or indexing throws, and extra elements are ignored.
		discount_val[0] = _discount_val[0];
		discount_val[1] = _discount_val[1];
		discount_val[2] = _discount_val[2];
		discount_val[3] = _discount_val[3];
		discount_val[4] = _discount_val[4];
		discount_val[5] = _discount_val[5];
		discount_val[6] = _discount_val[6];
		discount_val[7] = _discount_val[7];
		discount_val[8] = _discount_val[8];
	}
}
