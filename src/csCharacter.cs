/*
 * Unity component that stores which of four stone types a character uses.
 */
using UnityEngine;

public class csCharacter : MonoBehaviour
{
    public enum StoneType { Standard, Big, Quick, Lightning }
    public StoneType _stoneType;
}
