using System;

/// <summary>
/// A button of a ModalWindow: its text and what pressing it does.
/// </summary>
public class ButtonInfo
{
    public string text;
    public Action action;
    public int id;

    public ButtonInfo(string text, Action action, int id = -1)
    {
        this.text = text;
        this.action = action;
        this.id = id;
    }
}
