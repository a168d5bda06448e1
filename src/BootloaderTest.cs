/*
 * Prepares input when the scene boots. Awake enables every MouseController under this object,
 * inactive ones included, when a mouse is present. Start loads the "keymap" text resource, parses
 * it into key mappings, initialises GALTARIOInput for touch and hands the scene's touch joystick view
 * controller to the touch joystick. After that it runs the setup chosen by LevelToBoot.
 */
using UnityEngine;
using GALTARIO.Common.InputSystem;
using Testing;
using System.Collections.Generic;

public class BootloaderTest : MonoBehaviour
{
    public BootLevel LevelToBoot;
    public bool logToFile;
    public bool logToCUDLR;

    private void Awake()
    {
        if (Input.mousePresent)
        {
            MouseController[] mcs = GetComponentsInChildren<MouseController>(true);
            foreach (MouseController mc in mcs)
                mc.enabled = true;
        }
    }

    // Use this for initialization
    void Start()
    {
        StartForAll();
        switch (LevelToBoot)
        {
            case BootLevel.WEAPON_TEST:
                StartWeaponTest();
                break;
            default:
                break;
        }
    }

    private void StartForAll()
    {
        // If the "keymap" resource is missing, GALTARIOInput is not initialised and the joystick is not
        // registered.
        TextAsset textAsset = (TextAsset)Resources.Load("keymap", typeof(TextAsset));
        if (textAsset != null)
        {
            string text = textAsset.text;
            Dictionary<string, KeyMap> keyConfiguration = KeyMap.JsonToKeyConfiguration(text);
            GALTARIOInput.Initialize(keyConfiguration, InputMethod.TOUCH);

            TouchJoystickViewController joystickVsController = GameObject.FindObjectOfType<TouchJoystickViewController>();

            if (joystickVsController != null)
            {
                // GALTARIOInput.TouchInstance is cast to TouchJoystick, so GALTARIOInput.Initialize must run
                // before this line.
                TouchJoystick joystick = ((TouchJoystick)GALTARIOInput.TouchInstance);
                joystick.RegisterController(joystickVsController);
                joystickVsController.IsPaused = false;
            }
        }
    }


    private void StartWeaponTest()
    {
    }
}
