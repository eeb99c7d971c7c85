/*
 * Turns keyboard and InControl gamepad state into per-player flags for up to four players, kept in
 * public static arrays that Update rewrites every frame. Each action's binding is a string in a
 * static array whose name holds Input_Keyboard_ or Input_Gamepad_. LoadInputs and SaveInputs find
 * these arrays by reflection and copy them to and from PlayerPrefs. The rebind coroutines find
 * them the same way and write the new name straight into the player's slot. Start must run before
 * any keyboard rebind, since it fills the candidate key list that SetInput scans. While
 * CurrentlySettingInput is true, Update does no polling at all.
 */
using InControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Token: 0x02000091 RID: 145
public class MyInputManager : MonoBehaviour
{
    // Token: 0x0400042A RID: 1066
    public bool CurrentlySettingInput;

    // Token: 0x0400042B RID: 1067
    public bool CurrentlySettingInputGamepad;

    // Token: 0x0400042C RID: 1068
    public TextAsset AllInputStrings;

    // Token: 0x0400042D RID: 1069
    [HideInInspector]
    public InputDevice _InputDevice;

    // Token: 0x0400042F RID: 1071
    private float[] Input_JumpDownDelay = new float[4];

    // Token: 0x04000430 RID: 1072
    private List<string> AllInputStrings_List = new List<string>();

    // Token: 0x04000431 RID: 1073
    [HideInInspector]
    public InputDevice[] Input_InControl_InputDevice = new InputDevice[4];

    // Token: 0x04000432 RID: 1074
    [HideInInspector]
    public InputDevice _NullInputDevice = new InputDevice();

    // Token: 0x04000433 RID: 1075
    private Hashtable ActualKeyCodes = new Hashtable();

    // Token: 0x0400042E RID: 1070
    public static Vector2[] Input_MoveDir = new Vector2[]
{
    Vector2.zero,
    Vector2.zero,
    Vector2.zero,
    Vector2.zero
    };

    // Token: 0x0400042F RID: 1071
    public static bool[] Input_Jump = new bool[4];

    // Token: 0x04000430 RID: 1072
    public static bool[] Input_JumpDown = new bool[4];

    // Token: 0x04000431 RID: 1073
    public static bool[] Input_JumpUp = new bool[4];

    // Token: 0x04000432 RID: 1074
    public static bool[] Input_BombDown = new bool[4];

    // Token: 0x04000433 RID: 1075
    public static bool[] Input_ConfirmDown = new bool[4];

    // Token: 0x04000434 RID: 1076
    public static bool[] Input_DropCoinsDown = new bool[4];

    // Token: 0x04000435 RID: 1077
    public static bool[] Input_ShowStats = new bool[4];

    // Token: 0x04000436 RID: 1078
    public static bool[] Input_ShowStatsDown = new bool[4];

    // Token: 0x04000437 RID: 1079
    public static bool[] Input_TalkUp = new bool[4];

    // Token: 0x04000438 RID: 1080
    public static bool[] Input_ActiveItemDown = new bool[4];

    // Token: 0x04000439 RID: 1081
    public static bool Input_Menu = false;

    // Token: 0x0400043A RID: 1082
    public static int[] PlayerInputType = new int[4];

    // Token: 0x0400043B RID: 1083
    public static string[] Input_Keyboard_Left = new string[] { "A", "None", "None", "None" };

    // Token: 0x0400043C RID: 1084
    public static string[] Input_Keyboard_Right = new string[] { "D", "None", "None", "None" };

    // Token: 0x0400043D RID: 1085
    public static string[] Input_Keyboard_Up = new string[] { "W", "None", "None", "None" };

    // Token: 0x0400043E RID: 1086
    public static string[] Input_Keyboard_Down = new string[] { "S", "None", "None", "None" };

    // Token: 0x0400043F RID: 1087
    public static string[] Input_Keyboard_Jump = new string[] { "W", "None", "None", "None" };

    // Token: 0x04000440 RID: 1088
    public static string[] Input_Keyboard_Bomb = new string[] { "Space", "None", "None", "None" };

    // Token: 0x04000441 RID: 1089
    public static string[] Input_Keyboard_Confirm = new string[] { "E", "None", "None", "None" };

    // Token: 0x04000442 RID: 1090
    public static string[] Input_Keyboard_DropCoins = new string[] { "C", "None", "None", "None" };

