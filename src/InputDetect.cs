/*
 * Gives keyboards to two player slots by watching for a key release on any device that has not yet
 * been claimed, using the MultiInput InputState component on the same object. Awake stores the
 * first instance as a static singleton, resets the input state and builds the list of axes to
 * scan; that list leaves out mouse axes, mouse buttons and a few joystick buttons. Update scans
 * only while the Title scene is active and stops once both slots are filled or the application is
 * quitting. FindInput picks a device and Assign fills keyboard1 first, then keyboard2. The static
 * PlayerOne and PlayerTwo read the slots through the singleton, and ResetDevices clears them for a
 * fresh assignment.
 */
using RavingBots.MultiInput;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputDetect : MonoBehaviour {
    // The keys that type letters in battle, and the key that skips a voice line.
    public const InputCode INPUT_A = InputCode.A;
    public const InputCode INPUT_B = InputCode.B;
    public const InputCode INPUT_C = InputCode.C;
    public const InputCode INPUT_D = InputCode.D;
    public const InputCode INPUT_E = InputCode.E;
    public const InputCode INPUT_F = InputCode.F;
    public const InputCode INPUT_G = InputCode.G;
    public const InputCode INPUT_H = InputCode.H;
    public const InputCode INPUT_I = InputCode.I;
    public const InputCode INPUT_J = InputCode.J;
    public const InputCode INPUT_K = InputCode.K;
    public const InputCode INPUT_L = InputCode.L;
    public const InputCode INPUT_M = InputCode.M;
    public const InputCode INPUT_N = InputCode.N;
    public const InputCode INPUT_O = InputCode.O;
    public const InputCode INPUT_P = InputCode.P;
    public const InputCode INPUT_Q = InputCode.Q;
    public const InputCode INPUT_R = InputCode.R;
    public const InputCode INPUT_S = InputCode.S;
    public const InputCode INPUT_T = InputCode.T;
    public const InputCode INPUT_U = InputCode.U;
    public const InputCode INPUT_V = InputCode.V;
    public const InputCode INPUT_W = InputCode.W;
    public const InputCode INPUT_X = InputCode.X;
    public const InputCode INPUT_Y = InputCode.Y;
    public const InputCode INPUT_Z = InputCode.Z;
    public const InputCode INPUT_COMMIT = InputCode.Return;

    /// <summary>
    /// Set by the first InputDetect to wake; later instances never replace it, and the static
    /// members only read this one.
    /// </summary>
    private static InputDetect instance = null;
    private InputState _inputState;

    public IDevice keyboard1 = null;
    public IDevice keyboard2 = null;
    private IList<InputCode> InterestingAxes;

    private bool quitting = false;

    /// <summary>
    /// Returns true for axes that FindInput should never scan.
    /// </summary>
    private static bool IsUninteresting(InputCode axis) {
        switch (axis) {
            case InputCode.MouseXAxis:
            case InputCode.MouseYAxis:
            case InputCode.MouseXAxisNeg:
            case InputCode.MouseYAxisNeg:
            case InputCode.Mouse0:
            case InputCode.Mouse1:
            case InputCode.Mouse2:
            case InputCode.Mouse3:
            case InputCode.Mouse4:
            case InputCode.Mouse5:
            case InputCode.MouseScrollXAxis:
            case InputCode.MouseScrollYAxis:
            case InputCode.JoystickButton7:
            case InputCode.JoystickButton8:
            case InputCode.JoystickButton9:
            case InputCode.JoystickButton10:
            case InputCode.JoystickButton13:
            case InputCode.JoystickButton14:
            return true; default: return false;
        }
    }

    void Awake() {
        if (instance == null) {
            instance = this;
        }
        // Requires an InputState component on the same GameObject; without one the Reset call
        // throws.
        _inputState = GetComponent<InputState>();
        _inputState.Reset();

        this.InterestingAxes = (from axis in InputStateExt.AllAxes
                                where !InputDetect.IsUninteresting(axis)
                                select axis).ToList();
    }

    void Start()
    {
    }

    void Update()
    {
        // Any scene other than Title or CharacterSelect ends the frame here.
        if (SceneManager.GetActiveScene().name == "Title" || SceneManager.GetActiveScene().name == "CharacterSelect")
        {
        }
        else
        {
            return;
        }

        // Of the two scenes let through above, CharacterSelect also ends the frame here, and in
        // training mode it first destroys the object named InputHelper. That leaves scanning to
        // the Title scene.
        if (SceneManager.GetActiveScene().name == "CharacterSelect" || SceneManager.GetActiveScene().name == "BattleIntro" || SceneManager.GetActiveScene().name == "Battle")
        {
            if (GameState.Mode == GameMode.TRAINING)
            {
                Destroy(GameObject.Find("InputHelper"));
            }
            return;
        }
        else if (SceneManager.GetActiveScene().name == "Gallery" || SceneManager.GetActiveScene().name == "Credits" || SceneManager.GetActiveScene().name == "Calibration")
        {
            Destroy(GameObject.Find("InputHelper"));
            return;
        }

        // Once both slots are filled, no further devices are looked for.
        if (keyboard1 != null && keyboard2 != null) {
            return;
        }
        if (quitting) {
            return;
        }

        IDevice outDevice;
        InputCode outCode;

        if (FindInput(out outDevice, out outCode)) {
            if (outDevice != null) {
                Assign(outDevice, outCode);
            }
        }
    }

    /// <summary>
    /// Fills the first empty slot with the device and ignores non-keyboard codes and calls made
    /// when both slots are full. It does not check whether the device already holds a slot; the
    /// predicate in FindInput is what keeps one device out of both.
    /// </summary>
    public void Assign(IDevice device, InputCode input) {

        if (input.IsKeyboard()) {
            if (keyboard1 == null) {
                Debug.LogFormat("Assigning device to player 1: {0}", device);
                keyboard1 = device;
            } else if (keyboard2 == null) {
                Debug.LogFormat("Assigning device to player 2: {0}", device);
                keyboard2 = device;
            }
        }
    }

    /// <summary>
    /// Reads the static instance, so calling it before any InputDetect has woken throws a
    /// NullReferenceException.
    /// </summary>
    public static void ResetDevices()
    {
        instance.keyboard1 = null;
        instance.keyboard2 = null;
        instance._inputState.Reset();
    }

    bool FindInput(out IDevice outDevice, out InputCode outCode) {
        if (quitting) {
            outDevice = null;
            outCode = InputCode.None;
            return false;
        }

        // Accepts a key released on this frame from a device that is not yet assigned, and rejects
        // mouse and gamepad codes. Because it tests release, a player is assigned when they let go
        // of a key, not when they press it.
        Func<IDevice, IVirtualAxis, bool> predicate = (device, axis) => {
            if (IsAssigned(device)) {
                return false;
            }

            if (axis.Code.IsMouse()){
                return false;
            }

            if (axis.Code.IsGamepad())
            {
                return false;
            }

            //Ideally, we'd be able to say "GetKeyPressed" instead,
            // but the "EmptyDevice" returned by WebGL doesn't support it.
            return axis.IsUp;
        };

        IVirtualAxis virtualAxis;
        // FindFirst only checks the filtered InterestingAxes, so any axis dropped in Awake can
        // never trigger an assignment.
        if (_inputState.FindFirst(out outDevice, out virtualAxis, predicate, InterestingAxes)) {
            outCode = virtualAxis.Code;
            return true;
        } else {
            outDevice = null;
            outCode = InputCode.None;
            return false;
        }
    }

    bool IsAssigned(IDevice device) {
        if (keyboard1 == device) { return true; }
        if (keyboard2 == device) { return true; }
        return false;
    }

    public void Enumerated() {
    }

    public void StateChange(IDevice dev, DeviceEvent devEv) {
        Debug.Log("State change");
    }

    /// <summary>
    /// If instance is null, the read throws and the catch spawns the InputHelper prefab from
    /// Resources. Unity runs Awake during Instantiate for an active object, so the second read
    /// works only if that prefab's InputDetect sets instance; otherwise it throws out of the
    /// getter.
    /// </summary>
    public static IDevice PlayerOne {
        get {
            try {
                return instance.keyboard1;
            }catch {
                Instantiate(Resources.Load<GameObject>("InputHelper"));
                return instance.keyboard1;
            }
        }
    }
    public static IDevice PlayerTwo {
        get {
            try {
                return instance.keyboard2;
            }
            catch {
                Instantiate(Resources.Load<GameObject>("InputHelper"));
                return instance.keyboard2;
            }
        }
    }

    void OnApplicationQuit() {
        // Blocks Update and FindInput from scanning while the application shuts down.
        quitting = true;
        _inputState.DeviceStateChanged.RemoveAllListeners();
        _inputState.DevicesEnumerated.RemoveAllListeners();

        //If it doesn't get disabled OnApplicationQuit,
        // you'll get errors about SetPromiscuous.
        _inputState.enabled = false;
    }
}
