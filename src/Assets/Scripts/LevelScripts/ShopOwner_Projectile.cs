/*
 * Projectile that grows from zero scale to Size at 6 units per second while it moves along Dir.
 * Its body and outline pulse between white and a blue, half a cycle apart. It is destroyed after
 * 10 seconds or once it falls to height 1.5.
 */
using UnityEngine;
using MyFunctions;

public class ShopOwner_Projectile : MonoBehaviour
{
    Transform _Transform;
    public Renderer _Renderer;
    public Renderer _RendererOutline;
    public Vector3 Dir = Vector3.right;
    public float Speed = 1f;
    public float Size = 1.5f;

    private void Awake()
    {
        _Transform = transform;
        _Transform.localScale = Vector3.zero;
        Destroy(gameObject, 10f);
    }
    
    private void Update()
    {
        _Transform.position += Dir.normalized * (Speed * Time.deltaTime);
        _Transform.localScale += Vector3.one * (6f * Time.deltaTime);
        if(_Transform.localScale.y >= Size)
        {
            _Transform.localScale = Vector3.one * Size;
        }
        // PingPong with length 0.5 keeps the lerp between 0 and 0.5, so the colour only reaches
        // halfway to the blue.
        _Renderer.material.color = Color.Lerp(Color.white, new Color(0f, 0.5f, 1f), Mathf.PingPong(Time.time * 3f, 0.5f));
        _RendererOutline.material.color = Color.Lerp(Color.white, new Color(0f, 0.5f, 1f), Mathf.PingPong((Time.time + 0.5f) * 3f, 0.5f));
        if(_Transform.position.y <= 1.5f)
        {
            DestroyImmediate(gameObject);
        }
    }
}
