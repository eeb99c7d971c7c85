/*
 * Spins a coin and flies it to Target at 22 units per second, tinting it halfway between a cycling
 * hue and yellow, and destroys it once it is within 0.1 of Target in X and Y.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using MyFunctions;

public class MultCoins_DropAnim : MonoBehaviour 
{
    public Transform Coin_Transform;
    public Renderer Coin_Renderer;
    public Vector3 Target = Vector3.zero;
    float RotDir = 1;

    void Start()
    {
        Coin_Transform.localEulerAngles = Vector3.forward * Random.value * 360;

        // A speed factor of 1 to 1.5 with a random sign gives a spin of 400 to 600 degrees per
        // second in either direction.
        RotDir = Random.Range(1, 1.5f);
        if (Random.value <= 0.5f)
        {
            RotDir = RotDir * -1;
        }
    }

    void Update()
    {
        Coin_Renderer.material.color = Color.Lerp(Color.HSVToRGB(Mathf.PingPong(Time.time * 0.5f, 1), 1, 1), new Color(1, 1, 0), 0.5f);
        Coin_Transform.Rotate(0,0, (360 + 40) * RotDir * Time.deltaTime,Space.World);

        Coin_Transform.position = Vector3.MoveTowards(Coin_Transform.position, Target, 22 * Time.deltaTime);

        if (Vector2.Distance(Coin_Transform.position, Target) <= 0.1f)
        {
            Destroy(gameObject);
        }
    }
}
