/*
 * Holds two integers, A and B, set by the constructor.
 */
using UnityEngine;

namespace MyFunctions
{
    public class DeathCubePoint
    {
        public int A;
        public int B;

        public DeathCubePoint(int _A, int _B)
        {
            A = _A;
            B = _B;
        }
    }
}