    // Token: 0x04000443 RID: 1091
    public static string[] Input_Keyboard_ShowStats = new string[] { "Tab", "None", "None", "None" };

    // Token: 0x04000444 RID: 1092
    public static string[] Input_Keyboard_Talk = new string[] { "T", "None", "None", "None" };

    // Token: 0x04000445 RID: 1093
    public static string[] Input_Keyboard_ActiveItem = new string[] { "Return", "None", "None", "None" };

    // Token: 0x04000446 RID: 1094
    public static string[] Input_Gamepad_Jump = new string[] { "Action1", "Action1", "Action1", "Action1" };

    // Token: 0x04000447 RID: 1095
    public static string[] Input_Gamepad_Bomb = new string[] { "Action2", "Action2", "Action2", "Action2" };

    // Token: 0x04000448 RID: 1096
    public static string[] Input_Gamepad_Confirm = new string[] { "Action4", "Action4", "Action4", "Action4" };

    // Token: 0x04000449 RID: 1097
    public static string[] Input_Gamepad_DropCoins = new string[] { "LeftTrigger", "LeftTrigger", "LeftTrigger", "LeftTrigger" };

    // Token: 0x0400044A RID: 1098
    public static string[] Input_Gamepad_ShowStats = new string[] { "RightTrigger", "RightTrigger", "RightTrigger", "RightTrigger" };

    // Token: 0x0400044B RID: 1099
    public static string[] Input_Gamepad_ActiveItem = new string[] { "Action3", "Action3", "Action3", "Action3" };

    // Token: 0x060005C3 RID: 1475 RVA: 0x001288F8 File Offset: 0x0012AAF8
    private void Start()
    {
        // Splits the text asset into candidate key names: characters build up until a tab, which
        // commits the token to the list, while a newline throws away whatever was built since the
        // last tab. For a line "A\tB\tC\n", "A" and "B" are added and "C" is dropped, so only
        // tab-terminated tokens survive.
        string text = string.Empty;
        for (int i = 0; i < this.AllInputStrings.text.Length; i++)
        {
            if (this.AllInputStrings.text[i].ToString() != "\n")
            {
                if (this.AllInputStrings.text[i].ToString() != "\t")
                {
                    text += this.AllInputStrings.text[i].ToString();
                }
            }
            if (this.AllInputStrings.text[i].ToString() == "\n")
            {
                text = string.Empty;
            }
            if (this.AllInputStrings.text[i].ToString() == "\t")
            {
                this.AllInputStrings_List.Add(text);
                text = string.Empty;
            }
        }
        // Saved bindings overwrite the default strings in the static arrays, so this must come
        // before the first Update reads them.
        this.LoadInputs();
    }

    // Token: 0x060005CF RID: 1487 RVA: 0x00128B1F File Offset: 0x00126D1F
    private void OnApplicationQuit()
    {
        // Persists every binding slot, including any changed by a rebind that did not save.
        this.SaveInputs();
    }

