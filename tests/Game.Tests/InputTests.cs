/*
 * Tests the game's input layer on the simulated engine. Each test calls Fresh.Start for a clean
 * engine and prefs file, presses keys or sets axes on the simulated Input, runs frames so the
 * manager or iCade device updates, and then checks the per-player queries. The tests cover
 * one-frame presses against holds for both keyboard players, a remapped key saved to prefs that
 * survives Engine.Reset until it is reset to defaults, iCade letters on player two, and a
 * controller trigger axis read as down.
 */
using UnityEngine;
using Xunit;
using Button = InputDefines.ButtonMappingButtons;

public class InputTests
{
    [Fact]
    public void KeyboardDrivesBothPlayers()
    {
        Fresh.Start();
        InputManager input = InputManager.GetInstance();

        Input.Press(KeyCode.W);
        Fresh.Frames(input);
        Assert.True(input.P1Up());
        // W is still held, yet P1Up is false on this second frame: Up reports only the frame the
        // press began, while the Hold queries below stay true as long as the key is down.
        Fresh.Frames(input);
        Assert.False(input.P1Up());
        Input.Release(KeyCode.W);

        Input.Press(KeyCode.A);
        Input.Press(KeyCode.D);
        Fresh.Frames(input, 3);
        Assert.True(input.P1LeftHold());
        Assert.True(input.P1RightHold());
        Input.Release(KeyCode.A);
        Input.Release(KeyCode.D);
        Fresh.Frames(input);
        Assert.False(input.P1LeftHold());

        Input.Press(KeyCode.S);
        Input.Press(KeyCode.Space);
        Input.Press(KeyCode.LeftShift);
        Input.Press(KeyCode.I);
        Input.Press(KeyCode.K);
        Input.Press(KeyCode.J);
        Input.Press(KeyCode.L);
        Input.Press(KeyCode.RightShift);
        Fresh.Frames(input);
        Assert.True(input.P1Down());
        Assert.True(input.P1A());
        Assert.True(input.P1Shift());
        Assert.True(input.P2Up());
        Assert.True(input.P2Down());
        Assert.True(input.P2LeftHold());
        Assert.True(input.P2RightHold());
        Assert.True(input.P2A());
        Assert.Equal(InputManager.InputDeviceType.KeyboardAndMouse, input.GetLastInputDeviceType(0));
    }

    [Fact]
    public void RemappedKeyIsKeptAcrossRestartUntilReset()
    {
        Fresh.Start();
        var input = new InputManager();
        input.Initialize();
        Assert.True(input.SetDeviceBinding(true, Button.Global_Up, KeyCode.UpArrow));
        // Binding to KeyCode.None is refused, so UpArrow stays bound, and the restarted manager
        // below reads it back.
        Assert.False(input.SetDeviceBinding(true, Button.Global_Up, KeyCode.None));
        input.SaveMappingsToFile();

        // Engine.Reset acts as a restart, so the new manager can only get the binding from the
        // saved prefs.
        Engine.Reset();
        var restarted = new InputManager();
        restarted.Initialize();
        Assert.Equal("UpArrow", restarted.GetCurrentBinding(true, Button.Global_Up));
        Input.Press(KeyCode.UpArrow);
        Fresh.Frames(restarted);
        Assert.True(restarted.P1Up());

        restarted.ResetBindingsToDefault();
        restarted.SaveMappingsToFile();
        Engine.Reset();
        // Resetting and saving removes the stored key, so the next manager falls back to the
        // default W.
        Assert.False(PlayerPrefs.HasKey("KeyboardP1UpKey"));
        var reset = new InputManager();
        reset.Initialize();
        Assert.Equal("W", reset.GetCurrentBinding(true, Button.Global_Up));
    }

    [Fact]
    public void ICadeLettersPressThePlayerTwoButtons()
    {
        Fresh.Start();
        iCadeManager.UseiCadeControls(true);
        var cade = new iCadeDevice();

        Input.Press(KeyCode.L);
        Engine.Frame();
        cade.Update();
        Assert.True(cade.P2Down());

        Input.Press(KeyCode.V);
        // With V and K pressed together, and L never released, the test expects left to be held
        // and down to be off.
        Input.Press(KeyCode.K);
        Engine.Frame();
        cade.Update();
        Assert.True(cade.P2LeftHold());
        Assert.False(cade.P2Down());
    }

    [Fact]
    public void ControllerTriggerScrollsDownOnItsNegativeSide()
    {
        Fresh.Start();
        var input = new InputManager();
        input.Initialize();
        InputManager.GetInstance().P1LastVerticalScroll = 0f;

        // A full negative value on this trigger axis must read as down, never up, and must mark
        // the last device as an Xbox controller.
        Input.SetAxis("Joy1 Axis 3", -1f);
        Fresh.Frames(input, 30);

        Assert.False(input.P1Up());
        Assert.True(input.P1Down());
        Assert.Equal(InputManager.InputDeviceType.XBoxController, input.GetLastInputDeviceType(0));
    }
}
