/*
 * Forwards each KillEffect call, with its hand string unchanged, to the VillainAnim component
 * assigned to _VillainAnim.
 */
using UnityEngine;

public class VillainAnim_Hands_Events : MonoBehaviour {

    public VillainAnim _VillainAnim;

    public void KillEffect(string _hand)
    {
        _VillainAnim.KillEffect(_hand);
    }


}
