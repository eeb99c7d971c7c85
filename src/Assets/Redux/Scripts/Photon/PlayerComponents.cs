/*
 * Groups a player's Transform, PhotonView and Player references in one object; the constructor
 * stores them as given and checks none for null.
 */
using UnityEngine;

namespace MyFunctions
{
    public class PlayerComponents
    {
        public Transform _Transform;
        public PhotonView _PhotonView;
        public Player _Player;

        public PlayerComponents(Transform __Transform, PhotonView __PhotonView, Player __Player)
        {
            _Transform = __Transform;
            _PhotonView = __PhotonView;
            _Player = __Player;
        }
    }
}
