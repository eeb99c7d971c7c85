/*
 * Floats a damage number away while its colour eases toward translucent red; once timer runs out
 * it shrinks until its x scale reaches zero, then destroys itself.
 */
using UnityEngine;

public class DmgNumber : MonoBehaviour
{
    public TextMesh _TextMesh;
    public float timer = 0.35f;
    public string HitEnemy;

    private Transform _Transform;

    private Vector3 UpDir;
    private float UpSpeed = 1;

    //// Start is called before the first frame update
    private void Start()
    {
        _Transform = transform;

        // Speed is 3.15 to 6.3 units per second, and the direction's Y part is never negative, so
        // the number never drifts downward.
        UpSpeed = Random.Range(0.5f, 1f) * 6.3f;

        UpDir = new Vector3(Random.Range(-1f, 1f), Random.value, 0f).normalized;
    }

    // Update is called once per frame
    private void Update()
    {
        _Transform.position = _Transform.position + UpDir * UpSpeed * Time.deltaTime;
        _TextMesh.color = Color.Lerp(_TextMesh.color, Color.red - new Color(0, 0, 0, 0.3f), Time.deltaTime * 4.5f);
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            _Transform.localScale = _Transform.localScale - (Vector3.one * Time.deltaTime * 3);

            // From 10 seconds past zero the shrink rate doubles to 6 per second.
            if (timer <= -10f)
            {
                _Transform.localScale = _Transform.localScale - (Vector3.one * Time.deltaTime * 3);
            }
            if (_Transform.localScale.x <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
