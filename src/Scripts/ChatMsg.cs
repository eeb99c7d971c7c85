/*
 * Shows a floating chat bubble. It word-wraps its TextMesh text, types it out a letter at a time
 * and keeps a BoxCollider sized to the visible text. It drifts upward, pops in, waits, then
 * shrinks away and destroys itself. Non-NPC bubbles push any other bubble they overlap on the UI
 * layer into the shrink state, so crowded messages clear out. `state` runs from 0 to 4: 0 grows, 1
 * holds, 2 waits, 3 shrinks, and 4 means destroyed.
 */
using UnityEngine;

public class ChatMsg : MonoBehaviour
{

    Transform _Transform;
    TextMesh _TextMesh;
    Renderer _TextMesh_Renderer;
    Vector3 StartPos;
    string FullText = string.Empty;
    public int MaxLineLength = 20;
    BoxCollider _BoxCollider;


    [HideInInspector] public int state;
    float val;
    float CurrentLetterToShow_Timer;
    int CurrentLetterToShow;
    public bool IsShowingFullText;

    public bool IsNpcMsg;

    public float PushUp;

    public bool DontDestroy;

    public bool VillainText;

    void Start ()
    {
        _Transform = transform;

        StartPos = _Transform.position;

        // Snaps depth to the nearest hundred, minus 20; a z of 143 becomes 100 - 20 = 80.
        StartPos.z = Mathf.Round(_Transform.position.z / 100) * 100 - 20;

        _Transform.position = StartPos;

        _TextMesh = GetComponent<TextMesh>();

        _TextMesh_Renderer = GetComponent<Renderer>();

        string _FullText = string.Empty;

        int _i = 0;

        foreach (char c in _TextMesh.text)
        {
            // `&&` binds tighter than `||`, so a "§" always breaks the line. A space breaks it
            // only once at least MaxLineLength characters have gone by. The break character itself
            // is replaced by the newline.
            if (_i >= MaxLineLength && c.ToString() == " " || c.ToString() == "§")
            {
                _FullText += "\n";
                _i = 0;
            }
            else
            {
                _FullText += c.ToString();
            }

            // The counter is incremented even after a reset, so the next line starts counting at
            // 1.
            _i++;
        }

        FullText = _FullText;

        _TextMesh.text = string.Empty;

        LevelMaster.LocalLevelObjects.Add(gameObject);

        // Text with rich-text tags skips the typing effect, because revealing it part by part
        // would cut the tags apart.
        if (FullText.Contains("<")) CurrentLetterToShow = FullText.Length;
    }
    
    void Update ()
    {

        CurrentLetterToShow_Timer -= Time.deltaTime;

        if (CurrentLetterToShow_Timer <= 0)
        {
            // Reveals one character every 0.025 s, which is about 40 characters per second.
            CurrentLetterToShow_Timer = 0.025f;

            CurrentLetterToShow = Mathf.Clamp(CurrentLetterToShow + 1, 0, FullText.Length);

            if (CurrentLetterToShow == FullText.Length)
            {
                IsShowingFullText = true;
            }

            if (IsShowingFullText) CurrentLetterToShow = FullText.Length;

            // The unrevealed rest is drawn in fully transparent colour, so the bubble keeps its
            // full size while it types.
            _TextMesh.text = "<color=#" + ColorUtility.ToHtmlStringRGB(_TextMesh.color) + ">" + FullText.Substring(0, CurrentLetterToShow) + "</color>" + "<color=#00000000>" + FullText.Substring(CurrentLetterToShow, FullText.Length - CurrentLetterToShow) + "</color>";

            if (IsShowingFullText == false)
            {
                if (_BoxCollider != null)
                {
                    // The old collider is removed immediately before a new one is added, so there
                    // is only ever one, sized to the current text.
                    DestroyImmediate(_BoxCollider);
                }

                _BoxCollider = gameObject.AddComponent<BoxCollider>();

                // Adds one unit of depth, so the overlap test below has some thickness.
                _BoxCollider.size += Vector3.forward;
            }
        }

        _Transform.position = Vector3.Lerp(_Transform.position, StartPos + Vector3.up * (2 + PushUp), Time.deltaTime * 3);

       
        if (_BoxCollider != null && IsNpcMsg == false && state != 3)
        {
            Collider[] hitColliders = Physics.OverlapBox(_BoxCollider.bounds.center, _BoxCollider.bounds.extents, Quaternion.identity, LayerMask.GetMask("UI"));
            if (hitColliders.Length > 1)
            {
                foreach (var hitCollider in hitColliders)
                {
                    if (hitCollider != _BoxCollider)
                    {
                        // Assumes every other collider on the UI layer belongs to a ChatMsg.
                        hitCollider.gameObject.GetComponent<ChatMsg>().state = 3;
                    }
                }

            }
        }


        if (state == 0)
        {
            val += Time.deltaTime * 10f + 1;
            _Transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 1, val);
            if (val >= 1)
            {
                val = 0;
                state = 1;
            }
        }

        if (state == 1)
        {
            val += Time.deltaTime * 3;
            _Transform.localScale = Vector3.Lerp(Vector3.one * 1, Vector3.one * 1, val);
            if (val >= 1)
            {
                val = 1;
                state = 2;
            }
        }

        if (state == 2 && IsNpcMsg == false)
        {
            val += Time.deltaTime;
            // State 1 leaves val at 1, so counting up to 5 makes the wait about 4 seconds. NPC
            // messages never leave this state.
            if (val >= 5f)
            {
                val = 1;
                state = 3;
            }
        }

        if (state == 3 && DontDestroy == false)
        {
            // Starts from val = 1, so the shrink lasts about 1/6 second. DontDestroy bubbles stay
            // in state 3 at their current scale.
            val -= 6 * Time.deltaTime;
            if (val <= 0)
            {
                state = 4;
                Destroy(gameObject);
            }
            _Transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 1, val);
        }

        if(VillainText)
        {
            // Within a single frame, this shrinks a villain's bubble until its left edge, minus 5
            // units, sits right of the screen's left edge, or until the scale is nearly zero.
            while(_TextMesh_Renderer.bounds.center.x - _TextMesh_Renderer.bounds.extents.x - 5 < Cam._Camera.ScreenToWorldPoint(new Vector3(0, 0, Cam._Camera.nearClipPlane)).x && _Transform.localScale.x > 0.1f * Time.deltaTime)
            {
                _Transform.localScale -= Vector3.one * 0.1f * Time.deltaTime;
            }
        }

    }
}
