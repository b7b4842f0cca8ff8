using UnityEngine;

// marks an object of the level being edited; LevelEditor saves every object that has one
public class EditableObject : MonoBehaviour {
}
