/*
 * Draws a software mouse cursor with IMGUI that pulses bigger on each click, flashes a click
 * overlay and wobbles while the button is held. Update only advances the animation values; OnGUI
 * reads them to place, scale, rotate and tint two textures at the mouse position.
 */
using UnityEngine;

// Token: 0x0200009F RID: 159
public class MyMouseCursor : MonoBehaviour
{
    // Token: 0x060005F9 RID: 1529 RVA: 0x0012B2D5 File Offset: 0x001294D5
    private void Start()
    {
    }

    // Token: 0x060005FA RID: 1530 RVA: 0x0012B2D8 File Offset: 0x001294D8
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.ScaleState = 1;
            this.ClickFade = 1f;
        }
        if (this.ScaleState == 1)
        {
            // A click grows the scale at 6 per second up to 1.3, taking about 0.05 s from 1, then
            // it shrinks at 1.5 per second, taking 0.2 s to return to 1.
            this.Scale += 6f * Time.deltaTime;
            if (this.Scale >= 1.3f)
            {
                this.Scale = 1.3f;
                this.ScaleState = 0;
            }
        }
        else
        {
            this.Scale -= 1.5f * Time.deltaTime;
            if (this.Scale <= 1f)
            {
                this.Scale = 1f;
            }
        }
        // The overlay fades from 1 to 0 in about 0.67 s after each click.
        this.ClickFade = Mathf.Clamp01(this.ClickFade - 1.5f * Time.deltaTime);
        if (Input.GetMouseButton(0))
        {
            this.State = 1;
        }
        // Holding the button sets State every frame, so RotLerp climbs at 4 per second to 1 and
        // stays there. After release it falls back to 0 at 1 per second.
        if (this.State == 1)
        {
            this.RotLerp += 4f * Time.deltaTime;
            if (this.RotLerp >= 1f)
            {
                this.RotLerp = 1f;
                this.State = 0;
            }
        }
        if (this.State == 0)
        {
            this.RotLerp -= 1f * Time.deltaTime;
            if (this.RotLerp <= 0f)
            {
                this.RotLerp = 0f;
            }
        }
    }

    // Token: 0x060005FB RID: 1531 RVA: 0x0012B450 File Offset: 0x00129650
    private void OnGUI()
    {
        // A very low depth puts this OnGUI on top of other IMGUI drawing; the tint is white
        // blended 20% toward a hue that cycles every 10 s.
        GUI.depth = -9999;
        GUI.color = Color.Lerp(Color.white, Color.HSVToRGB(Mathf.Repeat(Time.time * 0.1f, 1f), 1f, 1f), 0.2f);
        // The angle swings smoothly between -10 and +10 degrees, scaled by RotLerp. The pivot uses
        // Screen.height minus the mouse y because GUI coordinates start at the top left and Input
        // coordinates at the bottom left.
        GUIUtility.RotateAroundPivot(Mathf.Lerp(0f, -10f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 5f, 1f)) * 20f, this.RotLerp), new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        // A 74 px square times Scale, centred on the mouse, so at Scale 1.3 it is about 96 px
        // wide.
        GUI.DrawTexture(new Rect(Input.mousePosition.x - 74f * this.Scale * 0.5f, (float)Screen.height - Input.mousePosition.y - 74f * this.Scale * 0.5f, 74f * this.Scale, 74f * this.Scale), this.MouseCursor, ScaleMode.StretchToFill);
        // The overlay's alpha is ClickFade times 0.9, so it starts at 0.9 and fades out.
        GUI.color = Color.Lerp(new Color(0f, 0f, 0f, 0f), Color.white, this.ClickFade * 0.9f);
        GUI.DrawTexture(new Rect(Input.mousePosition.x - 74f * this.Scale * 0.5f, (float)Screen.height - Input.mousePosition.y - 74f * this.Scale * 0.5f, 74f * this.Scale, 74f * this.Scale), this.MouseCursorClick, ScaleMode.StretchToFill);
    }

    // Token: 0x04000485 RID: 1157
    public Texture MouseCursor;

    // Token: 0x04000486 RID: 1158
    public Texture MouseCursorClick;

    // Token: 0x04000487 RID: 1159
    private float RotLerp;

    // Token: 0x04000488 RID: 1160
    private int State;

    // Token: 0x04000489 RID: 1161
    private int ScaleState;

    // Token: 0x0400048A RID: 1162
    private float ClickFade;

    // Token: 0x0400048B RID: 1163
    private float Scale = 1f;
}
