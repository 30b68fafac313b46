// Stand-in for Unity's Standard Assets third-person controller as the GTA kit extends it: the
// player's controls. The game only turns them on and off.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class GTAThirdPersonUserControl : MonoBehaviour
    {
    }

    public class GTAThirdPersonCharacter : MonoBehaviour
    {
    }
}
