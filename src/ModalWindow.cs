using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A modal message with one button a ButtonInfo; pressing a button runs its action and closes it.
/// </summary>
public class ModalWindow : MonoBehaviour
{
    private ButtonInfo[] buttons;

    public static ModalWindow Show(string message, params ButtonInfo[] buttons)
    {
        var window = new GameObject("ModalWindow").AddComponent<ModalWindow>();
        window.buttons = buttons;
        AddText(window, "Message", message);
        foreach (var button in buttons)
        {
            AddText(window, "Button", button.text);
        }
        return window;
    }

    private static void AddText(ModalWindow window, string name, string text)
    {
        var label = new GameObject(name);
        label.transform.parent = window.transform;
        label.AddComponent<Text>().text = text;
    }

    public void _OnButtonClick(int index)
    {
        buttons[index].action();
        Destroy(gameObject);
    }
}
