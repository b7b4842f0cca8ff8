using UnityEngine;

public class Instructions {

	public Vector3 _Position;
	public Vector3 _arrowPosition;
	public float _arrowRotation;
	public Vector3 _handPosition;
	public string _objectDis;

	public Instructions()
	{
	}
	public Instructions(Vector3 Position, Vector3 arrowPosition, float arrowRotation, Vector3 handPosition, string objectDis)
	{
		_Position = Position;
		_arrowPosition = arrowPosition;
		_arrowRotation = arrowRotation;
		_handPosition = handPosition;
		_objectDis = objectDis;
	}
}