    // Token: 0x060005D0 RID: 1488 RVA: 0x00128B28 File Offset: 0x00126D28
    private void Update()
    {
        // During a rebind nothing here runs, so every static flag keeps whatever value it had on
        // the last polled frame.
        if (!this.CurrentlySettingInput)
        {
            // Any left click or mouse movement marks player 0 as a keyboard/mouse user (type 0)
            // before the per-player checks run.
            if (Input.GetMouseButtonDown(0) || Input.GetAxis("Mouse X") != 0f || Input.GetAxis("Mouse Y") != 0f)
            {
                PlayerInputType[0] = 0;
            }
            // Cleared every frame and set only on the frame the Command control of InControl's
            // active device is pressed, whichever player that device belongs to.
            MyInputManager.Input_Menu = false;
            if (InputManager.ActiveDevice.Command.WasPressed)
            {
                MyInputManager.Input_Menu = true;
            }
            for (int i = 0; i < 4; i++)
            {
                // Movement is rebuilt from zero each frame, so a direction holds only while its
                // key, stick or d-pad is held.
                MyInputManager.Input_MoveDir[i].x = 0f;
                MyInputManager.Input_MoveDir[i].y = 0f;
                // Picks the device this player's reads go through. GetInput_InControl reads the
                // shared _InputDevice field, so it must be set here before any action checks
                // below.
                if (this.Input_InControl_InputDevice[i] != null)
                {
                    this._InputDevice = this.Input_InControl_InputDevice[i];
                }
                else
                {
                    // An unbound player 0 takes the first device that is not bound to players 1 to
                    // 3 and shows activity this frame. That means a button, stick past 0.3
                    // horizontally or 0.5 vertically, d-pad, trigger at 0.7 or more, or bumper.
                    // The choice is made again every frame.
                    if (i == 0)
                    {
                        this._InputDevice = this._NullInputDevice;
                        foreach (InputDevice inputDevice in InputManager.Devices)
                        {
                            if (inputDevice != this.Input_InControl_InputDevice[1] && inputDevice != this.Input_InControl_InputDevice[2] && inputDevice != this.Input_InControl_InputDevice[3])
                            {
                                if (inputDevice.AnyButton || inputDevice.LeftStickX < -0.3f || inputDevice.LeftStickX > 0.3f || inputDevice.LeftStickY > 0.5f || inputDevice.LeftStickY < -0.5f || inputDevice.DPadLeft || inputDevice.DPadRight || inputDevice.DPadUp || inputDevice.DPadDown || inputDevice.LeftTrigger.Value >= 0.7f || inputDevice.LeftBumper || inputDevice.RightTrigger.Value >= 0.7f || inputDevice.RightBumper)
                                {
                                    this._InputDevice = inputDevice;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Players 1 to 3 with no bound device fall back to the placeholder device,
                        // leaving them with keyboard input only.
                        this._InputDevice = this._NullInputDevice;
                    }
                }

                //InControl

                if (Input.GetKey(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Left[i])) || _InputDevice.LeftStickX < -0.3f  || _InputDevice.DPadLeft)
                {
                    // Any left source gives -1. A stick past the 0.3 dead zone is rescaled as (x +
                    // 0.3) / 0.5, so -0.55 gives -0.5 and -0.8 gives -1.0. The result is not
                    // clamped, so -1 gives -1.4. PlayerInputType becomes 1 when the stick or d-pad
                    // supplied the input, otherwise 0.
                    MyInputManager.Input_MoveDir[i].x = -1f;
                    MyInputManager.PlayerInputType[i] = 0;
                    if (this._InputDevice.LeftStickX < -0.3f)
                    {
                        MyInputManager.Input_MoveDir[i].x = (this._InputDevice.LeftStickX + 0.3f) / 0.5f;
                        MyInputManager.PlayerInputType[i] = 1;
                    }
                    else
                    {
                        if (this._InputDevice.DPadLeft)
                        {
                            MyInputManager.PlayerInputType[i] = 1;
                        }
                    }
                }
                // Checked after left, so when both are held the right value overwrites it and x
                // ends at +1 or the scaled stick value.
                if (Input.GetKey(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Right[i])) || _InputDevice.LeftStickX > 0.3f || _InputDevice.DPadRight)
                {
                    MyInputManager.Input_MoveDir[i].x = 1f;
                    MyInputManager.PlayerInputType[i] = 0;
                    if (this._InputDevice.LeftStickX > 0.3f)
                    {
                        // Same rescale mirrored, for example 0.8 gives (0.8 - 0.3) / 0.5 = 1.0.
                        MyInputManager.Input_MoveDir[i].x = (this._InputDevice.LeftStickX - 0.3f) / 0.5f;
                        MyInputManager.PlayerInputType[i] = 1;
                    }
                    else
                    {
                        if (this._InputDevice.DPadRight)
                        {
                            MyInputManager.PlayerInputType[i] = 1;
                        }
                    }
                }
                // Vertical uses a wider 0.5 threshold and no analog scaling, so y is only -1, 0 or
                // +1. The input type is 0 only when the bound key itself is held.
                if (Input.GetKey(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Up[i])) || _InputDevice.LeftStickY > 0.5f || _InputDevice.DPadUp)
                {
                    MyInputManager.Input_MoveDir[i].y = 1f;
                    if (Input.GetKey(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Up[i])))
                    {
                        MyInputManager.PlayerInputType[i] = 0;
                    }
                    else
                    {
                        MyInputManager.PlayerInputType[i] = 1;
                    }
                }
                // Checked after up, so holding both ends with y = -1.
                if (Input.GetKey(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Down[i])) || _InputDevice.LeftStickY < -0.5f || _InputDevice.DPadDown)
                {
                    MyInputManager.Input_MoveDir[i].y = -1f;
                    if (Input.GetKey(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Down[i])))
                    {
                        MyInputManager.PlayerInputType[i] = 0;
                    }
                    else
                    {
                        MyInputManager.PlayerInputType[i] = 1;
                    }
                }
                // Held state: true on every frame the jump key or bound pad control is down.
                if (Input.GetKey(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Jump[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_Jump[i]).IsPressed)
                {
                    MyInputManager.Input_Jump[i] = true;
                }
                else
                {
                    MyInputManager.Input_Jump[i] = false;
                }

                // A press latches JumpDown for 0.1 s rather than one frame. At 60 fps it stays
                // true for about six frames, so a reader that checks a little late still sees the
                // press. While idle, the timer just keeps counting down below zero until the next
                // press resets it.
                if (Input.GetKeyDown(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Jump[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_Jump[i]).WasPressed)
                {
                    MyInputManager.Input_JumpDown[i] = true;
                    this.Input_JumpDownDelay[i] = 0.1f;
                }
                else
                {
                    this.Input_JumpDownDelay[i] -= Time.deltaTime;
                    if (this.Input_JumpDownDelay[i] <= 0f)
                    {
                        MyInputManager.Input_JumpDown[i] = false;
                    }
                }
                // True only on the frame the key or pad control is released.
                if (Input.GetKeyUp(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Jump[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_Jump[i]).WasReleased)
                {
                    MyInputManager.Input_JumpUp[i] = true;
                }
                else
                {
                    MyInputManager.Input_JumpUp[i] = false;
                }
                // Edge flag: true only on the frame of the press.
                if (Input.GetKeyDown(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Confirm[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_Confirm[i]).WasPressed)
                {
                    MyInputManager.Input_ConfirmDown[i] = true;
                }
                else
                {
                    MyInputManager.Input_ConfirmDown[i] = false;
                }
                // Edge flag; the pad binding goes through GetInput_InControl, so "LeftTrigger"
                // fires from the trigger past 0.7 or from the bumper.
                if (Input.GetKeyDown(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_DropCoins[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_DropCoins[i]).WasPressed)
                {
                    MyInputManager.Input_DropCoinsDown[i] = true;
                }
                else
                {
                    MyInputManager.Input_DropCoinsDown[i] = false;
                }
                // Held state. The returned control is tested directly through InControl's implicit
                // bool conversion of a control's pressed state.
                if (Input.GetKey(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_ShowStats[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_ShowStats[i]))
                {
                    MyInputManager.Input_ShowStats[i] = true;
                }
                else
                {
                    MyInputManager.Input_ShowStats[i] = false;
                }
                if (Input.GetKeyDown(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_ShowStats[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_ShowStats[i]).WasPressed)
                {
                    MyInputManager.Input_ShowStatsDown[i] = true;
                }
                else
                {
                    MyInputManager.Input_ShowStatsDown[i] = false;
                }
                // Edge flag for the bomb action, keyboard or pad.
                if (Input.GetKeyDown(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Bomb[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_Bomb[i]).WasPressed)
                {
                    MyInputManager.Input_BombDown[i] = true;
                }
                else
                {
                    MyInputManager.Input_BombDown[i] = false;
                }
                // Talk is read for player 0 only and only from the keyboard, on key release.
                // Input_TalkUp for players 1 to 3 is never written and keeps its initial false.
                if (i == 0)
                {
                    if (Input.GetKeyUp(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_Talk[i])))
                    {
                        MyInputManager.Input_TalkUp[i] = true;
                    }
                    else
                    {
                        MyInputManager.Input_TalkUp[i] = false;
                    }
                }
                // Edge flag for the active item, keyboard or pad.
                if (Input.GetKeyDown(this.GetInput_Keyboard(MyInputManager.Input_Keyboard_ActiveItem[i])) || this.GetInput_InControl(MyInputManager.Input_Gamepad_ActiveItem[i]).WasPressed)
                {
                    MyInputManager.Input_ActiveItemDown[i] = true;
                }
                else
                {
                    MyInputManager.Input_ActiveItemDown[i] = false;
                }
            }
        }

    }

    // Token: 0x060005D2 RID: 1490 RVA: 0x001291E0 File Offset: 0x001273E0
    public KeyCode GetInput_Keyboard(string Key)
    {
        // Caches each name's KeyCode so Enum.Parse runs once per distinct string. Names that do
        // not parse as a KeyCode member, such as the ". . ." countdown text, are cached as
        // KeyCode.None. Parsing is case-sensitive, so "space" does not match Space.
        if (!this.ActualKeyCodes.Contains(Key))
        {
            KeyCode keyCode = KeyCode.None;
            try
            {
                keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), Key);
            }
            catch (Exception)
            {
            }
            this.ActualKeyCodes.Add(Key, keyCode);
        }
        return (KeyCode)this.ActualKeyCodes[Key];
    }

    // Token: 0x060005D3 RID: 1491 RVA: 0x0012924C File Offset: 0x0012744C
    public IEnumerator SetInput(string Key, int Player)
    {
        // Only one rebind of any kind can run at a time; a call made while another is active just
        // waits one frame and ends.
        if (!this.CurrentlySettingInput)
        {
            this.CurrentlySettingInput = true;
            // Finds the binding array by name, so Key "Jump" selects Input_Keyboard_Jump. The
            // match is a substring test, so a partial key such as "Show" also matches.
            FieldInfo[] Fields = base.GetType().GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo _Key_FieldInfo = null;
            foreach (FieldInfo fieldInfo in Fields)
            {
                if (fieldInfo.Name.Contains("Keyboard_" + Key))
                {
                    _Key_FieldInfo = fieldInfo;
                    break;
                }
            }
            if (_Key_FieldInfo != null)
            {
                // This is the live static array, so every write to InputArray[Player] changes the
                // binding immediately, countdown text included.
                string[] InputArray = (string[])_Key_FieldInfo.GetValue(this);
                string OldInput = InputArray[Player];
              
                
                // The slot shows ". . ." for the first second, ". ." for the second and "." for
                // the third; after 3 s the timeout below restores the old value.
                float StartTime = Time.time;
                bool InputSet = false;
                while (!InputSet)
                {
                    if (Time.time - StartTime <= 1f)
                    {
                        InputArray[Player] = ". . .";
                    }
                    else
                    {
                        if (Time.time - StartTime <= 2f)
                        {
                            InputArray[Player] = ". .";
                        }
                        else
                        {
                            if (Time.time - StartTime <= 3f)
                            {
                                InputArray[Player] = ".";
                            }
                        }
                    }
                    // Tries each candidate name from the text asset in order and stops at the
                    // first key that is held and whose name does not contain "Joystick".
                    bool KeyPressed = false;
                    KeyCode _KeyCode = KeyCode.None;
                    int numb_Keys = 0;
                    while (numb_Keys < this.AllInputStrings_List.Count && !KeyPressed)
                    {
                        try
                        {
                            _KeyCode = (KeyCode)Enum.Parse(typeof(KeyCode), this.AllInputStrings_List[numb_Keys]);
                        }
                        catch (Exception)
                        {
                        }
                        if (Input.GetKey(_KeyCode) && !_KeyCode.ToString().Contains("Joystick"))
                        {
                            KeyPressed = true;
                        }
                        numb_Keys++;
                    }
                    // A found key is accepted unless it is None, Escape or a mouse button, and its
                    // enum name becomes the stored binding string.
                    if (KeyPressed && _KeyCode != KeyCode.None && _KeyCode != KeyCode.Escape && !_KeyCode.ToString().Contains("Mouse"))
                    {
                        InputArray[Player] = _KeyCode.ToString();
                        InputSet = true;
                    }
                    // Runs after the accept check, so if Escape, a left click or the 3 s timeout
                    // comes in the same frame as a key, the old binding wins.
                    if (Input.GetKey(KeyCode.Escape) || Input.GetMouseButton(0) || Time.time - StartTime >= 3f)
                    {
                        InputArray[Player] = OldInput;
                        InputSet = true;
                    }
                    // Each loop pass waits for the end of a frame, so key state is sampled once
                    // per frame.
                    yield return new WaitForEndOfFrame();
                }
            }
            // Saves even when no field matched Key, then reopens polling in Update.
            this.SaveInputs();
            this.CurrentlySettingInput = false;
        }
        yield return new WaitForEndOfFrame();
    }

    // Token: 0x060005D4 RID: 1492 RVA: 0x00129270 File Offset: 0x00127470
    public InControl.InputControl GetInput_InControl(string Key)
    {
        // Maps a binding name to a control on the current _InputDevice. "LeftTrigger" and
        // "RightTrigger" resolve to the trigger only at 0.7 or more, and to the bumper when it is
        // pressed; the bumper is checked second and wins. Any unmatched name, or an idle trigger
        // and bumper, falls back to the placeholder device's Action1, so callers always get a
        // control object they can query.
        InControl.InputControl result = null;
        if (Key == "Action1")
        {
            result = this._InputDevice.Action1;
        }
        if (Key == "Action2")
        {
            result = this._InputDevice.Action2;
        }
        if (Key == "Action3")
        {
            result = this._InputDevice.Action3;
        }
        if (Key == "Action4")
        {
            result = this._InputDevice.Action4;
        }
        if (Key == "LeftTrigger")
        {
            if (this._InputDevice.LeftTrigger.Value >= 0.7f)
            {
                result = this._InputDevice.LeftTrigger;
            }
            if (this._InputDevice.LeftBumper)
            {
                result = this._InputDevice.LeftBumper;
            }
        }
        if (Key == "RightTrigger")
        {
            if (this._InputDevice.RightTrigger.Value >= 0.7f)
            {
                result = this._InputDevice.RightTrigger;
            }
            if (this._InputDevice.RightBumper)
            {
                result = this._InputDevice.RightBumper;
            }
        }
        if (result == null)
        {
            result = this._NullInputDevice.Action1;
        }
        return result;
    }

    // Token: 0x060005D5 RID: 1493 RVA: 0x00129391 File Offset: 0x00127591
    public IEnumerator SetInput_InControl_Gamepad(int Player)
    {
        // Binds a whole device to a player rather than one action. The slot is emptied first, and
        // the old device is kept for restoring on cancel.
        if (!this.CurrentlySettingInput)
        {
            this.CurrentlySettingInput = true;
            this.CurrentlySettingInputGamepad = true;
            InputDevice OldInput = this.Input_InControl_InputDevice[Player];
            this.Input_InControl_InputDevice[Player] = null;
            float StartTime = Time.time;
            bool InputSet = false;
            while (!InputSet)
            {
                InputDevice activeDevice = InputManager.ActiveDevice;
                // Presses in the first 0.1 s are ignored. After that, the device InControl reports
                // as active wins on any face-button press.
                if (Time.time - StartTime >= 0.1f && (activeDevice.Action1.WasPressed || activeDevice.Action2.WasPressed || activeDevice.Action3.WasPressed || activeDevice.Action4.WasPressed))
                {
                    this.Input_InControl_InputDevice[Player] = activeDevice;
                    InputSet = true;
                }
                // Escape or a left click puts the old device back. This loop has no time limit and
                // does not call SaveInputs, so device assignments are not written to PlayerPrefs.
                if (Input.GetKey(KeyCode.Escape) || Input.GetMouseButton(0))
                {
                    this.Input_InControl_InputDevice[Player] = OldInput;
                    InputSet = true;
                }
                yield return new WaitForEndOfFrame();
            }
            // Both flags are cleared together, so polling resumes on the next Update.
            this.CurrentlySettingInput = false;
            this.CurrentlySettingInputGamepad = false;
        }
        yield break;
    }

    // Token: 0x060005D6 RID: 1494 RVA: 0x001293A8 File Offset: 0x001275A8
    public IEnumerator SetInput_InControl(string Key, int Player)
    {
        // Rebinds one pad action: Key "Bomb" selects Input_Gamepad_Bomb, using the same substring
        // match as the keyboard version.
        if (!this.CurrentlySettingInput)
        {
            this.CurrentlySettingInput = true;
            FieldInfo[] Fields = base.GetType().GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo _Key_FieldInfo = null;
            foreach (FieldInfo fieldInfo in Fields)
            {
                if (fieldInfo.Name.Contains("Gamepad_" + Key))
                {
                    _Key_FieldInfo = fieldInfo;
                    break;
                }
            }
            // This local hides the _InputDevice field and is replaced by InControl's active device
            // each pass, so a press on any pad is accepted.
            InputDevice _InputDevice = this.Input_InControl_InputDevice[Player];
            if (_Key_FieldInfo != null)
            {
                string[] InputArray = (string[])_Key_FieldInfo.GetValue(this);
                string OldInput = InputArray[Player];
                float StartTime = Time.time;
                bool InputSet = false;
                while (!InputSet)
                {
                    _InputDevice = InputManager.ActiveDevice;
                    if (_InputDevice != null)
                    {
                        // Same three-second countdown text as the keyboard rebind, written into
                        // the live slot.
                        if (Time.time - StartTime <= 1f)
                        {
                            InputArray[Player] = ". . .";
                        }
                        else
                        {
                            if (Time.time - StartTime <= 2f)
                            {
                                InputArray[Player] = ". .";
                            }
                            else
                            {
                                if (Time.time - StartTime <= 3f)
                                {
                                    InputArray[Player] = ".";
                                }
                            }
                        }
                        string KeyPressed = string.Empty;
                        // After the 0.1 s grace period, later checks overwrite earlier ones. The
                        // priority from highest is right bumper, right trigger, left bumper, left
                        // trigger, then Action4 down to Action1. Triggers count while held at 0.7
                        // or more, and bumpers are stored under the trigger names that
                        // GetInput_InControl understands.
                        if (Time.time - StartTime >= 0.1f)
                        {
                            if (_InputDevice.Action1.WasPressed)
                            {
                                KeyPressed = "Action1";
                            }
                            if (_InputDevice.Action2.WasPressed)
                            {
                                KeyPressed = "Action2";
                            }
                            if (_InputDevice.Action3.WasPressed)
                            {
                                KeyPressed = "Action3";
                            }
                            if (_InputDevice.Action4.WasPressed)
                            {
                                KeyPressed = "Action4";
                            }
                            if (_InputDevice.LeftTrigger.Value >= 0.7f)
                            {
                                KeyPressed = "LeftTrigger";
                            }
                            if (_InputDevice.LeftBumper)
                            {
                                KeyPressed = "LeftTrigger";
                            }
                            if (_InputDevice.RightTrigger.Value >= 0.7f)
                            {
                                KeyPressed = "RightTrigger";
                            }
                            if (_InputDevice.RightBumper)
                            {
                                KeyPressed = "RightTrigger";
                            }
                        }
                        if (KeyPressed != string.Empty)
                        {
                            InputArray[Player] = KeyPressed;
                            InputSet = true;
                        }
                        // Cancel or the 3 s timeout restores the old name, and it overrides a
                        // press seen in the same frame.
                        if (Input.GetKey(KeyCode.Escape) || Input.GetMouseButton(0) || Time.time - StartTime >= 3f)
                        {
                            InputArray[Player] = OldInput;
                            InputSet = true;
                        }
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
            this.SaveInputs();
            this.CurrentlySettingInput = false;
        }
        yield return new WaitForEndOfFrame();
        yield break;
    }

    // Token: 0x060005D7 RID: 1495 RVA: 0x001293C8 File Offset: 0x001275C8
    private void LoadInputs()
    {
        // Reads every string array whose name holds Input_Keyboard or Input_Gamepad. Each slot's
        // key is "v8_" plus the player index plus the field name, for example
        // "v8_0Input_Keyboard_Jump". "-1" is the missing-value marker, so a stored "-1" also
        // leaves the default in place.
        FieldInfo[] Fields = base.GetType().GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (FieldInfo fieldInfo in Fields)
        {
            if (fieldInfo.Name.Contains("Input_Keyboard") || fieldInfo.Name.Contains("Input_Gamepad"))
            {
                string[] text = (string[])fieldInfo.GetValue(this);
                for (int j = 0; j < text.Length; j++)
                {
                    string @string = PlayerPrefs.GetString("v8_" + j + fieldInfo.Name, "-1");
                    if (@string != "-1")
                    {
                        text[j] = PlayerPrefs.GetString("v8_" + j + fieldInfo.Name, "-1");
                    }
                }
            }
        }
    }

    // Token: 0x060005D8 RID: 1496 RVA: 0x00129494 File Offset: 0x00127694
    private void SaveInputs()
    {
        // Writes all slots of every binding array under the same keys LoadInputs reads, then
        // PlayerPrefs.Save flushes them to storage.
        FieldInfo[] Fields = base.GetType().GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (FieldInfo fieldInfo in Fields)
        {
            if (fieldInfo.Name.Contains("Input_Keyboard") || fieldInfo.Name.Contains("Input_Gamepad"))
            {
                string[] text = (string[])fieldInfo.GetValue(this);
                for (int j = 0; j < text.Length; j++)
                {
                    PlayerPrefs.SetString("v8_" + j + fieldInfo.Name, text[j]);
                }
            }
        }
        PlayerPrefs.Save();
    }
}
