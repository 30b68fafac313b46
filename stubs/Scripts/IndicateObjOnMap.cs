// Stand-in for the minimap kit's marker of an object on the map. The game only turns it on and off.
using UnityEngine;

public class IndicateObjOnMap : MonoBehaviour
{
}
