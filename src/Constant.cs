using UnityEngine;

public class Constant {

	public const int ZERO = 0;
	public const int ONE = 1;
	public const int TWO = 2;
	public const int THREE = 3;
	public const int FOUR = 4;
	public const int FIVE = 5;
	public const int SEVEN = 7;
	public const int THIRTYFIVE = 35;
	public const int FORTY = 40;
	public const int SEVENTY = 70;
}
