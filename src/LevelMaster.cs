using UnityEngine;

public partial class LevelMaster : MonoBehaviour
{
}
