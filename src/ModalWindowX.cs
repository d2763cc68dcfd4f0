/*
 * Opens a modal GUI window, always with window id 0; ModalWindowGUI only forwards to ModalWindow.
 */
using UnityEngine;

// モーダルウィンドウを表示する。
[System.Serializable]
public class ModalWindowX
{
    public static void ModalWindow(Rect clientRect, string text, GUI.WindowFunction func)
    {
        GUI.ModalWindow(0, clientRect, func, text);
    }

    public static void ModalWindowGUI(Rect clientRect, string text, GUI.WindowFunction func)
    {
        ModalWindow(clientRect, text, func);
    }
}
