/*
 * Shows an animated "Unlocked Zone N!" banner when the static UnlockedZone is non-zero, then hides
 * itself and clears UnlockedZone back to 0. Update runs a small state machine: wait, slide and
 * stretch in, wobble, then squash out. OnGUI reads the Matrix fields that Update sets to place and
 * scale everything it draws.
 */
using UnityEngine;

public class ZoneUnlockMsg : MonoBehaviour
{
    /// <summary>
    /// Zero means there is nothing to show, and the object disables itself on enable in that case.
    /// </summary>
    public static int UnlockedZone = 0;

    public float MatrixPosX = 0f;
    public float MatrixPosY = 0f;
    public float MatrixScaleX = 1f;
    public float MatrixScaleY = 1f;
    private float SpeedUp = 1f;
    /// <summary>
    /// -1 is hidden, 0 is waiting, 1 is shown and 2 is closing.
    /// </summary>
    private int State = -1;

    /// <summary>
    /// Val drives the in and out motion, where 1 is off and 0 is fully in. ValB counts seconds in
    /// states 0 and 1.
    /// </summary>
    private float Val = 0f;
    private float ValB = 0f;



    public Texture HeadlineBgTex;

    public Font _Font;

    /// <summary>
    /// Vertical offset added to the background texture only.
    /// </summary>
    public int bla;

	// Use this for initialization
	void Start () 
    {
        
	}
    
    void OnEnable()
    {
        if(UnlockedZone == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        State = 0;
        Val = 1f;
        ValB = 0f;

        MatrixPosX = 1f;
        MatrixScaleY = 0f;
        MatrixScaleX = 2f;
    }

    void Update()
    {
        // Waits 4 seconds before appearing.
        if(State == 0) 
        { 
            ValB += Time.deltaTime;
            if(ValB >= 4f)
            {
                ValB = 0f;
                State = 1;
            }
        }

        if(State == 1)
        {
            // Val falls from 1 to 0 in 0.4 s. Over that time MatrixPosX slides from one screen
            // width right to 0, Y scale grows from 0 to 1 and X scale shrinks from 2 to 1.
            Val = Mathf.Clamp01(Val - Time.deltaTime * 2.5f);
            MatrixPosX = 1f - Mathf.Cos(Val * Mathf.PI * 0.5f);
            MatrixScaleY = Mathf.Sin((1f - Val) * Mathf.PI * 0.5f);
            MatrixScaleX = 2f - Mathf.Sin((1f - Val) * Mathf.PI * 0.5f);

            // Once fully in, both scales wobble by ±4%, with Y lagging X by 0.3 in the ping-pong
            // phase.
            if(Val <= 0f)
            {
                MatrixScaleX = 1f + (-0.04f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 5f, 1f)) * 0.08f);
                MatrixScaleY = 1f + (-0.04f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 5f - 0.3f, 1f)) * 0.08f);
            }

            ValB += Time.deltaTime * 1f;
            // The banner stays 10 s in this state, entry animation included.
            if(ValB >= 10f)
            {
                ValB = 0f;
                State = 2;
            }
        }

        if(State == 2)
        {
            // Closing takes about 1/6 s. Y scale collapses to 0 and X scale grows back to 2, then
            // the message resets and disables itself.
            Val = Mathf.Clamp01(Val + Time.deltaTime * 6f);
            if(Val >= 1f) 
            { 
                State = -1;
                UnlockedZone = 0;
                gameObject.SetActive(false);
            }
            MatrixScaleY = Mathf.Sin((1f - Val) * Mathf.PI * 0.5f);
            MatrixScaleX = 2f - Mathf.Sin((1f - Val) * Mathf.PI * 0.5f);
        }
    }
    
    void OnGUI()
    {
        // Nothing is drawn while hidden or fully collapsed.
        if (State == -1 || MatrixScaleX <= 0f || MatrixScaleY <= 0f) { return; }

        GUI.skin.font = _Font;
        GUI.depth = -999;
        MatrixPosY = 0.3f;
        // Multi maps a virtual height of 1080 * 1.2 / GuiScale onto the screen. For example,
        // GuiScale 1 on a 1080 px screen gives 1/1.2, so layout happens in a 1296-unit-high
        // virtual space.
        float Multi = Screen.height / (1080 * (1f / IngameGui.GuiScale) * 1.2f);
        float ScreenWidth = Screen.width * (1f / Multi);
        float ScreenHeight = Screen.height * (1f / Multi);
        // The translation adds half the unused screen size, (1 - scale) * 0.5, so scaling keeps
        // the content centred. The slide and the fixed vertical offset are added on top.
        GUI.matrix = Matrix4x4.TRS(Vector3.right * (float) Screen.width * MatrixPosX + Vector3.down * (float)Screen.height * MatrixPosY + Vector3.up * (Screen.height * 0.5f * (1f - this.MatrixScaleY)) + Vector3.right * (Screen.width * 0.5f * (1f - this.MatrixScaleX)), Quaternion.identity, new Vector3(1f * Multi * this.MatrixScaleX, 1f * Multi * this.MatrixScaleY, 1f));

        string LabelText = "<size=100>Unlocked</size>";
        LabelText += "\n";
        LabelText +="<size=7>\n</size>";
        LabelText += "<size=140>Zone " + UnlockedZone.ToString() + "!</size>";
        LabelText += "\n";
        LabelText += "<size=20>\n</size>";
        LabelText += "<size=60>The game just got harder! >:D</size>";
        
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        // Size 0 lets the rich text size tags set the font sizes.
        GUI.skin.label.fontSize = 0;
        
        GUI.color = new Color(1f, 0.8f, 0f);
        GUI.DrawTexture(new Rect(ScreenWidth * 0.5f - 1100f, ScreenHeight * 0.5f - 375f + bla, 2200f, 750f), HeadlineBgTex);

        // Eight dark copies, offset by 6 units around the text, form an outline under the final
        // light copy.
        float Dist = 6f;
        GUI.color = Color.Lerp(new Color(1f, (230f / 255f), (130f / 255f)), Color.black, 0.85f);
        GUI.Label(new Rect(0f - Dist, ScreenHeight * 0.5f - 200f - Dist, ScreenWidth, 400f), LabelText);
        GUI.Label(new Rect(0f - Dist, ScreenHeight * 0.5f - 200f + Dist, ScreenWidth, 400f), LabelText);
        GUI.Label(new Rect(Dist, ScreenHeight * 0.5f - 200f + Dist, ScreenWidth, 400f), LabelText);
        GUI.Label(new Rect(Dist, ScreenHeight * 0.5f - 200f - Dist, ScreenWidth, 400f), LabelText);

        GUI.Label(new Rect(Dist, ScreenHeight * 0.5f - 200f, ScreenWidth, 400f), LabelText);
        GUI.Label(new Rect(0f - Dist, ScreenHeight * 0.5f - 200f, ScreenWidth, 400f), LabelText);
        GUI.Label(new Rect(0f, ScreenHeight * 0.5f - 200f + Dist, ScreenWidth, 400f), LabelText);
        GUI.Label(new Rect(0f, ScreenHeight * 0.5f - 200f - Dist, ScreenWidth, 400f), LabelText);
        GUI.color = new Color(1f, (230f / 255f), (130f / 255f));
        GUI.Label(new Rect(0f, ScreenHeight * 0.5f - 200f, ScreenWidth, 400f), LabelText);

        // Restores the shared skin alignment for other GUI code.
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
    }

    
}
